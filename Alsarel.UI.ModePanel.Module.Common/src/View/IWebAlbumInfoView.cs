namespace Alsarel.UI.ModePanel.Module.Common.View
{
   /// <summary>
   /// Info of a web album.
   /// </summary>
   public interface IWebAlbumInfoView : IInfoSubView
   {
   }
}
