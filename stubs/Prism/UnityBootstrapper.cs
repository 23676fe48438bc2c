// Stands in for Prism 4's UnityBootstrapper (Microsoft.Practices.Prism.UnityExtensions).
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    public abstract class UnityBootstrapper
    {
        protected ILoggerFacade Logger { get; set; }

        protected IModuleCatalog ModuleCatalog { get; set; }

        public IUnityContainer Container { get; protected set; }

        protected DependencyObject Shell { get; set; }

        public void Run()
        {
            Logger = CreateLogger();
            ModuleCatalog = CreateModuleCatalog();
            Container = CreateContainer();
            ConfigureContainer();
            Shell = CreateShell();
            if (Shell != null)
            {
                InitializeShell();
            }
            InitializeModules();
        }

        protected abstract ILoggerFacade CreateLogger();

        protected abstract IModuleCatalog CreateModuleCatalog();

        protected abstract DependencyObject CreateShell();

        protected virtual IUnityContainer CreateContainer()
        {
            return new UnityContainer();
        }

        /// <summary>
        /// The container resolves itself as IUnityContainer without a registration. The event
        /// aggregator is made here, so its UIThread subscribers run on the thread that runs Run().
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance<ILoggerFacade>(Logger);
            Container.RegisterInstance<IModuleCatalog>(ModuleCatalog);
            Container.RegisterInstance<IEventAggregator>(new EventAggregator());
            Container.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
        }

        protected virtual void InitializeShell()
        {
        }

        /// <summary>
        /// Builds each module of the catalog through the container, so its [Dependency] properties
        /// are set, and initialises it, in the catalog's order.
        /// </summary>
        protected virtual void InitializeModules()
        {
            foreach (ModuleInfo info in ModuleCatalog.Modules)
            {
                Type type = Type.GetType(info.ModuleType, false);
                if (type == null)
                {
                    Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, info.AssemblyFile));
                    type = assembly.GetType(info.ModuleType.Split(',')[0].Trim(), true);
                }
                Logger.Log("Initializing module " + info.ModuleName, Category.Info, Priority.Low);
                ((IModule)Container.Resolve(type)).Initialize();
            }
        }
    }
}
