/*
 * An adorner over a ListBox draws a translucent rubber-band rectangle and selects the items it
 * touches. Pressing the left button on empty space, rather than on an item, scroll bar or
 * Playhead, starts a drag: it captures the mouse, caches the ScrollViewer and
 * VirtualizingTilePanel, and snapshots the current selection. Each move with the button held
 * rebuilds every item's tile rectangle from row and column arithmetic plus the panel's row data.
 * It adds intersecting items and removes the others unless they were in the snapshot, then scrolls
 * when the pointer nears an edge. Releasing the button clears the drag state. Moves do nothing
 * until a press has set these fields.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using Alsarel.UI.Common.Controls;

namespace Alsarel.UI.Common.Behaviors
{
	public class RubberBandAdorner : Adorner, INotifyPropertyChanged
	{
		#region Implement INotifyPropertyChanged member
		public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
		#endregion
		
        /// <summary>
        /// Tile width in device-independent units; it drives both the per-row count and the
        /// horizontal hit rectangles.
        /// </summary>
        private double _itemSize = 50d;

        public double ItemSize
        {
            get { return _itemSize;}
            set 
            { 
            	if(_itemSize!=value)
            	{
            		_itemSize = value;
            	}
            }
        }
        
        private Point _startpoint;
        private Point _currentpoint;
        private Brush brush;
        private bool _dragSelectionFlag;
        private bool _isSelecting;
        
        private VirtualizingTilePanel _vtp;
        
        private ScrollViewer _scrollviewer;
        private ScrollBar scrollbar;

        private FrameworkElement _sourceItemContainer;
		private ListBox _selector;
		/// <summary>
		/// Items selected at press time are never removed during the drag, so a modifier-key drag
		/// extends the existing selection instead of replacing it.
		/// </summary>
		private IList<object> _originalSelections;
        private double _childrenPerRow;

        public static DataFormat format = DataFormats.GetDataFormat("DragDropItemsControl");
        /// <summary>
        /// These mirror the start and current points for hit testing, while _startpoint and
        /// _currentpoint feed drawing; all are relative to the tile panel.
        /// </summary>
        private Point _startOffset;
        private Point _currentOffset;

        public bool IsSelecting
        {
            get
            {
                return _isSelecting;
            }
            set
            {
                if (_isSelecting != value)
                {
                    _isSelecting = value;
                    OnPropertyChanged("IsSelecting");
                }
            }
        }	
        
        #region Initialization
        public RubberBandAdorner(UIElement adornedElement, double itemSize) : base(adornedElement)
        {
            ItemSize = itemSize;

            // The adorner must not swallow clicks, otherwise the hit test in the press handler
            // would find the adorner instead of the list's content.
            this.IsHitTestVisible = false;

            // Moves use the bubbling event, while press and release use the tunnelling Preview
            // events, so they are seen before child elements handle them.
            adornedElement.MouseMove += new MouseEventHandler(adornedElement_PreviewMouseMove);
            adornedElement.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(adornedElement_PreviewMouseLeftButtonDown);
            adornedElement.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(adornedElement_PreviewMouseLeftButtonUp);

            brush = new SolidColorBrush(SystemColors.HighlightColor);
            brush.Opacity = 0.3;
        }
        #endregion

        #region Event Handlers

        private void adornedElement_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            // Clear out all the member variables and remove all the drawings from the adorner
            DisposeRubberBand();

			// Pairs with the Scrolling(true) call made on each drag move.
			StagingImage.Scrolling(false);
			
        }

        private void adornedElement_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement feSource = (FrameworkElement)sender;
            Point point = e.GetPosition(feSource);
            // The element under the pointer is walked upward to learn whether the press landed on
            // an item, a scroll bar or a Playhead.
            FrameworkElement feHit = feSource.InputHitTest(point) as FrameworkElement;
            ListBoxItem clickedItem = Utilities.FindVisualParent<ListBoxItem>(feHit);
            ScrollBar vscrollbar = Utilities.FindVisualParent<ScrollBar>(feHit);
			Playhead playhead = Utilities.FindVisualParent<Playhead>(feHit);

            _selector = AdornedElement as ListBox;
            // _selector is assigned on every press, including presses that do not start a drag.
            _sourceItemContainer = _selector.ContainerFromElement(e.OriginalSource as Visual) as FrameworkElement;

            if (clickedItem == null && vscrollbar == null && playhead == null) //! We only want to start a drag select if the user is clicking empty space in the listbox.
            {
            	if(_selector.SelectedItems != null)
            	{
            		if(_selector.SelectionMode == SelectionMode.Extended || _selector.SelectionMode == SelectionMode.Multiple)
            		{
            			// Without modifier keys a new drag replaces the selection; this only
            			// applies in Extended or Multiple mode.
            			if(!Utilities.ModifierKeysArePressed()) 
            			{
				            _selector.SelectedItems.Clear();
            			}
            		}
            	}
            	
                _scrollviewer = Utilities.FindVisualChild<ScrollViewer>(_selector);
                _childrenPerRow = CalculateChildrenPerRow(
                    _selector.Items.Count,
                    new Size(_scrollviewer.ViewportWidth, _scrollviewer.ViewportHeight));
                _vtp = Utilities.FindVisualChild<VirtualizingTilePanel>(_selector);
					
                // Points are taken relative to the panel; ClampPoint later subtracts the vertical
                // offset before drawing.
                _startpoint = _currentpoint = Mouse.GetPosition(_vtp);
                _startOffset = _currentOffset = _startpoint;
                // Capture keeps move and release events arriving after the pointer leaves the
                // list, which the edge scrolling below depends on.
                Mouse.Capture(_selector);
                _dragSelectionFlag = true;
                // A separate list, so later SelectedItems changes do not alter the snapshot.
                _originalSelections = _selector.SelectedItems.Cast<object>().Select(p => p).ToList();
				
            }
        }
        #endregion

        /// <summary>
        /// Column is x divided by column width (viewport width over per-row count): viewport 400
        /// with 4 per row gives columns 100 wide, and x 250 gives column 2; on row 3 the index is
        /// 3*4+2 = 14.
        /// </summary>
        private void GetPosition(Point lookupPoint, ref Point rowsPos, ref int itemIndex)
        {
        	rowsPos.X = Math.Floor(lookupPoint.X / (_scrollviewer.ViewportWidth / _childrenPerRow));
        	
        	rowsPos.Y = _vtp.CalculateRowFromPosition(lookupPoint.Y);
        	
            itemIndex = (int)(rowsPos.Y * _childrenPerRow + rowsPos.X);
        }

        #region Event Handlers
        private void adornedElement_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Only acts while the button is held and a press started a drag.
            if (e.LeftButton == MouseButtonState.Pressed && _dragSelectionFlag == true)
            {
				StagingImage.Scrolling(true);
                IsSelecting = true;
                _currentpoint = Mouse.GetPosition(_vtp);
                _currentOffset = _currentpoint;
                if (scrollbar == null)
                    scrollbar = Utilities.FindVisualChild<ScrollBar>(_scrollviewer);
                this.InvalidateVisual();

                // Rect built from two points covers both, so dragging up or left still yields a
                // positive-size rectangle.
                Rect selectionBounds = new Rect(_startOffset, _currentOffset);

                int index = 0;

                //! Get the number of children to layout per row
                _childrenPerRow = CalculateChildrenPerRow(
                    _selector.Items.Count,
                    new Size(_scrollviewer.ViewportWidth, _scrollviewer.ViewportHeight));

                // Leftover width is split into per-row-count plus one gaps: viewport 430 with
                // items 100 wide gives 4 per row, 30 left over and a gap of 6, so column 2 starts
                // at 200+6*3 = 218.
                double spacing = _scrollviewer.ViewportWidth - _itemSize * _childrenPerRow;

                if (spacing > 0)
                {
                    spacing = spacing / (_childrenPerRow + 1);
                }
                else
                {
                    spacing = 0;
                }

                ListBox vscrollbox = AdornedElement as ListBox;
                foreach (object item in _selector.Items)
                {
                    // Items are mapped to the grid in row-major order of Items.
                    int row = index / (int)_childrenPerRow;
                    int col = index % (int)_childrenPerRow;
                    index++;

                    // Vertical bounds come from the panel's row data, so they follow the real row
                    // layout rather than ItemSize.
                    VirtualizingTilePanel.PanelRow panelRow = _vtp.GetRow(row);

                    Rect itemBounds = new Rect(
                        (col * _itemSize) + (spacing * (col + 1)),
                        panelRow.Top,
                        _itemSize,
                        panelRow.Height);

                    // Rows lying wholly above or below the band skip the intersection test.
                    if ((panelRow.Top + panelRow.Height) < selectionBounds.Top ||
                        itemBounds.Top > selectionBounds.Bottom)
                    {
                        if (vscrollbox.SelectedItems.Contains(item) && !InOriginalSelections(item))
                        {
                            vscrollbox.SelectedItems.Remove(item);
                        }
                    }
                    else
                    {
                        if (selectionBounds.IntersectsWith(itemBounds))
                        {
                            // In Single mode nothing is ever added.
                            if (!vscrollbox.SelectedItems.Contains(item) && vscrollbox.SelectionMode != SelectionMode.Single)
                            {
                                vscrollbox.SelectedItems.Add(item);
                            }
                        }
                        else
                        {
                            if (vscrollbox.SelectedItems.Contains(item) && !InOriginalSelections(item))
                            {
                                vscrollbox.SelectedItems.Remove(item);
                            }
                        }
                    }
                }

                // Within 10 units of the leading or trailing edge the panel scrolls one line per
                // move event.
                Point p = e.GetPosition(AdornedElement);

                var orientation = DragDropHelper.GetOrientation(_selector);

                // Any orientation other than "Vertical", in any letter case, takes the horizontal
                // branch.
                if(orientation.Equals("Vertical",StringComparison.InvariantCultureIgnoreCase))
                {
					if (p.Y >= (_vtp.ActualHeight - 10) && p.X >= 0 && p.X <= _vtp.ActualWidth)
					{
						_vtp.LineDown();
					}
					else if (p.Y <= 10 && p.X >= 0 && p.X <= _vtp.ActualWidth)
					{
						_vtp.LineUp();
					}
                }
                else
                {
                	if(p.X >= (_vtp.ActualWidth - 10) && p.Y >= 0 && p.Y <= _vtp.ActualHeight)
                	{
                		_vtp.LineRight();
                	}
                	else if(p.X <= 10 && p.Y >= 0 && p.Y <= _vtp.ActualHeight)
                	{
                		_vtp.LineLeft();
                	}
                }
            }
        }
        #endregion

        private int CalculateChildrenPerRow(int childCount, Size availableSize)
        {
            // Figure out how many children to layout per row
            int childrenPerRow;
            // An unbounded width puts every item on one row; otherwise the width is floored by
            // ItemSize with a minimum of 1, so 430 gives 4 and 40 gives 1.
            if (availableSize.Width == double.PositiveInfinity)
            {
                childrenPerRow = childCount;
            }
            else
            {
                childrenPerRow = Math.Max(1, (int)Math.Floor(availableSize.Width / _itemSize));
            }

            return childrenPerRow;
        }

        /// <summary>
        /// Checks to see if an item was selected when the mouse was clicked down for mouse/keyboard-multiselect
        /// </summary>
        /// <param name="obj">The listbox item</param>
        /// <returns>True if the item was selected when the mouse button was clicked down.</returns>
        private bool InOriginalSelections(object obj)
        {
            bool returnVal = true;
            // Relies on the snapshot taken at press time, so this is only meaningful during a
            // drag.
            returnVal = _originalSelections.Contains(obj);
            return returnVal;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (_dragSelectionFlag == true)
            {
                // Clamping keeps the drawn band within the adorned element even when its corners
                // scroll out of sight.
                Point startPoint = ClampPoint(_startpoint);
                Point endPoint = ClampPoint(_currentpoint);

                Rect rect = new Rect(startPoint, endPoint);
                drawingContext.DrawGeometry(brush, new Pen(SystemColors.HighlightBrush, 1.0), new RectangleGeometry(rect));
            }
            base.OnRender(drawingContext);
        }

        private Point ClampPoint(Point pt)
        {
            // Y is shifted from panel to visible coordinates: pt.Y 700 with offset 500 gives 200,
            // then it is clamped to the element's height; X receives no offset.
            return new Point
            {
                X = Clamp(pt.X, 0, ((FrameworkElement)AdornedElement).ActualWidth),
                Y = Clamp(pt.Y - _scrollviewer.VerticalOffset, 0, ((FrameworkElement)AdornedElement).ActualHeight)
            };
        }

        private double Clamp(double value, double min, double max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        private void DisposeRubberBand()
        {
            IsSelecting = false;
            _dragSelectionFlag = false;
            // Releases the capture taken at press time; the redraw then draws nothing because the
            // drag flag is now false.
            AdornedElement.ReleaseMouseCapture();

            _currentpoint = new Point(0, 0);
            _startpoint = new Point(0, 0);
            this.InvalidateVisual();
        }
    }
}
