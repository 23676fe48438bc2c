/*
 * Holds one on/off flag per image adjustment, marking which adjustments a preset carries, and
 * keeps Count equal to how many of those flags are set. Each flag setter acts only on a real
 * change: it stores the value, raises PropertyChanged with the property's name, then recounts. The
 * count is found by reflection over the type's public bool properties, so no separate list of
 * flags has to be kept in step. SetSelections and ApplySelections change all flags in one pass,
 * skipping the per-setter recount and recounting once at the end. AdjustmentPreset.ApplyPreset
 * reads these flags to decide which values to copy.
 */
using System;
using Alsarel.UI.Common;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// The reflection in GetSelectionsCount and UpdateCount reads the public properties of the
    /// runtime type, inherited ones included. Both counts therefore cover every public bool
    /// property reachable on the object, not only the flags declared here.
    /// </summary>
    public class AdjustmentsSaved : ModelBase
    {


        /// <summary>
        /// All backing fields start false, so a new instance selects nothing and Count starts at 0.
        /// </summary>
        private bool _WBModeSaved = false;
        private bool _apertureSaved = false;
        private bool _tempSaved = false;
        private bool _tintSaved = false;
        private bool _exposureSaved = false;
        private bool _contrastSaved = false;
        private bool _blacksSaved = false;
        private bool _whitesSaved = false;
        private bool _highlightsSaved = false;
        private bool _shadowsSaved = false;
        private bool _vibranceSaved = false;
        private bool _saturationSaved = false;
        private bool _saturationRedSaved = false;
        private bool _saturationGreenSaved = false;
        private bool _saturationBlueSaved = false;
        private bool _saturationCyanSaved = false;
        private bool _saturationYellowSaved = false;
        private bool _saturationMagentaSaved = false;
        private bool _sharpnessSaved = false;
        private bool _sharpenRadiusSaved = false;
        private bool _sharpenMaskingSaved = false;
        private bool _sharpenDetailSaved = false;
        private bool _lumaNoiseSaved = false;
        private bool _colorNoiseSaved = false;
        private bool _UseDefringeSaved = false;
        private bool _DefringeRadiusSaved = false;
        private bool _DefringeThresholdSaved = false;
        private bool _tiltSaved = false;
        private bool _rotationSaved = false;
        private bool _UseReduceFlareSaved = false;
        private bool _FocusSaved = false;
        private bool _SpreadSaved = false;
        private bool _CropSaved = false;
        /// <summary>
        /// Cached number of set flags. It is stale while _bSettingSelections is true and is
        /// corrected by the closing UpdateCount of a bulk update.
        /// </summary>
        private int _count = 0;
        /// <summary>
        /// True only during a bulk update by SetSelections or ApplySelections. While it is set,
        /// UpdateCount does nothing, which avoids one reflection pass per flag changed.
        /// </summary>
        private bool _bSettingSelections = false;

        /// <summary>
        /// Every flag property follows this pattern. The equality check means assigning the current
        /// value raises no event and does no recount. A real change raises the flag's
        /// PropertyChanged first and only then updates Count.
        /// </summary>
        public bool ApertureSaved 
        {
            get { return this._apertureSaved; }
            set
            {
                if (this._apertureSaved != value)
                {
                    this._apertureSaved = value;
                    this.OnPropertyChanged("ApertureSaved");
                    UpdateCount();
                }
            }
        }

        /// <summary>
        /// Read by ApplyPreset to copy the white balance mode, which in turn decides where
        /// temperature and tint come from.
        /// </summary>
        public bool WBModeSaved
        {
            get { return this._WBModeSaved; }
            set
            {
                if (this._WBModeSaved != value)
                {
                    this._WBModeSaved = value;
                    this.OnPropertyChanged("WBModeSaved");
                    UpdateCount();
                }
            }
        }

        /// <summary>
        /// If this is set without TintSaved, ApplyPreset marks the target's white balance mode
        /// invalid. The same happens when TintSaved is set without this flag.
        /// </summary>
        public bool TempSaved
        {
            get { return this._tempSaved; }
            set
            {
                if (this._tempSaved != value)
                {
                    this._tempSaved = value;
                    this.OnPropertyChanged("TempSaved");
                    UpdateCount();
                }
            }
        }

        public bool TintSaved
        {
            get { return this._tintSaved; }
            set
            {
                if (this._tintSaved != value)
                {
                    this._tintSaved = value;
                    this.OnPropertyChanged("TintSaved");
                    UpdateCount();
                }
            }
        }

        public bool ExposureSaved
        {
            get { return this._exposureSaved; }
            set
            {
                if (this._exposureSaved != value)
                {
                    this._exposureSaved = value;
                    this.OnPropertyChanged("ExposureSaved");
                    UpdateCount();
                }
            }
        }

        public bool ContrastSaved
        {
            get { return this._contrastSaved; }
            set
            {
                if (this._contrastSaved != value)
                {
                    this._contrastSaved = value;
                    this.OnPropertyChanged("ContrastSaved");
                    UpdateCount();
                }
            }
        }

        public bool BlacksSaved
        {
            get { return this._blacksSaved; }
            set
            {
                if (this._blacksSaved != value)
                {
                    this._blacksSaved = value;
                    this.OnPropertyChanged("BlacksSaved");
                    UpdateCount();
                }
            }
        }

        public bool WhitesSaved
        {
            get { return this._whitesSaved; }
            set
            {
                if (this._whitesSaved != value)
                {
                    this._whitesSaved = value;
                    this.OnPropertyChanged("WhitesSaved");
                    UpdateCount();
                }
            }
        }

        public bool HighlightsSaved
        {
            get { return this._highlightsSaved; }
            set
            {
                if (this._highlightsSaved != value)
                {
                    this._highlightsSaved = value;
                    this.OnPropertyChanged("HighlightsSaved");
                    UpdateCount();
                }
            }
        }

        public bool ShadowsSaved
        {
            get { return this._shadowsSaved; }
            set
            {
                if (this._shadowsSaved != value)
                {
                    this._shadowsSaved = value;
                    this.OnPropertyChanged("ShadowsSaved");
                    UpdateCount();
                }
            }
        }

        public bool VibranceSaved
        {
            get { return this._vibranceSaved; }
            set
            {
                if (this._vibranceSaved != value)
                {
                    this._vibranceSaved = value;
                    this.OnPropertyChanged("VibranceSaved");
                    UpdateCount();
                }
            }
        }

        /// <summary>
        /// Controls only the overall saturation value. Each colour channel below has its own flag
        /// and is applied independently.
        /// </summary>
        public bool SaturationSaved
        {
            get { return this._saturationSaved; }
            set
            {
                if (this._saturationSaved != value)
                {
                    this._saturationSaved = value;
                    this.OnPropertyChanged("SaturationSaved");
                    UpdateCount();
                }
            }
        }
        public bool SaturationRedSaved
        {
            get { return this._saturationRedSaved; }
            set
            {
                if (this._saturationRedSaved != value)
                {
                    this._saturationRedSaved = value;
                    this.OnPropertyChanged("SaturationRedSaved");
                    UpdateCount();
                }
            }
        }
        public bool SaturationGreenSaved
        {
            get { return this._saturationGreenSaved; }
            set
            {
                if (this._saturationGreenSaved != value)
                {
                    this._saturationGreenSaved = value;
                    this.OnPropertyChanged("SaturationGreenSaved");
                    UpdateCount();
                }
            }
        }
        public bool SaturationBlueSaved
        {
            get { return this._saturationBlueSaved; }
            set
            {
                if (this._saturationBlueSaved != value)
                {
                    this._saturationBlueSaved = value;
                    this.OnPropertyChanged("SaturationBlueSaved");
                    UpdateCount();
                }
            }
        }
        public bool SaturationCyanSaved
        {
            get { return this._saturationCyanSaved; }
            set
            {
                if (this._saturationCyanSaved != value)
                {
                    this._saturationCyanSaved = value;
                    this.OnPropertyChanged("SaturationCyanSaved");
                    UpdateCount();
                }
            }
        }
        public bool SaturationYellowSaved
        {
            get { return this._saturationYellowSaved; }
            set
            {
                if (this._saturationYellowSaved != value)
                {
                    this._saturationYellowSaved = value;
                    this.OnPropertyChanged("SaturationYellowSaved");
                    UpdateCount();
                }
            }
        }
        public bool SaturationMagentaSaved
        {
            get { return this._saturationMagentaSaved; }
            set
            {
                if (this._saturationMagentaSaved != value)
                {
                    this._saturationMagentaSaved = value;
                    this.OnPropertyChanged("SaturationMagentaSaved");
                    UpdateCount();
                }
            }
        }


        /// <summary>
        /// The four sharpening flags are independent. ApplyPreset copies sharpness, radius, edge
        /// masking and detail, each under its own flag.
        /// </summary>
        public bool SharpnessSaved
        {
            get { return this._sharpnessSaved; }
            set
            {
                if (this._sharpnessSaved != value)
                {
                    this._sharpnessSaved = value;
                    this.OnPropertyChanged("SharpnessSaved");
                    UpdateCount();
                }
            }
        }
        public bool SharpenRadiusSaved
        {
            get { return this._sharpenRadiusSaved; }
            set
            {
                if (this._sharpenRadiusSaved != value)
                {
                    this._sharpenRadiusSaved = value;
                    this.OnPropertyChanged("SharpenRadiusSaved");
                    UpdateCount();
                }
            }
        }
        public bool SharpenMaskingSaved
        {
            get { return this._sharpenMaskingSaved; }
            set
            {
                if (this._sharpenMaskingSaved != value)
                {
                    this._sharpenMaskingSaved = value;
                    this.OnPropertyChanged("SharpenMaskingSaved");
                    UpdateCount();
                }
            }
        }
        public bool SharpenDetailSaved
        {
            get { return this._sharpenDetailSaved; }
            set
            {
                if (this._sharpenDetailSaved != value)
                {
                    this._sharpenDetailSaved = value;
                    this.OnPropertyChanged("SharpenDetailSaved");
                    UpdateCount();
                }
            }
        }

        public bool LumaNoiseSaved
        {
            get { return this._lumaNoiseSaved; }
            set
            {
                if (this._lumaNoiseSaved != value)
                {
                    this._lumaNoiseSaved = value;
                    this.OnPropertyChanged("LumaNoiseSaved");
                    UpdateCount();
                }
            }
        }

        public bool ColorNoiseSaved
        {
            get { return this._colorNoiseSaved; }
            set
            {
                if (this._colorNoiseSaved != value)
                {
                    this._colorNoiseSaved = value;
                    this.OnPropertyChanged("ColorNoiseSaved");
                    UpdateCount();
                }
            }
        }

        /// <summary>
        /// Besides copying the flare setting, this is the only flag that affects ApplyPreset's
        /// return value. That value is true when the copied setting differs from the target's.
        /// </summary>
        public bool UseReduceFlareSaved
        {

            get { return this._UseReduceFlareSaved; }
            set
            {
                if (this._UseReduceFlareSaved != value)
                {
                    this._UseReduceFlareSaved = value;
                    this.OnPropertyChanged("UseReduceFlareSaved");
                    UpdateCount();
                }
            }
        }

        /// <summary>
        /// Defringe on/off, radius and threshold are separate flags. A preset can therefore carry
        /// the radius without switching defringing on or off.
        /// </summary>
        public bool UseDefringeSaved
        {

            get { return this._UseDefringeSaved; }
            set
            {
                if (this._UseDefringeSaved != value)
                {
                    this._UseDefringeSaved = value;
                    this.OnPropertyChanged("UseDefringeSaved");
                    UpdateCount();
                }
            }
        }

        public bool DefringeRadiusSaved
        {

            get { return this._DefringeRadiusSaved; }
            set
            {
                if (this._DefringeRadiusSaved != value)
                {
                    this._DefringeRadiusSaved = value;
                    this.OnPropertyChanged("DefringeRadiusSaved");
                    UpdateCount();
                }
            }
        }

        public bool DefringeThresholdSaved
        {

            get { return this._DefringeThresholdSaved; }
            set
            {
                if (this._DefringeThresholdSaved != value)
                {
                    this._DefringeThresholdSaved = value;
                    this.OnPropertyChanged("DefringeThresholdSaved");
                    UpdateCount();
                }
            }
        }

        /// <summary>
        /// TiltSaved and RotationSaved make ApplyPreset copy the same two tilt values, so either
        /// one alone brings both over. Both still count separately in Count.
        /// </summary>
        public bool TiltSaved
        {
            get { return this._tiltSaved; }
            set
            {
                if (this._tiltSaved != value)
                {
                    this._tiltSaved = value;
                    this.OnPropertyChanged("TiltSaved");
                    UpdateCount();
                }
            }
        }

        public bool RotationSaved
        {
            get { return this._rotationSaved; }
            set
            {
                if (this._rotationSaved != value)
                {
                    this._rotationSaved = value;
                    this.OnPropertyChanged("RotationSaved");
                    UpdateCount();
                }
            }
        }

        public bool FocusSaved
        {

            get { return this._FocusSaved; }
            set
            {
                if (this._FocusSaved != value)
                {
                    this._FocusSaved = value;
                    this.OnPropertyChanged("FocusSaved");
                    UpdateCount();
                }
            }
        }

        public bool SpreadSaved
        {

            get { return this._SpreadSaved; }
            set
            {
                if (this._SpreadSaved != value)
                {
                    this._SpreadSaved = value;
                    this.OnPropertyChanged("SpreadSaved");
                    UpdateCount();
                }
            }
        }

        /// <summary>
        /// A single flag covers the whole crop: angle and all four edges are applied together.
        /// </summary>
        public bool CropSaved
        {

            get { return this._CropSaved; }
            set
            {
                if (this._CropSaved != value)
                {
                    this._CropSaved = value;
                    this.OnPropertyChanged("CropSaved");
                    UpdateCount();
                }
            }
        }

        /// <summary>
        /// Number of bool properties currently true, as last computed by UpdateCount. The public
        /// setter raises PropertyChanged only on change, and any value written here is replaced at
        /// the next recount.
        /// </summary>
        public int Count
        {

            get { return this._count; }
            set
            {
                if (this._count != value)
                {
                    this._count = value;
                    this.OnPropertyChanged("Count");
                }
            }
        }

        /// <summary>
        /// Sets every flag to isChecked. Each flag still raises its own PropertyChanged when its
        /// value changes, but the recount waits for the single UpdateCount at the end. Handlers
        /// reacting to those flag events therefore still see the old Count. _bSettingSelections
        /// must be cleared before that final call, or UpdateCount would skip and Count would stay
        /// stale. A new flag property must be listed here too, or this pass leaves it untouched.
        /// </summary>
        public void SetSelections(bool isChecked)
        {
            _bSettingSelections = true;
            ApertureSaved = isChecked;
            WBModeSaved = isChecked;
            TempSaved = isChecked;
            TintSaved = isChecked;
            ExposureSaved = isChecked;
            ContrastSaved = isChecked;
            BlacksSaved = isChecked;
            WhitesSaved = isChecked;
            HighlightsSaved = isChecked;
            ShadowsSaved = isChecked;
            VibranceSaved = isChecked;
            SaturationSaved = isChecked;
            SaturationRedSaved = isChecked;
            SaturationGreenSaved = isChecked;
            SaturationBlueSaved = isChecked;
            SaturationCyanSaved = isChecked;
            SaturationYellowSaved = isChecked;
            SaturationMagentaSaved = isChecked;
            SharpnessSaved = isChecked;
            SharpenRadiusSaved = isChecked;
            SharpenMaskingSaved = isChecked;
            SharpenDetailSaved = isChecked;
            LumaNoiseSaved = isChecked;
            ColorNoiseSaved = isChecked;
            UseDefringeSaved = isChecked;
            DefringeRadiusSaved = isChecked;
            DefringeThresholdSaved = isChecked;
            TiltSaved = isChecked;
            RotationSaved = isChecked;
            UseReduceFlareSaved = isChecked;
            FocusSaved = isChecked;
            SpreadSaved = isChecked;
            CropSaved = isChecked;
            _bSettingSelections = false;
            UpdateCount();
        }

        /// <summary>
        /// True while at least one bool property is false. Count is compared with the total from
        /// GetSelectionsCount: if all flags are set, the two are equal and the result is false.
        /// Clearing any one flag makes Count one lower and the result true. The answer is only as
        /// current as Count, so it lags if called from a flag's event handler during a bulk update.
        /// </summary>
        public bool CanSelectAll()
        {
            bool bCanDo = false;
            bCanDo = Count < GetSelectionsCount();
            return bCanDo;
        }

        /// <summary>
        /// Copies every flag from another instance, which must be non-null. As in SetSelections,
        /// the individual flag events fire first and one recount follows at the end. The source's
        /// Count is not read; this object's Count is recomputed from the copied flags.
        /// </summary>
        public void ApplySelections(AdjustmentsSaved preset)
        {
            _bSettingSelections = true;
            ApertureSaved = preset.ApertureSaved;
            WBModeSaved = preset.WBModeSaved;
            TempSaved = preset.TempSaved;
            TintSaved = preset.TintSaved;
            ExposureSaved = preset.ExposureSaved;
            ContrastSaved = preset.ContrastSaved;
            BlacksSaved = preset.BlacksSaved;
            WhitesSaved = preset.WhitesSaved;
            HighlightsSaved = preset.HighlightsSaved;
            ShadowsSaved = preset.ShadowsSaved;
            VibranceSaved = preset.VibranceSaved;
            SaturationSaved = preset.SaturationSaved;
            SaturationRedSaved = preset.SaturationRedSaved;
            SaturationGreenSaved = preset.SaturationGreenSaved;
            SaturationBlueSaved = preset.SaturationBlueSaved;
            SaturationCyanSaved = preset.SaturationCyanSaved;
            SaturationYellowSaved = preset.SaturationYellowSaved;
            SaturationMagentaSaved = preset.SaturationMagentaSaved;
            SharpnessSaved = preset.SharpnessSaved;
            SharpenRadiusSaved = preset.SharpenRadiusSaved;
            SharpenMaskingSaved = preset.SharpenMaskingSaved;
            SharpenDetailSaved = preset.SharpenDetailSaved;
            LumaNoiseSaved = preset.LumaNoiseSaved;
            ColorNoiseSaved = preset.ColorNoiseSaved;
            UseDefringeSaved = preset.UseDefringeSaved;
            DefringeRadiusSaved = preset.DefringeRadiusSaved;
            DefringeThresholdSaved = preset.DefringeThresholdSaved;
            TiltSaved = preset.TiltSaved;
            RotationSaved = preset.RotationSaved;
            UseReduceFlareSaved = preset.UseReduceFlareSaved;
            FocusSaved = preset.FocusSaved;
            SpreadSaved = preset.SpreadSaved;
            CropSaved = preset.CropSaved;
            _bSettingSelections = false;
            UpdateCount();
        }

        /// <summary>
        /// Total number of public bool properties on the runtime type, found by reflection on every
        /// call without reading any values. Any new public bool property, adjustment or not, raises
        /// this total and changes what CanSelectAll reports.
        /// </summary>
        private int GetSelectionsCount()
        {
            int count = 0;
            Type type = this.GetType();
            System.Reflection.PropertyInfo[] asProps = type.GetProperties();
            foreach (System.Reflection.PropertyInfo prop in asProps)
            {
                if (prop.PropertyType == typeof(bool))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Recomputes Count by reading each public bool property through reflection and counting
        /// the true ones. Example: with only ExposureSaved and CropSaved true, the loop counts 2
        /// and Count becomes 2. PropertyChanged is raised only if Count was not already 2. Non-bool
        /// properties, such as Count itself, are skipped by the type check.
        /// </summary>
        private void UpdateCount()
        {
            if (!_bSettingSelections)
            {
                int nCount = 0;
                Type type = this.GetType();
                System.Reflection.PropertyInfo[] asProps = type.GetProperties();
                foreach (System.Reflection.PropertyInfo prop in asProps)
                {
                    if (prop.PropertyType == typeof(bool))
                    {
                        // GetValue with a null index reads a non-indexed property through its
                        // getter, so it returns the same value any caller sees.
                        bool bChecked = (bool)prop.GetValue(this,null);
                        if (bChecked)
                        {
                            nCount++;
                        }
                    }
                }
                Count = nCount;
            }
        }
    }
}
