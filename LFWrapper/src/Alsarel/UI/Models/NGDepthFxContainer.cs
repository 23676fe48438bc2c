using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// A depth-effect container: named properties and the ordered filters added to it. A new one is
    /// enabled, at full blend in the plain blend mode (the defaults of the UI's FilterContainer); a
    /// property never set reads as 0, false or null.
    /// </summary>
    public class NGDepthFxContainer : IDepthFxContainer
    {
        private readonly Dictionary<string, object> m_properties = new Dictionary<string, object>
        {
            { "enable", true }, { "colorCombineBlend", 1f }, { "colorCombineMode", "on" }
        };
        private IList<IDepthFxData> m_filters = new List<IDepthFxData>();

        public bool GetBoolProperty(string name) { return NGDepthFxData.Get<bool>(m_properties, name); }
        public void SetBoolProperty(string name, bool value) { m_properties[name] = value; }
        public float GetFloatProperty(string name) { return NGDepthFxData.Get<float>(m_properties, name); }
        public void SetFloatProperty(string name, float value) { m_properties[name] = value; }
        public int GetIntProperty(string name) { return NGDepthFxData.Get<int>(m_properties, name); }
        public void SetIntProperty(string name, int value) { m_properties[name] = value; }
        public string GetStringProperty(string name) { return NGDepthFxData.Get<string>(m_properties, name); }
        public void SetStringProperty(string name, string value) { m_properties[name] = value; }
        internal Dictionary<string, object> Properties { get { return m_properties; } }

        public IList<IDepthFxData> Filters
        {
            get { return m_filters; }
            set { m_filters = new List<IDepthFxData>(value); }
        }

        /// <summary>
        /// Appends a new filter of the named type and returns it.
        /// </summary>
        public IDepthFxData AddFilter(string name)
        {
            NGDepthFxData filter = new NGDepthFxData(name);
            m_filters.Add(filter);
            return filter;
        }

        public bool IsEquivalentToExcludingFilters(IDepthFxContainer data)
        {
            NGDepthFxContainer other = data as NGDepthFxContainer;
            return other != null && NGDepthFxData.SameValues(m_properties, other.m_properties);
        }
    }

    /// <summary>
    /// One depth-effect filter of a fixed type with named properties; a property never set reads as
    /// 0, false or null.
    /// </summary>
    public class NGDepthFxData : IDepthFxData
    {
        /// <summary>
        /// What a new filter of each type starts with besides being enabled, in the engine's units
        /// (blend, scale and colours as 0..1), after the UI models' own defaults: masks at full
        /// blend, combined in and centred with radius 0.1, depth ranges over the whole depth;
        /// colour white, contrast pivot 0.5, colorize black-grey-white at mid 0.5, an inserted
        /// image centred at scale 1.
        /// </summary>
        private static readonly Dictionary<string, object[]> s_defaults = new Dictionary<string, object[]>
        {
            { "FxMaskZdData", new object[] { "blend", 1f, "combineMode", "on", "rangemapFar", 1f } },
            { "FxMask2dData", new object[] { "blend", 1f, "combineMode", "on", "cx", 0.5f, "cy", 0.5f, "radius", 0.1f } },
            { "FxMask3dData", new object[] { "blend", 1f, "combineMode", "on", "cx", 0.5f, "cy", 0.5f, "radius", 0.1f, "rangemapFar", 1f } },
            { "FxColorData", new object[] { "r", 1f, "g", 1f, "b", 1f } },
            { "FxContrastData", new object[] { "pivot", 0.5f } },
            { "FxColorizeData", new object[] { "whiteClrR", 1f, "whiteClrG", 1f, "whiteClrB", 1f, "midClrR", 128 / 255f, "midClrG", 128 / 255f, "midClrB", 128 / 255f, "mid", 0.5f } },
            { "FxImageData", new object[] { "positionX", 0.5f, "positionY", 0.5f, "scale", 1f } }
        };

        private readonly string m_type;
        private readonly Dictionary<string, object> m_properties = new Dictionary<string, object> { { "enable", true } };

        public NGDepthFxData(string type)
        {
            m_type = type;
            object[] defaults;
            if (type != null && s_defaults.TryGetValue(type, out defaults))
            {
                for (int i = 0; i < defaults.Length; i += 2)
                {
                    m_properties[(string)defaults[i]] = defaults[i + 1];
                }
            }
        }

        public string Type
        {
            get { return m_type; }
        }

        public bool GetBoolProperty(string name) { return Get<bool>(m_properties, name); }
        public void SetBoolProperty(string name, bool value) { m_properties[name] = value; }
        public float GetFloatProperty(string name) { return Get<float>(m_properties, name); }
        public void SetFloatProperty(string name, float value) { m_properties[name] = value; }
        public int GetIntProperty(string name) { return Get<int>(m_properties, name); }
        public void SetIntProperty(string name, int value) { m_properties[name] = value; }
        public string GetStringProperty(string name) { return Get<string>(m_properties, name); }
        public void SetStringProperty(string name, string value) { m_properties[name] = value; }
        public BitmapSource GetImageProperty(string name) { return Get<object>(m_properties, name) as BitmapSource; }
        public void SetImageProperty(string name, BitmapSource value) { m_properties[name] = value; }
        internal Dictionary<string, object> Properties { get { return m_properties; } }

        /// <summary>
        /// Same type and the same value under every name; images count as equal only when they are
        /// the same object.
        /// </summary>
        public bool IsEquivalentTo(IDepthFxData data)
        {
            NGDepthFxData other = data as NGDepthFxData;
            return other != null && other.m_type == m_type && SameValues(m_properties, other.m_properties);
        }

        internal static T Get<T>(Dictionary<string, object> properties, string name)
        {
            object value;
            if (properties.TryGetValue(name, out value) && value is T)
            {
                return (T)value;
            }
            return default(T);
        }

        internal static bool SameValues(Dictionary<string, object> a, Dictionary<string, object> b)
        {
            if (a.Count != b.Count)
            {
                return false;
            }
            foreach (KeyValuePair<string, object> entry in a)
            {
                object value;
                if (!b.TryGetValue(entry.Key, out value) || !Equals(entry.Value, value))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
