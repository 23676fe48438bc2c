/// <summary>
/// RubberBandBehaviour
/// </summary>
namespace Alsarel.UI.Common.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel;
    using System.Windows.Documents;
    using System.Windows.Media;
    using Microsoft.Practices.Prism.Commands;
    using System.Timers;
    using Alsarel.Resources.Common.Properties;
    using System.Windows.Interactivity;

    /// <summary>
    /// This class defines the ability to attach a Rubber Band Behavior to a ListBox to enable Rubber Band
    /// (like Desktop Mouse Drag selection) in a UI Element.
    /// </summary>
    [Description("Enable Rubberband selection for a WPF listbox object.")]
    public class RubberBandBehavior : Behavior<ListBox>
    {
        /// <summary>
        /// At most one of these three adorner fields is ever set, chosen by AdornerType.
        /// </summary>
        private RubberBandAdorner _band;

        private RubberBandAdornerPlaylist _playlistBand;

        private RubberBandAdornerTimeline _timelineBand;

        /// <summary>
        /// This matches the 200d default of ChildSizeProperty. The change callback does not run for
        /// the default value, so without this initial value the adorner would start at 0.
        /// </summary>
        private double _childSize = 200;

        /// <summary>
        /// RubberBandBehaviour class constructor
        /// </summary>
        public RubberBandBehavior()
        {
        }

        /// <summary>
        /// The AdornerTypeProperty property defines which adorner is attached to the listbox.
        /// </summary>
        public static readonly DependencyProperty AdornerTypeProperty = DependencyProperty.Register(
          "AdornerType",
          typeof(string),
          typeof(RubberBandBehavior),
          new FrameworkPropertyMetadata("RubberBandAdornerThumbs", FrameworkPropertyMetadataOptions.None));

        /// <summary>
        /// The ChildSizeProperty property defines the childsize property of the repeater items in the adorner.
        /// </summary>
        public static readonly DependencyProperty ChildSizeProperty = DependencyProperty.Register(
            "ChildSize",
            typeof(double),
            typeof(RubberBandBehavior),
              new FrameworkPropertyMetadata(200d, FrameworkPropertyMetadataOptions.None, OnChildSizeChanged));

        /// <summary>
        /// The IsSelectingProperty property tells whether a rubber band selection is in progress.
        /// </summary>
        public static readonly DependencyProperty IsSelectingProperty = DependencyProperty.Register(
            "IsSelecting",
            typeof(bool),
            typeof(RubberBandBehavior),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None));

        /// <summary>
        ///  AdornerType property wrapper
        /// </summary>
        public string AdornerType
        {
            get
            {
                return (string)GetValue(AdornerTypeProperty);
            }

            set
            {
                SetValue(AdornerTypeProperty, value);
            }
        }

        /// <summary>
        ///  ChildSize property wrapper
        /// </summary>
        public double ChildSize
        {
            get
            {
                return (double)GetValue(ChildSizeProperty);
            }

            set
            {
                SetValue(ChildSizeProperty, value);
            }
        }

        /// <summary>
        /// Registered callback method called when ChildSize property is changed.
        /// </summary>
        /// <param name="dep">Dependency object</param>
        /// <param name="args">Dependency property changed event args</param>
        private static void OnChildSizeChanged(DependencyObject dep, DependencyPropertyChangedEventArgs args)
        {
            ((RubberBandBehavior)dep).OnChildSizeChanged(args);
        }

        /// <summary>
        /// ChildSize property event handler and handle
        /// </summary>
        /// <param name="aEventArgs">Event handler arguments</param>
        protected virtual void OnChildSizeChanged(DependencyPropertyChangedEventArgs aEventArgs)
        {
            // The value is cached so that Loaded can pass the current size to whichever adorner it
            // creates.
            _childSize = (double)aEventArgs.NewValue;
            // Only the thumbnail adorner receives later size changes. The playlist and timeline
            // adorners keep the size they were given when created.
            if (_band != null)
            {
                _band.ItemSize = _childSize;
            }
        }

        /// <summary>
        /// IsSelecting property wrapper
        /// </summary>
        public bool IsSelecting
        {
            get
            {
                return (bool)GetValue(IsSelectingProperty);
            }

            set
            {
                SetValue(IsSelectingProperty, value);
            }
        }

        /// <summary>
        /// On attached behavior override
        /// </summary>
        protected override void OnAttached()
        {
            // Adorner creation is deferred until the ListBox raises Loaded.
            this.AssociatedObject.Loaded += AssociatedObject_Loaded;
            base.OnAttached();
        }

        /// <summary>
        /// Attach adorners.
        /// </summary>
        /// <param name="sender">Ad sender object</param>
        /// <param name="e">Event Arguments.</param>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // The adorner layer is looked up on Loaded rather than in OnAttached, because it is
            // found by walking up the visual tree, which the ListBox joins only once it is loaded.
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this.AssociatedObject);

            // A later Loaded, e.g. after a tab switch, puts the adorner of the first Loaded back
            // into the layer rather than making another one, whose handlers on the ListBox would
            // react beside the old ones.
            Adorner existing = (Adorner)_band ?? (Adorner)_playlistBand ?? _timelineBand;
            if (existing != null)
            {
                AdornerLayer oldLayer = VisualTreeHelper.GetParent(existing) as AdornerLayer;
                if (oldLayer != layer)
                {
                    if (oldLayer != null)
                    {
                        oldLayer.Remove(existing);
                    }
                    layer.Add(existing);
                }
                return;
            }

            // AdornerType is read only here and matched exactly, case included. Any other value
            // attaches no adorner and IsSelecting stays false. A change made after Loaded has no
            // effect.
            if (AdornerType == "RubberBandAdornerThumbs")
            {
                _band = new RubberBandAdorner(this.AssociatedObject, _childSize);
                _band.PropertyChanged += _band_PropertyChanged;
                layer.Add(_band);
                return;
            }

            if (AdornerType == "RubberBandAdornerPlaylist")
            {
                _playlistBand = new RubberBandAdornerPlaylist(this.AssociatedObject, _childSize);
                _playlistBand.PropertyChanged += _playlistBand_PropertyChanged;
                layer.Add(_playlistBand);
                return;
            }

            if (AdornerType == "RubberBandAdornerTimeline")
            {
                _timelineBand = new RubberBandAdornerTimeline(this.AssociatedObject, _childSize);
                _timelineBand.PropertyChanged += _timelineBand_PropertyChanged;
                layer.Add(_timelineBand);
            }
        }

        /// <summary>
        /// Band property changed event handler.
        /// </summary>
        /// <param name="sender">Band property event sender object</param>
        /// <param name="e">Event handler argument.</param>
        private void _band_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The adorner's IsSelecting is copied into the dependency property so that bindings on
            // the behavior see when a selection starts and ends. Other property names are ignored.
            if (e.PropertyName.Equals("IsSelecting", StringComparison.InvariantCultureIgnoreCase))
            {
                IsSelecting = _band.IsSelecting;
            }
        }

        /// <summary>
        /// Playlist band property changed event handler.
        /// </summary>
        /// <param name="sender">Playlist band property event sender object</param>
        /// <param name="e">Event handler argument.</param>
        private void _playlistBand_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsSelecting", StringComparison.InvariantCultureIgnoreCase))
            {
                IsSelecting = _playlistBand.IsSelecting;
            }
        }

        /// <summary>
        /// Timeline band property changed event handler.
        /// </summary>
        /// <param name="sender">Timeline band property event sender object</param>
        /// <param name="e">Event handler argument.</param>
        private void _timelineBand_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsSelecting", StringComparison.InvariantCultureIgnoreCase))
            {
                IsSelecting = _timelineBand.IsSelecting;
            }
        }

        /// <summary>
        /// Detach behavior override
        /// </summary>
        protected override void OnDetaching()
        {
            // Each adorner field is checked for null because only the one matching AdornerType is
            // created, and none is created if Loaded never ran or the type did not match.
            if (_band != null)
            {
                _band.PropertyChanged -= _band_PropertyChanged;
            }

            if (_playlistBand != null)
            {
                _playlistBand.PropertyChanged -= _playlistBand_PropertyChanged;
            }

            if (_timelineBand != null)
            {
                _timelineBand.PropertyChanged -= _timelineBand_PropertyChanged;
            }

            // The Loaded handler is removed so a detached behavior cannot create an adorner if the
            // ListBox is loaded again.
            this.AssociatedObject.Loaded -= AssociatedObject_Loaded;
            base.OnDetaching();
        }
    }
}
