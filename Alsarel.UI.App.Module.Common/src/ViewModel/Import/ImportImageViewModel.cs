/*
 * Drives the import dialog. The user picks an import kind (a folder, individual light-field files,
 * or a depth map), browses for input, and then confirms or cancels. Import fills the kind list and
 * its map from display string to UIImportType, then shows the view. Changing SelectedImportType
 * remaps ImportParams and opens the matching browse dialog straight away. Each browse replaces
 * Files with the matching paths and sets InputDirectory, whose setter re-evaluates OkCommand. OK
 * stores InputDirectory as the app model's last import folder and sets ImportImages to true,
 * Cancel sets it to false, and both close the view.
 */
using Alsarel.UI.App.Module.Common.View.Import;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Extension;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Alsarel.UI.App.Module.Common.ViewModel.Import
{
  using Alsarel.Resources.Common.Properties;
  public class ImportImageViewModel : ViewModelBase, IImportImageViewModel
  {
    #region Fields
    IUnityContainer _container;
    IAppModel       _appModel;

    /// <summary>
    /// Display strings for the import kinds, added by GetImportTypes in the order folder, files,
    /// depth map; each string is also a key in _mappedImportTypes.
    /// </summary>
    ObservableCollection<string> _ImportTypes = new ObservableCollection<string>();
    ObservableCollection<IPicture> _picsToImport;

    IList<string> _Files = new List<string>();

    string _InputDirectory;
    string _SelectedImportType;

    bool _CanAlterProcessing = true;
    
    /// <summary>
    /// Maps each display string in ImportTypes to its UIImportType; GetSelectedImport falls back to
    /// Folder for any string not found here.
    /// </summary>
    private Dictionary<string, UIImportType> _mappedImportTypes = new Dictionary<string,UIImportType>();
    #endregion

    #region Properties
    public IImportImageView View { get; set; }

    /// <summary>
    /// Outcome of the dialog: true after OK, false after Cancel; the private setter leaves it to
    /// the command handlers.
    /// </summary>
    public bool ImportImages { get; private set; }

    public IAppModel CurrentApp
    {
      get
      {
        return _appModel;
      }
      set
      {
        if (_appModel != value)
        {
          _appModel = value;
          OnPropertyChanged("CurrentApp");
        }
      }
    }
    /// <summary>
    /// Import kind that OnSelectFileCommand branches on; kept in step with SelectedImportType
    /// through GetSelectedImport.
    /// </summary>
    public UIImportType ImportParams { get; set; }
    public string InputDirectory
    {
      get
      {
        return _InputDirectory;
      }
      set
      {
        if (_InputDirectory != value)
        {
          _InputDirectory = value;
          OnPropertyChanged("InputDirectory");
          // OK depends on InputDirectory, and both browse paths set it after filling Files, so
          // this one notification also re-evaluates OK for the new file list.
          OkCommand.RaiseCanExecuteChanged();
        }
      }
    }

    public IList<string> Files
    {
      get
      {
        return _Files;
      }
      set
      {
        if (_Files != value)
        {
          _Files = value;
          OnPropertyChanged("Files");
        }
      }
    }

    public ObservableCollection<IPicture> PicsToImport
    {
      get
      {
        return _picsToImport;
      }
      set
      {
        if (_picsToImport != value)
        {
          _picsToImport = value;
          OnPropertyChanged("PicsToImport");
        }
      }
    }

    public ObservableCollection<string> ImportTypes
    {
      get
      {
        return _ImportTypes;
      }
      set
      {
        if (_ImportTypes != value)
        {
          _ImportTypes = value;
          OnPropertyChanged("ImportTypes");
        }
      }
    }
    
    public string SelectedImportType
    {
      get
      {
        return _SelectedImportType;
      }
      set
      {
        if (_SelectedImportType != value)
        {
          _SelectedImportType = value;
          OnPropertyChanged("SelectedImportType");
          // Choosing a kind recomputes ImportParams, turns processing options off only for a depth
          // map, and opens the browse dialog for that kind at once.
          ImportParams = GetSelectedImport();
          CanAlterProcessing = !(ImportParams == UIImportType.DepthMap);
          OnSelectFileCommand(null);
        }
      }
    }

    public bool CanAlterProcessing
    {
      get
      {
        return _CanAlterProcessing;
      }
      set
      {
        if (_CanAlterProcessing != value)
        {
          _CanAlterProcessing = value;
          OnPropertyChanged("CanAlterProcessing");
        }
      }
    }
    public AppCommand<object> OkCommand        { get; set; }
    public AppCommand<object> CancelCommand    { get; set; }
    public AppCommand<object> SelectFileCommand     { get; set; }
    #endregion
    #region Constructor
    public ImportImageViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container, IImportImageView view, IAppModel appModel)
      : base(eventAggr, regMgr)
    {
      _container   = container;
      CurrentApp   = appModel;
      // Folder is the default until GetImportTypes maps the first list entry.
      ImportParams = UIImportType.Folder;
      View         = view;
      View.ViewModel = this;

      CancelCommand     = new AppCommand<object>(OnCancelCommand);
      OkCommand         = new AppCommand<object>(OnOkCommand, CanOkCommand);
      SelectFileCommand = new AppCommand<object>(OnSelectFileCommand);
    }
    #endregion

    #region Public Functions
    public void Import()
    {
       GetImportTypes();
       View.ShowView(MyContext);
    }

    void CloseView()
    {
      View.CloseView();
    }

    #endregion
    #region Private Functions
    void GetImportTypes()
    {
      // i walks 0, 1, 2 so each display string is paired with the kind added at the same position;
      // Dictionary.Add throws on a key already present, so the list and map are expected to start
      // empty.
      int i = 0;
      ImportTypes.Add(Resources.ImportFromFolder);
      ImportTypes.Add(Resources.ImportFiles);
      ImportTypes.Add(Resources.ImportDepthMap);
      _mappedImportTypes.Add(ImportTypes[i++], UIImportType.Folder);
      _mappedImportTypes.Add(ImportTypes[i++], UIImportType.Files);
      _mappedImportTypes.Add(ImportTypes[i++], UIImportType.DepthMap); 
      // Writes the backing field instead of the property so that preselecting the first kind does
      // not open a browse dialog; the notification is raised by hand below.
      _SelectedImportType = ImportTypes[0];
      ImportParams = GetSelectedImport();
      OnPropertyChanged("SelectedImportType");
    }

    UIImportType GetSelectedImport()
    {
      UIImportType ret = UIImportType.Folder;
      if(_mappedImportTypes.ContainsKey(_SelectedImportType))
      {
        ret = _mappedImportTypes[_SelectedImportType];
      }
      return ret;
    }
    #endregion

    #region Event Handlers
    void OnCancelCommand(object param)
    {
      this.ImportImages = false;
      CloseView();
    }

    /// <summary>
    /// InputDirectory already holds a directory, which the next folder browse starts at.
    /// </summary>
    void OnOkCommand(object param)
    {
      _appModel.LastImportFolder = InputDirectory;
      ImportImages = true;
      CloseView();
    }

    bool CanOkCommand(object param)
    {
      // OK needs a non-empty InputDirectory and at least one file; for example, a folder with no
      // .lfp, .lfr or .lfx file gives Files.Count 0 and keeps OK disabled.
      return ((this.InputDirectory != null) && (this.InputDirectory.Length > 0) && (this.Files != null && this.Files.Count > 0));
    }

    void OnSelectFileCommand(object param)
    {
      if(ImportParams == UIImportType.Folder)
      {
        // The using block disposes the folder dialog whether or not a folder was chosen.
        using (FolderBrowserDialog browser = new FolderBrowserDialog())
        {
          // The browser opens at the last import folder.
          browser.SelectedPath = _appModel.LastImportFolder;
          if (browser.ShowDialog() == DialogResult.OK)
          {
            // A new list replaces the old one instead of clearing it, and Files is notified by
            // hand because the backing field is written directly.
            _Files = new List<string>();
            var filters = "*.lfp;*.lfr;*.lfx".Split(';');
            // Directory.GetFiles runs once per pattern on the chosen folder only, without
            // subfolders, and the results are joined in pattern order: all .lfp matches, then
            // .lfr, then .lfx.
            var files = filters.SelectMany(filter => Directory.GetFiles(browser.SelectedPath, filter)).ToArray();
            foreach (var f in files)
            {
              _Files.Add(f);
            }
            this.OnPropertyChanged("Files");
            InputDirectory = browser.SelectedPath;
          }
        }
      }
      else
      {
        OpenFileDialog dlg = new OpenFileDialog();
        // The filter offers the three light-field extensions for Files and the resource-defined
        // depth extension for DepthMap; multiple selection is allowed for both.
        dlg.Filter = (ImportParams == UIImportType.Files) ? string.Format("Alsarel {0} (*.lfp;*.lfr;*.lfx)|*.lfp;*.lfr;*.lfx", Alsarel.Resources.Common.Properties.Resources.MultiplePictures)
                                                      : string.Format("{0} (*.{1})|*.{1}", Alsarel.Resources.Common.Properties.Resources.DepthMap, Alsarel.Resources.Common.Properties.Resources.depthExt);
        dlg.Multiselect = true;
        dlg.Title = Alsarel.Resources.Common.Properties.Resources.ImportLightFields;
        // Call the ShowDialog method to show the dialog box.
        var result = dlg.ShowDialog((View as System.Windows.Window).AsWin32Window());

        // Process input if the user clicked OK.
        if (result == DialogResult.OK)
        {
          // The chosen names are checked again against the same extensions through
          // Utilities.IsProperExtension, and only those that pass go into Files.
          var extensions = (ImportParams == UIImportType.Files) ? new string[] { ".lfp", ".lfr", ".lfx" } : new string[] { "." + Alsarel.Resources.Common.Properties.Resources.depthExt };
          _Files = new List<string>();
          foreach(var f in dlg.FileNames)
          {
            if(Utilities.IsProperExtension(extensions, Path.GetExtension(f)))
            {
              _Files.Add(f);
            }
          }
          this.OnPropertyChanged("Files");
          // InputDirectory is the first kept file's path up to its last separator, e.g.
          // C:\pics\a.lfp gives C:\pics; with no kept file it is empty, which keeps OK disabled.
          InputDirectory = (_Files.Count == 0) ? string.Empty : _Files[0].Substring(0, _Files[0].LastIndexOf(Path.DirectorySeparatorChar));
        }
      }
    }
    #endregion
    #region IImportViewModel Members

    /// <summary>
    /// Explicit interface member that forwards to the base MyContext, the context Import passes to
    /// the view.
    /// </summary>
    object IImportImageViewModel.MyContext
    {
      get { return this.MyContext; }
      set { this.MyContext = value; }
    }
    #endregion
  }
}
