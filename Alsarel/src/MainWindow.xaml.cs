/*
 * Hosts the main shell window, bound to an IShellViewModel through DataContext. It routes Alt key
 * presses to the view model's picker handling and tracks which screen the window is on. When
 * loading or moving puts the window on a screen with a different color profile, the profile is
 * pushed to the view model, the staging image and ColorProfileChangedEvent subscribers. It also
 * adjusts padding when maximized and handles shutdown and select-all commands.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Diagnostics;
using System.Reflection;
using Alsarel.UI.Models;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Common.Controls;

namespace Alsarel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IShellView
    {
        public MainWindow()
        {
            InitializeComponent();

            this.SetValue(DragDropHelper.IsDropWindowProperty, true);
            // Passing true makes these handlers run even for events a child control already marked
            // handled, so Alt keys still reach the picker logic.
            this.AddHandler(Keyboard.KeyUpEvent, new KeyEventHandler(HandleKeyUp), true);
            this.AddHandler(Keyboard.KeyDownEvent, new KeyEventHandler(HandleKeyDown), true);
            Utilities.LetTextBoxesType(this, ContainingBorder);
        }

        /// <summary>
        /// Null when the DataContext is not an IShellViewModel; the handlers below call through it
        /// unchecked, so a view model must be set before they fire.
        /// </summary>
        public IShellViewModel ViewModel { get { return DataContext as IShellViewModel; } set { DataContext = value; } }

        #region IShellView implementation
        public void CloseView()
        {
            this.Close();
        }

        public void ShowView()
        {
            this.Show();
        }

        public void ShowLink(string url)
        {
            System.Diagnostics.Process.Start(new ProcessStartInfo(url));
        }

        #endregion IShellView implementaion
        private void HandleKeyUp(object sender, KeyEventArgs e)
        {
            // While Alt is involved WPF reports Key.System and puts the real key in SystemKey; an
            // Alt release goes to HandlePicker(false) and is marked handled only if that returns
            // true.
            if ((e.Key == Key.System) & ((e.SystemKey == Key.RightAlt) || (e.SystemKey == Key.LeftAlt)))
            {
                if (ViewModel.HandlePicker(false))
                    e.Handled = true;
            }
            else if (e.Key == Key.System && ViewModel.CanHandlePicker())
            {
                // Other system keys are swallowed while the picker can act and an Alt key is still
                // down, so they go no further.
                if ((e.KeyboardDevice.IsKeyDown(Key.LeftAlt) || e.KeyboardDevice.IsKeyDown(Key.RightAlt)))
                {
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.RightAlt || e.Key == Key.LeftAlt)
            {
                if (ViewModel.HandlePicker(false))
                    e.Handled = true;
            }
        }

        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.System) & ((e.SystemKey == Key.RightAlt) || (e.SystemKey == Key.LeftAlt)))
            {
                // Key down mirrors key up but passes true and has no plain Alt branch.
                if (ViewModel.HandlePicker(true))
                    e.Handled = true;
            }
            else if (e.Key == Key.System && ViewModel.CanHandlePicker())
            {
                if ((e.KeyboardDevice.IsKeyDown(Key.LeftAlt) || e.KeyboardDevice.IsKeyDown(Key.RightAlt)))
                {
                    e.Handled = true;
                }
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            if(WindowState == WindowState.Maximized)
            {
                // Maximized gives a 5-unit border padding and top/right activity-control margin;
                // every other state resets both to zero.
                ContainingBorder.Padding = new Thickness(5);
                activityControl.Margin = new Thickness(0, 5, 5, 0);
            }
            else
            {
                ContainingBorder.Padding = new Thickness(0);
                activityControl.Margin = new Thickness(0, 0, 0, 0);
            }
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            ViewModel.SetActiveWindow();
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            UpdateProfileInfo();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateProfileInfo();
        }

        /// <summary>
        /// Starts at -1 so the first UpdateProfileInfo call always sees a screen change.
        /// </summary>
        private int screenNum = -1;
        private string _icmProfile = string.Empty;

        private void UpdateProfileInfo()
        {
            int num = Utilities.GetCurrentScreen(this);
            // The profile lookup runs only when the screen index changes, and the updates only
            // when the profile differs ignoring case; e.g. moving from screen 0 to screen 1 with
            // the same profile stores 1 and does nothing else.
            if(screenNum != num)
            {
                screenNum = num;
                string profile = Utilities.GetICMProfile((uint)screenNum);
                if (!profile.Equals(_icmProfile, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The view model must also implement IWindowModel and derive from
                    // ViewModelBase for the casts below.
                    _icmProfile = profile;
                    ((ViewModel as IWindowModel).ColorProfile) = _icmProfile;

                    StagingImage.UpdateProfile(_icmProfile, this);

                    (ViewModel as ViewModelBase).EventAggregator.GetEvent<ColorProfileChangedEvent>().Publish(new AlsarelUIEventArgs()
                    {
                        Context = ViewModel,
                        Payload = _icmProfile
                    });
                }
            }
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }


        /// <summary>
        /// Handles the SelectAll event of the Executed control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void SelectAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ViewModel.SelectAll();
        }

        /// <summary>
        /// Handles the CanExecute event of the CommandBinding control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // With a TextBox focused the command is disabled here and routing continues so other
            // handlers can act; otherwise it is enabled and routing stops.
            e.CanExecute = !(e.ContinueRouting = System.Windows.Input.FocusManager.GetFocusedElement(this) is TextBox);
        }
        
    }
}
