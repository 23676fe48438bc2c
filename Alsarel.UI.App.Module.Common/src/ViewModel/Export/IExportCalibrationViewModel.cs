/*
 * Contract for exporting calibration data. FileLocation, SelectedCameraSN and SelectedCameraPath
 * sit beside the SelectExport action, and ExportCalibrationData has only a getter, so callers
 * cannot set it.
 */
using Alsarel.UI.App.Module.Common.View.Export;
using System;

namespace Alsarel.UI.App.Module.Common.ViewModel.Export
{
    public interface IExportCalibrationViewModel
    {
        IExportCalibrationView View { get; set; }

        Object MyContext { get; set; }

        Boolean ExportCalibrationData { get; }

        String FileLocation { get; set; }

        String SelectedCameraSN { get; set; }

        String SelectedCameraPath { get; set; }

        void SelectExport();
    }
}
