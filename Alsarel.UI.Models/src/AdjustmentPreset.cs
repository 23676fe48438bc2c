/*
 * Copies a chosen subset of saved adjustment values onto a picture's view parameters. A preset
 * pairs a full set of stored values (ViewParams) with per-adjustment flags (Selections).
 * ApplyPreset copies only the values whose flag is set, and only when the preset's version equals
 * the target's. VersionsMatchPreset lets a caller check a whole list of pictures against that
 * version beforehand. White balance values may come from the picture itself rather than the
 * preset, and ApplyPreset's return value reports whether the flare-reduction setting changed.
 */
using System.Collections.Generic;
using Alsarel.UI.Common;

namespace Alsarel.UI.Models
{
   public  class AdjustmentPreset
    {
        public string Name { get; set; }
        /// <summary>
        /// Source of every value ApplyPreset copies. Its version must equal the target's or nothing
        /// is copied.
        /// </summary>
        public IViewParameters ViewParams { get; set; }
        /// <summary>
        /// Flags choosing which values of ViewParams are applied. An unset flag leaves the target's
        /// value as it was.
        /// </summary>
        public AdjustmentsSaved Selections { get; set; }

        /// <summary>
        /// Returns true only when the list is non-null, non-empty and every picture's
        /// view-parameter version equals the preset's, stopping at the first mismatch. Example:
        /// preset version 2 with pictures at 2, 2, 3 gives true, true, false, then breaks, so the
        /// result is false. A null or empty list returns false because bMatch starts false.
        /// </summary>
        public bool VersionsMatchPreset(IList<IPicture> pics)
        {
            
            bool bMatch = false;
            if(pics != null)
            {
                foreach (IPicture pic in pics)
                {
                    bMatch = pic.ViewParameters.version == ViewParams.version;
                    if (!bMatch)
                    {
                        break;
                    }
                }
            }

            return bMatch;
        }

