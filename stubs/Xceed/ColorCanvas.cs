// Stands in for the Xceed WPF Toolkit's ColorCanvas; the program only looks for it among an element's parents.
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class ColorCanvas : Control
    {
    }
}
