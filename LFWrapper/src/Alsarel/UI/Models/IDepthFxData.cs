/*
 * A single filter: a read-only Type string plus get/set accessors keyed by property name for bool,
 * float, int, string and WPF BitmapSource values. IsEquivalentTo compares it with another filter.
 */
using System.Windows.Media.Imaging;

namespace Alsarel.UI.Models
{
    public interface IDepthFxData
    {
        string Type { get; }

        bool GetBoolProperty(string name);
        void SetBoolProperty(string name, bool value);

        float GetFloatProperty(string name);
        void SetFloatProperty(string name, float value);

        int GetIntProperty(string name);
        void SetIntProperty(string name, int value);

        string GetStringProperty(string name);
        void SetStringProperty(string name, string value);

        BitmapSource GetImageProperty(string name);
        void SetImageProperty(string name, BitmapSource value);

        bool IsEquivalentTo(IDepthFxData data);
    }
}
