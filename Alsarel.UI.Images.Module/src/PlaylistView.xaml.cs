/*
 * Hosts a timeline list where each playlist item fills a 200-unit slot, converting between pointer
 * x and playhead time by walking the items in order. A left-button press records the clicked
 * ListBox, its selection and a start point in fields. It classifies the gesture as an item drag, a
 * Thumb slide, a playhead slide or a WrapPanel click that jumps the playhead. Later mouse moves
 * turn that state into a drag-and-drop of the adjusted selection, or into a captured playhead drag
 * once the system drag distance is passed, and the release clears the slide flags. Scroll changes
 * switch StagingImage scrolling mode through a 50 ms debounce timer.
 */
namespace Alsarel.UI.Images.Module
{
    using Alsarel.UI.Common;
    using Alsarel.UI.Common.Behaviors;
    using Alsarel.UI.Common.Controls;
    using Alsarel.UI.Images.Module.Common.View;
    using Alsarel.UI.Images.Module.Common.ViewModel;
    using Alsarel.UI.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using IDataObject = System.Windows.IDataObject;

    /// <summary>
    /// Interaction logic for PlaylistView.xaml
    /// </summary>
    public partial class PlaylistView : UserControl, IPlaylistView
    {
        /// <summary>
        /// Debounce timer for scrolling: it is restarted on each scroll change and only ticks once
        /// scrolling has paused for the 50 ms interval set in the constructor.
        /// </summary>
        private DispatcherTimer _updateVisibleTimer = new DispatcherTimer();

        public PlaylistView()
        {
            this.InitializeComponent();
            _updateVisibleTimer.Tick += _updateVisibleTimer_Tick;
            _updateVisibleTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
        }

        public IPlaylistViewModel ViewModel
        {
            get { return this.DataContext as IPlaylistViewModel; }

            set { this.DataContext = value; }
        }

        /// <summary>
        /// Reads the playhead's current x within its Canvas and converts it back to a time, so the
        /// view model follows where the playhead is actually drawn.
        /// </summary>
        public void UpdatePlayhead()
        {
            _ph = Utilities.FindVisualChild<Playhead>(this);
            if (_ph != null)
            {
                var mediaPlayer = Utilities.FindVisualParent<Canvas>(_ph);

                Point phPos = _ph.TransformToAncestor(mediaPlayer)
                                 .Transform(new Point(0, 0));

                TimeSpan time = GetNewPlayheadTime(phPos.X);
                this.ViewModel.PlayheadPosition = time;
            }
        } 
        
        /// <summary>
        /// Scrolls the ScrollViewer that contains the playhead so the playhead sits at the
        /// horizontal centre of the viewport; no scroll is requested when it already sits exactly
        /// there.
        /// </summary>
        public void KeepPlayheadInView()
        {
            _ph = Utilities.FindVisualChild<Playhead>(this);
            if (_ph != null)
            {
                var viewer = Utilities.FindVisualParent<ScrollViewer>(_ph);
                var mediaPlayer = Utilities.FindVisualParent<Canvas>(_ph);

                Point phPos = _ph.TransformToAncestor(mediaPlayer)
                                 .Transform(new Point(0, 0));

                double hOffset = viewer.HorizontalOffset;
                double vpWidth = viewer.ViewportWidth;
                if (phPos.X != hOffset + (vpWidth / 2))
                {
                    viewer.ScrollToHorizontalOffset(phPos.X - (vpWidth / 2));
                }
            }
        }

        private void _updateVisibleTimer_Tick(object sender, EventArgs e)
        {
            _updateVisibleTimer.Stop();
            StagingImage.Scrolling(false);
        }

        /// <summary>
        /// Each scroll change puts StagingImage into scrolling mode and restarts the timer, so
        /// Scrolling(false) happens only after 50 ms without a further scroll change.
        /// </summary>
        private void HandleScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            StagingImage.Scrolling(true);
            _updateVisibleTimer.Stop();
            _updateVisibleTimer.Start();
        }


