// Load-only facade of PresentationFramework for the tests under Mono, which lacks WPF: empty shells of the WPF types
// that stand in the fields and signatures of the classes the tests load. No behaviour; nothing in it is tested.

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; }
        public void Shutdown() { }
    }

    public class FrameworkElement : DependencyObject
    {
        public object Tag { get; set; }
    }

    public class ExitEventArgs { }

    public class StartupEventArgs { }

    public class Window { }
}

namespace System.Windows.Controls
{
    public class Image : FrameworkElement { }

    public class ListBoxItem : FrameworkElement { }

    public class UserControl : FrameworkElement { }
}

namespace System.Windows.Controls.Primitives
{
    public class DragCompletedEventArgs { }

    public delegate void DragCompletedEventHandler(object sender, DragCompletedEventArgs e);

    public class DragStartedEventArgs { }

    public delegate void DragStartedEventHandler(object sender, DragStartedEventArgs e);
}

namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
        void Connect(int connectionId, object target);
    }
}
