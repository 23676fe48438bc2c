// Load-only facade of PresentationCore for the tests under Mono, which lacks WPF: empty shells of the WPF types
// that stand in the fields and signatures of the classes the tests load. No behaviour; nothing in it is tested.

namespace System.Windows
{
    public static class Clipboard
    {
        public static void SetData(string format, object data) { }
    }

    public static class DataFormats
    {
        public static readonly string Text;
    }
}

namespace System.Windows.Media
{
    public struct Color { }
    public class SolidColorBrush { }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource { }
}
