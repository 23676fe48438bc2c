/*
 * Info sub-view contract that receives a new context as an untyped object.
 */
namespace Alsarel.UI.ModePanel.Module.Common.View
{
   public interface IInfoSubView
   {
      void SetContext(object newContext);
   }
}
