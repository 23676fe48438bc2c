using System.Linq;
using Microsoft.VisualBasic.ApplicationServices;

namespace Alsarel
{
    /// <summary>
    /// Runs one instance of the program. The first start runs App with the library named on its
    /// command line; a later start hands its command line to the running App and ends.
    /// </summary>
    public class SingletonAppManager : WindowsFormsApplicationBase
    {
        private App _app;

        public SingletonAppManager()
        {
            IsSingleInstance = true;
        }

        /// <summary>
        /// The library folder given on the command line (a jump-list entry gives its path).
        /// </summary>
        public static string LibraryToLoad { get; set; }

        /// <summary>
        /// Set when App restarts the program itself (after deleting a corrupt settings file).
        /// </summary>
        public static bool ShouldRestartApp { get; set; }

        protected override bool OnStartup(StartupEventArgs eventArgs)
        {
            LibraryToLoad = eventArgs.CommandLine.FirstOrDefault();
            _app = new App();
            _app.InitializeComponent();
            _app.Run();
            // App has run to its end; no WinForms message loop follows.
            return false;
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            string libraryPath = eventArgs.CommandLine.FirstOrDefault();
            _app.Dispatcher.BeginInvoke(new System.Action(() => _app.OpenSingletonAppInstance(libraryPath)));
        }
    }
}
