using System;
using Microsoft.Practices.Prism.Modularity;
using Unity;

namespace Alsarel.UI.Common
{
    /// <summary>
    /// This class implements the <see cref="IModule"/> and <see cref="IDisposable"/> interfaces.
    /// </summary>
    public class ModuleBase : IModule, IDisposable
    {
        /// <summary>
        /// Set by the base Dispose(bool); any later call returns early.
        /// </summary>
        protected bool _disposed;

        /// <summary>
        /// The name of this module
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Human readable description of this module
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Injected container.
        /// </summary>
        [Dependency]
        public IUnityContainer Container
        {
            // Unity fills this only when the module is built through the container; it stays null
            // if the module is created with new.
            get;
            set;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~ModuleBase()
        {
            // On the finalizer path disposing is false, so overrides must not touch other managed
            // objects here.
            Dispose(false);
        }

        /// <summary>
        /// Dispose Implementation
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after a full dispose keeps the finalizer from running
            // Dispose again.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dipose pattern internal dispose.
        /// </summary>
        /// <param name="disposing">Are we really disposing? (false = GC)</param>
        public virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (_disposed)
            {
                return;
            }

            // Overrides should release their own resources before calling base, because base marks
            // the instance disposed.
            _disposed = true;
        }

        /// <summary>
        /// Virtual function called at Initialize phase
        /// </summary>
        public virtual void Initialize()
        {
            // Overrides of Initialize must call base, or RegisterViews is skipped.
            RegisterViews();
        }

        /// <summary>
        /// Virtual Function for Registering views
        /// </summary>
        protected virtual void RegisterViews()
        {
        }
    }
}
