namespace Alsarel.UI.ModePanel.Module.Common.View
{
   /// <summary>
   /// Info of an album, with a picture sub-view for a single selected picture.
   /// </summary>
   public interface IAlbumInfoView : IInfoSubView, IInfoCompositeView
   {
   }
}