        /// <summary>
        /// Writes the selected values into vp. Returns true only when the flare-reduction flag is
        /// selected and its value differed from vp's. On a version mismatch it returns false before
        /// touching vp. Fields are copied in order, so later blocks can override earlier ones, as
        /// the temperature and tint blocks do for white balance.
        /// </summary>
        public bool ApplyPreset(IPicture pic,ref IViewParameters vp)
        {
            bool bRefocusUpdate = false;
            if (ViewParams.version != vp.version)
            {
                return bRefocusUpdate;
            }

            if (Selections.ApertureSaved)
                vp.aperture = ViewParams.aperture;
            if (Selections.BlacksSaved)
                vp.blacks = ViewParams.blacks;
            if (Selections.ColorNoiseSaved)
                vp.colorNoiseReduction = ViewParams.colorNoiseReduction;
            if (Selections.ContrastSaved)
                vp.contrast = ViewParams.contrast;
            if (Selections.ShadowsSaved)
                vp.shadows = ViewParams.shadows;
            if (Selections.ExposureSaved)
                vp.exposure = ViewParams.exposure;
            if (Selections.HighlightsSaved)
                vp.highlights = ViewParams.highlights;
            if (Selections.LumaNoiseSaved)
                vp.luminanceNoiseReduction = ViewParams.luminanceNoiseReduction;
            // RotationSaved and TiltSaved both copy tiltAngle and tiltRotation, so either flag
            // brings over both values.
            if (Selections.RotationSaved)
            {
                vp.tiltAngle = ViewParams.tiltAngle;
                vp.tiltRotation = ViewParams.tiltRotation;
            }
            if (Selections.SaturationSaved)
                vp.saturation = ViewParams.saturation;
            if(Selections.SaturationRedSaved)
                vp.saturationRed = ViewParams.saturationRed;
            if (Selections.SaturationGreenSaved)
                vp.saturationGreen = ViewParams.saturationGreen;
            if (Selections.SaturationBlueSaved)
                vp.saturationBlue = ViewParams.saturationBlue;
            if (Selections.SaturationCyanSaved)
                vp.saturationCyan = ViewParams.saturationCyan;
            if (Selections.SaturationYellowSaved)
                vp.saturationYellow = ViewParams.saturationYellow;
            if (Selections.SaturationMagentaSaved)
                vp.saturationMagenta = ViewParams.saturationMagenta;
            if (Selections.SharpenRadiusSaved)
                vp.sharpenRadius = ViewParams.sharpenRadius;
            if (Selections.SharpenMaskingSaved)
                vp.sharpenEdgeMasking = ViewParams.sharpenEdgeMasking;
            if (Selections.SharpenDetailSaved)
                vp.sharpenDetail = ViewParams.sharpenDetail;
            if (Selections.SharpnessSaved)
                vp.sharpness = ViewParams.sharpness;
            // The mode is copied first, and temperature and tint then follow from it. AsShot and
            // Auto take the picture's own values for that mode; any other mode takes the preset's
            // stored values.
            if (Selections.WBModeSaved)
            {
                
                vp.whiteBalanceMode = ViewParams.whiteBalanceMode;
                if (vp.whiteBalanceMode == NGWhiteBalanceMode.AsShot)
                {
                    vp.temperature = pic.AsShotWhiteBalanceTemperature;
                    vp.tint = pic.AsShotWhiteBalanceTint;
                }
                else if (vp.whiteBalanceMode == NGWhiteBalanceMode.Auto)
                {
                    vp.temperature = pic.AutoWhiteBalanceTemperature;
                    vp.tint = pic.AutoWhiteBalanceTint;
                }
                else
                {
                    vp.temperature = ViewParams.temperature;
                    vp.tint = ViewParams.tint;
                }

            }
            // Runs after the white balance block, so a saved temperature overrides one the mode
            // chose. Saving only one of temperature and tint sets the mode to invalid. Example:
            // WBModeSaved with Auto, TempSaved set and TintSaved clear gives the auto tint, the
            // preset temperature and mode NGWhiteBalanceModeInvalid. With both set, the mode is
            // left as the earlier steps put it.
            if(Selections.TempSaved)
            {
                vp.temperature = ViewParams.temperature;
                if (!Selections.TintSaved)
                    vp.whiteBalanceMode = NGWhiteBalanceMode.NGWhiteBalanceModeInvalid;
            }
            if (Selections.TintSaved)
            {
                vp.tint = ViewParams.tint;
                if (!Selections.TempSaved)
                    vp.whiteBalanceMode = NGWhiteBalanceMode.NGWhiteBalanceModeInvalid;
            }

            if (Selections.TiltSaved)
            {
                vp.tiltAngle = ViewParams.tiltAngle;
                vp.tiltRotation = ViewParams.tiltRotation;
            }
            if (Selections.VibranceSaved)
                vp.vibrance = ViewParams.vibrance;
            if (Selections.WhitesSaved)
                vp.whites = ViewParams.whites;
            if (Selections.UseDefringeSaved)
                vp.useDefringe = ViewParams.useDefringe;
            if (Selections.DefringeRadiusSaved)
                vp.defringeRadius = ViewParams.defringeRadius;
            if (Selections.DefringeThresholdSaved)
                vp.defringeThreshold = ViewParams.defringeThreshold;
            // The comparison runs before the assignment, so the return flag is true only for a
            // real change of the flare-reduction setting, not for rewriting the same value.
            if (Selections.UseReduceFlareSaved)
            {
                if (vp.useReduceFlare != ViewParams.useReduceFlare)
                    bRefocusUpdate = true;
                vp.useReduceFlare = ViewParams.useReduceFlare;
            }
            if (Selections.FocusSaved)
                vp.focus = ViewParams.focus;
            if (Selections.SpreadSaved)
                vp.focusSpread = ViewParams.focusSpread;
            // The crop angle and all four edges are applied together as one selection.
            if (Selections.CropSaved)
            {
                vp.cropAng = ViewParams.cropAng;
                vp.cropTop = ViewParams.cropTop;
                vp.cropLeft = ViewParams.cropLeft;
                vp.cropRight = ViewParams.cropRight;
                vp.cropBottom = ViewParams.cropBottom;
            }

            return bRefocusUpdate;
        }

    }
}
