// Stands in for the native calibration-data transfer (Alsarel.UI.NGCalibrationDataImportExport):
// the calibration data (.tar files) of the camera stand-in are those in its folder (App.config
// setting "UsbCameraFolder", see UsbCamera.cs); importing a file copies it there.
using System.Collections.Generic;
using System.IO;
using LFWrapper;

namespace Alsarel.UI
{
	public partial class NGCalibrationDataImportExport
	{
		public static IList<string> FindAvailableCalibrationData()
		{
			string folder = NGUsbCameraManager.GetCameraFolder();
			return folder == null ? new List<string>() : new List<string>(Directory.GetFiles(folder, "*.tar"));
		}

		public static void ImportCalibrationData(string path)
		{
			string folder = NGUsbCameraManager.GetCameraFolder();
			if (folder == null)
			{
				NGLog.Error("No camera folder to import calibration data into: " + path);
				return;
			}
			File.Copy(path, Path.Combine(folder, Path.GetFileName(path)), true);
		}
	}
}
