/*
 * Declares the adjustable settings of a picture's view, and a delegate type that changes settings
 * on a given set of them. Most settings follow one five-member pattern: a read-write value,
 * read-only Min, Max and Default, and an Available flag. The lenticular exporter is a shown
 * caller. It reads perspectiveUMin, perspectiveUMax and perspectiveUDefault, writes perspectiveU
 * once per output image, and passes the same set to ImageIO.WriteView each time. dfx carries the
 * depth-effect containers, whose Filters are built by NGDepthFxContainer.AddFilter. Nothing in the
 * interface ties a value to its Min and Max, so any clamping is up to the implementation or the
 * caller.
 */
using System.Collections.Generic;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// Changes one or more settings on the view parameters handed to it.
    /// </summary>
    public delegate void SetViewParameterPropertyDelegate(IViewParameters viewParameters);

    /// <summary>
    /// The adjustable settings of a picture's view. Each setting has its value with Min, Max,
    /// Default and Available; version selects the processing version, dfx the depth effects.
    /// </summary>
    public interface IViewParameters
    {
        /// <summary>
        /// version and whiteBalanceMode break the pattern: each has only an Available flag, with no
        /// Min, Max or Default, so a caller cannot clamp or reset them through this interface.
        /// </summary>
        int version { get; set; }
        NGWhiteBalanceMode whiteBalanceMode { get; set; }
        /// <summary>
        /// The depth-effect containers, in order. NGDepthFxContainer.IsEquivalentToExcludingFilters
        /// compares only container properties, so telling two lists apart also needs a per-filter
        /// IsEquivalentTo over each container's Filters.
        /// </summary>
        IList<IDepthFxContainer> dfx { get; set; }
        bool versionAvailable { get; }
        bool whiteBalanceModeAvailable { get; }
        /// <summary>
        /// orientation and its bounds are int, while the crop angle and crop edges that follow are
        /// float; code that copies or clamps settings generically has to keep the matching type.
        /// </summary>
        int orientation { get; set; }
        int orientationMin { get; }
        int orientationMax { get; }
        int orientationDefault { get; }
        bool orientationAvailable { get; }
        /// <summary>
        /// Five crop settings (angle, top, left, bottom, right), each with its own bounds and
        /// default, so each edge can be checked against its own range.
        /// </summary>
        float cropAng { get; set; }
        float cropAngMin { get; }
        float cropAngMax { get; }
        float cropAngDefault { get; }
        bool cropAngAvailable { get; }
        float cropTop { get; set; }
        float cropTopMin { get; }
        float cropTopMax { get; }
        float cropTopDefault { get; }
        bool cropTopAvailable { get; }
        float cropLeft { get; set; }
        float cropLeftMin { get; }
        float cropLeftMax { get; }
        float cropLeftDefault { get; }
        bool cropLeftAvailable { get; }
        float cropBottom { get; set; }
        float cropBottomMin { get; }
        float cropBottomMax { get; }
        float cropBottomDefault { get; }
        bool cropBottomAvailable { get; }
        float cropRight { get; set; }
        float cropRightMin { get; }
        float cropRightMax { get; }
        float cropRightDefault { get; }
        bool cropRightAvailable { get; }
        /// <summary>
        /// focus and focusSpread are independent floats, each with its own bounds.
        /// </summary>
        float focus { get; set; }
        float focusMin { get; }
        float focusMax { get; }
        float focusDefault { get; }
        bool focusAvailable { get; }
        float focusSpread { get; set; }
        float focusSpreadMin { get; }
        float focusSpreadMax { get; }
        float focusSpreadDefault { get; }
        bool focusSpreadAvailable { get; }
        /// <summary>
        /// Four tilt settings (X, Y, rotation, angle), each a separate float setting.
        /// </summary>
        float tiltX { get; set; }
        float tiltXMin { get; }
        float tiltXMax { get; }
        float tiltXDefault { get; }
        bool tiltXAvailable { get; }
        float tiltY { get; set; }
        float tiltYMin { get; }
        float tiltYMax { get; }
        float tiltYDefault { get; }
        bool tiltYAvailable { get; }
        float tiltRotation { get; set; }
        float tiltRotationMin { get; }
        float tiltRotationMax { get; }
        float tiltRotationDefault { get; }
        bool tiltRotationAvailable { get; }
        float tiltAngle { get; set; }
        float tiltAngleMin { get; }
        float tiltAngleMax { get; }
        float tiltAngleDefault { get; }
        bool tiltAngleAvailable { get; }
        /// <summary>
        /// aperture is a float setting like the depth settings around it.
        /// </summary>
        float aperture { get; set; }
        float apertureMin { get; }
        float apertureMax { get; }
        float apertureDefault { get; }
        bool apertureAvailable { get; }
        /// <summary>
        /// The lenticular exporter steps this from Min to Max. With 5 images, Min -1 and Max 1,
        /// image i gets -1 + 2*i/4, giving -1, -0.5, 0, 0.5 and 1. With a single image it uses
        /// Default instead, which also avoids dividing by count - 1 = 0.
        /// </summary>
        float perspectiveU { get; set; }
        float perspectiveUMin { get; }
        float perspectiveUMax { get; }
        float perspectiveUDefault { get; }
        bool perspectiveUAvailable { get; }
        /// <summary>
        /// The lenticular exporter leaves perspectiveV as it is, so every image it writes shares
        /// the current vertical value.
        /// </summary>
        float perspectiveV { get; set; }
        float perspectiveVMin { get; }
        float perspectiveVMax { get; }
        float perspectiveVDefault { get; }
        bool perspectiveVAvailable { get; }
        /// <summary>
        /// pivot is separate from stereoPivot below; each has its own bounds.
        /// </summary>
        float pivot { get; set; }
        float pivotMin { get; }
        float pivotMax { get; }
        float pivotDefault { get; }
        bool pivotAvailable { get; }
        /// <summary>
        /// stereoPivot, stereoBaseline and stereoAngle form the stereo group here. The movie
        /// export's stereoMode is a separate field of NGExportMovieParameters, not part of this
        /// set.
        /// </summary>
        float stereoPivot { get; set; }
        float stereoPivotMin { get; }
        float stereoPivotMax { get; }
        float stereoPivotDefault { get; }
        bool stereoPivotAvailable { get; }
        float stereoBaseline { get; set; }
        float stereoBaselineMin { get; }
        float stereoBaselineMax { get; }
        float stereoBaselineDefault { get; }
        bool stereoBaselineAvailable { get; }
        float stereoAngle { get; set; }
        float stereoAngleMin { get; }
        float stereoAngleMax { get; }
        float stereoAngleDefault { get; }
        bool stereoAngleAvailable { get; }
        /// <summary>
        /// exposure is float, but the tone and colour settings from temperature onward are mostly
        /// int; sharpenRadius and the pan and zoom settings are the float exceptions.
        /// </summary>
        float exposure { get; set; }
        float exposureMin { get; }
        float exposureMax { get; }
        float exposureDefault { get; }
        bool exposureAvailable { get; }
        int temperature { get; set; }
        int temperatureMin { get; }
        int temperatureMax { get; }
        int temperatureDefault { get; }
        bool temperatureAvailable { get; }
        int tint { get; set; }
        int tintMin { get; }
        int tintMax { get; }
        int tintDefault { get; }
        bool tintAvailable { get; }
        int blacks { get; set; }
        int blacksMin { get; }
        int blacksMax { get; }
        int blacksDefault { get; }
        bool blacksAvailable { get; }
        int whites { get; set; }
        int whitesMin { get; }
        int whitesMax { get; }
        int whitesDefault { get; }
        bool whitesAvailable { get; }
        int shadows { get; set; }
        int shadowsMin { get; }
        int shadowsMax { get; }
        int shadowsDefault { get; }
        bool shadowsAvailable { get; }
        int highlights { get; set; }
        int highlightsMin { get; }
        int highlightsMax { get; }
        int highlightsDefault { get; }
        bool highlightsAvailable { get; }
        /// <summary>
        /// Luminance and colour noise reduction are two separate int settings.
        /// </summary>
        int luminanceNoiseReduction { get; set; }
        int luminanceNoiseReductionMin { get; }
        int luminanceNoiseReductionMax { get; }
        int luminanceNoiseReductionDefault { get; }
        bool luminanceNoiseReductionAvailable { get; }
        int colorNoiseReduction { get; set; }
        int colorNoiseReductionMin { get; }
        int colorNoiseReductionMax { get; }
        int colorNoiseReductionDefault { get; }
        bool colorNoiseReductionAvailable { get; }
        /// <summary>
        /// sharpness, sharpenRadius, sharpenDetail and sharpenEdgeMasking are four separate
        /// settings; the sharpening detail settings come later, after the per-colour saturations.
        /// </summary>
        int sharpness { get; set; }
        int sharpnessMin { get; }
        int sharpnessMax { get; }
        int sharpnessDefault { get; }
        bool sharpnessAvailable { get; }
        float sharpenRadius { get; set; }
        float sharpenRadiusMin { get; }
        float sharpenRadiusMax { get; }
        float sharpenRadiusDefault { get; }
        bool sharpenRadiusAvailable { get; }
        int contrast { get; set; }
        int contrastMin { get; }
        int contrastMax { get; }
        int contrastDefault { get; }
        bool contrastAvailable { get; }
        int saturation { get; set; }
        int saturationMin { get; }
        int saturationMax { get; }
        int saturationDefault { get; }
        bool saturationAvailable { get; }
        int vibrance { get; set; }
        int vibranceMin { get; }
        int vibranceMax { get; }
        int vibranceDefault { get; }
        bool vibranceAvailable { get; }
        /// <summary>
        /// panX, panY and zoom are float view settings mixed in among the int colour settings.
        /// </summary>
        float panX { get; set; }
        float panXMin { get; }
        float panXMax { get; }
        float panXDefault { get; }
        bool panXAvailable { get; }
        float panY { get; set; }
        float panYMin { get; }
        float panYMax { get; }
        float panYDefault { get; }
        bool panYAvailable { get; }
        float zoom { get; set; }
        float zoomMin { get; }
        float zoomMax { get; }
        float zoomDefault { get; }
        bool zoomAvailable { get; }
        /// <summary>
        /// Six per-colour saturation settings (red, green, blue, cyan, magenta, yellow), each an
        /// int with its own bounds, alongside the overall saturation above.
        /// </summary>
        int saturationRed { get; set; }
        int saturationRedMin { get; }
        int saturationRedMax { get; }
        int saturationRedDefault { get; }
        bool saturationRedAvailable { get; }
        int saturationGreen { get; set; }
        int saturationGreenMin { get; }
        int saturationGreenMax { get; }
        int saturationGreenDefault { get; }
        bool saturationGreenAvailable { get; }
        int saturationBlue { get; set; }
        int saturationBlueMin { get; }
        int saturationBlueMax { get; }
        int saturationBlueDefault { get; }
        bool saturationBlueAvailable { get; }
        int saturationCyan { get; set; }
        int saturationCyanMin { get; }
        int saturationCyanMax { get; }
        int saturationCyanDefault { get; }
        bool saturationCyanAvailable { get; }
        int saturationMagenta { get; set; }
        int saturationMagentaMin { get; }
        int saturationMagentaMax { get; }
        int saturationMagentaDefault { get; }
        bool saturationMagentaAvailable { get; }
        int saturationYellow { get; set; }
        int saturationYellowMin { get; }
        int saturationYellowMax { get; }
        int saturationYellowDefault { get; }
        bool saturationYellowAvailable { get; }
        int sharpenDetail { get; set; }
        int sharpenDetailMin { get; }
        int sharpenDetailMax { get; }
        int sharpenDetailDefault { get; }
        bool sharpenDetailAvailable { get; }
        int sharpenEdgeMasking { get; set; }
        int sharpenEdgeMaskingMin { get; }
        int sharpenEdgeMaskingMax { get; }
        int sharpenEdgeMaskingDefault { get; }
        bool sharpenEdgeMaskingAvailable { get; }
        /// <summary>
        /// The bool switches also keep the five-member pattern, so code that walks settings
        /// generically can treat them like the others. For a bool, Min and Max can only be false or
        /// true.
        /// </summary>
        bool useDefringe { get; set; }
        bool useDefringeMin { get; }
        bool useDefringeMax { get; }
        bool useDefringeDefault { get; }
        bool useDefringeAvailable { get; }
        /// <summary>
        /// defringeRadius is float while defringeThreshold is int, although both belong to the
        /// defringe switch above.
        /// </summary>
        float defringeRadius { get; set; }
        float defringeRadiusMin { get; }
        float defringeRadiusMax { get; }
        float defringeRadiusDefault { get; }
        bool defringeRadiusAvailable { get; }
        int defringeThreshold { get; set; }
        int defringeThresholdMin { get; }
        int defringeThresholdMax { get; }
        int defringeThresholdDefault { get; }
        bool defringeThresholdAvailable { get; }
        /// <summary>
        /// The last setting; like useDefringe, it is a bool that still carries Min, Max, Default
        /// and Available.
        /// </summary>
        bool useReduceFlare { get; set; }
        bool useReduceFlareMin { get; }
        bool useReduceFlareMax { get; }
        bool useReduceFlareDefault { get; }
        bool useReduceFlareAvailable { get; }
    }
}
