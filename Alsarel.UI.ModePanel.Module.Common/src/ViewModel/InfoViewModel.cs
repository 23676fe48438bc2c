/*
 * Chooses the info view the mode panel shows for the shell's current context, and for album and
 * all-pictures views adds a single-picture info sub-view when exactly one picture is selected.
 * GetViewForContext matches the current context by type, resolves each info view from the Unity
 * container the first time it is needed and caches it, records InfoViewName and passes the context
 * to the chosen view. The selection-change handler uses InfoViewName and the last returned view to
 * rebuild the sub-view, so GetViewForContext must have returned a composite view before a
 * selection event can update it. MyContext is read both as an IWindowModel and as an
 * IShellViewModel.
 */
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System;
using System.Collections.Generic;

namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    public class InfoViewModel : ViewModelBase, IInfoViewModel
    {
        /// <summary>
        /// Used to resolve the cached info views lazily and to resolve a picture info sub-view each
        /// time one is needed.
        /// </summary>
        private IUnityContainer _container;
        private IAppModel _appModel;
        /// <summary>
        /// The last returned view that implements IInfoSubView; selection events push their new
        /// sub-view into it.
        /// </summary>
        private IInfoSubView _lastView;

        #region Properties
        public IInfoView View { get; set; }
        /// <summary>
        /// Set only by GetViewForContext; the selection handler compares it case-insensitively to
        /// decide whether a sub-view applies.
        /// </summary>
        public string InfoViewName { get; set; }
        private IInfoSubView _SubView;
        public IInfoSubView SubView
        {
            get
            {
                return _SubView;
            }
            set
            {
                if (_SubView != value)
                {
                    _SubView = value;
                    OnPropertyChanged(nameof(SubView));
                }
            }
        }
        #endregion properties

        /// <summary>
        /// One cached view per kind of context, each resolved on first use and reused on later
        /// calls.
        /// </summary>
        private IPictureInfoView _picVM;
        private IEventInfoView _eventInfoVM;
        private IAlbumInfoView _albumInfoVM;
        private IDeviceInfoView _deviceInfoVM;
        private IAllEventsInfoView _allEventsInfoVM;
        private IAllPicturesInfoView _allPicsInfoVM;
        private IPlaylistInfoView _playlistInfoVM;
        private IWebAlbumInfoView _webAlbumInfoVM;


        #region Constructors
        public InfoViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container,
                             IInfoView view)
            : base(eventAggr, regMgr)
        {
            _container = container;
            _appModel = _container.Resolve<IAppModel>();

            View = view;
            View.ViewModel = this;

            EventAggregator.GetEvent<SelectedPicsChangedEvent>().Subscribe(OnSelectedPicsChangedEvent, ThreadOption.UIThread, false);
        }

        #endregion ctor

        /// <summary>
        /// MyContext seen as an IWindowModel; null when the context is some other type.
        /// </summary>
        private IWindowModel MyShellContext
        {
            get
            {
                return MyContext as IWindowModel;
            }
        }

        #region Public Methods
        public object GetViewForContext()
        {
            // Falls back to this module's own View when no branch matches; InfoViewName then keeps
            // its previous value.
            var ret = View as object;
            var currentContext = MyShellContext.CurrentContext as object;
            // The first matching type wins, so a context that implements both IEvent and ILibrary
            // gets EventInfoView.
            if (currentContext is IPictureViewModel || currentContext is IDepthEditorViewModel)
            {
                if (_picVM == null)
                {
                    _picVM = _container.Resolve<IPictureInfoView>();
                }
                ret = _picVM;
                InfoViewName = @"PictureInfoView";
                GetSubView(ret);
            }
            else if (currentContext is IEvent)
            {
                if (_eventInfoVM == null)
                {
                    _eventInfoVM = _container.Resolve<IEventInfoView>();
                }
                ret = _eventInfoVM;
                InfoViewName = @"EventInfoView";
                GetSubView(ret);
            }
            else if (currentContext is IAlbumViewModel)
            {
                if (_albumInfoVM == null)
                {
                    _albumInfoVM = _container.Resolve<IAlbumInfoView>();
                }
                ret = _albumInfoVM;
                InfoViewName = @"AlbumInfoView";
                GetSubView(ret);
            }
            else if (currentContext is IDeviceViewModel)
            {
                if (_deviceInfoVM == null)
                {
                    _deviceInfoVM = _container.Resolve<IDeviceInfoView>();
                }
                ret = _deviceInfoVM;
                InfoViewName = @"DeviceInfoView";                
                GetSubView(ret);
            }
            else if (currentContext is ILibrary)
            {
                if (_allEventsInfoVM == null)
                {
                    _allEventsInfoVM = _container.Resolve<IAllEventsInfoView>();
                }
                ret = _allEventsInfoVM;
                InfoViewName = @"AllEventsInfoView";
                GetSubView(ret);
            }
            else if (currentContext is IPicturesViewModel)
            {
                if (_allPicsInfoVM == null)
                {
                    _allPicsInfoVM = _container.Resolve<IAllPicturesInfoView>();
                }
                ret = _allPicsInfoVM;
                InfoViewName = @"AllPicturesInfoView";
                GetSubView(ret);
            }
            else if (currentContext is IWebAlbumViewModel)
            {
                if (_webAlbumInfoVM == null)
                {
                    _webAlbumInfoVM = _container.Resolve<IWebAlbumInfoView>();
                }
                ret = _webAlbumInfoVM;
                InfoViewName = @"WebAlbumInfoView";
                GetSubView(ret);
            }

            // Only views implementing IInfoSubView receive the context and become _lastView;
            // otherwise _lastView keeps its earlier value.
            if (ret is IInfoSubView)
            {
                _lastView = ret as IInfoSubView;
                _lastView.SetContext(currentContext);
            }
            return ret;
        }

        /// <summary>
        /// Clears SubView first so views other than album and all-pictures never carry one; for
        /// those two it adds a sub-view only when exactly one picture is selected.
        /// </summary>
        private void GetSubView(object view)
        {
            SubView = null;
            if (view == _allPicsInfoVM || view == _albumInfoVM)
            {
                if (MyContext is IShellViewModel)
                {
                    var shellVM = MyContext as IShellViewModel;
                    if (shellVM.SelectedPics != null && shellVM.SelectedPics.Count == 1)
                    {
                        // Resolved on each call rather than cached in _picVM, and given the
                        // window's current context.
                        IPictureInfoView vm = _container.Resolve<IPictureInfoView>();
                        vm.SetContext(MyShellContext.CurrentContext);
                        SubView = vm;
                        (view as IInfoCompositeView).SetSubView(SubView);
                    }
                }
            }
        }
        #endregion public Methods

        #region Private Methods
        /// <summary>
        /// SubView is reset before the checks, so zero or several selected pictures leave no
        /// sub-view: with two selected, SetSubView receives null and the composite view drops its
        /// old sub-view.
        /// </summary>
        private void OnSelectedPicsChangedEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                SubView = null;
                var selectedPics = eventArgs.Payload as IList<IPicture>;
                if (string.Equals(InfoViewName, "AlbumInfoView", StringComparison.InvariantCultureIgnoreCase)
                    ||
                    string.Equals(InfoViewName, "AllPicturesInfoView", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (selectedPics!=null && selectedPics.Count == 1)
                    {
                        IPictureInfoView vm = _container.Resolve<IPictureInfoView>();
                        vm.SetContext(MyShellContext.CurrentContext);
                        SubView = vm;
                    }
                    (_lastView as IInfoCompositeView).SetSubView(SubView);
                }
            }
        }

        #endregion

        #region Explicit Interface methods
        /// <summary>
        /// Explicit implementation that forwards the interface's MyContext to the base class
        /// property.
        /// </summary>
        object IInfoViewModel.MyContext
        {
            get { return MyContext; }
            set { MyContext = value; }
        }

        #endregion
    }
}
