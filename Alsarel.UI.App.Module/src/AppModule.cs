/*
 * Pairs each view interface and view-model interface of the app with its concrete class in the
 * Unity container, grouped as main-window panels, dialogs, export windows and share windows. Apart
 * from the notifications view model, every registration here uses Unity's default transient
 * lifetime, so each Resolve builds a new object. Adding a view means registering both halves of
 * its pair here, or resolving it fails.
 */
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.App.Module.Common.View.FTU;
using Alsarel.UI.App.Module.Common.View.Help;
using Alsarel.UI.App.Module.Common.View.Import;
using Alsarel.UI.App.Module.Common.View.Share;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.App.Module.Common.ViewModel.Help;
using Alsarel.UI.App.Module.Common.ViewModel.Import;
using Alsarel.UI.App.Module.Common.ViewModel.Share;
using Alsarel.UI.App.Module.Export;
using Alsarel.UI.App.Module.FTU;
using Alsarel.UI.App.Module.Help;
using Alsarel.UI.App.Module.Import;
using Alsarel.UI.App.Module.Share;
using Alsarel.UI.Common;
using Alsarel.UI.Models;
using Unity;
using Unity.Lifetime;

namespace Alsarel.UI.App.Module
{
    /// <summary>
    /// The app module: the main window's body, its panels and the app's dialogs. Each view model
    /// takes its view in its constructor, so every resolve builds a new pair; a shown window
    /// cannot be shown again once closed.
    /// </summary>
    public class AppModule : ModuleBase
    {
        /// <summary>
        /// RegisterType only records a mapping and builds nothing. A later unnamed registration of
        /// the same interface replaces the earlier one, so each interface should appear once.
        /// </summary>
        protected override void RegisterViews()
        {
            // Panels of the main window
            Container.RegisterType<IAppViewModel, AppViewModel>();
            Container.RegisterType<IAppView, AppView>();
            Container.RegisterType<IActivityViewModel, ActivityViewModel>();
            Container.RegisterType<IActivityView, ActivityView>();
            // App resolves the notifications view model once, as the app starts; the shell
            // shows the view of that same one.
            Container.RegisterType<INotificationsViewModel, NotificationsViewModel>(new ContainerControlledLifetimeManager());
            // Only the view model is a singleton here; each resolve of INotificationsView still
            // gives a new control.
            Container.RegisterType<INotificationsView, NotificationsView>();
            Container.RegisterType<ILoginViewModel, LoginViewModel>();
            Container.RegisterType<ILoginView, LoginView>();
            Container.RegisterType<IContextHelpViewModel, ContextHelpViewModel>();
            // The context help view is registered under IPicturePageContextHelp, not under a name
            // matching its view model, so code that resolves it must ask for that interface.
            Container.RegisterType<IPicturePageContextHelp, ContextHelpView>();
            Container.RegisterType<IPostViewModel, PostViewModel>();
            Container.RegisterType<IPostView, PostView>();

            // Dialogs
            Container.RegisterType<IAlertViewModel, AlertViewModel>();
            Container.RegisterType<IAlertView, AlertView>();
            Container.RegisterType<IHelpViewModel, HelpViewModel>();
            Container.RegisterType<IHelpView, HelpView>();
            // No view model is registered beside ICalibrationHelp, so resolving it gives a bare
            // panel.
            Container.RegisterType<ICalibrationHelp, CalibrationHelpView>();
            Container.RegisterType<IFTUViewModel, FTUViewModel>();
            Container.RegisterType<IFTUView, FTUView>();
            // The tour's page panels are transient too, so each resolve gives a fresh page control
            // rather than one shared between tours.
            Container.RegisterType<IFTUImagePanel, FTUImagePanel>();
            Container.RegisterType<IFTUPanel3, FTUPanel3>();
            Container.RegisterType<ISettingsViewModel, SettingsViewModel>();
            Container.RegisterType<ISettingsView, SettingsView>();
            Container.RegisterType<IPictureMetadataViewModel, PictureMetadataViewModel>();
            Container.RegisterType<IPictureMetadataView, PictureMetadataView>();
            Container.RegisterType<ISelectOldLibraryViewModel, SelectOldLibraryViewModel>();
            // Unlike the other dialogs here, SelectOldLibraryView's ShowView returns the view
            // model's SelectResult rather than true, so callers of this pair can branch on the
            // user's choice.
            Container.RegisterType<ISelectOldLibraryView, SelectOldLibraryView>();
            Container.RegisterType<IImportImageViewModel, ImportImageViewModel>();
            Container.RegisterType<IImportImageView, ImportImageView>();

            // Export
            Container.RegisterType<IEditCopyViewModel, EditCopyViewModel>();
            Container.RegisterType<IEditCopyView, EditCopyView>();
            Container.RegisterType<IExportImageViewModel, ExportImageViewModel>();
            Container.RegisterType<IExportImageView, ExportImageView>();
            Container.RegisterType<IExportMovieViewModel, ExportMovieViewModel>();
            Container.RegisterType<IExportMovieView, ExportMovieView>();
            Container.RegisterType<IExportLenticularViewModel, ExportLenticularViewModel>();
            Container.RegisterType<IExportLenticularView, ExportLenticularView>();
            Container.RegisterType<IExportTimelapseViewModel, ExportTimelapseViewModel>();
            Container.RegisterType<IExportTimelapseView, ExportTimelapseView>();
            Container.RegisterType<IExportCalibrationViewModel, ExportCalibrationViewModel>();
            Container.RegisterType<IExportCalibrationView, ExportCalibrationView>();
            Container.RegisterType<IExportWarningViewModel, ExportWarningViewModel>();
            Container.RegisterType<IExportWarningView, ExportWarningView>();

            // Share
            Container.RegisterType<IShare500pxViewModel, Share500pxViewModel>();
            Container.RegisterType<IShare500pxView, Share500pxView>();
            Container.RegisterType<IShareFacebookViewModel, ShareFacebookViewModel>();
            Container.RegisterType<IShareFacebookView, ShareFacebookView>();
            Container.RegisterType<IShareAlsarelViewModel, ShareAlsarelViewModel>();
            Container.RegisterType<IShareAlsarelView, ShareAlsarelView>();
            Container.RegisterType<ISharePicsViewModel, SharePicsViewModel>();
            Container.RegisterType<ISharePicsView, SharePicsView>();
            // Both external-login view models share the one IExternalLoginView registration.
            // ExternalLoginView.LoginFacebook creates its own view and LoginFacebookViewModel with
            // new, so that sign-in path does not go through these registrations.
            Container.RegisterType<ILogin500pxViewModel, Login500pxViewModel>();
            Container.RegisterType<ILoginFacebookViewModel, LoginFacebookViewModel>();
            Container.RegisterType<IExternalLoginView, ExternalLoginView>();
        }
    }
}
