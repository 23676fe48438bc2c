/*
 * Acts as the view model for a separate album window. It holds that window's selection, context
 * and display toggles, and turns user commands and aggregator events into library-provider calls,
 * dialogs or further published events. The constructor binds each command to an On handler, most
 * also with a Can predicate. It then subscribes handlers on the UI thread and initialises the
 * image panel controller with this instance as its context. Almost every subscribed handler first
 * checks that the event's Context is this exact object, so it acts only on events meant for this
 * window. Selection updates arrive through SelectedPicsChangedEvent, which replaces SelectedPics
 * and moves the property-change listeners onto the new collection. Closing removes those
 * listeners, disposes the panel controller and hands the window back to the parent shell.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Forms;

using NG.Player;

using LFWrapper;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;

using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Common.Extension;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.ModePanel.Module.Common.Presets;

using Alsarel.UI.Models;
using Alsarel.Resources.Common.Properties;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.App.Module.Common.ViewModel.Share;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Alsarel.UI.App.Module.Common.ViewModel.Help;
using Alsarel.UI.App.Module.Common.View.Help;


namespace Alsarel
{
  /// <summary>
  /// Command availability depends on two things: the runtime type of CurrentContext and the size of
  /// SelectedPics.
  /// </summary>
  public class AlbumWindowViewModel : ViewModelBase, IAlbumWindowViewModel, IWindowModel
  {
    #region Properties

    /// <summary>
    /// Read only when the window closes, to call CloseAlbumView, so it must be assigned before
    /// then.
    /// </summary>
    public IShellViewModel Parent { get; set; }

    /// <summary>
    /// The constructor gives the view a back reference to this view model. Dialog and export calls
    /// cast it to Window to get an owner.
    /// </summary>
    public IAlbumWindowView View { get; set; }

    /// <summary>
    /// Set to Albums in the constructor and not read anywhere else in this class.
    /// </summary>
    public AppMode SelectedAppMode { get; set; }

    public AppCommand<object> WindowClosingCommand { get; set; }

    public AppCommand<object> ToggleRatingsCommand { get; set; }

    public AppCommand<object> TogglePSIconsCommand { get; set; }

    public AppCommand<object> ToggleDepthCommand { get; set; }

    public AppCommand<object> CopySelectionsCommand { get; set; }

    public AppCommand<object> PasteCommand { get; set; }

    public AppCommand<object> ClearSelectionsCommand { get; set; }

    public AppCommand<object> DeleteSelectionsCommand { get; set; }

    public AppCommand<object> RejectCommand { get; set; }

    public AppCommand<object> SetRatingCommand { get; set; }

    public AppCommand<object> ToggleFlagCommand { get; set; }

    public AppCommand<object> GoBackCommand { get; set; }
    public AppCommand<object> NextPictureCommand { get; set; }

    public AppCommand<object> PreviousPictureCommand { get; set; }

    public AppCommand<object> ChangeStereoBaselineCommand { get; set; }

    public AppCommand<object> Show3DCommand { get; set; }

    public AppCommand<object> ShowEDOFCommand { get; set; }

    public AppCommand<object> ToggleFullscreenCommand { get; set; }

    public AppCommand<object> ToggleAutoPlayCommand { get; set; }

    public AppCommand<object> RefreshViewCommand { get; set; }

    public AppCommand<object> ToggleDepthMapCommand { get; set; }

    public AppCommand<object> ShowPictureMetadataCommand { get; set; }

    /// <summary>
    /// Handed to the metadata dialog together with the single selected picture. The setter raises a
    /// notification only when the string actually changes.
    /// </summary>
    private string _colorProfile = string.Empty;
    public string ColorProfile
    {
      get { return _colorProfile; }
      set
      {
        if (_colorProfile != value)
        {
          _colorProfile = value;
          OnPropertyChanged("ColorProfile");
        }
      }
    }

    /// <summary>
    /// Holds the pictures currently selected in this window. The setter unhooks pic_PropertyChanged
    /// from every picture in the old collection before storing the new one. It then notifies and
    /// hooks the new collection's pictures.
    /// </summary>
    private ObservableCollection<IPicture> _selectedPics;
    public ObservableCollection<IPicture> SelectedPics
    {
      get { return _selectedPics; }
      set
      {
        if (_selectedPics != value)
        {
          if (_selectedPics != null)
            ClearListeners();

          _selectedPics = value;
          OnPropertyChanged("SelectedPics");
          SetupListeners();
        }
      }
    }

    /// <summary>
    /// Its runtime type (picture, pictures or album view model, or paste context) selects the
    /// branch in most commands. No CanExecute refresh is raised here when it changes.
    /// </summary>
    private object _currentContext;
    public object CurrentContext
    {
      get { return _currentContext; }
      set
      {
        if (_currentContext != value)
        {
          _currentContext = value;
          OnPropertyChanged("CurrentContext");
        }
      }
    }

    /// <summary>
    /// A plain notifying property. Nothing in this class reads it.
    /// </summary>
    private ILibrary _currentLibrary;
    public ILibrary CurrentLibrary
    {
      get { return _currentLibrary; }
      set
      {
        if (_currentLibrary != value)
        {
          _currentLibrary = value;
          OnPropertyChanged("CurrentLibrary");
        }
      }
    }

    /// <summary>
    /// Used to resolve dialogs and sub-view models on demand. Each resolve happens inside the
    /// handler that needs it.
    /// </summary>
    private IUnityContainer _container;
    private ILibraryProvider _libraryProvider;
    private IObservableNativeCollection<IPicture> _pictures;
    /// <summary>
    /// These three flags back the display toggles. Their setters copy each change into the shared
    /// app model.
    /// </summary>
    private bool _showingRatings;
    private bool _showingPSIcons;
    private bool _showingDepthScore;
    /// <summary>
    /// Shared application state: the copied preset and adjustment selections, the app clipboard,
    /// the last export folder and the display flags.
    /// </summary>
    private IAppModel _appModel;
    public IObservableNativeCollection<IPicture> Pictures
    {
      get { return _pictures; }
      set
      {
        if (_pictures != value)
        {
          _pictures = value;
          OnPropertyChanged("Pictures");
        }
      }
    }

    /// <summary>
    /// Assigned in the constructor and initialised last there. It is disposed through IDisposable
    /// when the window closes.
    /// </summary>
    private IImagePanelController _imagePanelController;
    public IImagePanelController ImagesPanelController
    {
      get { return _imagePanelController; }
      set
      {
        if (_imagePanelController != value)
        {
          _imagePanelController = value;
          OnPropertyChanged("ImagesPanelController");
        }
      }
    }

    /// <summary>
    /// AlbumDeleted compares against this field to decide whether the window should close.
    /// </summary>
    private IAlbum _currentAlbum;
    public IAlbum CurrentAlbum
    {
      get { return _currentAlbum; }
      set
      {
        if (_currentAlbum != value)
        {
          _currentAlbum = value;
          OnPropertyChanged("CurrentAlbum");
          // A second notification with a dotted name, raised alongside the album change.
          OnPropertyChanged("CurrentAlbum.Pictures");
        }
      }
    }

    /// <summary>
    /// Notifies listeners first, then writes the new value through to the app model. Both steps run
    /// only when the value differs.
    /// </summary>
    public bool ShowingRatings
    {
      get { return _showingRatings; }
      set
      {
        if (_showingRatings != value)
        {
          _showingRatings = value;
          OnPropertyChanged("ShowingRatings");
          _appModel.ShowingRatings = _showingRatings;
        }
      }
    }

    /// <summary>
    /// The same write-through pattern as ShowingRatings. OnToggleDepthCommand also drives
    /// ShowingPSIcons from this value.
    /// </summary>
    public bool ShowingDepthScore
    {
      get { return _showingDepthScore; }
      set
      {
        if (_showingDepthScore != value)
        {
          _showingDepthScore = value;
          OnPropertyChanged("ShowingDepthScore");
          _appModel.ShowingDepthScore = _showingDepthScore;
        }
      }
    }

    /// <summary>
    /// The same write-through pattern. It can change on its own or follow ShowingDepthScore.
    /// </summary>
    public bool ShowingPSIcons
    {
      get { return _showingPSIcons; }
      set
      {
        if (_showingPSIcons != value)
        {
          _showingPSIcons = value;
          OnPropertyChanged("ShowingPSIcons");
          _appModel.ShowingPSIcons = _showingPSIcons;
        }
      }
    }

    /// <summary>
    /// Gates ToggleDepthMapCommand. The constructor sets it to false, which matches the field
    /// default, so that assignment raises no notification.
    /// </summary>
    private bool _isInternalBuild;
    public bool IsInternalBuild
    {
      get { return _isInternalBuild; }
      set
      {
        if (_isInternalBuild != value)
        {
          _isInternalBuild = value;
          OnPropertyChanged("IsInternalBuild");
        }
      }
    }

    /// <summary>
    /// Kept only in this view model and not copied into the app model. OnToggleDepthMapCommand
    /// publishes its new value instead.
    /// </summary>
    private bool _showingDepthMap;
    public bool ShowingDepthMap
    {
      get { return _showingDepthMap; }
      set
      {
        if (_showingDepthMap != value)
        {
          _showingDepthMap = value;
          OnPropertyChanged("ShowingDepthMap");
        }
      }
    }

    #endregion Properties

    #region Constructor

    /// <summary>
    /// The order matters here. _appModel is stored before any property setter that writes through
    /// to it. SelectedPics gets an empty collection before any Can predicate reads it. The panel
    /// controller is initialised only after every subscription is in place.
    /// </summary>
    public AlbumWindowViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container, IAlbumWindowView view, ILibraryProvider libraryProvider, IAppModel appModel, IImagePanelController imagePanelController)
      : base(eventAggr, regMgr)
    {
      _appModel = appModel;
      _container = container;
      _libraryProvider = libraryProvider;
      SelectedAppMode = AppMode.Albums; // Start albums when we open this window; when we get back, the overall mode should be changed
      ImagesPanelController = imagePanelController;
      IsInternalBuild = false;
      // The old value is null at this point, so the setter skips ClearListeners and hooks an empty
      // collection.
      SelectedPics = new ObservableCollection<IPicture>();
      View = view;
      // Gives the view its data context, so bindings resolve against this instance.
      View.ViewModel = this;

      WindowClosingCommand = new AppCommand<object>(OnWindowClosingCommand);
      ToggleRatingsCommand = new AppCommand<object>(OnToggleRatingsCommand);
      TogglePSIconsCommand = new AppCommand<object>(OnTogglePSIconsCommand);
      ToggleDepthCommand = new AppCommand<object>(OnToggleDepthCommand);


      // From here on, each command has a Can predicate, which the command calls to enable or
      // disable its bound control.
      SetRatingCommand = new AppCommand<object>(OnSetRatingCommand, CanSetRatingCommand);
      ToggleFlagCommand = new AppCommand<object>(OnToggleFlagCommand, CanToggleFlagCommand);
      GoBackCommand = new AppCommand<object>(OnGoBackCommand);
      NextPictureCommand = new AppCommand<object>(OnNextPictureCommand, CanNextPictureCommand);
      PreviousPictureCommand = new AppCommand<object>(OnPreviousPictureCommand, CanPreviousPictureCommand);
      ChangeStereoBaselineCommand = new AppCommand<object>(OnChangeStereoBaselineCommand, CanChangeStereoBaselineCommand);
      Show3DCommand = new AppCommand<object>(OnShow3DCommand, CanShow3DCommand);
      ShowEDOFCommand = new AppCommand<object>(OnShowEDOFCommand, CanShowEDOFCommand);
      ToggleFullscreenCommand = new AppCommand<object>(OnToggleFullscreenCommand, CanToggleFullscreenCommand);
      ToggleAutoPlayCommand = new AppCommand<object>(OnToggleAutoPlayCommand, CanToggleAutoPlayCommand);
      RefreshViewCommand = new AppCommand<object>(OnRefreshViewCommand);
      ClearSelectionsCommand = new AppCommand<object>(OnClearSelectionsCommand, CanClearSelectionsCommand);
      CopySelectionsCommand = new AppCommand<object>(OnCopySelectionsCommand, CanCopySelectionsCommand);
      PasteCommand = new AppCommand<object>(OnPasteCommand, CanPasteCommand);
      DeleteSelectionsCommand = new AppCommand<object>(OnDeleteSelectionsCommand, CanDeleteSelectionsCommand);
      RejectCommand = new AppCommand<object>(OnRejectCommand, CanRejectCommand);

      ToggleDepthMapCommand = new AppCommand<object>(OnToggleDepthMapCommand, CanToggleDepthMapCommand);
      ShowPictureMetadataCommand = new AppCommand<object>(OnShowPictureMetadataCommand, CanShowPictureMetadataCommand);

      // Unlike the other handlers, this one is not filtered by Context. Any album removal
      // published anywhere is checked against this window's album.
      EventAggregator.GetEvent<AlbumRemovedEvent>().Subscribe(AlbumDeleted, ThreadOption.UIThread);

      // Every subscription uses ThreadOption.UIThread, so the handlers may touch view state and
      // show dialogs directly.
      EventAggregator.GetEvent<SelectedPicsChangedEvent>().Subscribe(OnSelectedPicsChangedEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<Show3DPicFullscreenEvent>().Subscribe(OnShow3DPicFullscreenEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<CopyAdjustmentsEvent>().Subscribe(OnCopyAdjustmentsEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<ExportPicturesEvent>().Subscribe(OnExportPicturesEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<ExportCalibrationDataEvent>().Subscribe(OnExportCalibrationDataEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<ExportMoviesEvent>().Subscribe(OnExportMoviesEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<ExportLightFieldEvent>().Subscribe(OnExportLightFieldEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<ExportLenticularEvent>().Subscribe(OnExportLenticularEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<ExportDepthMapEvent>().Subscribe(OnExportDepthMapEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<ExportLivingPictureEvent>().Subscribe(OnExportLivingPictureEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<ExportTimelapseEvent>().Subscribe(OnExportTimelapseEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<SharePicsEvent>().Subscribe(OnSharePicsEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<PasteAdjustmentsEvent>().Subscribe(OnPasteAdjustmentsEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<ImportDepthMapEvent>().Subscribe(OnImportDepthMapEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<RemoveCustomDepthMapEvent>().Subscribe(OnRemoveCustomDepthMapEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<ShowCalibrationHelpEvent>().Subscribe(OnShowCalibrationHelpEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<RotatePicturesEvent>().Subscribe(OnRotatePicturesEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<DuplicatePicturesEvent>().Subscribe(OnDuplicatePicturesEvent, ThreadOption.UIThread);
      EventAggregator.GetEvent<EditInPhotoshopEvent>().Subscribe(OnEditInPhotoshopEvent, ThreadOption.UIThread);

      // MyContext must be set before Init, so the controller's own events carry this window as
      // their context.
      _imagePanelController.MyContext = this;
      _imagePanelController.Init(ImagePanelMode.AlbumWindow);
    }

    #endregion Constructor

    #region Helper Methods

    /// <summary>
    /// Publishes a select-all request scoped to this window. SelectedPics changes only later, if a
    /// SelectedPicsChangedEvent carrying this context arrives.
    /// </summary>
    public void SelectAll()
    {
      EventAggregator.GetEvent<SelectAllItemsEvent>().Publish(new AlsarelUIEventArgs { Context = this });
    }

    #endregion Helper Methods

    #region Event Handlers

    /// <summary>
    /// Forwards to the external-editor flow, which works on SelectedPics. The payload is passed
    /// along but that command does not read it.
    /// </summary>
    private void OnEditInPhotoshopEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        OnEditInPhotoshopCommand(eventArgs.Payload);
      }
    }

    /// <summary>
    /// A null payload makes OnDuplicateCommand pick the destination from CurrentContext. A picture
    /// list payload becomes the destination itself.
    /// </summary>
    private void OnDuplicatePicturesEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        OnDuplicateCommand(eventArgs.Payload);
      }
    }

    private void OnRotatePicturesEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        // A payload that is not a picture list reaches the provider as null because of the as
        // cast.
        _libraryProvider.RotatePictures(eventArgs.Payload as IList<IPicture>, true);
      }
    }

    private void OnShowCalibrationHelpEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        // Both objects are resolved fresh for each request. The help view model gets this window
        // as its context before showing the calibration help.
        IHelpViewModel helpVM = _container.Resolve<IHelpViewModel>();
        ICalibrationHelp calHelp = _container.Resolve<ICalibrationHelp>();
        helpVM.MyContext = this;

        helpVM.ShowHelp(calHelp);
      }
    }

    private void OnExportPicturesEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        // Ignores the payload: the export dialog always works on SelectedPics.
        OnExportCommand(null);
      }
    }

    private void OnExportCalibrationDataEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        // Also ignores the payload and opens the calibration export dialog.
        OnExportCalibrationDataCommand(null);
      }
    }

    private void OnExportMoviesEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        // Movies, lenticular and timelapse exports get the container and this window, so their
        // helpers can open their own settings dialogs.
        GridExports.Movies(_container, _libraryProvider, this, eventArgs.Payload as IList<IPicture>);
      }
    }

    /// <summary>
    /// The payload holds only the light-field type; the pictures are this window's selection.
    /// </summary>
    private void OnExportLightFieldEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        // The payload is unboxed with a direct cast, so a payload that is not an NGExportType
        // throws InvalidCastException.
        GridExports.LightField(_libraryProvider, _appModel, View as Window, SelectedPics, (NGExportType)eventArgs.Payload);
      }
    }

    private void OnExportLenticularEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        GridExports.Lenticular(_container, _libraryProvider, this, eventArgs.Payload as IList<IPicture>);
      }
    }

    private void OnExportDepthMapEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        // Depth map export uses the same folder helper as living pictures, with only the fixed
        // export type changed.
        GridExports.ToFolder(_libraryProvider, _appModel, View as Window, eventArgs.Payload as IList<IPicture>, NGExportType.DepthMap);
      }
    }

    private void OnExportLivingPictureEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        // Living pictures use the exploded TIFF stack folder type.
        GridExports.ToFolder(_libraryProvider, _appModel, View as Window, eventArgs.Payload as IList<IPicture>, NGExportType.ExplodedTiffStackFolder);
      }
    }

    private void OnExportTimelapseEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        GridExports.Timelapse(_container, _libraryProvider, this, eventArgs.Payload as IList<IPicture>);
      }
    }

    /// <summary>
    /// As in the shell, only the three services resolve a view model; the payload is an album or
    /// a picture list.
    /// </summary>
    private void OnSharePicsEvent(AlsarelUIShareEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        IShareUI shareVM = null;
        if (eventArgs.ShareMethod == ShareType.Share500Px)
          shareVM = _container.Resolve<IShare500pxViewModel>();
        else if (eventArgs.ShareMethod == ShareType.ShareFacebook)
          shareVM = _container.Resolve<IShareFacebookViewModel>();
        else if (eventArgs.ShareMethod == ShareType.ShareAlsarel)
          shareVM = _container.Resolve<IShareAlsarelViewModel>();

        // A share method other than these three leaves shareVM null, and the event is then
        // ignored.
        if (shareVM != null)
        {
          shareVM.MyContext = this;
          // The payload type decides between album and picture sharing. Any other payload resolves
          // the view model but shares nothing.
          if (eventArgs.Payload is IAlbum)
            shareVM.ShareAlbum(eventArgs.Payload as IAlbum);
          else if (eventArgs.Payload is IList<IPicture>)
            shareVM.Share(eventArgs.Payload as IList<IPicture>);
        }
      }
    }

    /// <summary>
    /// The grids publish this, so as in the shell's grid path the copied preset goes onto every
    /// selected picture: those it changed are reprocessed, the others get ApplyAdjustments.
    /// </summary>
    private void OnPasteAdjustmentsEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        IList<IPicture> dirtyList = new List<IPicture>();
        foreach (IPicture pic in SelectedPics)
        {
          // ViewParameters is copied into a local and passed by ref so ApplyPreset can replace it.
          // It is written back to the picture whether or not the preset reported a change.
          IViewParameters parameters = pic.ViewParameters;
          if (_appModel.CopiedPreset.ApplyPreset(pic, ref parameters))
            dirtyList.Add(pic);
          pic.ViewParameters = parameters;
        }
        // Except removes the reprocessed pictures. For example, with three selected and one
        // changed by the preset, two get ApplyAdjustments and one is reprocessed. ApplyAdjustments
        // is called even when its list is empty.
        _libraryProvider.ApplyAdjustments(SelectedPics.Except(dirtyList).ToList());
        if (dirtyList.Count > 0)
          _libraryProvider.ReprocessPictures(dirtyList);
      }
    }

    private void OnRemoveCustomDepthMapEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        _libraryProvider.RemoveCustomDepthMap(eventArgs.Payload as IList<IPicture>);
      }
    }

    private void OnImportDepthMapEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        // Only a single-picture payload opens the dialog. List or null payloads are ignored.
        if (eventArgs.Payload is IPicture)
        {
          
          OpenFileDialog importDepth = new OpenFileDialog();
          // The filter offers one entry whose description and pattern both come from the depth-map
          // resources.
          importDepth.Filter = string.Format("{0} (*.{1})|*.{1}", Alsarel.Resources.Common.Properties.Resources.DepthMap, Alsarel.Resources.Common.Properties.Resources.depthExt);
          importDepth.Multiselect = false;
          importDepth.Title = Alsarel.Resources.Common.Properties.Resources.ImportSelectDirectory;

          // The dialog is owned by this window through its Win32 handle, so it stays modal to the
          // album window.
          DialogResult result = importDepth.ShowDialog((View as Window).AsWin32Window());
          if (result == DialogResult.OK)
          {
            string[] extensionList = { string.Format(".{0}", Alsarel.Resources.Common.Properties.Resources.depthExt) };
            string fileToImport = string.Empty;
            // The chosen file's extension is checked again against the same extension, prefixed
            // with a dot. A typed name can bypass the filter, and such a file is dropped silently.
            if (Utilities.IsProperExtension(extensionList, Path.GetExtension(importDepth.FileName)))
            {
              fileToImport = importDepth.FileName;
              _libraryProvider.ImportDepthMap(eventArgs.Payload as IPicture, fileToImport);
              // The analytics event is recorded only after ImportDepthMap has been called for an
              // accepted file.
              NGAnalyticsSession.GetInstance().AddEvent(NGAnalyticsSession.EventType.UserInteraction, true, (uint)NGUserInteraction.ImportDepthInit);
            }
          }
        }
          
      }
    }

    private void OnCopyAdjustmentsEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        if (eventArgs.Payload != null)
        {
          IPicture pic = eventArgs.Payload as IPicture;

          // The preset dialog opens with the payload picture and the current adjustment selections
          // as its starting point.
          ISavePresetViewModel savePresetVM = _container.Resolve<ISavePresetViewModel>();
          if (savePresetVM != null)
          {
            savePresetVM.MyContext = this;
            if (savePresetVM.SavePreset(pic, true, _appModel.AdjustmentSelections))
            {
              // Only a confirmed save replaces the copied preset. Its selections then become the
              // defaults the next copy dialog starts from.
              _appModel.CopiedPreset = savePresetVM.Preset;
              _appModel.AdjustmentSelections = _appModel.CopiedPreset.Selections;
            }
          }
        }
      }
    }

    private void OnShow3DPicFullscreenEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        // A payload that is not a string makes the cast throw, and a null payload throws at
        // Equals. Any unrecognized string falls back to the filter (anaglyph) mode, unlike Show3D,
        // which falls back to kOff.
        string stereoType = (string)eventArgs.Payload;
        NGStereoMode stereoMode = NGStereoMode.kAnaglyph;
        if (stereoType.Equals("SideBySide", StringComparison.InvariantCultureIgnoreCase))
          stereoMode = NGStereoMode.kSXS;
        else if (stereoType.Equals("Anaglyph", StringComparison.InvariantCultureIgnoreCase))
          stereoMode = NGStereoMode.kAnaglyph;

        // This publishes the same event as the fullscreen toggle, but with the stereo mode as
        // payload.
        EventAggregator.GetEvent<ShowFullscreenEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = stereoMode });
      }
    }

    private void OnSelectedPicsChangedEvent(AlsarelUIEventArgs eventArgs)
    {
      if (eventArgs.Context == this)
      {
        // Goes through the setter so listeners move to the new collection. A payload that is not
        // an ObservableCollection<IPicture> becomes null here.
        SelectedPics = eventArgs.Payload as ObservableCollection<IPicture>;
      }
    }

    private void AlbumDeleted(ObservableCollection<IAlbum> albums)
    {
      // Closes this window when its album is among those removed.
      if (albums.Contains(_currentAlbum))
      {
        View.CloseView();
      }
    }

    #endregion Event Handling

    #region Event Aggregator Publish Methods

    #endregion Event Aggregator Publish Methods

    #region Command Handling

    private void OnExportCommand(object arg)
    {
      // Create the export attributes and start that process (which will launch the export settings process
      IExportImageViewModel exportVM = _container.Resolve<IExportImageViewModel>();
      // Everything below runs only if the user confirmed the dialog, which is signalled by
      // ExportImages afterwards.
      if (exportVM != null)
      {
        exportVM.MyContext = this;
        exportVM.Export(SelectedPics);
        if (exportVM.ExportImages)
        {
          string folderPath = exportVM.FileLocation;

          // If only one picture selected, use filename rename.  Otherwise, with multiple files, use numbering scheme
          string filePrefix = SelectedPics.Count == 1 ? exportVM.FileName : (exportVM.SelectedPrefixOption == PrefixOption.UseOriginal) ? string.Empty : exportVM.FilePrefix;

          // H.264 and PNG movies and animated GIFs go through the movie exporter with its own settings.
          // Lenticular output receives the folder through its parameter object instead of a
          // prefix.
          if (exportVM.ExportParams == UIExportType.H264Movie || exportVM.ExportParams == UIExportType.PNGMovie || exportVM.ExportParams == UIExportType.AnimatedGIF)
          {
            IExportMovieViewModel movieSettings = exportVM.ExportMovieOptions;
            _libraryProvider.ExportMovies(SelectedPics, folderPath, filePrefix, movieSettings.MovieParams, exportVM.RenamingOption, exportVM.ExportNames);
          }
          else if(exportVM.ExportParams == UIExportType.Lenticular)
          { 
            IExportLenticularViewModel lenticularSettings = exportVM.ExportLenticularOptions;
            // The lenticular settings object is changed in place, so its output directory stays
            // set on the object taken from the dialog.
            lenticularSettings.ExportParams.outputDirectory = folderPath;
            _libraryProvider.ExportLenticular(SelectedPics, lenticularSettings.ExportParams);
          }
          else
          {
            // Every remaining UIExportType value is cast straight to NGExportType, so the numeric
            // values of the two enums must match for these cases.
            NGExportType exportType = (NGExportType)exportVM.ExportParams;
            _libraryProvider.ExportPictures(SelectedPics, folderPath, filePrefix, exportType, exportVM.RenamingOption, exportVM.ExportNames);
          }

          // Recorded after every confirmed export, whichever branch ran.
          _appModel.LastExportFolder = folderPath;
        }
      }
    }

    private void OnExportCalibrationDataCommand(object param)
    {
      // The chosen camera's calibration data is copied into the chosen folder.
      IExportCalibrationViewModel calibrationVM = _container.Resolve<IExportCalibrationViewModel>();
      calibrationVM.MyContext = this;
      calibrationVM.SelectExport();
      // Copies only when the user confirmed and the source file exists. Overwrite is true, so a
      // file with the same name in the target folder is replaced.
      if (calibrationVM.ExportCalibrationData && File.Exists(calibrationVM.SelectedCameraPath))
      {
        File.Copy(calibrationVM.SelectedCameraPath, Path.Combine(calibrationVM.FileLocation, Path.GetFileName(calibrationVM.SelectedCameraPath)), true);
      }
    }

    private bool CanExportCalibrationDataCommand(object param)
    {
      // Always returns true.
      return true;
    }

    /// <summary>
    /// Depth maps and living pictures take no file name: each picture's files go into the chosen
    /// folder under the picture's name.
    /// </summary>
    private void OnShowEDOFCommand(object arg)
    {
      EventAggregator.GetEvent<ShowEDOFEvent>().Publish(new AlsarelUIEventArgs { Context = this });
    }

    /// <summary>
    /// Enabled only in the single-picture context. pic_PropertyChanged asks the command to re-query
    /// this when a selected picture's perspective stack flag changes.
    /// </summary>
    private bool CanShowEDOFCommand(object arg)
    {
      return CurrentContext is IPictureViewModel;
    }

    private void OnToggleAutoPlayCommand(object arg)
    {
      EventAggregator.GetEvent<ToggleAutoPlayEvent>().Publish(new AlsarelUIEventArgs { Context = this });
    }

    private bool CanToggleAutoPlayCommand(object arg)
    {
      // Auto-play, fullscreen and EDOF all share this single-picture condition.
      return CurrentContext is IPictureViewModel;
    }

    private void OnToggleFullscreenCommand(object arg)
    {
      // Published without a payload, unlike the 3D fullscreen request, which carries a stereo
      // mode.
      EventAggregator.GetEvent<ShowFullscreenEvent>().Publish(new AlsarelUIEventArgs { Context = this });
    }

    private bool CanToggleFullscreenCommand(object arg)
    {
      return CurrentContext is IPictureViewModel;
    }

    private void OnShow3DCommand(object arg)
    {
      // Same mapping as the fullscreen 3D handler, except that unknown names map to kOff
      // here. For example, "sidebyside" gives kSXS because the comparison ignores
      // case.
      string stereoType = (string)arg;
      NGStereoMode stereoMode = NGStereoMode.kAnaglyph;
      if (stereoType.Equals("SideBySide", StringComparison.InvariantCultureIgnoreCase))
        stereoMode = NGStereoMode.kSXS;
      else if (stereoType.Equals("Anaglyph", StringComparison.InvariantCultureIgnoreCase))
        stereoMode = NGStereoMode.kAnaglyph;
      else
        stereoMode = NGStereoMode.kOff;

      // Publish the information that the 3D button was pressed so that the image presenter can take care of enabling/disabling
      EventAggregator.GetEvent<Show3DEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = stereoMode });
    }

    /// <summary>
    /// Requires the single-picture context and exactly one selected picture. An empty or multiple
    /// selection disables 3D.
    /// </summary>
    private bool CanShow3DCommand(object arg)
    {
      return CurrentContext is IPictureViewModel &&
             SelectedPics != null &&
             SelectedPics.Count == 1;
    }

    private void OnChangeStereoBaselineCommand(object arg)
    {
      // A null argument does nothing. A non-string argument throws at the cast. Any string other
      // than "up" or "down" in any casing is ignored.
      if (arg != null)
      {
        string inOrOut = (string)arg;
        if (inOrOut.Equals("Up", StringComparison.InvariantCultureIgnoreCase))
        {
          // The payload is normalised to fixed casing, so "UP" from a binding is published as
          // "Up".
          EventAggregator.GetEvent<ChangeStereoBaselineEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = "Up" });
        }
        else if (inOrOut.Equals("Down", StringComparison.InvariantCultureIgnoreCase))
        {
          EventAggregator.GetEvent<ChangeStereoBaselineEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = "Down" });
        }
      }
    }

    private bool CanChangeStereoBaselineCommand(object arg)
    {
      // Always returns true, so the control is always enabled and filtering happens in the
      // handler.
      return true;
    }

    private void OnRefreshViewCommand(object arg)
    {
      EventAggregator.GetEvent<RefreshViewEvent>().Publish(new AlsarelUIEventArgs { Context = this });
    }

    private void OnWindowClosingCommand(object arg)
    {
      // Listeners come off the selected pictures first, so they no longer point back to this view
      // model.
      ClearListeners();

      if (_imagePanelController != null)
      {
        ((IDisposable)_imagePanelController).Dispose();
      }

      // The parent shell removes this window. After that, GC.Collect forces a full collection.
      Parent.CloseAlbumView(this);
      GC.Collect();
    }

    private void OnToggleRatingsCommand(object arg)
    {
      ShowingRatings = !ShowingRatings;
    }


    private void OnTogglePSIconsCommand(object arg)
    {
      ShowingPSIcons = !ShowingPSIcons;
    }

    private void OnToggleDepthCommand(object arg)
    {
      // PS icons are then forced to match the depth score. For example, depth off and icons on
      // becomes depth on and icons on.
      ShowingDepthScore = !ShowingDepthScore;

      ShowingPSIcons = ShowingDepthScore;
    }

    private void OnToggleFlagCommand(object arg)
    {
      if (_selectedPics != null)
      {
        // The first picture's flag is inverted, and that value is applied to all of them. For
        // example, flags [true, false] become [false, false]. An empty selection changes nothing.
        bool? newFlagSetting = false;
        bool first = true;
        foreach (var pic in _selectedPics)
        {
          if (first)
          {
            first = false;
            newFlagSetting = !pic.FlagStatus;
          }
          pic.FlagStatus = (bool)newFlagSetting;
        }
      }
    }

    private bool CanToggleFlagCommand(object param)
    {
      return SelectedPics != null && SelectedPics.Count > 0;

    }

    private void OnSetRatingCommand(object arg)
    {
      if (_selectedPics != null)
      {
        sbyte rating = 0;
        // The argument's text must parse as an sbyte. "3" sets rating 3, while "abc" or "200"
        // leaves every rating unchanged. A null argument throws at ToString.
        if (sbyte.TryParse(arg.ToString(), out rating))
        {
          foreach (var pic in _selectedPics)
          {
            pic.Rating = rating;
          }
        }
      }
    }

    private bool CanSetRatingCommand(object param)
    {
      return SelectedPics != null && SelectedPics.Count > 0;
    }

    private void OnGoBackCommand(object arg)
    {
      // Need to publish the event; the image grid model will handle it if it needs to
      if (CurrentContext is IPictureViewModel)
      {
        EventAggregator.GetEvent<GoBackEvent>().Publish(new AlsarelUIEventArgs { Context = this });
      }
    }

    private void OnNextPictureCommand(object arg)
    {
      // Need to publish the event; the image grid model will handle it if it needs to
      if (CurrentContext is IPictureViewModel)
      {
        EventAggregator.GetEvent<NextPictureEvent>().Publish(new AlsarelUIEventArgs { Context = this });
      }
    }

    private bool CanNextPictureCommand(object param)
    {
      // This only enables the command. The handler checks the context type again before
      // publishing.
      return CurrentContext is IPictureViewModel;

    }

    private void OnPreviousPictureCommand(object arg)
    {
      // Need to publish the event; the image grid model will handle it if it needs to
      if (CurrentContext is IPictureViewModel)
      {
        EventAggregator.GetEvent<PrevPictureEvent>().Publish(new AlsarelUIEventArgs { Context = this });
      }
    }

    private bool CanPreviousPictureCommand(object param)
    {
      return CurrentContext is IPictureViewModel;
    }

    private void OnEditInPhotoshopCommand(object param)
    {
      // Counts the read-only pictures, because the copy-or-cancel choice is offered only when at
      // least one exists.
      int numReadOnly = SelectedPics.Where(p => (p.IsReadOnly == true)).ToList().Count;
      bool cancelled = false;
      bool modifyReadOnly = false;
      if (numReadOnly > 0)
      {
        IEditCopyViewModel editCopyVM = _container.Resolve<IEditCopyViewModel>();
        if (editCopyVM != null)
        {
          editCopyVM.MyContext = this;
          editCopyVM.ShowEditChoices();
          // Cancel stops the whole edit. CopyWithEdit edits copies of the read-only pictures. Any
          // other choice edits the originals as they are.
          cancelled = editCopyVM.SelectedOption == EditCopyOption.Cancel;
          modifyReadOnly = editCopyVM.SelectedOption == EditCopyOption.CopyWithEdit;
        }
      }

      if (!cancelled)
      {
        IAlbum destAlbum = null;
        // Copies are added to an album only when the context is an album view. Otherwise they are
        // created but left out of any album.
        if (CurrentContext is IAlbumViewModel)
        {
          destAlbum = (CurrentContext as IAlbumViewModel).CurrentAlbum;
        }
        IList<IPicture> EditPics = new List<IPicture>();
        foreach (IPicture editPic in SelectedPics)
        {
          IPicture createdPic = editPic;
          if (modifyReadOnly && editPic.IsReadOnly)
          {
            createdPic = editPic.Duplicate();
            // Each copy is named from the original plus the edit postfix resource.
            createdPic.Name = Utilities.PostfixName(editPic.Name, Alsarel.Resources.Common.Properties.Resources.EditPostfix);
            if (destAlbum != null)
            {
              destAlbum.AddPicture(createdPic);
            }
          }
          EditPics.Add(createdPic);
        }
        _libraryProvider.EditInPhotoshop(this, EditPics, destAlbum, false);
      }
    }

    private void OnDuplicateCommand(object param)
    {
      bool duplicateSelection = false;
      IPictureList destAlbum = null;
      IAlbum destAlb = null;
      IList<IPicture> duplicated = SelectedPics;
      // With no parameter, the destination comes from the context. In the single-picture view,
      // only the current picture is duplicated, into its parent album if there is one.
      if (param == null)
      {
        if (CurrentContext is IAlbumViewModel)
        {
          destAlb = (CurrentContext as IAlbumViewModel).CurrentAlbum;
          destAlbum = destAlb;
        }
        else if (CurrentContext is IPicturesViewModel)
        {
          // A plain picture list is stored as the destination only. AddPicture below is called
          // only on an album, so copies made here join no list.
          destAlbum = (CurrentContext as IPicturesViewModel).CurrentPicList;
        }
        else if (CurrentContext is IPictureViewModel)
        {
          duplicateSelection = true;
          var pictureVM = CurrentContext as IPictureViewModel;
          if (pictureVM != null)
          {
            duplicated = new List<IPicture>();
            duplicated.Add(pictureVM.CurrentPicture);

            if (pictureVM.ParentContext is IAlbumViewModel)
            {
              var parent = pictureVM.ParentContext as IAlbumViewModel;
              if (parent != null)
              {
                destAlb = parent.CurrentAlbum;
              }
            }
          }
        }
      }
      else if (param is IPictureList)
      {
        // An explicit list parameter overrides the context. Only an album parameter actually
        // receives the copies.
        destAlbum = param as IPictureList;
        if (param is IAlbum)
        {
          destAlb = param as IAlbum;
        }
      }

      // In the single-picture view, duplicates are made even without a destination list, since
      // duplicateSelection is set there.
      if (destAlbum != null || duplicateSelection)
      {
        foreach (var pic in duplicated)
        {
          var clonedPic = pic.Duplicate();
          // Each copy is named from its source plus the copy postfix resource.
          clonedPic.Name = Utilities.PostfixName(pic.Name, Alsarel.Resources.Common.Properties.Resources.CopyPostfix);

          if (destAlb != null)
            destAlb.AddPicture(clonedPic);
        }
      }
    }

    private void OnClearSelectionsCommand(object arg)
    {
      // Publishes an unselect-all request. SelectedPics is emptied only when the resulting
      // selection event arrives.
      EventAggregator.GetEvent<UnSelectAllItemsEvent>().Publish(new AlsarelUIEventArgs { Context = this });
    }

    private bool CanClearSelectionsCommand(object param)
    {
      return SelectedPics != null && SelectedPics.Count > 0;
    }

    private void OnCopySelectionsCommand(object arg)
    {
      if (_selectedPics != null && _selectedPics.Count > 0)
      {
        // Puts a snapshot list on the app clipboard, along with the source album when the context
        // is an album view, or null otherwise.
        _appModel.CopyToAppClipboard(_selectedPics.ToList(), CurrentContext is IAlbumViewModel ? (CurrentContext as IAlbumViewModel).CurrentAlbum : null);
      }
    }

    private bool CanCopySelectionsCommand(object param)
    {
      return SelectedPics != null && SelectedPics.Count > 0;
    }

    private void OnPasteCommand(object arg)
    {
      // Needs a paste-capable context and a non-empty clipboard. The Can predicate checks only the
      // clipboard, so in other contexts the command stays enabled but does nothing.
      if (CurrentContext is IPasteContext && _appModel.CopiedPics != null && _appModel.CopiedPics.Count > 0)
      {
        IPasteContext pasteContext = CurrentContext as IPasteContext;
        pasteContext.Paste(_appModel.CopiedPics, _appModel.SourceAlbum);
      }
    }

    private bool CanPasteCommand(object param)
    {
      return _appModel.CopiedPics != null && _appModel.CopiedPics.Count > 0;
    }

    private void OnDeleteSelectionsCommand(object arg)
    {
      // A null argument gets past this cast but throws at the Equals call below once there is a
      // selection.
      string deleteModified = (string)arg;
      // In video mode, delete removes the current keyframe instead of any pictures.
      if (CurrentContext is IPictureViewModel && ((CurrentContext as IPictureViewModel).PictureMode == PictureMode.Video))
      {
        IPictureViewModel pictureVM = CurrentContext as IPictureViewModel;
        if (pictureVM != null)
        {
          if (pictureVM.PictureMode == PictureMode.Video)
            pictureVM.DeleteCurrentKeyframe();
        }
      }
      else if (_selectedPics != null && _selectedPics.Count > 0)
      {
        // "ModifiedDelete" in any casing means a permanent delete behind a confirmation. Any other
        // string means removal from the album only.
        if (deleteModified.Equals("ModifiedDelete", StringComparison.InvariantCultureIgnoreCase))
        {
          bool checkUserDelete = true;
          bool deleteOK = true;
          if (checkUserDelete)
          {
            deleteOK = true;
            IAlertViewModel alertBox = _container.Resolve<IAlertViewModel>();
            alertBox.MyContext = this;
            alertBox.AlertButtons = AlertButton.OKCancel;
            alertBox.Caption = Alsarel.Resources.Common.Properties.Resources.DeleteCaption;
            // The message template is filled with the plural or singular picture word, depending
            // on how many are selected.
            alertBox.Message = string.Format(Alsarel.Resources.Common.Properties.Resources.DeletePictureMessage, _selectedPics.Count > 1 ? Alsarel.Resources.Common.Properties.Resources.MultiplePictures : Alsarel.Resources.Common.Properties.Resources.SinglePicture);
            alertBox.ShowAlert();
            // The alert's result decides the delete. A cancel leaves all pictures untouched.
            deleteOK = alertBox.SelectResult;
          }

          if (deleteOK)
          {
            if (CurrentContext is IAlbumViewModel)
            {
              _libraryProvider.DeletePictures(this, _selectedPics.ToList());
            }
            else if (CurrentContext is IPictureViewModel && (CurrentContext as IPictureViewModel).CurrentPicture.Operations.OperationStatuses.Count == 0)
            {
              // Notify anyone that they should stop using the image
              EventAggregator.GetEvent<PictureDeletedEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = SelectedPics });

              _libraryProvider.DeletePictures(this, _selectedPics.ToList());
            }
          }
        }
        else
        {
          if (CurrentContext is IAlbumViewModel)
          {
            // In an album view, the removal event carries no payload, so the album's own handler
            // works from its selection.
            EventAggregator.GetEvent<RemovePicturesFromAlbumEvent>().Publish(new AlsarelUIEventArgs { Context = this });
          }
          else if (CurrentContext is IPictureViewModel)
          {
            var pictureVM = CurrentContext as IPictureViewModel;
            IAlbumViewModel parentVM = pictureVM.ParentContext as IAlbumViewModel;
            // In the picture view, removal happens only when the parent context is an album view.
            // The event then carries the selection.
            if (parentVM != null)
            {
              EventAggregator.GetEvent<RemovePicturesFromAlbumEvent>().Publish(
                  new AlsarelUIEventArgs { Context = this, Payload = SelectedPics }
              );
            }
          }
        }
      }
    }

    private bool CanDeleteSelectionsCommand(object param)
    {
      return SelectedPics != null && SelectedPics.Count > 0;
    }

    private void OnRejectCommand(object arg)
    {
      if ((CurrentContext is IAlbumViewModel) || (CurrentContext is IPictureViewModel))
      {
        if (_selectedPics != null)
        {
          // The payload is the current context, not the selection, so whoever handles it reads the
          // pictures from that context.
          EventAggregator.GetEvent<RejectPicturesEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = CurrentContext });
        }
      }
    }

    private bool CanRejectCommand(object param)
    {
      return SelectedPics != null && SelectedPics.Count > 0;
    }

    private void OnToggleDepthMapCommand(object arg)
    {
      ShowingDepthMap = !ShowingDepthMap;
      // The new state goes out as the payload, so listeners need not track the toggle themselves.
      EventAggregator.GetEvent<ShowDepthMapEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = ShowingDepthMap });
    }

    private bool CanToggleDepthMapCommand(object arg)
    {
      // Unlike the other toggles, this one depends on a build flag rather than on the selection.
      return IsInternalBuild;
    }

    private void OnShowPictureMetadataCommand(object arg)
    {
      IPictureMetadataViewModel metaVM = _container.Resolve<IPictureMetadataViewModel>();
      metaVM.MyContext = this;
      // Uses the first picture, which CanShowPictureMetadataCommand guarantees is the only one.
      metaVM.ShowMeta(_selectedPics[0], ColorProfile);
    }

    private bool CanShowPictureMetadataCommand(object param)
    {
      return _selectedPics != null && _selectedPics.Count == 1;
    }

    private void SetupListeners()
    {
      // Hooks only pictures present now. Pictures added to the same collection later are not
      // watched.
      foreach (var pic in SelectedPics)
        pic.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(pic_PropertyChanged);
    }

    private void ClearListeners()
    {
      // Removal works with a new delegate because delegates with the same target and method
      // compare equal.
      foreach (var pic in SelectedPics)
        pic.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(pic_PropertyChanged);
    }

    private void pic_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Only a change to the perspective-stack flag, matched without regard to case, re-queries
      // the EDOF command.
      if (e.PropertyName.Equals("HasPerspectiveStack", StringComparison.InvariantCultureIgnoreCase))
      {
        ShowEDOFCommand.RaiseCanExecuteChanged();
      }
    }

    private bool CanExportWithCalibration()
    {
      // Always returns true.
      return true;
    }

    private bool CanExportWithPS()
    {
      // Always returns true.
      return true;
    }

    /// <summary>
    /// Adds one filter entry and its export type, keeping the two in step. The ref list and the
    /// filter index must stay aligned.
    /// </summary>
    internal static string GetLightFieldSaveAsFilterString(NGExportType nGExportType, ref IList<NGExportType> expTypes)
    {
      StringBuilder filter = new StringBuilder();
      // The two extended types share the lfx extension. Any other type, for example RefocusedJpeg,
      // falls through to the plain raw entry with the lfr extension.
      if (nGExportType == NGExportType.XRawLfp)
      {
        filter.AppendFormat("{0} (*.{1})|*.{1}", Alsarel.Resources.Common.Properties.Resources.XRawLfp, Alsarel.Resources.Common.Properties.Resources.lfxExt);
        expTypes.Add(NGExportType.XRawLfp);
      }
      else if (nGExportType == NGExportType.AdjustableXRawLfp)
      {
        filter.AppendFormat("{0} (*.{1})|*.{1}", Alsarel.Resources.Common.Properties.Resources.XRawAdjustableLfp, Alsarel.Resources.Common.Properties.Resources.lfxExt);
        expTypes.Add(NGExportType.AdjustableXRawLfp);
      }
      else
      {
        filter.AppendFormat("{0} (*.{1})|*.{1}", Alsarel.Resources.Common.Properties.Resources.RawLfp, Alsarel.Resources.Common.Properties.Resources.lfrExt);
        expTypes.Add(NGExportType.RawLfp);
      }

      return filter.ToString();
    }

    /// <summary>
    /// Appends three entries to expTypes in filter order without clearing it. A 1-based dialog
    /// FilterIndex n then maps to expTypes[n-1] when the list started empty.
    /// </summary>
    private string GetSaveAsFilterString(ref IList<NGExportType> expTypes)
    {
      StringBuilder filter = new StringBuilder();
      filter.AppendFormat("{0} (*.{1})|*.{1}", Alsarel.Resources.Common.Properties.Resources.RefocusedJpeg, Alsarel.Resources.Common.Properties.Resources.jpegExt);
      expTypes.Add(NGExportType.RefocusedJpeg);

      // The later entries start with a separator, so the result is a valid multi-entry filter
      // string.
      filter.AppendFormat("|{0} (*.{1})|*.{1}", Alsarel.Resources.Common.Properties.Resources.RedCyanExtendedFocusJpeg, Alsarel.Resources.Common.Properties.Resources.jpegExt);
      expTypes.Add(NGExportType.RedCyanExtendedFocusJpeg);

      filter.AppendFormat("|{0} (*.{1})|*.{1}", Alsarel.Resources.Common.Properties.Resources.StereoJpeg, Alsarel.Resources.Common.Properties.Resources.StereoJpegExt);
      expTypes.Add(NGExportType.Jps3dJpegStereo);

      return filter.ToString();
    }

    #endregion Command Handling
  }
}
