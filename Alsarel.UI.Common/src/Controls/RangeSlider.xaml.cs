using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Alsarel.UI.Common.Controls
{
    /// <summary>
    /// Description for RangeSlider.
    /// </summary>
    public partial class RangeSlider : UserControl
    {
        /// <summary>
        /// The top gripper and track offset.
        /// </summary>
        private const double TOPGRIPPEROFFSET = 5;

        /// <summary>
        /// The bottom gripper and track offset.
        /// </summary>
        private const double BOTTOMGRIPPEROFFSET = 6;

        /// <summary>
        /// The initial mouse position.
        /// </summary>
        private Point _initialMousePosition;
        
        /// <summary>
        /// The principal window.
        /// </summary>
        private Window _topWindow;

        /// <summary>
        /// Is in spread sliding.
        /// </summary>
        private bool _bIsSpreadSliding;

        /// <summary>
        /// Is in track sliding.
        /// </summary>
        private bool _bIsTrackSliding;

        /// <summary>
        /// Is in top gripper sliding.
        /// </summary>
        private bool _bIsSlidingTopGripper;

        /// <summary>
        /// Is in bottom gripper sliding.
        /// </summary>
        private bool _bIsSlidingBottomGripper;

        /// <summary>
        /// The track hit item.
        /// </summary>
        private FrameworkElement _trackHitItem;

        /// <summary>
        /// The top gripper hit item.
        /// </summary>
        private FrameworkElement _topGripperhitItem;

        /// <summary>
        /// The bottom gripper hit item.
        /// </summary>
        private FrameworkElement _bottomGripperhitItem;

        /// <summary>
        /// The spread hit item.
        /// </summary>
        private FrameworkElement _spreadhitItem;

        /// <summary>
        /// The minimum 
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(RangeSlider), new PropertyMetadata(0.0, MinimumChangedCallBack));

        /// <summary>
        /// The maximum.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(RangeSlider), new PropertyMetadata(0.0, MaximumChangedCallBack));

        /// <summary>
        /// The low value.
        /// </summary>
        public static readonly DependencyProperty LowValueProperty =
            DependencyProperty.Register("LowValue", typeof(double), typeof(RangeSlider), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, LowValueChangedCallBack));

        /// <summary>
        /// The high value.
        /// </summary>
        public static readonly DependencyProperty HighValueProperty =
            DependencyProperty.Register("HighValue", typeof(double), typeof(RangeSlider), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, HighValueChangedCallBack));

        /// <summary>
        /// The range size.
        /// </summary>
        public static readonly DependencyProperty RangeSizeProperty =
            DependencyProperty.Register("RangeSize", typeof(double), typeof(RangeSlider), new PropertyMetadata(0.0));

        /// <summary>
        /// The spread size.
        /// </summary>
        public static readonly DependencyProperty SpreadSizeProperty =
            DependencyProperty.Register("SpreadSize", typeof(double), typeof(RangeSlider), new PropertyMetadata(0.0, SpreadSizeChangedCallBack));

        /// <summary>
        /// The left back size.
        /// </summary>
        public static readonly DependencyProperty LeftBackSizeProperty =
            DependencyProperty.Register("LeftBackSize", typeof(double), typeof(RangeSlider), new PropertyMetadata(0.0));

        /// <summary>
        /// The right back size.
        /// </summary>
        public static readonly DependencyProperty RightBackSizeProperty =
            DependencyProperty.Register("RightBackSize", typeof(double), typeof(RangeSlider), new PropertyMetadata(0.0));

        /// <summary>
        /// The min pos.
        /// </summary>
        public static readonly DependencyProperty MinPosProperty =
            DependencyProperty.Register("MinPos", typeof(Thickness), typeof(RangeSlider), new PropertyMetadata(new Thickness()));

        /// <summary>
        /// The is updating.
        /// </summary>
        public static readonly DependencyProperty IsUpdatingProperty =
            DependencyProperty.Register("IsUpdating", typeof(bool), typeof(RangeSlider), new PropertyMetadata(false, UpdatingChangedCallBack));

        /// <summary>
        /// The range limited.
        /// </summary>
        public static readonly DependencyProperty RangeLimitedProperty =
            DependencyProperty.Register("RangeLimited", typeof(bool), typeof(RangeSlider), new PropertyMetadata(false, RangeLimitedChangedCallBack));

        /// <summary>
        /// The is negative spread.
        /// </summary>
        public static readonly DependencyProperty IsNegativeSpreadProperty =
            DependencyProperty.Register("IsNegativeSpread", typeof(bool), typeof(RangeSlider), new PropertyMetadata(false));

        /// <summary>
        /// The show off left indicator. 
        /// </summary>
        public static readonly DependencyProperty ShowOffLeftIndicatorProperty =
            DependencyProperty.Register("ShowOffLeftIndicator", typeof(bool), typeof(RangeSlider), new PropertyMetadata(false));

        /// <summary>
        /// The show off right indicator.
        /// </summary>
        public static readonly DependencyProperty ShowOffRightIndicatorProperty =
            DependencyProperty.Register("ShowOffRightIndicator", typeof(bool), typeof(RangeSlider), new PropertyMetadata(false));

        /// <summary>
        /// Gets TopWindow.
        /// </summary>
        public Window TopWindow
        {
            // Resolved lazily because the control has no window until it is in a visual tree; once
            // found, the window is cached for the life of the control.
            get
            {
                if (_topWindow == null)
                {
                    // Window.GetWindow returns null while the control is detached, so the lookup
                    // is tried again on each call until it succeeds.
                    _topWindow = Window.GetWindow(this);
                }

                return _topWindow;
            }
        }
     
        /// <summary>
        /// Initializes a new instance of the <see cref="RangeSlider"/> class. 
        /// </summary>
        public RangeSlider()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets Minimum.
        /// </summary>
        public double Minimum
        {
            get
            {
                return (double)this.GetValue(MinimumProperty);
            }

            set
            {
                this.SetValue(MinimumProperty, value);
            }
        }

        /// <summary>
        /// The minimum changed callback.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private static void MinimumChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Gets or sets the maximum.
        /// </summary>
        public double Maximum
        {
            get
            {
                return (double)this.GetValue(MaximumProperty);
            }

            set
            {
                this.SetValue(MaximumProperty, value);
            }
        }

        /// <summary>
        /// The maximum changed callback.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private static void MaximumChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Gets or sets low value.
        /// </summary>
        public double LowValue
        {
            get
            {
                return (double)this.GetValue(LowValueProperty);
            }

            set
            {                
                this.SetValue(LowValueProperty, value);
                               
            }
        }

        /// <summary>
        /// The low value changed callback.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private static void LowValueChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // LowValue and HighValue may be set in either order, so the band is laid out from
            // whichever value is smaller. For example, with low 3 and high 7 it starts at 3 and
            // spans 4 units.
            RangeSlider rangeSlider = sender as RangeSlider;                    
            double newValue = (double)e.NewValue;

            double diff = rangeSlider.HighValue - newValue;
            // ToView takes the absolute value, so the band width stays positive even when LowValue
            // passes HighValue.
            rangeSlider.RangeSize = rangeSlider.ToView(rangeSlider.HighValue - newValue);
            if (diff < 0)
            {                
                // When the handles have crossed, the band starts at HighValue instead of LowValue.
                rangeSlider.MinPos = new Thickness(rangeSlider.ToView(rangeSlider.HighValue, rangeSlider.Minimum), 0, 0, 0);               
            }
            else
            {                
                rangeSlider.MinPos = new Thickness(rangeSlider.ToView(newValue, rangeSlider.Minimum), 0, 0, 0);                
            }

            // Subtracting the offset puts the tip of the top triangle on the value, since its
            // points span x 0 to 10 with the tip at 5.
            rangeSlider.topgripper.SetValue(Canvas.LeftProperty, rangeSlider.ToView(newValue, rangeSlider.Minimum) - TOPGRIPPEROFFSET);

            rangeSlider.SetLeftBackSize(newValue);

            // A low value past Maximum means the whole range lies off the right edge, so this flag
            // signals that.
            rangeSlider.ShowOffRightIndicator = newValue > rangeSlider.Maximum;
        }

        /// <summary>
        /// Gets or sets high value.
        /// </summary>
        public double HighValue
        {
            get
            {
                return (double)this.GetValue(HighValueProperty);
            }

            set
            {               
                this.SetValue(HighValueProperty, value);                
            }
        }

        /// <summary>
        /// The high value changed callback.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private static void HighValueChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Mirrors LowValueChangedCallBack for the high handle: the band starts at whichever
            // value is smaller.
            RangeSlider rangeSlider = sender as RangeSlider;
            double newValue = (double)e.NewValue;
            double diff = newValue - rangeSlider.LowValue;
            rangeSlider.RangeSize = rangeSlider.ToView(newValue - rangeSlider.LowValue);
            if (diff < 0)
            {              
                rangeSlider.MinPos = new Thickness(rangeSlider.ToView(newValue, rangeSlider.Minimum), 0, 0, 0);
            }
            else
            {               
                rangeSlider.MinPos = new Thickness(rangeSlider.ToView(rangeSlider.LowValue, rangeSlider.Minimum), 0, 0, 0);                
            }

            // The bottom triangle's tip sits at x 6, so subtracting 6 centres it on the value.
            rangeSlider.bottomgripper.SetValue(Canvas.LeftProperty, rangeSlider.ToView(newValue, rangeSlider.Minimum) - BOTTOMGRIPPEROFFSET);

            rangeSlider.SetRightBackSize(newValue);
            
            // A high value below Minimum means the whole range lies off the left edge.
            rangeSlider.ShowOffLeftIndicator = newValue < rangeSlider.Minimum;
        }

        /// <summary>
        /// Gets or sets the range size.
        /// </summary>
        public double RangeSize
        {
            get
            {
                return (double)this.GetValue(RangeSizeProperty);
            }

            set
            {
                this.SetValue(RangeSizeProperty, value);               
            }
        }

        /// <summary>
        /// Gets or sets the spread size.
        /// </summary>
        public double SpreadSize
        {
            get
            {
                return (double)this.GetValue(SpreadSizeProperty);
            }

            set
            {
                this.SetValue(SpreadSizeProperty, value);               
            }
        }

        /// <summary>
        /// The spread size changed callback.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private static void SpreadSizeChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RangeSlider rangeSlider = sender as RangeSlider;            
            rangeSlider.IsNegativeSpread = (double)e.NewValue < 0;
        }
        
        /// <summary>
        /// Gets or sets the left back size.
        /// </summary>
        public double LeftBackSize
        {
            get
            {
                return (double)this.GetValue(LeftBackSizeProperty);
            }

            set
            {
                this.SetValue(LeftBackSizeProperty, value);              
            }
        }

        /// <summary>
        /// Gets or sets the right back size.
        /// </summary>
        public double RightBackSize
        {
            get
            {
                return (double)this.GetValue(RightBackSizeProperty);
            }

            set
            {
                this.SetValue(RightBackSizeProperty, value);               
            }
        }

        /// <summary>
        /// Gets or sets the min pos.
        /// </summary>
        public Thickness MinPos
        {
            get
            {
                return (Thickness)this.GetValue(MinPosProperty);
            }

            set
            {
                this.SetValue(MinPosProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether update.
        /// </summary>
        public bool IsUpdating
        {
            get
            {
                return (bool)this.GetValue(IsUpdatingProperty);
            }

            set
            {
                this.SetValue(IsUpdatingProperty, value);              
            }
        }

        /// <summary>
        /// The updating changed callback.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private static void UpdatingChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // This runs only on a true-to-false change, so a caller can set IsUpdating, change
            // several values, and trigger one full relayout when it clears the flag.
            if ((bool)e.OldValue)
            {
                // We finished updating the component, so update the position
                RangeSlider rangeSlider = sender as RangeSlider;
                rangeSlider.UpdateRangeView();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is range limited.
        /// </summary>
        public bool RangeLimited
        {
            get
            {
                return (bool)this.GetValue(RangeLimitedProperty);
            }

            set
            {
                this.SetValue(RangeLimitedProperty, value);
            }
        }

        /// <summary>
        /// The range limited changed callback.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private static void RangeLimitedChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether is negative spread.
        /// </summary>
        public bool IsNegativeSpread
        {
            get
            {
                return (bool)this.GetValue(IsNegativeSpreadProperty);
            }

            set
            {
                this.SetValue(IsNegativeSpreadProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show off left indicator.
        /// </summary>
        public bool ShowOffLeftIndicator
        {
            get
            {
                return (bool)this.GetValue(ShowOffLeftIndicatorProperty);
            }

            set
            {
                this.SetValue(ShowOffLeftIndicatorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show off right indicator.
        /// </summary>
        public bool ShowOffRightIndicator
        {
            get
            {
                return (bool)this.GetValue(ShowOffRightIndicatorProperty);
            }

            set
            {
                this.SetValue(ShowOffRightIndicatorProperty, value);
            }
        }

        /// <summary>
        /// Occurs when drag started.
        /// </summary>
        public event DragStartedEventHandler DragStarted;

        /// <summary>
        /// Occurs when drag completed.
        /// </summary>
        public event DragCompletedEventHandler DragCompleted;

        /// <summary>
        /// The does not in sliding.
        /// </summary>
        /// <returns>The System.Boolean.</returns>
        private bool IsNotSliding()
        {
            // A track click is applied only when no drag of any kind is in progress.
            return !_bIsSpreadSliding && !_bIsTrackSliding && !_bIsSlidingTopGripper && !_bIsSlidingBottomGripper;
        }

        /// <summary>
        /// The do drag started.
        /// </summary>
        private void DoDragStarted()
        {
            if (DragStarted != null)
            {
                // No pixel offsets are reported; subscribers learn only that a drag began.
                DragStarted(this, new DragStartedEventArgs(0, 0)); 
            }
        }

        /// <summary>
        /// The do drag completed.
        /// </summary>
        private void DoDragCompleted()
        {
            if (DragCompleted != null)
            {
                DragCompleted(this, new DragCompletedEventArgs(0, 0, false)); 
            }
        }

        /// <summary>
        /// The to view.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The System.Double.</returns>
        public double ToView(double value)
        {
            // Converts a value span to pixels across ActualWidth. For example, with a 0 to 100
            // range and a 200 px width, a span of 25 gives 50 px. If Maximum equals Minimum the
            // division yields infinity or NaN.
            return Math.Abs(value / (Maximum - Minimum) * this.ActualWidth);
        }

        /// <summary>
        /// The to view.
        /// </summary>
        /// <param name="value1">The value 1.</param>
        /// <param name="value2">The value 2.</param>
        /// <returns>The System.Double.</returns>
        public double ToView(double value1, double value2)
        {
            // Converts a position measured from value2, normally Minimum, to pixels. The result is
            // made negative when value1 lies below Minimum, so off-scale handles land left of the
            // track.
            double val = Math.Abs((value1 - value2) / (Maximum - Minimum) * this.ActualWidth);

            if (value1 < Minimum)
            {
                return -val;
            }

            return val;
        }

        /// <summary>
        /// The get move distance.
        /// </summary>
        /// <param name="diffX">The diff x.</param>
        /// <returns>The System.Double.</returns>
        private double GetMoveDistance(double diffX)
        {
            // This is the inverse of ToView: pixels become value units. For example, 50 px on a
            // 200 px track over a 0 to 100 range gives 25.
            return (diffX / this.ActualWidth) * (Maximum - Minimum);            
        }

        /// <summary>
        /// The update range view.
        /// </summary>
        public void UpdateRangeView()
        {
            // Recomputes every derived visual from the current values. It is needed after a size
            // change because all pixel sizes depend on ActualWidth.
            RangeSize = ToView(HighValue - LowValue);

            if (HighValue < LowValue)
            {
                double val = ToView(HighValue, Minimum);
                // Before layout, ActualWidth is 0 and an empty range makes the result NaN, which
                // is not a valid Thickness. In that case the previous margin is kept.
                if (!double.IsNaN(val))
                {
                    MinPos = new Thickness(ToView(HighValue, Minimum), 0, 0, 0);
                }
            }
            else
            {                
                double val = ToView(LowValue, Minimum);
                if (!double.IsNaN(val))
                {
                    MinPos = new Thickness(val, 0, 0, 0);
                }
            }

            topgripper.SetValue(Canvas.LeftProperty, ToView(LowValue, Minimum) - TOPGRIPPEROFFSET);
            bottomgripper.SetValue(Canvas.LeftProperty, ToView(HighValue, Minimum) - BOTTOMGRIPPEROFFSET);

            SetLeftBackSize(LowValue);
            SetRightBackSize(HighValue);

            // This uses HighValue against Minimum and LowValue against Maximum: the indicators
            // fire only when the whole range is off one side.
            this.ShowOffLeftIndicator = HighValue < Minimum;
            this.ShowOffRightIndicator = LowValue > Maximum;
        }

        /// <summary>
        /// The set left back size.
        /// </summary>
        /// <param name="lowValue">The low value.</param>
        public void SetLeftBackSize(double lowValue)
        {
            // The left fill is clamped to the track width, from 0 up to ActualWidth.
            if (lowValue > Maximum)
            {                
                LeftBackSize = this.ActualWidth;
            }
            else if (lowValue < Minimum)
            {             
                LeftBackSize = 0;
            }
            else
            {                
                LeftBackSize = ToView(lowValue - Minimum);
            }
        }

        /// <summary>
        /// The set right back size.
        /// </summary>
        /// <param name="highValue">The high value.</param>
        public void SetRightBackSize(double highValue)
        {
            // The right fill is measured from the right edge, so a value past Maximum gives 0 and
            // a value below Minimum gives the full width.
            if (highValue > Maximum)
            {               
                RightBackSize = 0;
            }
            else if (highValue < Minimum)
            {                
                RightBackSize = this.ActualWidth;
            }
            else
            {                
                RightBackSize = ToView(Maximum - highValue);
            }
        }

        /// <summary>
        /// Get triggered when RangeSlider loaded.
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void rangeSliderControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.UpdateRangeView();
        }

        /// <summary>
        /// Is triggered when RangeSlider changed.
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void rangeSliderControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdateRangeView();
        }

        /// <summary>
        /// Is triggered with a mouse down click at the userContorl.  
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void highlightRect_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Sender is the highlight rectangle; the hit test confirms the press landed on it.
            var grid = (FrameworkElement)sender;

            // Retrieve the coordinate of the mouse position.
            _spreadhitItem = grid.InputHitTest(e.GetPosition(grid)) as FrameworkElement;

            // Performs the sliding.
            if (_spreadhitItem != null)
            {
                _initialMousePosition = e.GetPosition(TopWindow);
                // Capturing the mouse keeps move and up events coming here even when the pointer
                // leaves the band.
                _spreadhitItem.CaptureMouse();
                _bIsSpreadSliding = true;

                this.DoDragStarted();
                
                // Marking the event handled stops the track beneath from also treating this press
                // as a click.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Is triggered when the mouse is pressed and moved at the userControl.  
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void highlightRect_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var mousePoint = e.GetPosition(TopWindow);
            Vector diff = mousePoint - _initialMousePosition;

            if (_bIsSpreadSliding)
            {
                // The reference point is reset on each move, so every distance is incremental
                // rather than measured from the press.
                _initialMousePosition = mousePoint;

                double distance = GetMoveDistance(diff.X);
                
                // Update highvalue and lowvalue
                double high = HighValue + distance;
                double low = LowValue + distance;
              
                    
                    // The order of assignment follows the move direction: the leading value
                    // changes first, so Low and High never cross partway through a move.
                    if (diff.X < 0)
                    {
                        
                            LowValue = low;
                            HighValue = high;
                        
                            
                    }
                    else
                    {
                        HighValue = high;
                        LowValue = low;
                    }
               
            }
        }

        /// <summary>
        /// Is triggered when the mouse left button up at the userControll.  
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void highlightRect_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Performs the sliding.
            if (_bIsSpreadSliding)
            {
                _bIsSpreadSliding = false;
                _spreadhitItem.ReleaseMouseCapture();
                this.DoDragCompleted();
            }

            // The release is always consumed so it does not reach the track as a click.
            e.Handled = true;
        }

        /// <summary>
        /// Is triggered when the mouse left button is released at the top track.  
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void topTrack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {           
            // The track is wired to MouseLeftButtonUp, so this jumps the low handle on release. It
            // is skipped while any drag is active.
            if (this.IsNotSliding())
            {
                Point point = e.GetPosition(topTrack);
                // Converts the x position to a value. For example, x 50 on a 200 px track over 0
                // to 100 gives 25.
                double lowValue = Minimum + (point.X / this.ActualWidth) * (Maximum - Minimum);
                
                // With RangeLimited set, a click that would reach or pass HighValue is ignored.
                if (!RangeLimited || lowValue < HighValue)
                {
                    LowValue = lowValue;
                }                
            }
        }

        /// <summary>
        /// Is triggered when the mouse left button is released at the bottom track.  
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void bottomTrack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {            
            if (this.IsNotSliding())
            {
                Point point = e.GetPosition(bottomTrack);
                double highValue = Minimum + (point.X / this.ActualWidth) * (Maximum - Minimum);
                
                // With RangeLimited set, a click that would reach or pass LowValue is ignored.
                if (!RangeLimited || highValue > LowValue)
                {
                    HighValue = highValue;
                }                               
            }
        }

        /// <summary>
        /// Is triggered when the mouse left button down at the track backgrond.  
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void TrackBackground_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point point = e.GetPosition(topTrack);
            double value = Minimum + (point.X / this.ActualWidth) * (Maximum - Minimum);
            // Half the current spread, so the band recentres on the click while keeping its width.
            double diff = (HighValue - LowValue) / 2;

            if (value < LowValue && value >= Minimum)
            {
                LowValue = value - diff;
                HighValue = value + diff;                
            }
            else
            {
                HighValue = value + diff;
                LowValue = value - diff;                
            }
        }

        /// <summary>
        /// Is triggered when the mouse left button down at the track backgrond.  
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void TrackBackground_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {                   
            // A press alone does not start a drag. Sliding begins in PreviewMouseMove only after
            // the system drag threshold is exceeded, and otherwise the release counts as a click.
            var grid = (FrameworkElement)sender;

            // Retrieve the coordinate of the mouse position.
            _trackHitItem = grid.InputHitTest(e.GetPosition(grid)) as FrameworkElement;

            if (_trackHitItem != null)
            {
                _bIsTrackSliding = false;
                _initialMousePosition = e.GetPosition(TopWindow);
            }
        }

        /// <summary>
        /// Is triggered wehn the mouse left button is up.  
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void TrackBackground_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Check if it is sliding.
            if (_bIsTrackSliding)
            {
                _bIsTrackSliding = false;
                _trackHitItem.ReleaseMouseCapture();
                
                this.DoDragCompleted();
            }
            else
            {
                // Simple click at this point.
                Point point = e.GetPosition(topTrack);
                double value = Minimum + (point.X / this.ActualWidth) * (Maximum - Minimum);
                double diff = (HighValue - LowValue) / 2;

                if (value < LowValue && value >= Minimum)
                {
                    LowValue = value - diff;
                    HighValue = value + diff;                    
                }
                else
                {
                    HighValue = value + diff;
                    LowValue = value - diff;
                }                
            }

            e.Handled = true;
            // Clearing the hit item ends eligibility, so later moves cannot start a drag without a
            // new press.
            _trackHitItem = null;
        }

        /// <summary>
        /// Is triggered when the mouse is moved at the track backgrond.  
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void TrackBackground_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var mousePoint = e.GetPosition(TopWindow);
            var diff = mousePoint - _initialMousePosition;
            
            // Check if it is not sliding and user hit on the track and then the mouse moves.
            if (this.IsNotSliding() && _trackHitItem != null && e.LeftButton == MouseButtonState.Pressed)                 
            {
                // The drag starts only past the system minimum drag distance, so small jitter
                // during a click stays a click.
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance || 
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)      
                {
                    // Track sliding
                    _trackHitItem.CaptureMouse();
                    _bIsTrackSliding = true;

                    this.DoDragStarted();
                }
            }

            if (_bIsTrackSliding)
            {
                // Slides the track.
                _initialMousePosition = mousePoint;

                double distance = GetMoveDistance(diff.X);

                // Update highvalue and lowvalue
                double high = HighValue + distance;
                double low = LowValue + distance;
                                     
                if (diff.X < 0)
                {                    
                    LowValue = low;
                    HighValue = high;                    
                }
                else
                {                   
                    HighValue = high;
                    LowValue = low;
                }
            }
        }

        /// <summary>
        /// Is triggered when the mouse left button moved at the bottom gripper.  
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void bottomgripper_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var mousePoint = e.GetPosition(TopWindow);
            Vector diff = mousePoint - _initialMousePosition;

            if (_bIsSlidingBottomGripper)
            {
                _initialMousePosition = mousePoint;

                double distance = GetMoveDistance(diff.X);


                // Update highvalue and lowvalue
                double high = HighValue + distance;
                double low = LowValue;

                // The high handle is clamped at Maximum while dragging, although direct setters
                // and track clicks are not clamped.
                if (high > this.Maximum)
                {
                    high = this.Maximum;
                }

                // With RangeLimited set, dragging the high handle below the low handle pushes the
                // low value along with it.
                if (RangeLimited && high < low)
                {
                    low = high;
                }

                if (diff.X < 0)
                {                    
                    LowValue = low;
                    HighValue = high;                    
                }
                else
                {                   
                    HighValue = high;
                    LowValue = low;
                }
            }
        }

        /// <summary>
        /// Is triggered when the mouse left button down at the bottom gripper.  
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// Mouse event arguments. 
        /// </param>
        private void bottomgripper_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {          
            var grid = (FrameworkElement)sender;

            // Retrieve the coordinate of the mouse position.
            _bottomGripperhitItem = grid.InputHitTest(e.GetPosition(grid)) as FrameworkElement;

            // Performs the sliding.
            if (_bottomGripperhitItem != null)
            {
                _initialMousePosition = e.GetPosition(TopWindow);
                _bottomGripperhitItem.CaptureMouse();
                _bIsSlidingBottomGripper = true;

                this.DoDragStarted();

                e.Handled = true;
            }
        }

        /// <summary>
        /// Is triggered when the mouse left button is up at the bottom gripper.  
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void bottomgripper_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_bIsSlidingBottomGripper)
            {
                _bIsSlidingBottomGripper = false;
                _bottomGripperhitItem.ReleaseMouseCapture();

                this.DoDragCompleted();
            }
        }

        /// <summary>
        /// Is triggered when the mouse is moved at the top gripper.  
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void topgripper_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var mousePoint = e.GetPosition(TopWindow);
            Vector diff = mousePoint - _initialMousePosition;            

            if (_bIsSlidingTopGripper)
            {
                _initialMousePosition = mousePoint;

                double distance = GetMoveDistance(diff.X);


                // Update highvalue and lowvalue
                double high = HighValue;
                double low = LowValue + distance;

                // The low handle is clamped at Minimum while dragging.
                if (low < this.Minimum)
                {
                    low = this.Minimum;
                }

                // With RangeLimited set, dragging the low handle past the high handle pushes the
                // high value along with it.
                if (RangeLimited && high < low)
                {
                    high = low;
                }

                if (diff.X < 0)
                {                   
                    LowValue = low;
                    HighValue = high;
                    
                }
                else
                {                   
                    HighValue = high;
                    LowValue = low;
                }
            }
        }

        /// <summary>
        /// Is triggered when the mouse left button down at the top gripper.  
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void topgripper_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var grid = (FrameworkElement)sender;

            // Retrieve the coordinate of the mouse position.
            _topGripperhitItem = grid.InputHitTest(e.GetPosition(grid)) as FrameworkElement;

            // Performs the sliding.
            if (_topGripperhitItem != null)
            {
                _initialMousePosition = e.GetPosition(TopWindow);
                _topGripperhitItem.CaptureMouse();
                _bIsSlidingTopGripper = true;

                this.DoDragStarted();
     
                e.Handled = true;
            }
        }

        /// <summary>
        /// Is triggered when the mouse left button up at the top gripper.  
        /// </summary>
        /// <param name="sender">
        /// The sender. 
        /// </param>
        /// <param name="e">
        /// The e. 
        /// </param>
        private void topgripper_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_bIsSlidingTopGripper)
            {
                _bIsSlidingTopGripper = false;
                _topGripperhitItem.ReleaseMouseCapture();

                this.DoDragCompleted();
            }
        }
    }
}
