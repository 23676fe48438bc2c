/*
 * Starts the application through Prism's Unity bootstrapper: it supplies a logger, a module
 * catalog read from configuration and a container of view, view-model and service registrations,
 * then builds the shell from the resolved shell view model. Image services, the app model and the
 * DepthFX session info are container singletons, app settings an existing instance, and views and
 * view models new per resolve.
 */
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using Unity.Lifetime;
using System;
using System.Windows;

namespace Alsarel
{
    public class AppBootstrapper : UnityBootstrapper
    {
        /// <summary>
        /// One adapter made with the bootstrapper; CreateLogger returns this same instance.
        /// </summary>
        private LoggerAdapter _logger = new LoggerAdapter();
        public IShellView ApplicationShell { get; set; }


        /// <summary>
        /// Create Shell
        /// </summary>
        /// <returns></returns>
        protected override DependencyObject CreateShell()
        {
            // The shell window is not resolved directly but taken from the view model's View,
            // which is also kept in ApplicationShell.
            IShellViewModel viewModel = (IShellViewModel)Container.Resolve<IShellViewModel>();
            ApplicationShell = viewModel.View;
            return (viewModel.View as DependencyObject);
        }


        /// <summary>
        /// Initialize modules
        /// </summary>
        protected override void InitializeModules()
        {
            try
            {
                base.InitializeModules();
            }
            catch (Exception)
            {
                // The exception is swallowed and the whole application shuts down rather than
                // running with partly loaded modules.
                Application.Current.Shutdown();

            }
        }

        /// <summary>
        /// Initiazlie shell
        /// </summary>
        protected override void InitializeShell()
        {
            base.InitializeShell();
        }

        /// <summary>
        /// Create Logger
        /// </summary>
        /// <returns></returns>
        protected override ILoggerFacade CreateLogger()
        {
            return _logger;
        }

        /// <summary>
        /// Create IoC Container
        /// </summary>
        /// <returns></returns>
        protected override Unity.IUnityContainer CreateContainer()
        {
            return base.CreateContainer();
        }

        /// <summary>
        /// ConfigureContainer
        /// </summary>
        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();

            // Without a lifetime manager each resolve builds a new instance, so every request gets
            // its own view and view model.
            Container.RegisterType<IShellViewModel, ShellViewModel>();
            Container.RegisterType<IShellView, MainWindow>();

            // images service interface
            Container.RegisterType<Alsarel.UI.Images.Provider.Common.ILibraryProvider, Alsarel.UI.Images.Provider.LibraryProvider>(new ContainerControlledLifetimeManager());
            // ContainerControlledLifetimeManager keeps one instance per container, so every
            // resolve of these types returns the same object.
            Container.RegisterType<Alsarel.UI.Images.Provider.Common.ILibraryService, Alsarel.UI.Images.Provider.LibraryService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<Alsarel.UI.Models.IAppModel, Alsarel.UI.Models.AppModel>(new ContainerControlledLifetimeManager());
            // The app model keeps the user settings in App's settings store.
            Container.RegisterInstance<Alsarel.UI.Models.IAppSettings>(App._appSettings);

            // albumwindow
            Container.RegisterType<IAlbumWindowViewModel, AlbumWindowViewModel>();
            Container.RegisterType<IAlbumWindowView, AlbumWindowView>();

            Container.RegisterType<IAboutView, AboutView>();
            Container.RegisterType<IAboutViewModel, AboutViewModel>();

            Container.RegisterType<Alsarel.UI.Images.Module.Common.ViewModel.IDepthFXSessionInfo, Alsarel.UI.Images.Module.Common.ViewModel.DepthFXSessionInfo>(new ContainerControlledLifetimeManager());
        }

        protected override IModuleCatalog CreateModuleCatalog()
        {
            // The module list comes from the application configuration file, not from code.
            return new ConfigurationModuleCatalog();
        }
    }
}
