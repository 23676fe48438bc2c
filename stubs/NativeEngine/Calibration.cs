// Stands in for the native calibration-data transfer (Alsarel.UI.NGCalibrationDataImportExport):
// finding the calibration data of connected cameras and importing calibration files.
using System;
using System.Collections.Generic;

namespace Alsarel.UI
{
	public partial class NGCalibrationDataImportExport
	{
		public static IList<string> FindAvailableCalibrationData()
		{
			throw new NotImplementedException();
		}

		public static void ImportCalibrationData(string path)
		{
			throw new NotImplementedException();
		}
	}
}