        /// <summary>
        /// Tells the view model which picture the context menu applies to, using the data context
        /// of the ListBoxItem around the element that opened it; nothing is sent when the menu
        /// opens outside an item.
        /// </summary>
        private void PlaylistThumbs_ContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            FrameworkElement contextMenu = (FrameworkElement)e.OriginalSource;
            ListBoxItem item = Utilities.FindVisualParent<ListBoxItem>(contextMenu);
            if (item != null)
            {
                this.ViewModel.UpdateMenuContext(item.DataContext as IPicture);
            }
        }


        /// <summary>
        /// Moves the first Path in the timeline Canvas to follow the mouse x measured from the
        /// WrapPanel, shifted 5 units left; pointer positions left of the panel are ignored.
        /// </summary>
        private void timelineList_MouseMove(object sender, MouseEventArgs e)
        {
            var scrollv = Utilities.FindVisualChild<WrapPanel>(sender as FrameworkElement);
            if(scrollv != null)
            {
                Point UCPos = e.GetPosition(scrollv);
                if(UCPos.X >= 0)
                {
                    var timeline = Utilities.FindVisualParent<Canvas>(scrollv);
                    if (timeline != null)
                    {
                        var marker = Utilities.FindVisualChild<System.Windows.Shapes.Path>(timeline);
                        if (marker != null)
                        {
                            marker.SetValue(Canvas.LeftProperty, (UCPos.X) - 5);
                        }
                    }
                }
            }
        }

        private void timelineScrollviewer_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var timelineScrollViewer = Utilities.FindVisualChild<ScrollViewer>(sender as FrameworkElement);
            if(timelineScrollViewer != null)
            {
                // A negative Delta (wheel rolled toward the user) scrolls one line right, and any
                // other value scrolls one line left.
                if (e.Delta < 0)
                {
                    timelineScrollViewer.LineRight();
                }
                else
                {
                    timelineScrollViewer.LineLeft();
                }
            }
        }

        private void timelineList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A slide still marked active from an earlier press is ended here, releasing the
            // capture that a playhead drag may have taken.
            if (_bIsSliding)
            {
                this.timelineList.ReleaseMouseCapture();
                _bIsSliding = false;
                _draggingPlayhead = false;
            }

            FrameworkElement source = (FrameworkElement)sender;
            this._sourceItemsControl = (ItemsControl)sender;

            FrameworkElement clickedElement = (source.InputHitTest(e.GetPosition(source)) as FrameworkElement);

            ListBoxItem item = Utilities.FindVisualParent<ListBoxItem>(clickedElement);
            var thumb = Utilities.FindVisualParent<Thumb>(clickedElement);
            var wrapPanel = Utilities.FindVisualParent<WrapPanel>(clickedElement);
            _ph = Utilities.FindVisualParent<Playhead>(clickedElement);
            _selector = Utilities.FindVisualParent<ListBox>(clickedElement);
            // The container of the original source is what later decides whether an item drag can
            // start.
            _sourceItemContainer = this._selector.ContainerFromElement(e.OriginalSource as Visual) as FrameworkElement;
            this._initialMousePosition = e.GetPosition(this._topWindow);

            // A press on a list item that is not inside a Thumb prepares an item drag and
            // snapshots the selection as it stood before the ListBox handles this click.
            if (item != null && thumb == null)
            {
                this._selectedItems = this._selector.SelectedItems.OfType<object>().ToArray();
                this._draggingItemFlag = true;
                this._topWindow = Window.GetWindow(clickedElement);
            }

            // Pressing a Thumb marks a thumb slide, which blocks item dragging in the move handler
            // until the button is released.
            if(thumb != null)
            {
                _bThumbSliding = true;
            }

            // Pressing on the playhead only arms a slide; the actual drag begins in the move
            // handler after the pointer passes the system drag distance.
            if (_ph != null)
            {
                _bIsSliding = true;
            }

            // A press anywhere in the WrapPanel moves the playhead to the time under the pointer,
            // measured in the Canvas coordinates that GetNewPlayheadTime expects.
            if(wrapPanel != null)
            {
                Canvas g = Utilities.FindVisualParent<Canvas>(wrapPanel);
                Point pos = e.GetPosition(g);

                TimeSpan time = GetNewPlayheadTime(pos.X);
                this.ViewModel.PlayheadPosition = time;
            }
            this._draggingPlayhead = false;
        }

        /// <summary>
        /// Release ends every slide. Mouse capture is released only when a playhead slide was
        /// armed, since only that path captures the mouse.
        /// </summary>
        private void timelineList_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_bIsSliding)
            {
                this.timelineList.ReleaseMouseCapture();
            }

            _bThumbSliding = false;
            _bIsSliding = false;
            this._draggingPlayhead = false;
        }

        private void timelineList_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point mousePosition = e.GetPosition(this._topWindow);
            Vector diff = this._initialMousePosition - mousePosition;
            // An item drag is considered only when no playhead or thumb slide is under way, a
            // selection exists, the press landed on an item container, the left button is still
            // down and the pointer has moved past the system minimum drag distance.
            if (!_bIsSliding && !_bThumbSliding && this._draggingItemFlag)
            {
                if ((this._selectedItems != null && this._selectedItems.Count() > 0) || 
                    (this._selector != null && this._selector.SelectedItems.Count > 0))
                {
                    if (this._sourceItemContainer != null && e.LeftButton == MouseButtonState.Pressed)
                    {
                        if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                                 Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                        {
                            IList<object> list = this._selector.SelectedItems.OfType<object>().ToList();

                            // If the first selected item is still in the press-time snapshot, or a
                            // modifier key is held, snapshot items that the click deselected are
                            // brought back. For NoAutoScrollListBox they are collected into list;
                            // otherwise they are added straight to SelectedItems.
                            if ((this._selector.SelectedItems.Count > 0 && this._selectedItems.Contains(this._selector.SelectedItems[0])) ||
                                Utilities.ModifierKeysArePressed())
                            {
                                if (_selector is NoAutoScrollListBox)
                                {
                                    foreach (var item in this._selectedItems)
                                    {
                                        if (_selector.SelectedItems.Contains(item) == false)
                                        {
                                            list.Add(item);
                                        }
                                    }
                                }
                                else
                                {
                                    foreach (var item in this._selectedItems)
                                    {
                                        if (_selector.SelectedItems.Contains(item) == false)
                                        {
                                            _selector.SelectedItems.Add(item);
                                        }
                                    }
                                }
                            }

                            // Orders the dragged items by playlist index so the boundary rules
                            // below see the first and last items in timeline order.
                            var ordered = list.Select(x => new { Item = x, ItemPos = ViewModel.CurrentPlaylist.PlaylistItems.GetIndexOf(x as IPlaylistItem) })
                                      .OrderBy(x => x.ItemPos).ToList();

                            // A transition at the start of the dragged range is dropped, and a
                            // picture at its end takes the transition that directly follows it.
                            // For example, in P0 T1 P2 T3 P4 a selection of T1, P2 becomes P2, T3.
                            if (ordered.Count > 0 && ordered[0].Item is TimelineTransition)
                            {
                                ordered.RemoveAt(0);
                            }

                            if (ordered.Count > 0 && ordered[ordered.Count - 1].Item is TimelinePicture)
                            {
                                int ind = ordered[ordered.Count - 1].ItemPos;
                                if (ind != -1 && ind != ViewModel.CurrentPlaylist.PlaylistItems.Count - 1 &&
                                    ViewModel.CurrentPlaylist.PlaylistItems.GetItemAtIndex(ind + 1) is TimelineTransition)
                                {
                                    ordered.Add(new { Item = (object)ViewModel.CurrentPlaylist.PlaylistItems.GetItemAtIndex(ind + 1), ItemPos = ind + 1 });
                                }
                            }

                            list = ordered.Select(p => p.Item).ToList();

                            // Clearing with null and then applying the ordered list makes the
                            // NoAutoScrollListBox selection exactly the adjusted range before the
                            // drag starts.
                            if (_selector is NoAutoScrollListBox)
                            {
                                (_selector as NoAutoScrollListBox).UpdateSelections(null);
                                (_selector as NoAutoScrollListBox).UpdateSelections(list);
                            }

                            list = this._selector.SelectedItems.OfType<object>().ToList();
                            // The list is flagged as a drag source only for the StartDrag call and
                            // is unflagged right after it.
                            timelineList.SetValue(DragDropHelper.IsDragSourceProperty, true);
                            
                            DragDropHelper.Instance.StartDrag(sender, e, _initialMousePosition);

                            timelineList.SetValue(DragDropHelper.IsDragSourceProperty, false);
                        }
                    }
                }
            }

            // An armed playhead slide becomes a drag once the pointer passes the system drag
            // distance; capturing the mouse keeps move events arriving when the pointer leaves the
            // list.
            if (_bIsSliding && _draggingPlayhead == false)
            {
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                             Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    _draggingPlayhead = true;
                    Mouse.Capture(this.timelineList);
                }
            }

            // While dragging, each move converts the pointer x within the playhead's Canvas into a
            // time for the view model.
            if (_draggingPlayhead)
            {
                var mediaPlayer = Utilities.FindVisualParent<Canvas>(_ph);
                Point pos = e.GetPosition(mediaPlayer);

                TimeSpan time = GetNewPlayheadTime(pos.X); 
                this.ViewModel.PlayheadPosition = time;
                _initialMousePosition = mousePosition;
            }
        }

        private void tAxis_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Works as the inverse of PlayheadToViewConverter: each whole 200-unit slot left of the
        /// position adds its item's full duration, and the slot containing it adds a proportional
        /// share. For example, durations of 4 s and 6 s at x = 300 give 4 + 100/200·6 = 7 s. A
        /// position past the last slot returns the total duration.
        /// </summary>
        private TimeSpan GetNewPlayheadTime(double currentPos)
        {
            double viewPos = 0;
            TimeSpan time = new TimeSpan(0, 0, 0);
            foreach (IPlaylistItem pl in this.ViewModel.CurrentPlaylist.PlaylistItems)
            {
                double thumbWidth = 200;
                if (currentPos < viewPos + thumbWidth)
                {
                    time += TimeSpan.FromSeconds((currentPos - viewPos) / thumbWidth * pl.Animation.Duration);
                    break;
                }
                time += TimeSpan.FromSeconds(pl.Animation.Duration);
                viewPos += thumbWidth;
            }
            return time;
        }

        private ItemsControl _sourceItemsControl;
        /// <summary>
        /// The ListBox under the last press; its selection is what an item drag carries.
        /// </summary>
        private ListBox _selector;
        private FrameworkElement _sourceItemContainer;
        /// <summary>
        /// Selection snapshot taken at press time, used to restore items the click deselected.
        /// </summary>
        private object[] _selectedItems;
        /// <summary>
        /// Set by a press on a list item outside a Thumb.
        /// </summary>
        private bool _draggingItemFlag;
        private Window _topWindow;
        /// <summary>
        /// Pointer position at press, or at the last playhead move, used for the drag-distance
        /// checks.
        /// </summary>
        private Point _initialMousePosition;
        private bool _bThumbSliding;
        /// <summary>
        /// Set when a press lands on the playhead, before any movement.
        /// </summary>
        private bool _bIsSliding;
        /// <summary>
        /// The playhead found by the most recent lookup, shared by the update, keep-in-view and
        /// mouse handlers.
        /// </summary>
        private Playhead _ph;
        /// <summary>
        /// Set once a playhead press has moved past the drag distance and taken mouse capture.
        /// </summary>
        private bool _draggingPlayhead;
    }
}
