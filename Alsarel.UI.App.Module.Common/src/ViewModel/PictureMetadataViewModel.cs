/*
 * Shows a picture's metadata in a dialog. ShowMeta stores the picture and its colour profile path,
 * then shows the view with MyContext, so the bindings already hold the new values when it appears.
 * Setting ColorProfile also derives ColorProfilePath, the folder part of that path, and the copy
 * command places the picture's RawLfpJson on the clipboard as text.
 */
using Alsarel.Resources.Common.Properties;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.Common;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System.IO;
using System.Windows;

namespace Alsarel.UI.App.Module.Common.ViewModel
{
  public class PictureMetadataViewModel : ViewModelBase, IPictureMetadataViewModel
  {
    #region Fields
    IUnityContainer _container;
    IPicture        _currentPicture;
    string          _ColorProfile;
    string          _ColorProfilePath;
    #endregion
    #region Properties
    public AppCommand<object> CloseCommand           { get; set; }
    public AppCommand<object> CopyToClipboardCommand { get; set; }

    public IPictureMetadataView View { get; set; }
    public IPicture CurrentPicture
    {
      get
      {
        return _currentPicture;
      }
      set
      {
        if (_currentPicture != value)
        {
          _currentPicture = value;
          OnPropertyChanged("CurrentPicture");
        }
      }
    }
    public string ColorProfile
    {
        get
        {
            return _ColorProfile;
        }
        set
        {
            if (_ColorProfile != value)
            {
                _ColorProfile = value;
                OnPropertyChanged("ColorProfile");
                // Path.GetDirectoryName keeps the folder part, e.g. C:\profiles\sRGB.icc gives
                // C:\profiles, and gives null for a null profile.
                ColorProfilePath = Path.GetDirectoryName(_ColorProfile);
            }
        }
    }
    public string ColorProfilePath
    {
        get
        {
            return _ColorProfilePath;
        }
        set
        {
            if (_ColorProfilePath != value)
            {
                _ColorProfilePath = value;
                OnPropertyChanged("ColorProfilePath");
            }
        }
    }
    #endregion
    #region Constructor
    public PictureMetadataViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container, IPictureMetadataView view)
      : base(eventAggr, regMgr)
    {
      _container = container;

      View = view;
      View.ViewModel = this;

      CloseCommand = new AppCommand<object>(OnCloseCommand);
      CopyToClipboardCommand = new AppCommand<object>(OnCopyToClipboardCommand);

    }
    #endregion

    #region Public Functions
    public void ShowMeta(IPicture pic, string colorProfile)
    {
      CurrentPicture = pic;
      ColorProfile = colorProfile;
      View.ShowView(MyContext);
    }

    #endregion

    #region Event Handlers
    void OnCopyToClipboardCommand(object arg)
    {
      // DataFormats.Text puts the raw JSON on the clipboard as plain text, replacing what was
      // there.
      Clipboard.SetData(DataFormats.Text, CurrentPicture.RawLfpJson);
    }
    void OnCloseCommand(object arg)
    {
      CloseView();
    }
    #endregion
    #region IPictureMetadataViewModel Members
    void CloseView()
    {
      View.CloseView();
    }

    /// <summary>
    /// Forwards to the base MyContext, the context ShowMeta passes to the view.
    /// </summary>
    object IPictureMetadataViewModel.MyContext
    {
      get { return this.MyContext; }
      set { this.MyContext = value; }
    }
    #endregion

  }
}
