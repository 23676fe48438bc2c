namespace Alsarel.UI.ModePanel.Module.Common.View
{
   /// <summary>
   /// Info of one event.
   /// </summary>
   public interface IEventInfoView : IInfoSubView
   {
   }
}
