namespace Alsarel.UI.ModePanel.Module.Common.View
{
   /// <summary>
   /// Info of a playlist.
   /// </summary>
   public interface IPlaylistInfoView : IInfoSubView
   {
   }
}
