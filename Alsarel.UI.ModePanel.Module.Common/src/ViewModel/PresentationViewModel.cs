/*
 * Lists the connected displays as numbered labels and lets the user send the current picture view
 * to fullscreen on the chosen one. It also keeps the panel's fullscreen and view-settings flags,
 * player mode and renderer in step with the shell's current context. SetContext attaches the shell
 * view model; from then on, change notifications from the shell, the picture view model and the
 * current picture all lead back to UpdateView and SetPlayerMode. Entering or leaving fullscreen is
 * done only by publishing ShowFullscreenEvent with this panel's context.
 */
using LFWrapper;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using NG.Player;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{

    public class PresentationViewModel : ViewModelBase, IPresentationViewModel
    {
        /// <summary>
        /// Bit flags matching the StateFlags field that EnumDisplayDevices fills in; several can be
        /// set at once, so test them with bitwise checks rather than equality.
        /// </summary>
        [Flags]
        public enum DisplayDeviceStateFlags : int
        {
            /// <summary>The device is part of the desktop.</summary>
            AttachedToDesktop = 0x1,
            MultiDriver = 0x2,
            /// <summary>
            /// Set on the device the desktop uses as its primary display.
            /// </summary>
            PrimaryDevice = 0x4,
            /// <summary>Represents a pseudo device used to mirror application drawing for remoting or other purposes.</summary>
            MirroringDriver = 0x8,
            /// <summary>The device is VGA compatible.</summary>
            VGACompatible = 0x10,
            /// <summary>The device is removable; it cannot be the primary display.</summary>
            Removable = 0x20,
            /// <summary>The device has more display modes than its output devices support.</summary>
            ModesPruned = 0x8000000,
            Remote = 0x4000000,
            Disconnect = 0x2000000
        }

        /// <summary>
        /// The layout must match the Win32 DISPLAY_DEVICE structure field for field, and cb must
        /// hold its marshaled size before each call. Ansi marshaling matches the default character
        /// set of the import below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct DISPLAY_DEVICE
        {
            [MarshalAs(UnmanagedType.U4)]
            public int cb;
            /// <summary>
            /// ByValTStr with SizeConst makes an inline, fixed-length character buffer, so longer
            /// text is cut off at that length.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            [MarshalAs(UnmanagedType.U4)]
            public DisplayDeviceStateFlags StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        /// <summary>
        /// The native call returns false once iDevNum is past the last device.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);


        /// <summary>
        /// Set in the constructor, which also points the view's ViewModel back at this instance.
        /// </summary>
        public IPresentationView View { get; set; }

        ILibraryProvider _libraryProvider;
        IShellViewModel _svm;

        /// <summary>
        /// The command parameter is a string: "Exit" in any letter case leaves fullscreen, and any
        /// other value enters it.
        /// </summary>
        public AppCommand<Object> ShowFullscreenCommand { get; set; }

        bool _canChangeViewSettings;
        /// <summary>
        /// True only while the shell's current context is a picture view model, as set in
        /// UpdateView. PropertyChanged is raised only when the value really changes.
        /// </summary>
        public bool CanChangeViewSettings
        {
            get
            {
                return _canChangeViewSettings;
            }
            set
            {
                if (_canChangeViewSettings != value)
                {
                    _canChangeViewSettings = value;
                    OnPropertyChanged("CanChangeViewSettings");
                }
            }
        }

        bool _canShowFullscreen;
        public bool CanShowFullscreen
        {
            get
            {
                return _canShowFullscreen;
            }
            set
            {
                if (_canShowFullscreen != value)
                {
                    _canShowFullscreen = value;
                    OnPropertyChanged("CanShowFullscreen");
                }
            }
        }

        INitroRenderer _renderer;
        /// <summary>
        /// Taken from the picture view model's view in UpdateView. Its StereoMode becomes the
        /// payload when fullscreen is entered.
        /// </summary>
        public INitroRenderer Renderer
        {
            get
            {
                return _renderer;
            }
            private set
            {
                if (_renderer != value)
                {
                    _renderer = value;
                    OnPropertyChanged("Renderer");
                }
            }
        }

        private ObservableCollection<string> _availableScreens;
        /// <summary>
        /// GetScreenInfo replaces the whole collection rather than clearing it, so bindings get one
        /// PropertyChanged for the new instance.
        /// </summary>
        public ObservableCollection<string> AvailableScreens
        {
            get
            {
                return _availableScreens;
            }
            private set
            {
                if( _availableScreens != value)
                {
                    _availableScreens = value;
                    OnPropertyChanged("AvailableScreens");
                }
            }
        }
        string _selectedScreen = string.Empty;
        /// <summary>
        /// Holds one of the AvailableScreens strings; OnShowFullscreenCommand finds the target
        /// display by matching this exact string.
        /// </summary>
        public string SelectedScreen
        {
            get
            {
                return _selectedScreen;
            }
            set
            {
                if( _selectedScreen != value )
                {
                    _selectedScreen = value;
                    OnPropertyChanged("SelectedScreen");
                }
            }
        }

        IPicture _currentPicture;
        NGStereoMode _playerMode;
        /// <summary>
        /// The setter passes a changed value on to _pvm.PlayerMode, so it relies on _pvm already
        /// being assigned.
        /// </summary>
        public NGStereoMode PlayerMode
        {
            get
            {
                return _playerMode;
            }
            set
            {
                if( _playerMode != value )
                {
                    _playerMode = value;
                    OnPropertyChanged("PlayerMode");
                    _pvm.PlayerMode = _playerMode;
                }
            }
        }
        IPictureViewModel _pvm;
        /// <summary>
        /// Screens are listed at once, so AvailableScreens is filled before any context is set. The
        /// false argument makes Prism keep only a weak reference to this subscriber, and handlers
        /// run on the UI thread.
        /// </summary>
        public PresentationViewModel(IEventAggregator eventAggr,
            IRegionManager regMgr,
            IPresentationView view,
            ILibraryProvider libraryProvider)
            : base(eventAggr, regMgr)
        {
            this.View = view;
            View.ViewModel = this;
            _libraryProvider = libraryProvider;
            ShowFullscreenCommand = new AppCommand<object>(OnShowFullscreenCommand);
            GetScreenInfo();
   
            EventAggregator.GetEvent<SelectedPicsChangedEvent>().Subscribe(OnSelectedPicsChangedEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<DisplaysUpdatedEvent>().Subscribe(OnDisplaysUpdatedEvent, ThreadOption.UIThread, false);
        }

        /// <summary>
        /// Moves the PropertyChanged handler from the old shell to the new one. If newContext is
        /// not an IShellViewModel, _svm becomes null and nothing more is wired.
        /// </summary>
        public void SetContext(Object newContext)
        {
            if (_svm != null)
            {
                (_svm as INotifyPropertyChanged).PropertyChanged -= ShellViewModel_PropertyChanged;
            }
            MyContext = newContext;
            _svm = MyContext as IShellViewModel;
            if (_svm != null)
            {
                (_svm as INotifyPropertyChanged).PropertyChanged += ShellViewModel_PropertyChanged;
                // UpdateView may already set _pvm and subscribe to it, so the block below reads a
                // _pvm that is in place.
                UpdateView(_svm.SelectedPics.Count);
                if (_svm.CurrentContext is IPictureViewModel)    // should be...
                {
                    _pvm = _svm.CurrentContext as IPictureViewModel;
                    
                    // Watching the current picture lets a HasPerspectiveStack change refresh the
                    // panel.
                    _currentPicture = _pvm.CurrentPicture;
                    (_currentPicture as INotifyPropertyChanged).PropertyChanged += CurrentPicture_PropertyChanged;
                    SetPlayerMode();
                }
            }
        }

        /// <summary>
        /// In fullscreen the mode is read from the fullscreen view model, otherwise from the
        /// picture view model. Writing PlayerMode sends it back to _pvm only if it differs, so the
        /// round trip stops.
        /// </summary>
        private void SetPlayerMode()
        {
            if( _pvm != null )
            {
                if (_pvm.ShowingFullscreen)
                {
                    PlayerMode = _pvm.FullscreenVM.PlayerMode;
                }
                else
                {
                    PlayerMode = _pvm.PlayerMode;
                }
            }
        }

        /// <summary>
        /// For each screen, the first call gets adapter number deviceNum. The second call, given
        /// that adapter's name, gets its first monitor into the same struct. The label uses the
        /// NGLoader name at the same index, or else the monitor's DeviceString. For example, with
        /// two screens and names "" and "B", the labels are "1: " plus the DeviceString, then "2:
        /// B". The name list must have at least as many entries as there are screens.
        /// </summary>
        void GetScreenInfo()
        {
            AvailableScreens = new ObservableCollection<string>();

            DISPLAY_DEVICE dd = new DISPLAY_DEVICE();
            dd.cb = Marshal.SizeOf(dd);
            var info = NGLoader.GetMonitorNames();
            uint deviceNum = 0;
            System.Collections.Generic.IList<string> _monitorNames = info;
            foreach (Screen scr in Screen.AllScreens)
            {
                var res = EnumDisplayDevices(null, deviceNum, ref dd, 0);
                var res2 = EnumDisplayDevices(dd.DeviceName, 0, ref dd, 0);
                var name = _monitorNames[(int)deviceNum];
                if (string.IsNullOrEmpty(name)) name = dd.DeviceString;
                AvailableScreens.Add(string.Format("{0}: {1}", deviceNum + 1, name));
                deviceNum++;
                // The same struct is reused, so its size is set again before the next pair of
                // calls.
                dd.cb = Marshal.SizeOf(dd);
            }

            // After every refresh the selection goes back to the first entry; at least one screen
            // must be present.
            SelectedScreen = AvailableScreens[0];            
        }

        /// <summary>
        /// Gets _pvm and subscribes to it only the first time a picture context is seen. After that
        /// it updates the flags and the renderer from the current context.
        /// </summary>
        void UpdateView(int selectedCount)
        {
            if (_svm.CurrentContext is IPictureViewModel)    // should be...
            {
                if (_pvm == null)
                {
                    _pvm = _svm.CurrentContext as IPictureViewModel;
                    (_pvm as INotifyPropertyChanged).PropertyChanged += _pvm_PropertyChanged;
                }
                SetPlayerMode();
            }

            // Both flags follow the same test, so they always change together.
            CanShowFullscreen = _svm.CurrentContext is IPictureViewModel;
            CanChangeViewSettings = _svm.CurrentContext is IPictureViewModel;

            if (CanShowFullscreen && _svm.CurrentContext is IPictureViewModel)
            {
                Renderer = _pvm.View.Renderer;
            }
        }

        /// <summary>
        /// The parameter must be a string. On entering, the index is the label's position in the
        /// list, so "2: ..." gives display 1. If the selection is not in the list, nothing is
        /// published.
        /// </summary>
        private void OnShowFullscreenCommand(object param)
        {
            if (((string)param).Equals("Exit", System.StringComparison.InvariantCultureIgnoreCase))
            {
                // Exit fullscreen
                EventAggregator.GetEvent<ShowFullscreenEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext });
            }
            else
            {
                // Enter fullscreen
                int displayIndex = AvailableScreens.IndexOf(_selectedScreen);
                if (displayIndex != -1)
                {
                    (_svm.CurrentContext as IPictureViewModel).FullscreenScreen = displayIndex;
                    EventAggregator.GetEvent<ShowFullscreenEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = Renderer.StereoMode });
                }
            }
        }
        /// <summary>
        /// A display change rebuilds the list, which also resets SelectedScreen.
        /// </summary>
        private void OnDisplaysUpdatedEvent(object param)
        {
            GetScreenInfo();
        }
        /// <summary>
        /// Acts only for events that belong to this panel's context. The count is 0 when the
        /// payload is not an ObservableCollection&lt;IPicture&gt;. The old picture is always
        /// unhooked, but a new one is hooked only when exactly one picture is selected.
        /// </summary>
        private void OnSelectedPicsChangedEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                System.Collections.ObjectModel.ObservableCollection<IPicture> selPics = eventArgs.Payload as System.Collections.ObjectModel.ObservableCollection<IPicture>;
                int selectedPictureCount = (selPics == null) ? 0 : selPics.Count;
                UpdateView(selectedPictureCount);
                if (_currentPicture != null)
                {
                    (_currentPicture as INotifyPropertyChanged).PropertyChanged -= CurrentPicture_PropertyChanged;
                }

                if (selPics != null && selPics.Count == 1)
                {
                    _currentPicture = selPics[0];

                    (_currentPicture as INotifyPropertyChanged).PropertyChanged += CurrentPicture_PropertyChanged;
                }
            }
        }

        private void CurrentPicture_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ( e.PropertyName.Equals("HasPerspectiveStack", System.StringComparison.InvariantCultureIgnoreCase))
            {
                UpdateView(_svm.SelectedPics.Count);
            }
        }
        private void ShellViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("CurrentContext", System.StringComparison.InvariantCultureIgnoreCase))
            {
                UpdateView(_svm.SelectedPics.Count);
            }
        }

        /// <summary>
        /// PlayerMode or FullscreenVM changes can change which mode SetPlayerMode reads, so it runs
        /// again.
        /// </summary>
        private void _pvm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("PlayerMode", System.StringComparison.InvariantCultureIgnoreCase) ||
                e.PropertyName.Equals("FullscreenVM", System.StringComparison.InvariantCultureIgnoreCase))
            {
                SetPlayerMode();
            }
        }


        #region IPresentationViewModel Members

        /// <summary>
        /// Explicit interface member that reads and writes the base class MyContext.
        /// </summary>
        object IPresentationViewModel.MyContext
        {
            get
            {
                return MyContext;
            }
            set
            {
                MyContext = value;
            }
        }

        #endregion
    }
}
