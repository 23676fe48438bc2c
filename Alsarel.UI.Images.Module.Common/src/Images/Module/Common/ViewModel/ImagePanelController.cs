using System;
using System.Collections.Generic;
using System.Windows;
using System.Collections;
using System.Collections.ObjectModel;

using Alsarel.UI.Common;
using Alsarel.UI.Models;
using Alsarel.UI.Common.Events;
using Unity;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using LFWrapper;
using NG.Player;

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// ImagePanelController
    /// </summary>
    public class ImagePanelController : ViewModelBase, IImagePanelController
    {
        #region "Private Members"

        private IUnityContainer _container;
        private IAppModel _appModel;
        private Stack<ContextItem> _contextStack = new Stack<ContextItem>();

        private object _currentImagesPanelView = null;
        private IDeviceViewModel _deviceVM = null;
        private IEventsViewModel _eventsVM = null;
        private IPicturesViewModel _picsVM = null;
        private IAlbumViewModel _albumVM = null;
        private IPictureViewModel _pictureVM = null;
        private IWebAlbumViewModel _webAlbumVM = null;
        private IDepthEditorViewModel _depthEditorVM = null;

        private ContextItem _currentContext = null;

        private bool _bShowFullscreen = false;
        private NGStereoMode _fullscreenMode = NGStereoMode.kOff;


        #endregion

        #region "Public Members"

        /// <summary>
        /// Gets or sets the current images panel view.
        /// </summary>
        public object CurrentImagesPanelView
        { 
            get { return _currentImagesPanelView; } 
            set 
            {
                // The change notice fires only when the reference changes, so showing the same
                // view again raises nothing.
                if (_currentImagesPanelView != value)
                {
                    _currentImagesPanelView = value;
                    OnPropertyChanged("CurrentImagesPanelView");
                }
            }
        }


        private IWindowModel MyShellContext
        {
            get { return MyContext as IWindowModel; }
        }

        #endregion

        #region "Constructors"

        /// <summary>
        /// Initializes a new instance of the <see cref="ImagePanelController"/> class.
        /// </summary>
        /// <param name="eventAggr">The event aggregation to use.</param>
        /// <param name="regMgr">The region manager to use.</param>
        /// <param name="container">The unity container to use.</param>
        public ImagePanelController(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container, IAppModel appModel)
            : base(eventAggr, regMgr)
        {
            _appModel = appModel;

            _container = container;

            //incoming messages
            EventAggregator.GetEvent<ShowPictureLibraryEvent>().Subscribe(ShowPictureLibrary, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowDeviceEvent>().Subscribe(ShowDevice, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowAllPicturesEvent>().Subscribe(ShowAllPictures, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowEventsEvent>().Subscribe(ShowEvents, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowPictureEvent>().Subscribe(ShowPicture, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowPictureFullscreenEvent>().Subscribe(ShowPictureFullscreen, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowFilmstripPictureEvent>().Subscribe(ShowFilmstripPicture, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowNoFilmstripPictureEvent>().Subscribe(ShowNoFilmstripPicture, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowAlbumEvent>().Subscribe(ShowAlbum, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowWebAlbumEvent>().Subscribe(ShowWebAlbum, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowDepthEditorEvent>().Subscribe(ShowDepthEditor, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowDepthFXEvent>().Subscribe(ShowDepthFX, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowAdjustmentsEvent>().Subscribe(ShowAdjustments, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowAnimationEvent>().Subscribe(ShowAnimation, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<GoBackEvent>().Subscribe(GoBack, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ApplyFilterEvent>().Subscribe(ApplyFilter, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<DeviceDisconnectedEvent>().Subscribe(DeviceDisconnected, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<SelectAllItemsEvent>().Subscribe(OnSelectAllItems, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<UnSelectAllItemsEvent>().Subscribe(OnUnSelectAllItems, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<UserDisconnectedEvent>().Subscribe(UserDisconnected, ThreadOption.UIThread, false);
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        public override void Dispose(bool disposing)
        {
            // Only view models that were created are disposed; _depthEditorVM is never disposed
            // here.
            base.Dispose(disposing);

            if (disposing)
            {
                if (_pictureVM != null)
                    ((IDisposable)_pictureVM).Dispose();
                if (_eventsVM != null)
                    ((IDisposable)_eventsVM).Dispose();
                if (_deviceVM != null)
                    ((IDisposable)_deviceVM).Dispose();
                if (_picsVM != null)
                    ((IDisposable)_picsVM).Dispose();
                if (_albumVM != null)
                    ((IDisposable)_albumVM).Dispose();
                if (_webAlbumVM != null)
                    ((IDisposable)_webAlbumVM).Dispose();
            }
        }

        /// <summary>
        /// Initializes panel controller as per given panel mode
        /// </summary>
        /// <param name="mode">The panel mode to use</param>
        public void Init(ImagePanelMode mode)
        {
            // The album view model is created in every mode; only an AlbumWindow marks it
            // standalone, and only when it is created here.
            if (_albumVM == null)
            {
                _albumVM = _container.Resolve<IAlbumViewModel>();
                _albumVM.MyContext = MyContext;
                if (mode == ImagePanelMode.AlbumWindow)
                    _albumVM.IsStandaloneWindow = true;
            }
            CreatePictureViewModel();

            // Library-only view models are created ahead of time only for the shell window; the
            // Show handlers still create them on first use in other modes.
            if (mode == ImagePanelMode.ShellWindow)
            {
                if (_eventsVM == null)
                {
                    _eventsVM = _container.Resolve<IEventsViewModel>();
                    _eventsVM.MyContext = MyContext;
                }
                if (_picsVM == null)
                {
                    _picsVM = _container.Resolve<IPicturesViewModel>();
                    _picsVM.MyContext = MyContext;
                }
                if (_deviceVM == null)
                {
                    _deviceVM = _container.Resolve<IDeviceViewModel>();
                    _deviceVM.MyContext = MyContext;
                }
            }
        }

        /// <summary>
        /// shows picture library event handler.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void ShowPictureLibrary(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                // Only "Events" and the listed filter names are handled; any other string, or a
                // payload that is not a string, is ignored. Filter names are passed on unchanged
                // so ShowAllPictures can hand them to LoadPictures.
                switch (eventArgs.Payload as string)
                {
                    case "Events":
                        EventAggregator.GetEvent<ShowEventsEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext });
                        break;
                    case "All":
                    case "PerspectiveShiftExists":
                    case "LastImported":
                    case "Flagged":
                    case "Rejected":
                    case "LastWeek":
                    case "LastMonth":
                    case "Unprocessed":
                        EventAggregator.GetEvent<ShowAllPicturesEvent>().Publish(eventArgs);
                        break;
                    default:
                        break;
                }
            }
        }

        

        /// <summary>
        /// shows all pictures event handler.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void ShowAllPictures(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if (_picsVM == null)
                {
                    _picsVM = _container.Resolve<IPicturesViewModel>();
                    _picsVM.MyContext = MyContext;
                }
                //store the previous context
                SaveContext(_currentContext);

                _picsVM.LoadPictures(eventArgs.Payload as string);
                ShowView(_picsVM.View, "PicturesView");
                MyShellContext.Pictures = _picsVM.CurrentPictures;
                SetContext(_picsVM);
                // GetContext reads MyShellContext.CurrentContext, so it must run after SetContext
                // or the item would record the view being left.
                _currentContext = GetContext(eventArgs.Payload);

                //show the view modes
                EventAggregator.GetEvent<ShowViewModesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = true });
            }
        }

        /// <summary>
        /// shows device event handler.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void ShowDevice(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if (_deviceVM == null)
                {
                    _deviceVM = _container.Resolve<IDeviceViewModel>();
                    _deviceVM.MyContext = MyContext;
                }
                //store the previous context
                SaveContext(_currentContext);

                ShowView(_deviceVM.View, "DeviceView");
                _deviceVM.CurrentDevice = (IUsbCamera)eventArgs.Payload;
                SetContext(_deviceVM);
                // ContextItem is built after CurrentDevice is assigned, so the stored parameter is
                // the device in this event's payload.
                _currentContext = GetContext(_deviceVM.CurrentDevice);

                //show the view modes
                EventAggregator.GetEvent<ShowViewModesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = false });
            }
        }

        /// <summary>
        /// shows events event handler.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void ShowEvents(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if (_eventsVM == null)
                {
                    _eventsVM = _container.Resolve<IEventsViewModel>();
                    _eventsVM.MyContext = MyContext;
                }
                //store the previous context
                SaveContext(_currentContext);

                //get the current library
                object payLoad = GetCurrentLibrary();
                _eventsVM.CurrentLibrary = payLoad as ILibrary;

                ShowView(_eventsVM.View, "EventsView");
                SetContext(payLoad);

                // The events view stores no parameter; GoBack restores only its view and picture
                // list.
                _currentContext = GetContext(null);

                //show the view modes
                EventAggregator.GetEvent<ShowViewModesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = false });
            }
        }

        /// <summary>
        /// shows web album event handler.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void ShowWebAlbum(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if (_webAlbumVM == null)
                {
                    _webAlbumVM = _container.Resolve<IWebAlbumViewModel>();
                    _webAlbumVM.MyContext = MyContext;
                }
                //store the previous context
                SaveContext(_currentContext);

                ShowView(_webAlbumVM.View, "WebAlbumView");
                _webAlbumVM.CurrentWebAlbum = (IWebAlbum)eventArgs.Payload;
                MyShellContext.Pictures = null;
                SetContext(_webAlbumVM);
                _currentContext = GetContext(_webAlbumVM.CurrentWebAlbum as IWebAlbum);

                //show the view modes
                EventAggregator.GetEvent<ShowViewModesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = false });
            }
        }

        /// <summary>
        /// shows album event handler.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void ShowAlbum(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if (_albumVM == null)
                {
                    _albumVM = _container.Resolve<IAlbumViewModel>();
                    _albumVM.MyContext = MyContext;
                }
                //store the previous context
                SaveContext(_currentContext);

                ShowView(_albumVM.View, "AlbumView");
                _albumVM.CurrentAlbum = (IAlbum)eventArgs.Payload;
                MyShellContext.Pictures = _albumVM.CurrentPictures;
                SetContext(_albumVM);
                _currentContext = GetContext(_albumVM.CurrentAlbum as IAlbum);

                //show the view modes
                EventAggregator.GetEvent<ShowViewModesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = true });
            }
        }


        /// <summary>
        /// shows picture fullscreen event handler.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void ShowPictureFullscreen(AlsarelUIPictureEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                CreatePictureViewModel();

                // The flag carries fullscreen intent over to the filmstrip or no-filmstrip handler
                // that this publish triggers; that handler clears it once it has shown the
                // picture.
                _bShowFullscreen = true;
                _fullscreenMode = (NGStereoMode)eventArgs.Payload;

                // The picture is sent along the path that matches the current filmstrip setting,
                // so opening fullscreen does not change that setting.
                if (_pictureVM.ShowingFilmstrip)
                    EventAggregator.GetEvent<ShowFilmstripPictureEvent>().Publish(new AlsarelUIEventArgs { Context = eventArgs.Context, Payload = eventArgs.Picture });
                else
                    EventAggregator.GetEvent<ShowNoFilmstripPictureEvent>().Publish(new AlsarelUIEventArgs { Context = eventArgs.Context, Payload = eventArgs.Picture });
            }
        }

        
        /// <summary>
        /// shows depth editor with the picture event handler.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void ShowDepthEditor(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                SwitchToPictureView();
            }
        }


        /// <summary>
        /// shows depth fx with the picture event handler.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void ShowDepthFX(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                SwitchToPictureView();
            }
        }

        /// <summary>
        /// shows adjustments with the picture event handler.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void ShowAdjustments(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                SwitchToPictureView();
            }
        }


        /// <summary>
        /// shows animation with the picture event handler.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void ShowAnimation(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                SwitchToPictureView();
            }
        }


        /// <summary>
        /// Switches the content view to picture view to display PictureViewModel associated with the current picture
        /// </summary>
        private void SwitchToPictureView()
        {
            IPicture currentPic = null;

            //if the context is depth editor, try to move to the picture view of the same picture
            if (_currentContext.ContextData is IDepthEditorViewModel && _currentContext.Picture != null)
                currentPic = _currentContext.Picture as IPicture;
            // In album and library views the picture comes from the selection: the first selected
            // picture, or else the first in the list.
            if (_currentContext.ContextData is IAlbumViewModel || _currentContext.ContextData is IPicturesViewModel)
                currentPic = GetCurrentPicture();

            // In any other context, or when there is no picture, nothing changes.
            if (currentPic != null)
            {
                ViewPicture(new AlsarelUIEventArgs { Context = MyContext, Payload = currentPic });

                //update the pictures selection
                ObservableCollection<IPicture> pics = new ObservableCollection<IPicture>();
                pics.Add(currentPic);
                EventAggregator.GetEvent<SelectedPicsChangedEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = pics });
            }
        }


        /// <summary>
        /// Views the depth editor view with the given picture
        /// </summary>
        /// <param name="pic">The picture.</param>
        private void ViewDepthEditor(IPicture pic)
        {
            if (pic == null)
                return;

            if (_depthEditorVM == null)
            {
                _depthEditorVM = _container.Resolve<IDepthEditorViewModel>();
                _depthEditorVM.MyContext = MyContext;
            }
            //store the previous context
            SaveContext(_currentContext);

            ShowView(_depthEditorVM.View, "DepthEditorView");
            _depthEditorVM.CurrentPicture = pic;
            SetContext(_depthEditorVM);
            _currentContext = GetContext(null);

            //show the view modes
            EventAggregator.GetEvent<ShowViewModesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = true });
        }


        /// <summary>
        /// Views the depth fx view with the given picture
        /// </summary>
        /// <param name="pic">The picture.</param>
        private void ViewDepthFX(IPicture pic)
        {
        }


        /// <summary>
        /// shows picture  event handler.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void ShowPicture(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                ViewPicture(eventArgs);
            }
        }

        private void ViewPicture(AlsarelUIEventArgs eventArgs)
        {
            CreatePictureViewModel();

            // Clearing the flag stops a stale fullscreen request from an earlier call being
            // replayed when a picture is opened normally.
            _bShowFullscreen = false;

            if (_pictureVM.ShowingFilmstrip)
                EventAggregator.GetEvent<ShowFilmstripPictureEvent>().Publish(eventArgs);
            else
                EventAggregator.GetEvent<ShowNoFilmstripPictureEvent>().Publish(eventArgs);
        }


        /// <summary>
        /// shows picture for single picture mode event handler.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void ShowNoFilmstripPicture(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                CreatePictureViewModel();
                _pictureVM.ShowingFilmstrip = false;
                // ParentContext is taken before SetContext replaces CurrentContext, so it records
                // the view being left.
                _pictureVM.ParentContext = MyShellContext.CurrentContext;

                //store the previous context
                SaveContext(_currentContext);

                ShowView(_pictureVM.View, "PictureView");
                _pictureVM.ShowPicture((IPicture)eventArgs.Payload);
                SetContext(_pictureVM);
                _currentContext = GetContext(null);

                //show the view modes
                EventAggregator.GetEvent<ShowViewModesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = true });
                // ShowFullscreenEvent is published only after the picture view is shown and the
                // context is set, so it acts on the picture that was just loaded.
                if (_bShowFullscreen)
                {
                    EventAggregator.GetEvent<ShowFullscreenEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _fullscreenMode });
                    _bShowFullscreen = false;
                }
            }
        }


        /// <summary>
        /// shows picture for picture mode with filmstrip event handler.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void ShowFilmstripPicture(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                CreatePictureViewModel();
                _pictureVM.ShowingFilmstrip = true;
                _pictureVM.ParentContext = MyShellContext.CurrentContext;

                //store the previous context
                SaveContext(_currentContext);

                ShowView(_pictureVM.View, "PictureView");
                _pictureVM.ShowPicture((IPicture)eventArgs.Payload);
                SetContext(_pictureVM);
                _currentContext = GetContext(null);

                //show the view modes
                EventAggregator.GetEvent<ShowViewModesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = true });
                if (_bShowFullscreen)
                {
                    EventAggregator.GetEvent<ShowFullscreenEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _fullscreenMode });
                    _bShowFullscreen = false;
                }
            }
        }

        /// <summary>
        /// Creates the picture view model if it is not already created
        /// </summary>
        private void CreatePictureViewModel()
        {
            if (_pictureVM == null)
            {
                _pictureVM = _container.Resolve<IPictureViewModel>();
                _pictureVM.SetContext(MyContext);
            }
        }

        


        /// <summary>
        /// goes back event handler.
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void GoBack(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                IPicture pic = null;
                //if exit depth editor/effects/animation, just exit from it
                if ((_currentContext.ContextData is IPictureViewModel) && ((_currentContext.ContextData as IPictureViewModel).PictureMode != PictureMode.Normal) && ((_currentContext.ContextData as IPictureViewModel).PictureMode != PictureMode.AlbumMode))
                {
                    (_currentContext.ContextData as IPictureViewModel).ExitMode();
                }
                else
                {
                    if (_currentContext.ContextData is IPictureViewModel)
                    {
                        IPictureViewModel pvm = _currentContext.ContextData as IPictureViewModel;
                        //remember the picture here
                        pic = pvm.CurrentPicture as IPicture;

                        // Going back while fullscreen only publishes ShowFullscreenEvent with no
                        // payload and returns, leaving the stack and the current context
                        // unchanged.
                        if (pvm.ShowingFullscreen)
                        {
                            EventAggregator.GetEvent<ShowFullscreenEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext });
                            return;
                        }

                        //close the picture in the picture view before moving to the parent context
                        if (_contextStack.Count == 0)
                            return;
                        pvm.ClosePicture();
                    }

                    // The stack must hold a prior context here; going back from the first view
                    // shown does nothing, since SaveContext only ever pushes non-null items and nothing
                    // else fills the stack.
                    if (_contextStack.Count == 0)
                        return;
                    _currentContext = _contextStack.Pop();
                    // A popped context with no view is dropped without being shown, so
                    // _currentContext then points to it while the panel keeps its old view.
                    if (_currentContext.ContextView != null)
                    {
                        CurrentImagesPanelView = _currentContext.ContextView;
                        MyShellContext.Pictures = _currentContext.Pictures as IObservableNativeCollection<IPicture>;
                        if (_currentContext.ContextData is IPictureViewModel && _currentContext.Picture != null)
                        {
                            //show the current picture in the picture view
                            _pictureVM.ShowPicture(_currentContext.Picture as IPicture);
                        }
                        if (_currentContext.ContextData is IAlbumViewModel)
                        {
                            IAlbumViewModel avm = _currentContext.ContextData as IAlbumViewModel;
                            // Album and pictures view models are shared, so the popped album or
                            // filter string is put back before showing; otherwise the view keeps
                            // whatever was loaded after it.
                            avm.CurrentAlbum = _currentContext.ContextParameter as IAlbum;
                            if (pic != null)
                            {
                                avm.ShowCurrentPicture(pic);
                            }
                        }
                        if (_currentContext.ContextData is IPicturesViewModel)
                        {
                            IPicturesViewModel pvm = _currentContext.ContextData as IPicturesViewModel;
                            pvm.LoadPictures(_currentContext.ContextParameter as string);
                            if (pic != null)
                            {
                                pvm.ShowCurrentPicture(pic);
                            }
                        }

                        SetContext(_currentContext.ContextData);
                        //maintain the last loaded selection
                        EventAggregator.GetEvent<UpdateLibrarySelectionEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _currentContext });

                        //show the view modes
                        EventAggregator.GetEvent<ShowViewModesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = !(_currentContext.ContextData is IDeviceViewModel) });
                    }
                }
            }
        }

        private void UserDisconnected(object arg)
        {
            // Only an open web album view reacts to the user signing out.
            if (MyShellContext.CurrentContext is IWebAlbumViewModel)
            {
                EventAggregator.GetEvent<SwitchFromWebAlbumEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext });
            }
        }

        /// <summary>
        /// Devices the disconnected.
        /// </summary>
        /// <param name="arg">The arg.</param>
        private void DeviceDisconnected(object arg)
        {
            if (MyShellContext.CurrentContext is IDeviceViewModel)
            {
                IDeviceViewModel dvm = (IDeviceViewModel)MyShellContext.CurrentContext;

                bool bConnected = false;
                // The device view is left only when its camera is no longer in _appModel.Devices;
                // a disconnect of some other camera leaves it open.
                foreach (IUsbCamera cam in _appModel.Devices)
                {
                    if (cam == dvm.CurrentDevice)
                    {
                        bConnected = true;
                        break;
                    }
                }

                if (!bConnected)
                {
                    // CurrentDevice is cleared before the switch event is published, so the view
                    // no longer refers to the missing camera.
                    dvm.CurrentDevice = null;
                    EventAggregator.GetEvent<SwitchFromDeviceEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext });
                }
            }
        }


        /// <summary>
        /// handles the select all items
        /// </summary>
        /// <param name="eventArgs"></param>
        private void OnSelectAllItems(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if (MyShellContext.CurrentContext is IPictureContainer)
                {
                    IPictureContainer ipc = (IPictureContainer)MyShellContext.CurrentContext;
                    ipc.SelectAll();
                }
                else if (MyShellContext.CurrentContext is IDeviceViewModel)
                {
                    IPictureContainer ipc = _deviceVM as IPictureContainer;
                    ipc.SelectAll();
                }
            }
        }


        /// <summary>
        /// handles the unselect all items
        /// </summary>
        /// <param name="eventArgs"></param>
        private void OnUnSelectAllItems(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if (MyShellContext.CurrentContext is IPictureContainer)
                {
                    IPictureContainer ipc = (IPictureContainer)MyShellContext.CurrentContext;
                    ipc.UnSelectAll();
                }
                else if (MyShellContext.CurrentContext is IDeviceViewModel)
                {
                    IPictureContainer ipc = _deviceVM as IPictureContainer;
                    ipc.UnSelectAll();
                }
            }
        }


        /// <summary>
        /// Handles the ApplyFilter event for the ImagePanel
        /// </summary>
        /// <param name="eventArgs">The <see cref="Alsarel.UI.Common.Events.AlsarelUIEventArgs"/> instance containing the event data.</param>
        private void ApplyFilter(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                // The filter goes only to the view model matching the current context, and only if
                // it exists; in any other context it is ignored.
                if (MyShellContext.CurrentContext is IPictureViewModel && _pictureVM != null)
                    _pictureVM.ApplyFilter((string)eventArgs.Payload);
                else if (MyShellContext.CurrentContext is IAlbumViewModel && _albumVM != null)
                    _albumVM.ApplyFilter((string)eventArgs.Payload);
                else if (MyShellContext.CurrentContext is IPicturesViewModel && _picsVM != null)
                    _picsVM.ApplyFilter((string)eventArgs.Payload);
            }
        }


        /// <summary>
        /// calls the picture view model to close it
        /// </summary>
        private void ClosePictureView()
        {
            if (_pictureVM != null)
                _pictureVM.ClosePicture();
        }

        /// <summary>
        /// Saves the context.
        /// </summary>
        /// <param name="ci">The ci.</param>
        private void SaveContext(ContextItem ci)
        {
            // A null context is never pushed, so the stack holds only contexts that were actually
            // shown.
            if (ci != null)
                _contextStack.Push(ci);
        }


        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns></returns>
        private ContextItem GetContext(object param)
        {
            object pic = null;
            // The current picture is stored only for picture and depth editor contexts so GoBack
            // can show it again; other contexts store null.
            if (MyShellContext.CurrentContext is IPictureViewModel)
            {
                pic = (MyShellContext.CurrentContext as IPictureViewModel).CurrentPicture;
            }
            else if (MyShellContext.CurrentContext is IDepthEditorViewModel)
            {
                pic = (MyShellContext.CurrentContext as IDepthEditorViewModel).CurrentPicture;
            }

            return new ContextItem()
            {
                ContextView = _currentImagesPanelView,
                ContextData = MyShellContext.CurrentContext,
                ContextParameter = param,
                Picture = pic,
                Pictures = MyShellContext.Pictures
            };
        }

        /// <summary>
        /// Gets the current library.
        /// </summary>
        /// <returns></returns>
        private object GetCurrentLibrary()
        {
            IShellViewModel ivm = MyContext as IShellViewModel;
            if (ivm != null)
            {
                return ivm.CurrentLibrary;
            }
            return null;
        }


        /// <summary>
        /// Gets the current picture from the selection
        /// </summary>
        /// <returns></returns>
        private IPicture GetCurrentPicture()
        {
            IShellViewModel ivm = MyContext as IShellViewModel;
            if (ivm != null)
            {
                // The selection wins over the list; an empty or missing selection falls back to
                // the first picture in the list, and both empty gives null.
                if (ivm.SelectedPics != null && ivm.SelectedPics.Count > 0)
                    return ivm.SelectedPics[0];
                else if (ivm.Pictures != null && ivm.Pictures.Count > 0)
                    return ivm.Pictures.GetItemAtIndex(0);
            }
            return null;
        }


        /// <summary>
        /// Sets the context.
        /// </summary>
        /// <param name="newContext">The new context.</param>
        private void SetContext(object newContext)
        {
            //set the appropriate context
            MyShellContext.CurrentContext = newContext;
            //notify of the change
            EventAggregator.GetEvent<ChangeContextEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = newContext });
        }

        /// <summary>
        /// Shows the view.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="viewName">Name of the view.</param>
        private void ShowView(object view, String viewName)
        {
            // Any view other than the picture view closes the open picture first, so the picture
            // view model does not keep it loaded while hidden. The name match ignores case.
            if (!viewName.Equals("PictureView", StringComparison.InvariantCultureIgnoreCase))
            {
                ClosePictureView();
            }
            CurrentImagesPanelView = view;
        }

        #endregion

        object IImagePanelController.MyContext
        {
            get
            {
                return this.MyContext;
            }
            set
            {
                this.MyContext = value;
            }
        }
    }


}
