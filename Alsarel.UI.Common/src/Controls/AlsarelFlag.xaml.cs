using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Alsarel.UI.Common.Controls
{
    public partial class AlsarelFlag : Grid
    {
        //
        // Constructor
        //
        public AlsarelFlag()
        {
            InitializeComponent();
        }

        //
        // Dependency Properties - be sure to register them so bindings work!
        //
        public static readonly DependencyProperty FlagValueProperty =
            DependencyProperty.Register("FlagValue", typeof(bool), typeof(AlsarelFlag), new PropertyMetadata(false, FlagValueChanged));

        //
        // Properties
        //
        public bool FlagValue
        {
            get { return (bool)GetValue(FlagValueProperty); }
            set { SetValue(FlagValueProperty, value);  }
        }

        //
        // Automatically called when properties change. This sets the CLR properties AND Xaml elements 
        // (for cases where xaml elements can't be bound to CLR properties in Xaml)
        //
        private static void FlagValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Keeps the button in step when FlagValue is set from code or a binding. Children[0]
            // must be the ToggleButton from the XAML. Setting IsChecked does not raise Click, so
            // this does not loop back.
            AlsarelFlag thisFlag = sender as AlsarelFlag;
            bool newvalue = (bool)e.NewValue;

            UIElementCollection children = thisFlag.Children;
            ToggleButton tButton = children[0] as ToggleButton;

            tButton.IsChecked = newvalue;
        }

        //
        // Event Handlers
        //
        private void FlagButtonClickEventHandler(object sender, RoutedEventArgs e)
        {
            ToggleButton tButton = sender as ToggleButton;
            
            bool? val = tButton.IsChecked;
            // An indeterminate (null) state counts as not flagged.
            this.FlagValue = (val.GetValueOrDefault() && val.HasValue) ? true : false;
        }
    }
}
