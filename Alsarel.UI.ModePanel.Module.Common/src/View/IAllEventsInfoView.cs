namespace Alsarel.UI.ModePanel.Module.Common.View
{
   /// <summary>
   /// Info of the whole library.
   /// </summary>
   public interface IAllEventsInfoView : IInfoSubView
   {
   }
}
