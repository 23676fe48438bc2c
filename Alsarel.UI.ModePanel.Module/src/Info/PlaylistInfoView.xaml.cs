/*
 * Code-behind for a playlist info panel that builds its XAML content and takes its data context
 * through SetContext.
 */
using Alsarel.UI.ModePanel.Module.Common.View;

namespace Alsarel.UI.ModePanel.Module.Info
{
    /// <summary>
    /// Interaction logic for PlaylistInfoView.xaml
    /// </summary>
    public partial class PlaylistInfoView : IPlaylistInfoView
    {
        public PlaylistInfoView()
        {
            InitializeComponent();
        }

        public void SetContext(object newContext)
        {
            DataContext = newContext;
        }
    }
}
