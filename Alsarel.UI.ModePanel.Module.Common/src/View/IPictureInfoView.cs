namespace Alsarel.UI.ModePanel.Module.Common.View
{
   /// <summary>
   /// Info of one picture; its context is the picture's view model.
   /// </summary>
   public interface IPictureInfoView : IInfoSubView
   {
   }
}
