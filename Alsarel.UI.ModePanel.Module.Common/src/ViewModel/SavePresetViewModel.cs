/*
 * Copies a picture's adjustment values into bindable properties, shows a modal dialog through the
 * view, and turns a confirmed choice into an AdjustmentPreset. Callers enter through the public
 * SavePreset, which stores the picture and hands its view parameters to the private overload. That
 * overload writes every displayed value, optionally applies earlier selections, and then blocks in
 * View.ShowView. Cancel and Save both end in CloseView, which records SaveResult before closing
 * the view, so the outcome depends on both ShowView's return value and SaveResult. Selections is
 * shared with the view, and its Count notifications decide whether Save is enabled and which way
 * the select-all toggle goes.
 */
using Alsarel.Resources.Common;
using Alsarel.UI.Common;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System;

namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    /// <summary>
    /// View model for the dialog that lists a picture's current adjustment values and lets the user
    /// choose which ones go into a named preset, or which ones are copied.
    /// </summary>
    public class SavePresetViewModel : ViewModelBase, ISavePresetViewModel
    {
        /// <summary>
        /// The constructor sets View.ViewModel to this instance. The dialog flow calls only
        /// ShowView and CloseView on it.
        /// </summary>
        public ISavePresetView View { get; set; }

        /// <summary>
        /// Assigned only after a confirmed close. Cancelling leaves whatever it held before, which
        /// is null on a new instance.
        /// </summary>
        public AdjustmentPreset Preset { get; set; }

        public AppCommand<Object> CancelCommand { get; set; }
        /// <summary>
        /// Its CanExecute is CanSaveCommand, which is re-queried from the Title setter and whenever
        /// the selection count changes.
        /// </summary>
        public AppCommand<Object> SaveCommand { get; set; }
        /// <summary>
        /// Each run either selects or clears every item, depending on CanSelectAll at that moment.
        /// </summary>
        public AppCommand<Object> ToggleSelectAllCommand { get; set; }

        /// <summary>
        /// Set by CloseView. It is true only when the dialog was closed through SaveCommand.
        /// </summary>
        public bool SaveResult { get; set; }
        /// <summary>
        /// Starts as true, so a toggle made before any Count notification selects everything.
        /// </summary>
        bool _canSelectAll = true;
        public bool CanSelectAll
        {
            get
            {
                return _canSelectAll;
            }
            set
            {
                if( _canSelectAll != value)
                {
                    _canSelectAll = value;
                    OnPropertyChanged("CanSelectAll");
                }
            }
        }

        /// <summary>
        /// The default of false is replaced on every SavePreset call, where it becomes the inverse
        /// of isCopy.
        /// </summary>
        bool _isSave;
        public bool IsSave
        {
            get
            {
                return _isSave;
            }
            set
            {
                if (_isSave != value)
                {
                    _isSave = value;
                    OnPropertyChanged("IsSave");
                }
            }
        }

        IViewParameters _viewParams;
        /// <summary>
        /// Unlike most setters here, this one notifies even when the same instance is assigned
        /// again, so bindings refresh on every SavePreset call.
        /// </summary>
        public IViewParameters ViewParams
        {
            get
            {
                return _viewParams;
            }
            set
            {
                _viewParams = value;
                OnPropertyChanged("ViewParams");
            }
        }

        string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                    // The title is a condition for SaveCommand when saving, so any edit has to
                    // re-query whether it can execute.
                    SaveCommand.RaiseCanExecuteChanged();
                }
            }
        }
        /// <summary>
        /// Created when the field is initialized, so the constructor can subscribe to it. Count
        /// notifications come only from this instance, because the setter swaps the reference
        /// without subscribing to the new one.
        /// </summary>
        AdjustmentsSaved _selections = new AdjustmentsSaved();
        public AdjustmentsSaved Selections
        {
            get
            {
                return _selections;
            }
            set
            {
                _selections = value;
                OnPropertyChanged("Selections");
            }
        }

        /// <summary>
        /// Shows the temperature that is in effect. SavePreset fills it from the picture's AsShot
        /// or Auto value, or from the stored value, depending on the white-balance mode.
        /// </summary>
        int _tempValue;
        public int TempValue
        {
            get { return _tempValue; }
            set
            {
                if (_tempValue != value)
                {
                    _tempValue = value;
                    OnPropertyChanged("TempValue");
                }
            }
        }
        int _tintValue;
        public int TintValue
        {
            get { return _tintValue; }
            set
            {
                if (_tintValue != value)
                {
                    _tintValue = value;
                    OnPropertyChanged("TintValue");
                }
            }
        }
        string _WBMode;
        /// <summary>
        /// Holds the mode's resource display text, not the enum value, so it is for display only.
        /// </summary>
        public string WBMode
        {
            get { return _WBMode; }
            set
            {
                if (_WBMode != value)
                {
                    _WBMode = value;
                    OnPropertyChanged("WBMode");
                }
            }
        }

        /// <summary>
        /// Starts at 1.0 instead of the default zero. SavePreset always overwrites it before the
        /// dialog is shown.
        /// </summary>
        double _apertureValue = 1.0;
        public double ApertureValue
        {
            get { return _apertureValue; }
            set
            {
                if (_apertureValue != value)
                {
                    _apertureValue = value;
                    OnPropertyChanged("ApertureValue");
                }
            }
        }
        float _exposureValue;
        public float ExposureValue
        {
            get { return _exposureValue; }
            set
            {
                if (_exposureValue != value)
                {
                    _exposureValue = value;
                    OnPropertyChanged("ExposureValue");
                }
            }
        }
        int _whitesValue;
        public int WhitesValue
        {
            get
            {
                return _whitesValue;
            }
            set
            {
                if (_whitesValue != value)
                {
                    _whitesValue = value;
                    OnPropertyChanged("WhitesValue");
                }
            }
        }
        int _contrastValue;
        public int ContrastValue
        {
            get
            {
                return _contrastValue;
            }
            set
            {
                if (_contrastValue != value)
                {
                    _contrastValue = value;
                    OnPropertyChanged("ContrastValue");
                }
            }
        }
        int _blacksValue;
        public int BlacksValue
        {
            get
            {
                return _blacksValue;
            }
            set
            {
                if (_blacksValue != value)
                {
                    _blacksValue = value;
                    OnPropertyChanged("BlacksValue");
                }
            }
        }
        int _highlightsValue;
        public int HighlightsValue
        {
            get
            {
                return _highlightsValue;
            }
            set
            {
                if (_highlightsValue != value)
                {
                    _highlightsValue = value;
                    OnPropertyChanged("HighlightsValue");
                }
            }
        }
        int _shadowsValue;
        public int ShadowsValue
        {
            get
            {
                return _shadowsValue;
            }
            set
            {
                if (_shadowsValue != value)
                {
                    _shadowsValue = value;
                    OnPropertyChanged("ShadowsValue");
                }
            }
        }
        int _vibranceValue;
        public int VibranceValue
        {
            get
            {
                return _vibranceValue;
            }
            set
            {
                if (_vibranceValue != value)
                {
                    _vibranceValue = value;
                    OnPropertyChanged("VibranceValue");
                }
            }
        }
        int _saturationValue;
        public int SaturationValue
        {
            get
            {
                return _saturationValue;
            }
            set
            {
                if (_saturationValue != value)
                {
                    _saturationValue = value;
                    OnPropertyChanged("SaturationValue");
                }
            }
        }
        int _saturationRedValue;
        public int SaturationRedValue
        {
            get
            {
                return _saturationRedValue;
            }
            set
            {
                if (_saturationRedValue != value)
                {
                    _saturationRedValue = value;
                    OnPropertyChanged("SaturationRedValue");
                }
            }
        }
        int _saturationGreenValue;
        public int SaturationGreenValue
        {
            get
            {
                return _saturationGreenValue;
            }
            set
            {
                if (_saturationGreenValue != value)
                {
                    _saturationGreenValue = value;
                    OnPropertyChanged("SaturationGreenValue");
                }
            }
        }
        int _saturationBlueValue;
        public int SaturationBlueValue
        {
            get
            {
                return _saturationBlueValue;
            }
            set
            {
                if (_saturationBlueValue != value)
                {
                    _saturationBlueValue = value;
                    OnPropertyChanged("SaturationBlueValue");
                }
            }
        }
        int _saturationCyanValue;
        public int SaturationCyanValue
        {
            get
            {
                return _saturationCyanValue;
            }
            set
            {
                if (_saturationCyanValue != value)
                {
                    _saturationCyanValue = value;
                    OnPropertyChanged("SaturationCyanValue");
                }
            }
        }
        int _saturationYellowValue;
        public int SaturationYellowValue
        {
            get
            {
                return _saturationYellowValue;
            }
            set
            {
                if (_saturationYellowValue != value)
                {
                    _saturationYellowValue = value;
                    OnPropertyChanged("SaturationYellowValue");
                }
            }
        }
        int _saturationMagentaValue;
        public int SaturationMagentaValue
        {
            get
            {
                return _saturationMagentaValue;
            }
            set
            {
                if (_saturationMagentaValue != value)
                {
                    _saturationMagentaValue = value;
                    OnPropertyChanged("SaturationMagentaValue");
                }
            }
        }

        int _sharpnessValue;
        public int SharpnessValue
        {
            get
            {
                return _sharpnessValue;
            }
            set
            {
                if (_sharpnessValue != value)
                {
                    _sharpnessValue = value;
                    OnPropertyChanged("SharpnessValue");
                }
            }
        }
        float _sharpenRadiusValue;
        public float SharpenRadiusValue
        {
            get
            {
                return _sharpenRadiusValue;
            }
            set
            {
                if (_sharpenRadiusValue != value)
                {
                    _sharpenRadiusValue = value;
                    OnPropertyChanged("SharpenRadiusValue");
                }
            }
        }
        int _sharpenMaskingValue;
        public int SharpenMaskingValue
        {
            get
            {
                return _sharpenMaskingValue;
            }
            set
            {
                if (_sharpenMaskingValue != value)
                {
                    _sharpenMaskingValue = value;
                    OnPropertyChanged("SharpenMaskingValue");
                }
            }
        }
        int _SharpenDetailValue;
        public int SharpenDetailValue
        {
            get { return _SharpenDetailValue; }
            set
            {
                if (_SharpenDetailValue != value)
                {
                    _SharpenDetailValue = value;
                    OnPropertyChanged("SharpenDetailValue");
                }
            }
        }
        
        int _chromaNoiseValue;
        public int ChromaNoiseValue
        {
            get
            {
                return _chromaNoiseValue;
            }
            set
            {
                if (_chromaNoiseValue != value)
                {
                    _chromaNoiseValue = value;
                    OnPropertyChanged("ChromaNoiseValue");
                }
            }
        }
        int _lumaNoiseValue;
        public int LumaNoiseValue
        {
            get
            {
                return _lumaNoiseValue;
            }
            set
            {
                if (_lumaNoiseValue != value)
                {
                    _lumaNoiseValue = value;
                    OnPropertyChanged("LumaNoiseValue");
                }
            }
        }
        bool _UseReduceFlareValue;
        public bool UseReduceFlareValue
        {
            get
            {
                return _UseReduceFlareValue;
            }
            set
            {
                if (_UseReduceFlareValue != value)
                {
                    _UseReduceFlareValue = value;
                    OnPropertyChanged("UseReduceFlareValue");
                }
            }
        }
        bool _UseDefringeValue;
        public bool UseDefringeValue
        {
            get
            {
                return _UseDefringeValue;
            }
            set
            {
                if (_UseDefringeValue != value)
                {
                    _UseDefringeValue = value;
                    OnPropertyChanged("UseDefringeValue");
                }
            }
        }
        float _AberrationRadiusValue;
        public float AberrationRadiusValue
        {
            get
            {
                return _AberrationRadiusValue;
            }
            set
            {
                if (_AberrationRadiusValue != value)
                {
                    _AberrationRadiusValue = value;
                    OnPropertyChanged("AberrationRadiusValue");
                }
            }
        }
        int _AberrationThresholdValue;
        public int AberrationThresholdValue
        {
            get
            {
                return _AberrationThresholdValue;
            }
            set
            {
                if (_AberrationThresholdValue != value)
                {
                    _AberrationThresholdValue = value;
                    OnPropertyChanged("AberrationThresholdValue");
                }
            }
        }
        float _TiltValue;
        public float TiltValue
        {
            get
            {
                return _TiltValue;
            }
            set
            {
                if (_TiltValue != value)
                {
                    _TiltValue = value;
                    OnPropertyChanged("TiltValue");
                }
            }
        }
        float _RotationValue;
        public float RotationValue
        {
            get
            {
                return _RotationValue;
            }
            set
            {
                if (_RotationValue != value)
                {
                    _RotationValue = value;
                    OnPropertyChanged("RotationValue");
                }
            }
        }
        float _FocusValue;
        public float FocusValue
        {
            get
            {
                return _FocusValue;
            }
            set
            {
                if (_FocusValue != value)
                {
                    _FocusValue = value;
                    OnPropertyChanged("FocusValue");
                }
            }
        }
        float _SpreadValue;
        public float SpreadValue
        {
            get
            {
                return _SpreadValue;
            }
            set
            {
                if (_SpreadValue != value)
                {
                    _SpreadValue = value;
                    OnPropertyChanged("SpreadValue");
                }
            }
        }
        /// <summary>
        /// A preformatted text of five crop numbers rather than separate numeric properties, so the
        /// view shows exactly what SavePreset formatted.
        /// </summary>
        string _CropValue;
        public string CropValue
        {
            get
            {
                return _CropValue;
            }
            set
            {
                if (_CropValue != value)
                {
                    _CropValue = value;
                    OnPropertyChanged("CropValue");
                }
            }
        }
        /// <summary>
        /// Set only by the public SavePreset. The private overload reads it for the AsShot and Auto
        /// white-balance values, so that overload must not run before it has been assigned.
        /// </summary>
        IPicture _currentPicture;

        public SavePresetViewModel(IEventAggregator eventAggr,
            IRegionManager regMgr,
            ISavePresetView view)
            : base(eventAggr, regMgr)
        {
            // The handler is attached once, in the constructor, and SavePreset removes it when the
            // dialog closes. A second SavePreset call on the same instance would therefore no
            // longer see selection-count changes.
            _selections.PropertyChanged += Selections_PropertyChanged;
            this.View = view;
            View.ViewModel = this;
            CancelCommand = new AppCommand<Object>(OnCancelCommand);
            // The Title setter calls RaiseCanExecuteChanged on SaveCommand, so Title must not be
            // assigned before this line has created the command.
            SaveCommand = new AppCommand<Object>(OnSaveCommand, CanSaveCommand);
            ToggleSelectAllCommand = new AppCommand<Object>(OnToggleSelectAllCommand);
        }

        /// <summary>
        /// Reacts only to changes in the number of selected items. That count decides whether Save
        /// is enabled and whether the toggle should select all or clear all.
        /// </summary>
        private void Selections_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The name is compared without regard to case. All other property names from
            // Selections are ignored.
            if (e.PropertyName.Equals("Count", System.StringComparison.InvariantCultureIgnoreCase))
            {
                SaveCommand.RaiseCanExecuteChanged();
                // Stores the answer from Selections so that the toggle and the view can read it
                // without asking Selections again.
                CanSelectAll = Selections.CanSelectAll();
            }
        }

        /// <summary>
        /// Keeps the picture for the white-balance lookups in the overload below, which reads
        /// _currentPicture.
        /// </summary>
        public bool SavePreset(IPicture picToCopy, bool isCopy, AdjustmentsSaved preset)
        {
            // picToCopy must not be null, because its ViewParameters is read on the next line and
            // its white-balance values are read later.
            _currentPicture = picToCopy;
            // Passing _currentPicture.ViewParameters means the preset refers to the picture's own
            // parameter object, which is not copied.
            return SavePreset(_currentPicture.ViewParameters, isCopy, preset);
        }

        /// <summary>
        /// Fills the displayed values from viewParams, optionally applies an earlier selection set,
        /// and shows the dialog modally. It returns true only when the user confirmed. Preset is
        /// assigned only in that case.
        /// </summary>
        bool SavePreset(IViewParameters viewParams, bool isCopy, AdjustmentsSaved preset)
        {
            // In copy mode no title is needed, because CanSaveCommand checks the title only when
            // IsSave is true.
            IsSave = !isCopy;
            // Assigned before the individual values, so a view bound to ViewParams already has the
            // source object while the fields below are filled in.
            ViewParams = viewParams;

            // For the AsShot and Auto modes, the stored temperature and tint are not the values in
            // effect. The picture's own AsShot or Auto values are shown instead.
            if (viewParams.whiteBalanceMode == NGWhiteBalanceMode.AsShot)
            {
                // For example, with the AsShot mode, a stored temperature of 5000 is ignored and
                // the picture's own AsShot temperature is shown in its place.
                TempValue = _currentPicture.AsShotWhiteBalanceTemperature;
                TintValue = _currentPicture.AsShotWhiteBalanceTint;
            }
            else if (viewParams.whiteBalanceMode == NGWhiteBalanceMode.Auto)
            {
                TempValue = _currentPicture.AutoWhiteBalanceTemperature;
                TintValue = _currentPicture.AutoWhiteBalanceTint;
            }
            else
            {
                TempValue = viewParams.temperature;
                TintValue = viewParams.tint;
            }
            // Unlisted modes produce an empty label here, while the temperature and tint above
            // still come from the stored values.
            WBMode = GetWhiteBalanceName(viewParams.whiteBalanceMode);

            // From here on, each displayed value is a one-time copy. Editing these properties
            // later does not write back into viewParams.
            ApertureValue = viewParams.aperture;
            ExposureValue = viewParams.exposure;
            BlacksValue = viewParams.blacks;
            WhitesValue = viewParams.whites;
            HighlightsValue = viewParams.highlights;
            ShadowsValue = viewParams.shadows;

            SharpnessValue = viewParams.sharpness;
            SharpenRadiusValue = viewParams.sharpenRadius;
            SharpenDetailValue = viewParams.sharpenDetail;
            SharpenMaskingValue = viewParams.sharpenEdgeMasking;
            ChromaNoiseValue = viewParams.colorNoiseReduction;
            LumaNoiseValue = viewParams.luminanceNoiseReduction;
            UseDefringeValue = viewParams.useDefringe;
            AberrationRadiusValue = viewParams.defringeRadius;
            AberrationThresholdValue = viewParams.defringeThreshold;

            ContrastValue = viewParams.contrast;
            SaturationValue = viewParams.saturation;
            SaturationRedValue = viewParams.saturationRed;
            SaturationGreenValue = viewParams.saturationGreen;
            SaturationBlueValue = viewParams.saturationBlue;
            SaturationCyanValue = viewParams.saturationCyan;
            SaturationYellowValue = viewParams.saturationYellow;
            SaturationMagentaValue = viewParams.saturationMagenta;
            UseReduceFlareValue = viewParams.useReduceFlare;
            VibranceValue = viewParams.vibrance;
            TiltValue = viewParams.tiltAngle;
            RotationValue = viewParams.tiltRotation;
            FocusValue = viewParams.focus;
            SpreadValue = viewParams.focusSpread;
            // Shows the crop as top, left, bottom and right, followed by the angle after a wider
            // gap, each with two decimals. For example: "0.10 0.05 0.90 0.95   1.50".
            CropValue = string.Format("{0:N2} {1:N2} {2:N2} {3:N2}   {4:N2}",
                viewParams.cropTop, viewParams.cropLeft,
                viewParams.cropBottom, viewParams.cropRight, viewParams.cropAng);

            // A null preset leaves Selections as they are.
            if (preset != null)
            {
                // Runs before the dialog opens, so the earlier choice is already visible and can
                // raise Count notifications that update Save and the toggle.
                Selections.ApplySelections(preset);
            }

            // This call blocks until the view closes. CloseView sets SaveResult before that
            // happens, and only a close through SaveCommand confirms.
            bool OKresult = this.View.ShowView(MyContext) && SaveResult;

            // False when the view reports failure or when the dialog closed through Cancel. In
            // both cases Preset is left unchanged.
            if (OKresult)
            {
                // The preset holds the same Selections object and the viewParams instance that was
                // passed in, not copies of them.
                Preset = new AdjustmentPreset{ Name = Title, ViewParams = viewParams, Selections = Selections };
            }

            // Runs on both the confirmed and the cancelled path, so after this call Selections no
            // longer drives SaveCommand or CanSelectAll.
            _selections.PropertyChanged -= Selections_PropertyChanged;
            // The caller reads Preset only when this is true. Otherwise Preset still holds its
            // earlier value.
            return OKresult;
        }
        /// <summary>
        /// Returns an empty string for any mode that is not listed in the switch.
        /// </summary>
        string GetWhiteBalanceName(NGWhiteBalanceMode nGWhiteBalanceMode)
        {
            // Keeps the empty default when no case below matches.
            string result = string.Empty;
            
            switch( nGWhiteBalanceMode )
            {
                // Each case maps one mode to its localized resource text, so the label follows the
                // application's resource culture.
                case NGWhiteBalanceMode.AsShot:
                    result = Resources.Common.Properties.Resources.WB_AsShot;
                    break;
                case NGWhiteBalanceMode.Auto:
                    result = Resources.Common.Properties.Resources.WB_Auto;
                    break;
                case NGWhiteBalanceMode.Cloudy:
                    result = Resources.Common.Properties.Resources.WB_Cloudy;
                    break;
                case NGWhiteBalanceMode.Custom:
                    result = Resources.Common.Properties.Resources.WB_Custom;
                    break;
                case NGWhiteBalanceMode.Daylight:
                    result = Resources.Common.Properties.Resources.WB_Daylight;
                    break;
                case NGWhiteBalanceMode.Flash:
                    result = Resources.Common.Properties.Resources.WB_Flash;
                    break;
                case NGWhiteBalanceMode.Fluorescent:
                    result = Resources.Common.Properties.Resources.WB_Fluorescent;
                    break;
                case NGWhiteBalanceMode.Shade:
                    result = Resources.Common.Properties.Resources.WB_Shade;
                    break;
                case NGWhiteBalanceMode.Tungsten:
                    result = Resources.Common.Properties.Resources.WB_Tungsten;
                    break;
            }
            return result;
        }

        private void OnToggleSelectAllCommand(object arg)
        {
            // CanSelectAll reports whether the next toggle should select everything. Passing it
            // through selects all when true and clears all when false.
            Selections.SetSelections(CanSelectAll);
        }

        private void OnCancelCommand(Object arg)
        {
            // Sets SaveResult to false, so SavePreset returns false even when ShowView reports
            // success.
            CloseView(false);
        }
        private void OnSaveCommand(Object arg)
        {
            // Reachable only while CanSaveCommand allows it. SaveResult becomes true, and
            // SavePreset then builds Preset.
            CloseView(true);
        }
        /// <summary>
        /// For example, saving with Title "" and 3 selected items gives false. Copying with a null
        /// Title and 1 selected item gives true. Either mode with 0 selected items gives false.
        /// </summary>
        private bool CanSaveCommand(Object arg)
        {
            // Saving requires a non-empty title and copying does not. Both require at least one
            // selected item.
            return ((IsSave && (Title != null) && Title.Length > 0) || !IsSave) && (Selections.Count > 0);
        }

        /// <summary>
        /// Shared by both commands. The order matters: the result is recorded before the view is
        /// closed.
        /// </summary>
        private void CloseView(bool result)
        {
            // Has to be set before CloseView, because ShowView returns once the view closes and
            // SavePreset reads SaveResult right away.
            SaveResult = result;
            this.View.CloseView();
        }

        #region ISavePresetViewModel Members


        /// <summary>
        /// Forwards to the inherited MyContext. SavePreset passes this value to ShowView, so it
        /// should be set before a dialog is opened.
        /// </summary>
        object ISavePresetViewModel.MyContext
        {
            get
            {
                return MyContext;
            }
            set
            {
                MyContext = value;
            }
        }

        #endregion
    }
}
