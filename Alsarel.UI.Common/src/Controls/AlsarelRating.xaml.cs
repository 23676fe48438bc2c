/*
 * Shows a rating as a row of toggle buttons and keeps RatingValue and the buttons' checked states
 * in step. A rating click sets or lowers RatingValue, and the reject handler sets it to -1 or 0.
 * Every change flows through RatingValueChanged, which checks the first RatingValue children and
 * unchecks the rest. When Notifier is set, a rating click also publishes a RefreshViewEvent
 * carrying the hosting window's ViewModel.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Practices.Prism.Events;
using Alsarel.UI.Common.Events;

namespace Alsarel.UI.Common.Controls
{
    public partial class AlsarelRating : StackPanel
    {
        //
        // Constructor
        //
        public AlsarelRating()
        {
            InitializeComponent();
        }

        //
        // Dependency Properties - be sure to register them so bindings work!
        //
        public static readonly DependencyProperty NotifierProperty =
            DependencyProperty.Register("Notifier", typeof(IEventAggregator), typeof(AlsarelRating), new PropertyMetadata(null));

        /// <summary>
        /// The clamp to -1..3 is applied only in the CLR setter below, not in this metadata.
        /// </summary>
        public static readonly DependencyProperty RatingValueProperty =
            DependencyProperty.Register("RatingValue", typeof(int), typeof(AlsarelRating), new PropertyMetadata(0, RatingValueChanged));

        //
        // Properties
        //
        public IEventAggregator Notifier
        {
            get { return (IEventAggregator)GetValue(NotifierProperty); }
            set { SetValue(NotifierProperty, value);  }
        }

        public int RatingValue
        {
            get { return (int)GetValue(RatingValueProperty); }
            set 
            { 
                // Clamps to -1..3: e.g. 5 is stored as 3 and -4 as -1; -1 is the value the checked
                // reject button sets.
                if (value < -1)
                {
                    SetValue(RatingValueProperty, -1);
                }
                else if (value > 3)
                {
                    SetValue(RatingValueProperty, 3);
                }
                else
                { 
                    SetValue(RatingValueProperty, value); 
                }
            }
        }

        //
        // Automatically called when properties change. This sets the CLR properties AND Xaml elements 
        // (for cases where xaml elements can't be bound to CLR properties in Xaml)
        //
        private static void RatingValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            AlsarelRating thisRating = sender as AlsarelRating;
            int newvalue = (int) e.NewValue;

            UIElementCollection children = thisRating.Children;
            ToggleButton tButton = null;

            // Expects every child to be a ToggleButton, with child i standing for rating i+1; e.g.
            // newvalue 2 checks children 0 and 1 and unchecks the rest.
            for (int i = 0; i < newvalue; i++)
            {
                tButton = children[i] as ToggleButton;
                tButton.IsChecked = true;
            }

            // For -1 the first loop did nothing, so this branch unchecks every child.
            if (newvalue >= 0)
            {
                for (int i = newvalue; i < children.Count; i++)
                {
                    tButton = children[i] as ToggleButton;
                    tButton.IsChecked = false;
                }
            }
            else
            {
                for (int i = 0; i < children.Count; i++)
                {
                    tButton = children[i] as ToggleButton;
                    tButton.IsChecked = false;
                }
            }
        }

        //
        // Event Handlers
        //
        private void RatingButtonClickEventHandler(object sender, RoutedEventArgs e)
        {
            ToggleButton thisButton = sender as ToggleButton;
            // Tag must be a string holding an integer, or Int32.Parse throws.
            int clickedRating = Int32.Parse((string)thisButton.Tag);

            // With RatingValue 2: clicking the button tagged 3 sets 3; clicking the one tagged 2
            // keeps 2 if that toggle is now checked, and drops to 1 if the click unchecked it.
            if (clickedRating != this.RatingValue)
            {
                this.RatingValue = clickedRating;
            }
            else if (thisButton.IsChecked.GetValueOrDefault() && thisButton.IsChecked.HasValue)
            {
                this.RatingValue = clickedRating;
            }
            else
            {
                this.RatingValue = clickedRating -1;
            }

            // Publishing needs the hosting window to expose a public ViewModel property, read
            // through reflection; without it nothing is published.
            if (this.Notifier != null)
            {
                Window thisWindow = Window.GetWindow(this);
                PropertyInfo view = thisWindow.GetType().GetProperty("ViewModel");

                if (view != null)
                {
                    object viewmodel = view.GetValue(thisWindow, null);
                    this.Notifier.GetEvent<Events.RefreshViewEvent>().Publish(new Events.AlsarelUIEventArgs {
                        Context = viewmodel,
                        Payload = "Rating"
                    });
                }
            }           
        }

        private void RejectButtonClickEventHandler(object sender, RoutedEventArgs e)
        {
            ToggleButton thisButton = sender as ToggleButton;

            bool? val = thisButton.IsChecked;
            // Checked gives -1 and unchecked gives 0; RatingValueChanged then unchecks every child
            // either way.
            this.RatingValue = (val.GetValueOrDefault() && val.HasValue) ? -1 : 0;
        }
    }
}
