namespace Alsarel.UI.ModePanel.Module.Common.View
{
   /// <summary>
   /// Info of all pictures, with a picture sub-view for a single selected picture.
   /// </summary>
   public interface IAllPicturesInfoView : IInfoSubView, IInfoCompositeView
   {
   }
}
