/*
 * Lets a rubber-band drag over a timeline ListBox select the items it crosses. A left press on
 * empty background starts the drag; an item, scroll bar, TimelineAxis or Playhead does not count
 * as empty background. Without a modifier key, that press clears the selection. It then snapshots
 * the selection and captures the mouse. Band X positions are read against the TimelineAxis and Y
 * positions against the inner StackPanel. Moves redraw the band, add intersected items, drop
 * uncovered items not in the snapshot, and scroll sideways near the edges. Button up ends
 * everything; in Single mode no band is drawn.
 */
using Alsarel.UI.Common.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Alsarel.UI.Common.Behaviors
{
    internal class RubberBandAdornerTimeline : Adorner, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propName)
        {
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        private Point _startpoint;
        private Point _currentpoint;
        private Brush brush;
        private bool _dragSelectionFlag = false;
        private ScrollViewer _scrollviewer;
        private ScrollBar scrollbar;
        private FrameworkElement _sourceItemContainer = null;
        private ListBox _selector;
        /// <summary>
        /// Items selected when the drag started; the move handler keeps them even when the band no
        /// longer covers them.
        /// </summary>
        private IList<object> _originalSelections;
        /// <summary>
        /// Axis found inside the list at mouse down; every band X coordinate is measured against it
        /// plus 15.
        /// </summary>
        private TimelineAxis _tAxis;
        public double ItemSize
        {
            get { return _itemSize; }
            set { _itemSize = value; }
        }

        private Point _startOffset;

        private Point _currentOffset;
        private bool _isSelecting;
        private StackPanel _stack;
       

        /// <summary>
        /// PropertyChanged fires only on a real change: true at the first move of a drag, false at
        /// button up.
        /// </summary>
        public bool IsSelecting
        {
            get { return _isSelecting; }
            set
            {
                if (_isSelecting != value)
                {
                    _isSelecting = value;
                    OnPropertyChanged("IsSelecting");
                }
            }
        }

        private double _itemSize = 50;

        public RubberBandAdornerTimeline(UIElement adornedElement, double itemSize)
            : base(adornedElement )
        {
            _itemSize = itemSize;
            // The adorner ignores hit testing, so presses reach the list underneath; input is
            // handled through events on the adorned element.
            this.IsHitTestVisible = false;
            adornedElement.MouseMove += new MouseEventHandler(adornedElement_PreviewMouseMove);
            adornedElement.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(adornedElement_PreviewMouseLeftButtonDown);
            adornedElement.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(adornedElement_PreviewMouseLeftButtonUp);
            brush = new SolidColorBrush(SystemColors.HighlightColor);
            brush.Opacity = .3;
           
        }
        /// <summary>
        /// Runs on every left button release, so capture is released even after a Single-mode press
        /// that drew no band.
        /// </summary>
        void adornedElement_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DisposeRubberBand();
        }

       
        void adornedElement_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement parent = (FrameworkElement)sender;

            FrameworkElement child = parent.InputHitTest(e.GetPosition(parent)) as FrameworkElement;

            ListBoxItem listItem = Utilities.FindVisualParent<ListBoxItem>(child);
            ScrollBar scrollbar = Utilities.FindVisualParent<ScrollBar>(child);
            TimelineAxis ph = Utilities.FindVisualParent<TimelineAxis>(child);
            Playhead play = Utilities.FindVisualParent<Playhead>(child);

            _selector = AdornedElement as ListBox;
            _sourceItemContainer = _selector.ContainerFromElement(e.OriginalSource as Visual) as FrameworkElement;
            
            if (listItem == null && scrollbar == null && play == null && ph == null )
                {
                    // A press without modifier keys clears the selection: all items in Extended or
                    // Multiple mode, SelectedItem otherwise. With a modifier held nothing is
                    // cleared.
                    if (_selector.SelectedItems != null && !Utilities.ModifierKeysArePressed())
                    {
                        if (_selector.SelectionMode == SelectionMode.Extended ||
                            _selector.SelectionMode == SelectionMode.Multiple)
                        {
                            _selector.SelectedItems.Clear();
                        }
                        else
                        {
                            _selector.SelectedItem = null;
                         
                        }
                    }

                    _scrollviewer = Utilities.FindVisualChild<ScrollViewer>(_selector);
                    _stack = Utilities.FindVisualChild<StackPanel>(_selector);
                    _tAxis = Utilities.FindVisualChild<TimelineAxis>(_selector);

                    // X comes from the axis position plus 15 and Y from the StackPanel. For
                    // example, a press at axis X 100 and stack Y 40 starts the band at (115, 40).
                    // The move handler builds the other corner the same way.
                    Point headerDel = Mouse.GetPosition(_tAxis);
                    Point delta = Mouse.GetPosition(_stack);
                    _startpoint = _currentpoint = new Point(headerDel.X + 15, delta.Y);
                    _startOffset = _currentOffset = _startpoint;

                    // Capture keeps move and release events coming while the pointer leaves the
                    // list; DisposeRubberBand releases it.
                    Mouse.Capture(_selector);

                    _dragSelectionFlag = true;
                    // In Single mode the press only clears the selection and captures the mouse.
                    // The flag is reset, so moves neither draw nor select, and no snapshot is
                    // taken.
                    if(_selector.SelectionMode == SelectionMode.Single)
                    {
                        _dragSelectionFlag = false;
                        return;
                    }
                    

                    _originalSelections = _selector.SelectedItems.Cast<object>().Select(p => p).ToList<object>();

                }
            }

        /// <summary>
        /// Hooked to MouseMove; it does work only with the left button held after a press that left
        /// the drag flag set.
        /// </summary>
        void adornedElement_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (_dragSelectionFlag)
                {
                    IsSelecting = true;
                    
                    Point header = Mouse.GetPosition(_tAxis);

                    Point delta = Mouse.GetPosition(_stack);
                    _currentpoint = new Point(header.X + 15, delta.Y);

                    Selector selector = AdornedElement as Selector;

                    if (_scrollviewer == null) _scrollviewer = Utilities.FindVisualChild<ScrollViewer>(selector);
                   
                    _currentOffset = _currentpoint;

                    if (scrollbar == null) scrollbar = Utilities.FindVisualChild<ScrollBar>(_scrollviewer);

           

                    InvalidateVisual();

                    // Rect accepts the corners in any order, so the band works in every drag
                    // direction.
                    Rect rubberBandRectangle = new Rect(_startOffset, _currentOffset);
                    int count = 0;
                    double cols = selector.Items.Count;
                    double horizontalMargin = 0.0;
                    if (horizontalMargin > 0) horizontalMargin /= (cols + 1);
                    else horizontalMargin = 0.0;


                    ListBox lstSource = AdornedElement as ListBox;

                    foreach (var item in selector.Items)
                    {
                        // Items without a generated container yield null here and fall back to a
                        // computed square.
                        ListBoxItem container = selector.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;

                        bool isHit = false;


                        if (container != null)
                        {
                            Point topLeftItems = container.TranslatePoint(new Point(0, 0), selector);
                            // Shifts the item's visible top-left by the scroll offsets into
                            // content coordinates so it can be compared with the band.
                            Point topLeftItemsRelativeScrollOffset = new Point(topLeftItems.X + _scrollviewer.HorizontalOffset, topLeftItems.Y + _scrollviewer.VerticalOffset);
                            Rect myRect = new Rect(topLeftItemsRelativeScrollOffset, new Size(container.ActualWidth, container.ActualHeight));

                            isHit = rubberBandRectangle.IntersectsWith(myRect);
                        }
                        else
                        {
                            // Because cols equals the item count, rowOffset is 0 and colOffset is
                            // the index. With ItemSize 40, index 2 is tested as (80, 0, 40, 40).
                            // An empty list skips the loop, so cols is never zero here.
                            int rowOffset = count / (int)cols;
                            int colOffset = count % (int)cols;
                            Rect myRect = new Rect(
                                                   colOffset * _itemSize + horizontalMargin * (colOffset + 1),
                                                   (rowOffset * _itemSize),
                                                   _itemSize,
                                                   _itemSize);
                            isHit = rubberBandRectangle.IntersectsWith(myRect);
                        }

                        // No Single-mode check is needed here because the down handler never
                        // leaves the drag flag set in that mode.
                        if (isHit)
                        {
                            if (lstSource.SelectedItems.Contains(item) == false)
                            {
                                lstSource.SelectedItems.Add(item);
                            }
                        }
                        else
                        {
                            // Deselects only items the band itself added, leaving the pre-drag
                            // selection intact.
                            if (lstSource.SelectedItems.Contains(item) && !InOriginalSelections(item))
                            {
                                lstSource.SelectedItems.Remove(item);
                            }


                        }
                        count++;
                    }

                    {
                        ScrollViewer sv = Utilities.FindVisualChild<ScrollViewer>(selector);
                        {
                            // Near the ScrollViewer's right or left edge (10 pixels), with the
                            // pointer vertically inside it, each move scrolls one line that way.
                            if (e.GetPosition(sv).X >= sv.ActualWidth - 10 && (e.GetPosition(sv).Y >= 0 && e.GetPosition(sv).Y <= sv.ActualHeight))
                            {
                                sv.LineRight();
                            }
                            else if (e.GetPosition(sv).X <= 10 && (e.GetPosition(sv).Y >= 0 && e.GetPosition(sv).Y <= sv.ActualHeight))
                            {
                                sv.LineLeft();
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Returns how many items fit across the width, at least 1. A width of 175 with ItemSize 50
        /// gives 3. An infinite width returns childCount.
        /// </summary>
        int CalculateChildrenPerRow(int childCount, Size availableSize)
        {
            int childrenPerRow;
            if (availableSize.Width == Double.PositiveInfinity)
                childrenPerRow = childCount;
            else
                childrenPerRow = Math.Max(1, (int)Math.Floor(availableSize.Width / _itemSize));
            return childrenPerRow;
        }
        /// <summary>
        /// Consults the snapshot filled at mouse down, which is filled before the drag flag can let
        /// a move call this.
        /// </summary>
        private bool InOriginalSelections(object obj)
        {
            bool result = true;

            result = _originalSelections.Contains(obj);

            return result;
        }
        public static DataFormat format = DataFormats.GetDataFormat("DragDropItemsControl");

        /// <summary>
        /// Draws the band only while the drag flag is set; clearing the flag and invalidating
        /// erases it.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {

            if (_dragSelectionFlag)
            {
                // draw the rubberband
                Point topLeft = ClampPoint(_startpoint);
                Point bottomRight = ClampPoint(_currentpoint);

                Rect rubberBand = new Rect(topLeft, bottomRight);
                drawingContext.DrawGeometry(brush, new Pen(SystemColors.HighlightBrush, 1.0), new RectangleGeometry(rubberBand));
            }

            base.OnRender(drawingContext);
        }

        /// <summary>
        /// Subtracts the scroll offsets and clamps into the adorned element's bounds. For example,
        /// x 500 with HorizontalOffset 100 and ActualWidth 300 is drawn at 300, and x 50 is drawn
        /// at 0.
        /// </summary>
        private Point ClampPoint(Point pt)
        {
            Point result = new Point();

            result.Y = Clamp(pt.Y - _scrollviewer.VerticalOffset, 0, ((FrameworkElement)this.AdornedElement).ActualHeight);
            result.X = Clamp(pt.X - _scrollviewer.HorizontalOffset, 0, ((FrameworkElement)this.AdornedElement).ActualWidth);

            return result;
        }

        private double Clamp(double value, double min, double max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        /// <summary>
        /// Resets the flag, both corners and IsSelecting, releases the mouse capture and redraws
        /// empty.
        /// </summary>
        private void DisposeRubberBand()
        {
            IsSelecting = false;
            _dragSelectionFlag = false;
            this.AdornedElement.ReleaseMouseCapture();

            _currentpoint = new Point(0, 0);
            _startpoint = new Point(0, 0);

            InvalidateVisual();
        }
    }
}
