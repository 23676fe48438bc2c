using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.Models;
using LFWrapper;
using Unity;
using Xunit;
using Strings = Alsarel.Resources.Common.Properties.Resources;

namespace Alsarel.Tests
{
    /// <summary>
    /// The camera's firmware check and install, the software update check and the PNG time-lapse,
    /// through the main window's and the dialogs' view models with the provider and the engine
    /// behind them. The views are stand-ins that act as the user would.
    /// </summary>
    [Collection("Engine")]
    public class DeviceTests : TestHost
    {
        private readonly string _camera = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["UsbCameraFolder"]);
        private readonly string _feed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["UpdateFeed"]);
        private readonly List<string> _alerts = new List<string>();
        private readonly ShellViewModel _shell;

        /// <summary>
        /// The main window, whose alerts the user answers with their action where they offer one.
        /// </summary>
        public DeviceTests()
        {
            _container.RegisterType<IShellView, ShellView>();
            _container.RegisterType<IAlertViewModel, AlertViewModel>();
            _container.RegisterInstance<IAlertView>(new AlertView
            {
                User = vm =>
                {
                    _alerts.Add(vm.Caption);
                    if (vm.AlertButtons == AlertButton.ActionCancel)
                    {
                        ((AlertViewModel)vm).ActionCommand.Execute(null);
                    }
                }
            });
            _shell = _container.Resolve<ShellViewModel>();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (Directory.Exists(_camera))
            {
                Directory.Delete(_camera, true);
            }
            File.Delete(_feed);
        }

        /// <summary>
        /// The camera has firmware 1.0 and 1.1 is offered: "Check for updates" offers it, the user
        /// updates, and the next check finds the camera current.
        /// </summary>
        [Fact]
        public void FirmwareCheckOffersTheNewerFirmwareAndInstallingMakesItCurrent()
        {
            Pictures(_camera, Color.Red);
            File.WriteAllText(Path.Combine(_camera, "firmware.txt"), "1.0");
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(_camera, "Update")).FullName, "firmware.txt"), "1.1");
            _app.UsbCameraManager.OnAppInit();
            // As App lists the cameras in the app model.
            _appModel.Devices = _app.UsbCameraManager.UsbCameras;
            IUsbCamera camera = Assert.Single(_appModel.Devices);
            // No test runner's context that would finish the check on another thread.
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);

            IUsbCamera updated = Receive<FirmwareUpdatingEvent, IUsbCamera>(() => _shell.CheckUpdatesCommand.Execute(null));

            Assert.Same(camera, updated);
            Assert.Equal(new[] { Strings.FirmwareUpdateAvailable }, _alerts);
            Assert.Equal("1.1", File.ReadAllText(Path.Combine(_camera, "firmware.txt")));
            PumpUntil(() => _alerts.Count == 2, () => _shell.CheckUpdatesCommand.Execute(null));
            Assert.Equal(Strings.UpdateFirmwareCaption, _alerts[1]);
            Assert.False(camera.FirmwareUpdateAvailable);
        }

        /// <summary>
        /// The update feed offers a newer version than the running program's, then the same one:
        /// only the first check posts that an update is available.
        /// </summary>
        [Fact]
        public void UpdateCheckReportsANewerVersionOfTheFeed()
        {
            Version program = (Assembly.GetEntryAssembly() ?? typeof(NGLoader).Assembly).GetName().Version;
            File.WriteAllText(_feed, new Version(program.Major + 1, 0).ToString());
            _shell.CheckUpdatesCommand.Execute(null);
            File.WriteAllText(_feed, program.ToString());
            _shell.CheckUpdatesCommand.Execute(null);

            Assert.Single(_app.NotificationManager.Notifications, n => n.TypeId == NGNotificationTypeId.SoftwareUpdateAvailable);
        }

        /// <summary>
        /// The time-lapse dialog set to the PNG series: its frames are written as PNG files.
        /// </summary>
        [Fact]
        public void PngTimelapseWritesPngFrames()
        {
            IList<IPicture> pics = ImportedLibrary("Timelapse").Albums.First().Pictures.ToList();
            string movie = Path.Combine(_root, "Out", "tl");
            var dialog = new TimelapseView
            {
                User = vm =>
                {
                    var timelapse = (ExportTimelapseViewModel)vm;
                    timelapse.SelectedCompression = timelapse.Compressions.Last();
                    timelapse.FileLocation = movie;
                    timelapse.OkCommand.Execute(null);
                }
            };
            var timelapseVm = new ExportTimelapseViewModel(_events, null, dialog, _appModel);
            timelapseVm.Export(pics);

            // As GridExports.Timelapse hands the dialog's choice to the provider.
            Assert.True(timelapseVm.ExportMovie);
            IList<string> frames = timelapseVm.PicsToExport.Select((pic, index) => string.Format("tl_{0:D4}", index)).ToList();
            Receive<PicturesExportedEvent, object>(() => _provider.ExportPictures(timelapseVm.PicsToExport, movie, "tl", timelapseVm.ExportType, ExportWarningOption.OverwriteExistingFiles, frames));
            Assert.Equal(new[] { "tl_0000.png", "tl_0001.png" }, Directory.GetFiles(movie).Select(Path.GetFileName).OrderBy(n => n));
        }
    }
}
