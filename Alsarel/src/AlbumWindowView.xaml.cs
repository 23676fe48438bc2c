using System.Windows;
using System.Windows.Input;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;

namespace Alsarel
{
    /// <summary>
    /// Interaction logic for AlbumWindowView.xaml
    /// </summary>
    public partial class AlbumWindowView : Window, IAlbumWindowView
    {
        /// <summary>
        /// Color profile of the display currently showing this window.
        /// </summary>
        private string _icmProfile = string.Empty;
        /// <summary>
        /// Track screen number for this window
        /// </summary>
        private int screenNum = -1;

        public AlbumWindowView()
        {
            InitializeComponent();
            // Marks this window as a drop window for DragDropHelper.
            this.SetValue(DragDropHelper.IsDropWindowProperty, true);
            Alsarel.UI.Common.Behaviors.Utilities.LetTextBoxesType(this, ContainingBorder);
        }

        public IAlbumWindowViewModel ViewModel
        {
            get { return DataContext as IAlbumWindowViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Closes the current view
        /// </summary>
        public void CloseView()
        {
            Close();
        }

        /// <summary>
        /// Shows the current view
        /// </summary>
        public void ShowView()
        {
            Show();
        }

        /// <summary>
        /// Event to handle window border in maximized window
        /// </summary>
        private void Window_StateChanged(object sender, System.EventArgs e)
        {
            // Only Maximized gets the 5-unit inset. Normal and Minimized both reset it to 0.
            if (this.WindowState == WindowState.Maximized)
            {
                ContainingBorder.Padding = new Thickness(5);

            }
            else
            {
                ContainingBorder.Padding = new Thickness(0);

            }
        }

        /// <summary>
        /// Window loaded event handler to call color profile update
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // screenNum starts at -1, so the first call queries the profile unless
            // GetCurrentScreen itself returns -1.
            UpdateProfileInfo();
        }

        /// <summary>
        /// Event handler to detect when window moves, to get updated profile for any display related updates
        /// </summary>
        private void Window_LocationChanged(object sender, System.EventArgs e)
        {
            // LocationChanged fires repeatedly while dragging. The screen check below limits
            // profile lookups to real monitor changes.
            UpdateProfileInfo();
        }

        private void UpdateProfileInfo()
        {
            int newScreenNumber = Alsarel.UI.Common.Behaviors.Utilities.GetCurrentScreen(this);
            // Moving to another monitor with the same profile only updates screenNum.
            if (screenNum != newScreenNumber)
            {
                //window has moved to a new display, screen number changed
                screenNum = newScreenNumber;
                string newProfile = Alsarel.UI.Common.Behaviors.Utilities.GetICMProfile((uint)screenNum);
                // Case-insensitive, so profile names that differ only in case are treated as
                // unchanged.
                if (!newProfile.Equals(_icmProfile, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    //if icm profile has changed for this monitor, need to update
                    _icmProfile = newProfile;
                    ((IWindowModel)ViewModel).ColorProfile = _icmProfile;
                    //update all images displayed in this window to use new profile
                    StagingImage.UpdateProfile(_icmProfile, this);
                    //let anybody else interested in profile change for this monitor know
                    ((ViewModelBase)ViewModel).EventAggregator.GetEvent<ColorProfileChangedEvent>().Publish(new AlsarelUIEventArgs(){Context = ViewModel, Payload = _icmProfile});
                }
            }
        }

        #region Command Handlers

        private void SelectAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ViewModel.SelectAll();
        }

        #endregion
    }
}
