/*
 * Translates between display strings from the common resources and the enums BlendMode,
 * CombineMode, FilterMaskType, FilterEffectType and InputChannelOption. The static constructor
 * creates one dictionary per enum, then each Init method fills a public string collection and keys
 * its dictionary with those same strings, so a collection and its dictionary always start out with
 * the same entries. The Mapped methods look up an enum value by exact string, while the Map
 * methods scan a dictionary in reverse and fall back to the first collection entry. The two
 * TypedDepthFxData overloads and their Typed inverses convert mask and effect enums to and from
 * fixed type-name strings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Alsarel.UI.Common
{
    using Resources = global::Alsarel.Resources.Common.Properties.Resources;

    public static class EnumMapper
    {
        /// <summary>
        /// Keyed by the strings held in BlendModes and filled only by InitBlendModes; the other
        /// dictionaries below follow the same pattern for their own collections.
        /// </summary>
        private static Dictionary<string, BlendMode> _mappedBlendModes;

        private static Dictionary<string, CombineMode> _mappedCombineModes;

        private static Dictionary<string, FilterMaskType> _mappedFilterMaskType;
        private static Dictionary<string, FilterEffectType> _mappedFilterEffectType;

        private static Dictionary<string, InputChannelOption> _mappedInputChannelOption;

        /// <summary>
        /// The dictionaries must exist before the Init calls, because each Init method adds to
        /// them. If two resource strings in one group were equal, Dictionary.Add would throw here,
        /// and the error would reach callers as a TypeInitializationException on first use of the
        /// class.
        /// </summary>
        static EnumMapper()
        {
            _mappedBlendModes = new Dictionary<string, BlendMode>();
            _mappedCombineModes = new Dictionary<string, CombineMode>();

            _mappedFilterMaskType = new Dictionary<string, FilterMaskType>();
            _mappedFilterEffectType = new Dictionary<string, FilterEffectType>();
            _mappedInputChannelOption = new Dictionary<string, InputChannelOption>();

            InitBlendModes();
            InitCombineModes();
            InitMaskTypes();
            InitFilterEffectTypes();
            InitInputChannelOptions();
        }

        /// <summary>
        /// Filled by InitBlendModes; the order of its entries decides which enum value each string
        /// is paired with.
        /// </summary>
        public static ObservableCollection<string> BlendModes { get; set; }

        private static void InitBlendModes()
        {
            BlendModes = new ObservableCollection<string>();
            BlendModes.Add(Resources.BlendMode_Normal);
            BlendModes.Add(Resources.BlendMode_Add);
            BlendModes.Add(Resources.BlendMode_Screen);
            BlendModes.Add(Resources.BlendMode_ColorDodge);
            BlendModes.Add(Resources.BlendMode_Multiply);
            BlendModes.Add(Resources.BlendMode_LinearBurn);
            BlendModes.Add(Resources.BlendMode_ColorBurn);
            BlendModes.Add(Resources.BlendMode_Overlay);
            BlendModes.Add(Resources.BlendMode_HardLight);
            BlendModes.Add(Resources.BlendMode_LinearLight);
            BlendModes.Add(Resources.BlendMode_VividLight);

            // i walks the collection in the order the strings were added, so the n-th Add below
            // pairs with the n-th string above; for example, BlendModes[2] becomes
            // BlendMode.screen. A new mode must be inserted at the same position in both lists.
            int i = 0;
            _mappedBlendModes.Add(BlendModes[i++], BlendMode.on);
            _mappedBlendModes.Add(BlendModes[i++], BlendMode.sum);
            _mappedBlendModes.Add(BlendModes[i++], BlendMode.screen);
            _mappedBlendModes.Add(BlendModes[i++], BlendMode.colorDodge);
            _mappedBlendModes.Add(BlendModes[i++], BlendMode.product);
            _mappedBlendModes.Add(BlendModes[i++], BlendMode.linearBurn);
            _mappedBlendModes.Add(BlendModes[i++], BlendMode.colorBurn);
            _mappedBlendModes.Add(BlendModes[i++], BlendMode.overlay);
            _mappedBlendModes.Add(BlendModes[i++], BlendMode.hardLight);
            _mappedBlendModes.Add(BlendModes[i++], BlendMode.linearLight);
            _mappedBlendModes.Add(BlendModes[i++], BlendMode.vividLight);
        }

        /// <summary>
        /// Exact, case-sensitive lookup with the default string comparer. A string that is not in
        /// BlendModes throws KeyNotFoundException, and null throws ArgumentNullException.
        /// </summary>
        public static BlendMode MappedBlendMode(string selectedBlendMode)
        {
            return _mappedBlendModes[selectedBlendMode];
        }

        /// <summary>
        /// Reverse lookup by a linear scan over every pair, keeping the last match; a value with no
        /// entry returns the first display string. Example: BlendMode.product returns
        /// BlendModes[4].
        /// </summary>
        public static string MapBlendMode(BlendMode blendMode)
        {
            string blendModeStr = BlendModes[0];
            foreach (KeyValuePair<string, BlendMode> kvp in _mappedBlendModes)
            {
                if (kvp.Value == blendMode)
                {
                    blendModeStr = kvp.Key;
                }
            }
            return blendModeStr;
        }

        public static ObservableCollection<string> CombineModes { get; set; }

        private static void InitCombineModes()
        {
            CombineModes = new ObservableCollection<string>();
            CombineModes.Add(Resources.CombineMode_Off);
            CombineModes.Add(Resources.CombineMode_On);
            CombineModes.Add(Resources.CombineMode_Sum);
            CombineModes.Add(Resources.CombineMode_Sub);
            CombineModes.Add(Resources.CombineMode_Product);
            CombineModes.Add(Resources.CombineMode_Max);
            CombineModes.Add(Resources.CombineMode_Min);

            // These pairs are added out of index order, but each pairing comes from the index, not
            // the insertion order: CombineModes[3] maps to CombineMode.diff and CombineModes[5] to
            // CombineMode.max.
            _mappedCombineModes.Add(CombineModes[0], CombineMode.off);
            _mappedCombineModes.Add(CombineModes[1], CombineMode.on);
            _mappedCombineModes.Add(CombineModes[5], CombineMode.max);
            _mappedCombineModes.Add(CombineModes[3], CombineMode.diff);
            _mappedCombineModes.Add(CombineModes[6], CombineMode.min);
            _mappedCombineModes.Add(CombineModes[2], CombineMode.sum);
            _mappedCombineModes.Add(CombineModes[4], CombineMode.product);
        }

        /// <summary>
        /// Same rules as MappedBlendMode: an unknown string throws KeyNotFoundException.
        /// </summary>
        public static CombineMode MappedCombineMode(string selectedCombineMode)
        {
            return _mappedCombineModes[selectedCombineMode];
        }

        /// <summary>
        /// A value with no entry returns CombineModes[0]; CombineMode.sum returns CombineModes[2].
        /// </summary>
        public static string MapCombineMode(CombineMode combineMode)
        {
            string combineModeStr = CombineModes[0];
            foreach (KeyValuePair<string, CombineMode> kvp in _mappedCombineModes)
            {
                if (kvp.Value == combineMode)
                {
                    combineModeStr = kvp.Key;
                }
            }
            return combineModeStr;
        }

        public static ObservableCollection<string> FilterMaskTypes { get; set; }

        private static void InitMaskTypes()
        {
            FilterMaskTypes = new ObservableCollection<string>();
            FilterMaskTypes.Add(Resources.MaskType_Depth);
            FilterMaskTypes.Add(Resources.MaskType_Shape2D);
            FilterMaskTypes.Add(Resources.MaskType_Shape3D);

            // Index i pairs with the i-th mask string added above.
            _mappedFilterMaskType.Add(FilterMaskTypes[0], FilterMaskType.Depth);
            _mappedFilterMaskType.Add(FilterMaskTypes[1], FilterMaskType.Shape2D);
            _mappedFilterMaskType.Add(FilterMaskTypes[2], FilterMaskType.Shape3D);
        }

        /// <summary>
        /// Throws KeyNotFoundException for any string that is not in FilterMaskTypes.
        /// </summary>
        public static FilterMaskType MappedFilterMaskType(string selectedFilterMaskType)
        {
            return _mappedFilterMaskType[selectedFilterMaskType];
        }

        /// <summary>
        /// A value with no entry falls back to FilterMaskTypes[0].
        /// </summary>
        public static string MapFilterMaskType(FilterMaskType filterMaskType)
        {
            string filterMaskTypeStr = FilterMaskTypes[0];
            foreach (KeyValuePair<string, FilterMaskType> kvp in _mappedFilterMaskType)
            {
                if (kvp.Value == filterMaskType)
                {
                    filterMaskTypeStr = kvp.Key;
                }
            }
            return filterMaskTypeStr;
        }

        /// <summary>
        /// Returns a fixed type-name string for each of the three mask types; a value not covered
        /// by the switch yields an empty string. TypedFilterMaskType reverses this mapping.
        /// </summary>
        public static string TypedDepthFxData(FilterMaskType fm)
        {
            string typedDFX = "";
            switch (fm)
            {
                case FilterMaskType.Depth:
                    typedDFX = "FxMaskZdData";
                    break;
                case FilterMaskType.Shape2D:
                    typedDFX = "FxMask2dData";
                    break;
                case FilterMaskType.Shape3D:
                    typedDFX = "FxMask3dData";
                    break;
            }
            return typedDFX;
        }

        /// <summary>
        /// Inverse of the mask overload of TypedDepthFxData. Any unrecognized string, null
        /// included, maps to FilterMaskType.Depth, so only the three listed names round-trip
        /// exactly.
        /// </summary>
        public static FilterMaskType TypedFilterMaskType(string typedDFX)
        {
            FilterMaskType fft = FilterMaskType.Depth;
            switch (typedDFX)
            {
                case "FxMaskZdData":
                    fft = FilterMaskType.Depth;
                    break;
                case "FxMask2dData":
                    fft = FilterMaskType.Shape2D;
                    break;
                case "FxMask3dData":
                    fft = FilterMaskType.Shape3D;
                    break;
            }
            return fft;
        }

        public static ObservableCollection<string> FilterEffectTypes { get; set; }

        private static void InitFilterEffectTypes()
        {
            FilterEffectTypes = new ObservableCollection<string>();
            FilterEffectTypes.Add(Resources.EffectType_Exposure);
            FilterEffectTypes.Add(Resources.EffectType_Saturation);
            FilterEffectTypes.Add(Resources.EffectType_Color);
            FilterEffectTypes.Add(Resources.EffectType_Contrast);
            FilterEffectTypes.Add(Resources.EffectType_Hue);
            FilterEffectTypes.Add(Resources.EffectType_Colorize);
            FilterEffectTypes.Add(Resources.EffectType_ImageInsert);

            // Pairs each index with the matching one of the seven effect strings added above.
            _mappedFilterEffectType.Add(FilterEffectTypes[0], FilterEffectType.Exposure);
            _mappedFilterEffectType.Add(FilterEffectTypes[1], FilterEffectType.Saturation);
            _mappedFilterEffectType.Add(FilterEffectTypes[2], FilterEffectType.Color);
            _mappedFilterEffectType.Add(FilterEffectTypes[3], FilterEffectType.Contrast);
            _mappedFilterEffectType.Add(FilterEffectTypes[4], FilterEffectType.Hue);
            _mappedFilterEffectType.Add(FilterEffectTypes[5], FilterEffectType.Colorize);
            _mappedFilterEffectType.Add(FilterEffectTypes[6], FilterEffectType.ImageInsert);
        }

        /// <summary>
        /// Throws KeyNotFoundException for any string that is not in FilterEffectTypes.
        /// </summary>
        public static FilterEffectType MappedFilterEffectType(string selectedFilterEffectType)
        {
            return _mappedFilterEffectType[selectedFilterEffectType];
        }

        public static string MapFilterEffectType(FilterEffectType filterEffectType)
        {
            // A value with no entry falls back to FilterEffectTypes[0].
            string filterEffectTypeStr = FilterEffectTypes[0];
            foreach (KeyValuePair<string, FilterEffectType> kvp in _mappedFilterEffectType)
            {
                if (kvp.Value == filterEffectType)
                {
                    filterEffectTypeStr = kvp.Key;
                }
            }
            return filterEffectTypeStr;
        }

        /// <summary>
        /// Effect-type overload of the mask method above; an unlisted value yields an empty string.
        /// Example: FilterEffectType.ImageInsert gives "FxImageData".
        /// </summary>
        public static string TypedDepthFxData(FilterEffectType fe)
        {
            string typedDFX = "";
            switch (fe)
            {
                case FilterEffectType.Exposure:
                    typedDFX = "FxExposureData";
                    break;
                case FilterEffectType.Saturation:
                    typedDFX = "FxSaturationData";
                    break;
                case FilterEffectType.Color:
                    typedDFX = "FxColorData";
                    break;
                case FilterEffectType.Contrast:
                    typedDFX = "FxContrastData";
                    break;
                case FilterEffectType.Hue:
                    typedDFX = "FxHueData";
                    break;
                case FilterEffectType.Colorize:
                    typedDFX = "FxColorizeData";
                    break;
                case FilterEffectType.ImageInsert:
                    typedDFX = "FxImageData";
                    break;
            }
            return typedDFX;
        }

        /// <summary>
        /// An unrecognized string maps to FilterEffectType.Color. This differs from
        /// TypedFilterMaskType, which falls back to its first value.
        /// </summary>
        public static FilterEffectType TypedFilterEffectType(string typedDFX)
        {
            FilterEffectType fet = FilterEffectType.Color;
            switch (typedDFX)
            {
                case "FxExposureData":
                    fet = FilterEffectType.Exposure;
                    break;
                case "FxSaturationData":
                    fet = FilterEffectType.Saturation;
                    break;
                case "FxColorData":
                    fet = FilterEffectType.Color;
                    break;
                case "FxContrastData":
                    fet = FilterEffectType.Contrast;
                    break;
                case "FxHueData":
                    fet = FilterEffectType.Hue;
                    break;
                case "FxColorizeData":
                    fet = FilterEffectType.Colorize;
                    break;
                case "FxImageData":
                    fet = FilterEffectType.ImageInsert;
                    break;
            }
            return fet;
        }

        public static ObservableCollection<string> InputChannelOptions { get; set; }

        private static void InitInputChannelOptions()
        {
            InputChannelOptions = new ObservableCollection<string>();

            InputChannelOptions.Add(Resources.InputChannelOption_Luminance);
            InputChannelOptions.Add(Resources.InputChannelOption_Red);
            InputChannelOptions.Add(Resources.InputChannelOption_Green);
            InputChannelOptions.Add(Resources.InputChannelOption_Blue);

            // Index i pairs with the i-th channel string added above, so InputChannelOptions[3]
            // maps to InputChannelOption.Blue.
            _mappedInputChannelOption.Add(InputChannelOptions[0], InputChannelOption.Luminance);
            _mappedInputChannelOption.Add(InputChannelOptions[1], InputChannelOption.Red);
            _mappedInputChannelOption.Add(InputChannelOptions[2], InputChannelOption.Green);
            _mappedInputChannelOption.Add(InputChannelOptions[3], InputChannelOption.Blue);
        }

        /// <summary>
        /// Throws KeyNotFoundException for any string that is not in InputChannelOptions.
        /// </summary>
        public static InputChannelOption MappedInputChannelOption(string selectedInputChannelOption)
        {
            return _mappedInputChannelOption[selectedInputChannelOption];
        }

        public static string MapInputChannelOption(InputChannelOption inputChannelOption)
        {
            // A value with no entry falls back to InputChannelOptions[0].
            string inputChannelOptionStr = InputChannelOptions[0];
            foreach (KeyValuePair<string, InputChannelOption> kvp in _mappedInputChannelOption)
            {
                if (kvp.Value == inputChannelOption)
                {
                    inputChannelOptionStr = kvp.Key;
                }
            }
            return inputChannelOptionStr;
        }
    }
}
