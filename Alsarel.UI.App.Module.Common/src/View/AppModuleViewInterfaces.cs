/*
 * Declares the contracts between views and their view models. Every view interface has a settable
 * ViewModel so that a view model can attach itself to the view it drives. Dialog-style views add
 * ShowView, which takes the caller's context object, and CloseView. A few views add operations
 * that their view models call on them: a web login, a new story name, a help text toggle or a
 * playhead refresh. The FTU and help namespaces add marker interfaces for panels that carry no
 * members.
 */
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.App.Module.Common.ViewModel.Help;


namespace Alsarel.UI.App.Module.Common.View
{
    public interface IActivityView
    {
        IActivityViewModel ViewModel { get; set; }
    }

    public interface IAppView
    {
        IAppViewModel ViewModel { get; set; }
    }

    public interface IFTUView
    {
        IFTUViewModel ViewModel { get; set; }
        void CloseView();
        /// <summary>
        /// The context object comes from the caller. The share view model, for instance, passes its
        /// own MyContext to a view of this shape.
        /// </summary>
        bool ShowView(object MyContext);
        void Navigate(string navPath);
    }

    public interface ILoginView
    {
        ILoginViewModel ViewModel { get; set; }
        /// <summary>
        /// Receives the Facebook login URI to open and reports its outcome as a bool.
        /// </summary>
        bool LoginFacebook(string facebookLoginUri);
    }

    public interface INotificationsView
    {
        INotificationsViewModel ViewModel { get; set; }
    }

    public interface IPictureMetadataView
    {
        IPictureMetadataViewModel ViewModel { get; set; }
        void CloseView();
        bool ShowView(object MyContext);
    }

    public interface ISelectOldLibraryView
    {
        ISelectOldLibraryViewModel ViewModel { get; set; }
        void CloseView();
        bool ShowView(object MyContext);
    }

    public interface ISettingsView
    {
        ISettingsViewModel ViewModel { get; set; }
        void CloseView();
        bool ShowView(object MyContext);
    }

    public interface ISharePicsView
    {
        ISharePicsViewModel ViewModel { get; set; }
        void CloseView();
        bool ShowView(object MyContext);
        bool LoginFacebook(string facebookLoginUri);
        /// <summary>
        /// Returns the name to use for a new web story.
        /// </summary>
        string GetNewWebStoryName();
        /// <summary>
        /// The flag says whether the help text should be shown.
        /// </summary>
        void UpdateHelpText(bool bShouldShow);
    }
}

namespace Alsarel.UI.App.Module.Common.View.Export
{
    public interface IEditCopyView
    {
        IEditCopyViewModel ViewModel { get; set; }
        void CloseView();
        bool ShowView(object MyContext);
    }

    public interface IExportCalibrationView
    {
        IExportCalibrationViewModel ViewModel { get; set; }
        void CloseView();
        bool ShowView(object MyContext);
    }

    public interface IExportImageView
    {
        IExportImageViewModel ViewModel { get; set; }
        void CloseView();
        bool ShowView(object MyContext);
    }

    public interface IExportLenticularView
    {
        IExportLenticularViewModel ViewModel { get; set; }
        void CloseView();
        bool ShowView(object MyContext);
    }

    public interface IExportMovieView
    {
        IExportMovieViewModel ViewModel { get; set; }
        void CloseView();
        bool ShowView(object MyContext);
    }

    public interface IExportTimelapseView
    {
        IExportTimelapseViewModel ViewModel { get; set; }
        void CloseView();
        bool ShowView(object MyContext);
        /// <summary>
        /// Called by the view model to have the view refresh its playhead.
        /// </summary>
        void UpdatePlayhead();
    }

    public interface IExportWarningView
    {
        IExportWarningViewModel ViewModel { get; set; }
        void CloseView();
        bool ShowView(object MyContext);
    }
}

namespace Alsarel.UI.App.Module.Common.View.FTU
{
    /// <summary>
    /// One page of the FTU; the FTU view model walks a list of them with Next and Prev.
    /// </summary>
    public interface IFTUPanel
    {
    }

    /// <summary>
    /// The third FTU page, which has content of its own rather than an image.
    /// </summary>
    public interface IFTUPanel3 : IFTUPanel
    {
    }

    /// <summary>
    /// An FTU page whose content is an image, named by PanelImage.
    /// </summary>
    public interface IFTUImagePanel : IFTUPanel
    {
        /// <summary>
        /// A string that identifies the image this page shows.
        /// </summary>
        string PanelImage { get; set; }
    }
}

namespace Alsarel.UI.App.Module.Common.View.Help
{
    /// <summary>
    /// Content that the help window shows.
    /// </summary>
    public interface IHelpPanel
    {
    }

    /// <summary>
    /// The help panel on calibration data.
    /// </summary>
    public interface ICalibrationHelp : IHelpPanel
    {
    }

    /// <summary>
    /// The context help shown for the picture page.
    /// </summary>
    public interface IPicturePageContextHelp : IContextHelpView
    {
    }

    /// <summary>
    /// Base contract for context help views. IPicturePageContextHelp extends it, so those views
    /// also carry a context help view model.
    /// </summary>
    public interface IContextHelpView
    {
        IContextHelpViewModel ViewModel { get; set; }
    }

    public interface IHelpView
    {
        IHelpViewModel ViewModel { get; set; }
        void CloseView();
        bool ShowView(object MyContext);
    }
}
