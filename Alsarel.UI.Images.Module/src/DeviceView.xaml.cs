/*
 * Lists the pictures on a device through the view model set as its DataContext, and offers
 * selecting all or none of them and emptying the album-name field.
 */
using System.Windows.Controls;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;

namespace Alsarel.UI.Images.Module
{
    /// <summary>
    /// The pictures on a connected camera, to import into the library.
    /// </summary>
    public partial class DeviceView : UserControl, IDeviceView
    {
        public DeviceView()
        {
            this.InitializeComponent();
        }

        public IDeviceViewModel ViewModel
        {
            get { return this.DataContext as IDeviceViewModel; }
            set { this.DataContext = value; }
        }

        public void SelectAll()
        {
            this.picturesList.SelectAll();
        }

        public void UnSelectAll()
        {
            this.picturesList.UnselectAll();
        }

        public void ClearAlbumField()
        {
            this.albumField.Clear();
        }
    }
}
