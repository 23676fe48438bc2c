/*
 * Shows a web album's pictures and lets the user rename the album. The view model is kept in the
 * DataContext, the context menu is aimed at the picture under the mouse, and a double click on the
 * name switches it into editing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;

namespace Alsarel.UI.Images.Module
{
    /// <summary>
    /// The pictures of a web album; opening one shows it in the browser.
    /// </summary>
    public partial class WebAlbumView : UserControl, IWebAlbumView
    {
        public WebAlbumView()
        {
            this.InitializeComponent();
        }

        public IWebAlbumViewModel ViewModel
        {
            get { return this.DataContext as IWebAlbumViewModel; }
            set { this.DataContext = value; }
        }

        private void picturesList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ListBoxItem item = Utilities.FindVisualParent<ListBoxItem>((DependencyObject)e.OriginalSource);
            // Empty space, or an item whose context is not an IWebPicture, passes null to the view
            // model.
            this.ViewModel.UpdateMenuContext(item == null ? null : item.DataContext as IWebPicture);
        }

        private void albumName_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.albumName.IsEditing = true;
        }
    }
}
