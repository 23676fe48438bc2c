/*
 * Info composite view contract that takes an untyped object as its sub-view.
 */
namespace Alsarel.UI.ModePanel.Module.Common.View
{
   public interface IInfoCompositeView
   {
      void SetSubView(object view);
   }
}
