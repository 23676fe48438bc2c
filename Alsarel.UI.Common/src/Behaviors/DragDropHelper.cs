/*
 * Lets ListBox-based items controls act as drag sources and drop targets through attached
 * properties, and hands the actual add, insert and remove work to IDropTarget and IDragSource data
 * contexts. The dragged selection travels as an object array under a private data format. Setting
 * IsDragSource, IsDropTarget or IsDropWindow hooks handlers of the shared Instance, or static
 * handlers, onto the element. A left press records the source list and snapshots its selection. A
 * mouse move past the system drag threshold then starts a blocking DoDragDrop, during which the
 * target's preview drag handlers choose where the drop lands and draw a ghost adorner and an
 * insertion adorner. The drop handler then calls the view model, and the in-progress drag's state
 * lives in static and instance fields shared by every attached control.
 */
using Alsarel.UI.Common.Behaviors;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Alsarel.UI.Common.Controls;
using System.Windows.Interactivity;
using Xceed.Wpf.Toolkit;

namespace Alsarel.UI.Common.Behaviors
{
    /// <summary>
    /// Helper class for enabling drag and drop in a MVVM friendly way.
    /// </summary>
    public class DragDropHelper
    {
        #region Constants
        /// <summary>
        /// Named clipboard format under which the selected items are stored in the DataObject;
        /// every drag handler reads the data back by this name, so drags that do not carry it yield
        /// null from GetData and are ignored or rejected.
        /// </summary>
        DataFormat _format = DataFormats.GetDataFormat("DragDropItemsControl");
        #endregion

        #region Attached dependency property
        /// <summary>
        /// Semicolon-separated type names, read from the target items control by IsChildItemDrag; a
        /// dragged type matching one of them is only accepted when an enclosing Expander's
        /// AcceptedTypes also matches it.
        /// </summary>
        public static readonly DependencyProperty ChildDragTypesProperty = DependencyProperty.RegisterAttached("ChildDragTypes", typeof(string), typeof(RubberBandAdorner), new UIPropertyMetadata(""));
        /// <summary>
        /// Semicolon-separated type names that a drop target (or an enclosing Expander) accepts;
        /// parsed by ParseTypes and matched with IsAllowed, so the default empty string matches
        /// nothing.
        /// </summary>
        public static readonly DependencyProperty AcceptedTypesProperty = DependencyProperty.RegisterAttached("AcceptedTypes", typeof(string), typeof(RubberBandAdorner), new UIPropertyMetadata(""));
        /// <summary>
        /// DataTemplate read from the source ListBox and handed to DragAdorner to render the ghost
        /// of the dragged items.
        /// </summary>
        public static readonly DependencyProperty DragDropTemplateProperty = DependencyProperty.RegisterAttached("DragDropTemplate", typeof(DataTemplate), typeof(RubberBandAdorner), new UIPropertyMetadata(null));
        /// <summary>
        /// When set on a window-like element, makes the whole element a fallback drop area that
        /// refuses drops but keeps the drag ghost following the cursor.
        /// </summary>
        public static readonly DependencyProperty IsDropWindowProperty = DependencyProperty.RegisterAttached("IsDropWindow", typeof(bool), typeof(DragDropHelper), new UIPropertyMetadata(false, IsDropWindowChanged));
        /// <summary>
        /// Turning this on for an ItemsControl subscribes the shared Instance's preview drag
        /// handlers; turning it off removes them.
        /// </summary>
        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDropHelper), new UIPropertyMetadata(false, IsDropTargetChanged));
        /// <summary>
        /// Turning this on for an ItemsControl subscribes the mouse handlers that start a drag from
        /// its ListBox items.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDropHelper), new UIPropertyMetadata(false, IsDragSourceChanged));
        /// <summary>
        /// When false, DecideDropTarget refuses drops back onto the same control the drag started
        /// from, unless the enclosing view model reports IsSameContainerDrop.
        /// </summary>
        public static readonly DependencyProperty CanMoveItemsProperty = DependencyProperty.RegisterAttached("CanMoveItems", typeof(bool), typeof(DragDropHelper), new UIPropertyMetadata(false));
        public static readonly DependencyProperty DragSizeProperty = DependencyProperty.RegisterAttached("DragSize", typeof(string), typeof(DragDropHelper), new UIPropertyMetadata(""));
        public static readonly DependencyProperty IsAttachDropProperty = DependencyProperty.RegisterAttached("IsAttachDrop", typeof(bool), typeof(DragDropHelper), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsAttachHoverProperty = DependencyProperty.RegisterAttached("IsAttachHover", typeof(bool), typeof(DragDropHelper), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsInsertHoverProperty = DependencyProperty.RegisterAttached("IsInsertHover", typeof(bool), typeof(DragDropHelper), new UIPropertyMetadata(false, IsInsertHoverChanged));
        /// <summary>
        /// Scroll axis used by UpdateScroll; compared case-insensitively with "Vertical", and any
        /// other value is treated as horizontal.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.RegisterAttached("Orientation", typeof(string), typeof(DragDropHelper), new UIPropertyMetadata("Vertical"));

        /// <summary>
        /// ListBox found above the pressed element; its selection is what gets dragged and its
        /// DragDropTemplate styles the ghost.
        /// </summary>
        private static ListBox _selector;
        /// <summary>
        /// Snapshot of the ListBox selection taken on the left press, before the ListBox's own
        /// click handling can change it, and replaced with the final selection just before
        /// DoDragDrop.
        /// </summary>
        private static object[] _selectedItems;

        /// <summary>
        /// Single shared object whose instance handlers are attached by the property-changed
        /// callbacks, so instance fields below also act as state shared across all controls.
        /// </summary>
        private static DragDropHelper _instance = new DragDropHelper();

        /// <summary>
        /// Window the source item lives in; mouse positions for the drag threshold are measured
        /// relative to it.
        /// </summary>
        private Window _topWindow;

        /// <summary>
        /// Pointer position at the left press, relative to _topWindow; compared with later
        /// positions to decide whether the drag threshold is crossed.
        /// </summary>
        private static Point _initialMousePosition;
        /// <summary>
        /// Distance from the pressed item's top-left corner to the press point, both in window
        /// coordinates.
        /// </summary>
        private static Vector _initialMouseOffset;
        /// <summary>
        /// Items control that received the press; its DataContext is checked for IDragSource when
        /// deciding on move versus copy and passed to AddNew on drop.
        /// </summary>
        private static ItemsControl _sourceItemsControl;
        /// <summary>
        /// Item container under the press; a drag only starts when this is non-null.
        /// </summary>
        private static FrameworkElement _sourceItemContainer;
        private ItemsControl _targetItemsControl;
        /// <summary>
        /// Element the insertion adorner is drawn on and whose DataContext is the insertion anchor;
        /// set by DecideDropTarget to an item container, an enclosing DockPanel, the items control
        /// itself, or null when the drop is refused.
        /// </summary>
        private FrameworkElement _targetItemContainer;
        /// <summary>
        /// Container the insertion adorner was last created for, so CreateInsertionAdorner can tell
        /// when the pointer moved to a different target.
        /// </summary>
        private FrameworkElement _lastTargetItemContainer;
        /// <summary>
        /// True between a left press on a ListBox item and the button release or end of drag; a
        /// mouse move only starts a drag while it is set.
        /// </summary>
        private static bool _draggingItemFlag;

        /// <summary>
        /// Ghost adorner that follows the cursor; created lazily on the first drag event and
        /// detached when the drag leaves the window or ends.
        /// </summary>
        private static DragAdorner _draggedAdorner;
        private AddToItemAdorner _insertionAdorner;

        /// <summary>
        /// True when the drop should call Insert relative to the item under the pointer; false
        /// means AddNew.
        /// </summary>
        private bool _insertItem;
        /// <summary>
        /// Passed to the insertion adorner to pick its look; set for drop-into and end-of-list
        /// placements.
        /// </summary>
        private bool _isInsertInto;
        /// <summary>
        /// Value of the target view model's IsInsertBefore, passed to the insertion adorner.
        /// </summary>
        private bool _isInsertBefore;

        /// <summary>
        /// Set on drag enter: whether an Expander above the pointer accepts the dragged type;
        /// reused without recomputing by drag over and drag leave.
        /// </summary>
        private bool _allowParentDrop;
        /// <summary>
        /// Set on drag enter: whether the dragged type matches the target's ChildDragTypes;
        /// together with _allowParentDrop it decides whether this target handles the drag at all.
        /// </summary>
        private bool _isChildItemDrag;

        public static DragDropHelper Instance
        {
            get { return _instance; }
        }

        public static string GetChildDragTypes(DependencyObject obj)
        {
            return (string)obj.GetValue(ChildDragTypesProperty);
        }

        public static void SetChildDragTypes(DependencyObject obj, string value)
        {
            obj.SetValue(ChildDragTypesProperty, value);
        }

        public static string GetAcceptedTypes(DependencyObject obj)
        {
            return (string)obj.GetValue(AcceptedTypesProperty);
        }

        public static void SetAcceptedTypes(DependencyObject obj, string value)
        {
            obj.SetValue(AcceptedTypesProperty, value);
        }

        public static DataTemplate GetDragDropTemplate(DependencyObject obj)
        {
            return (DataTemplate)obj.GetValue(DragDropTemplateProperty);
        }

        public static void SetDragDropTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(DragDropTemplateProperty, value);
        }

        #region IsDropTarget

        public static bool GetIsDropTarget(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDropTargetProperty);
        }

        public static void SetIsDropTarget(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDropTargetProperty, value);
        }

        /// <summary>
        /// Only ItemsControl instances get hooked; other elements ignore the value. AllowDrop is
        /// switched together with the handlers so WPF raises drag events on the control.
        /// </summary>
        private static void IsDropTargetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is ItemsControl itemsControl)
            {
                if (Equals(e.NewValue, true))
                {
                    itemsControl.AllowDrop = true;
                    itemsControl.PreviewDrop += Instance.DropTarget_PreviewDrop;
                    itemsControl.PreviewDragEnter += Instance.DropTarget_PreviewDragEnter;
                    itemsControl.PreviewDragOver += Instance.DropTarget_PreviewDragOver;
                    itemsControl.PreviewDragLeave += Instance.DropTarget_PreviewDragLeave;
                    itemsControl.DragLeave += Instance.DropTarget_DragLeave;
                }
                else
                {
                    itemsControl.AllowDrop = false;
                    itemsControl.PreviewDrop -= Instance.DropTarget_PreviewDrop;
                    itemsControl.PreviewDragEnter -= Instance.DropTarget_PreviewDragEnter;
                    itemsControl.PreviewDragOver -= Instance.DropTarget_PreviewDragOver;
                    itemsControl.PreviewDragLeave -= Instance.DropTarget_PreviewDragLeave;
                    itemsControl.DragLeave -= Instance.DropTarget_DragLeave;
                }
            }
        }

        #endregion

        #region IsDropWindow

        public static bool GetIsDropWindow(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDropWindowProperty);
        }

        public static void SetIsDropWindow(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDropWindowProperty, value);
        }

        /// <summary>
        /// The element is cast to UIElement directly, so setting this on a non-UIElement throws.
        /// The handlers here are static, and turning the property off also clears any cursor
        /// override.
        /// </summary>
        static void IsDropWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement window = (UIElement)d;
            if ((bool)e.NewValue == true)
            {
                window.AllowDrop = true;
                window.DragEnter += TopWindow_DragEnter;
                window.DragOver += TopWindow_DragOver;
                window.DragLeave += TopWindow_DragLeave;
            }
            else
            {
                window.AllowDrop = false;
                window.DragEnter -= TopWindow_DragEnter;
                window.DragOver -= TopWindow_DragOver;
                window.DragLeave -= TopWindow_DragLeave;
                Mouse.OverrideCursor = null;
            }
        }

        #endregion

        #region IsDragSource

        public static bool GetIsDragSource(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDragSourceProperty, value);
        }

        /// <summary>
        /// Only ItemsControl instances get hooked; the three handlers together form the press, move
        /// and release cycle that starts a drag.
        /// </summary>
        private static void IsDragSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is ItemsControl itemsControl)
            {
                if (Equals(e.NewValue, true))
                {
                    itemsControl.PreviewMouseLeftButtonDown += Instance.DragSource_PreviewMouseLeftButtonDown;
                    itemsControl.PreviewMouseLeftButtonUp += Instance.DragSource_PreviewMouseLeftButtonUp;
                    itemsControl.PreviewMouseMove += Instance.DragSource_PreviewMouseMove;
                }
                else
                {
                    itemsControl.PreviewMouseLeftButtonDown -= Instance.DragSource_PreviewMouseLeftButtonDown;
                    itemsControl.PreviewMouseLeftButtonUp -= Instance.DragSource_PreviewMouseLeftButtonUp;
                    itemsControl.PreviewMouseMove -= Instance.DragSource_PreviewMouseMove;
                }
            }
        }

        #endregion

        #region CanMoveItems

        public static bool GetCanMoveItems(DependencyObject obj)
        {
            return (bool)obj.GetValue(CanMoveItemsProperty);
        }

        public static void SetCanMoveItems(DependencyObject obj, bool value)
        {
            obj.SetValue(CanMoveItemsProperty, value);
        }

        #endregion

        public static string GetDragSize(DependencyObject obj)
        {
            return (string)obj.GetValue(DragSizeProperty);
        }

        public static void SetDragSize(DependencyObject obj, string value)
        {
            obj.SetValue(DragSizeProperty, value);
        }

        #region IsAttachDrop

        public static bool GetIsAttachDrop(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsAttachDropProperty);
        }

        public static void SetIsAttachDrop(DependencyObject obj, bool value)
        {
            obj.SetValue(IsAttachDropProperty, value);
        }

        #endregion

        #region IsAttachHover

        public static bool GetIsAttachHover(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsAttachHoverProperty);
        }

        public static void SetIsAttachHover(DependencyObject obj, bool value)
        {
            obj.SetValue(IsAttachHoverProperty, value);
        }

        #endregion



        #region IsInsertHover

        public static bool GetIsInsertHover(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsInsertHoverProperty);
        }

        public static void SetIsInsertHover(DependencyObject obj, bool value)
        {
            obj.SetValue(IsInsertHoverProperty, value);
        }

        private static void IsInsertHoverChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var hovering = (bool)args.NewValue;
        }

        #endregion

        #region Orientation

        public static string GetOrientation(DependencyObject obj)
        {
            return (string)obj.GetValue(OrientationProperty);
        }

        public static void SetOrientation(DependencyObject obj, string value)
        {
            obj.SetValue(OrientationProperty, value);
        }

        #endregion

        #endregion

        #region Attached event handlers

        /// <summary>
        /// Records where a possible drag starts without handling the event, so the ListBox still
        /// processes the click afterwards.
        /// </summary>
        private void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement controlSource = (FrameworkElement)sender;
            _sourceItemsControl = (ItemsControl)sender;
            // Hit-tests at the pointer to find the innermost element under it; the ListBoxItem and
            // ListBox are then found by walking its visual parents.
            FrameworkElement sourceItem = controlSource.InputHitTest(e.GetPosition(controlSource)) as FrameworkElement;
            ListBoxItem listBoxItem = Utilities.FindVisualParent<ListBoxItem>(sourceItem);

            _selector = Utilities.FindVisualParent<ListBox>(sourceItem);
            if (_selector != null)
            {
                // Resolves the item container from the event's original source; if this yields
                // null the later mouse move never starts a drag.
                _sourceItemContainer = _selector.ContainerFromElement(e.OriginalSource as Visual) as FrameworkElement;
            }

            // Presses outside any ListBoxItem leave the drag flag unset, so moves after them do
            // nothing.
            if (listBoxItem != null)
            {
                _draggingItemFlag = true;
                _topWindow = Window.GetWindow(sourceItem);
                _initialMousePosition = e.GetPosition(_topWindow);
                // Selection is captured here, before the ListBox reacts to the click, so a
                // multi-selection can survive a press on one of its items.
                _selectedItems = _selector.SelectedItems.OfType<object>().ToArray();
            }
        }

        /// <summary>
        /// Starts the drag once the button is held and the pointer has moved past the system
        /// threshold since the press; this is reached both from real mouse moves and from
        /// StartDrag.
        /// </summary>
        private void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point currentPosition = e.GetPosition(_topWindow);
            Vector dragOffset = _initialMousePosition - currentPosition;

            // Text content elements such as runs are not visuals, so the loop climbs logical
            // parents until a FrameworkElement is reached for the visual-parent searches in
            // IsDraggingSubControl.
            DependencyObject originalSource = e.OriginalSource as DependencyObject;
            while (originalSource is FrameworkContentElement)
            {
                originalSource = ((FrameworkContentElement)originalSource).Parent;
            }
            // Pointer drags that begin inside sliders, editable text or colour pickers are left to
            // those controls instead of starting an item drag.
            bool isDraggingSubControl = IsDraggingSubControl(originalSource as FrameworkElement);

            if (!isDraggingSubControl)
            {
                if ((_selectedItems != null && _selectedItems.Count() > 0) || (_selector != null && _selector.SelectedItems.Count > 0))
                {
                    if (_draggingItemFlag && _sourceItemContainer != null && e.LeftButton == MouseButtonState.Pressed)
                    {
                        // Either axis alone is enough: with a threshold of 4, a move of 3 px
                        // horizontally and 5 px vertically starts the drag because the vertical
                        // distance exceeds it.
                        if (Math.Abs(dragOffset.X) > SystemParameters.MinimumHorizontalDragDistance ||
                         Math.Abs(dragOffset.Y) > SystemParameters.MinimumVerticalDragDistance)
                        {
                            // For a press at (120, 80) in the window and an item whose top-left
                            // corner maps to (100, 60), the stored offset is (20, 20).
                            Point position = _sourceItemContainer.TranslatePoint(new Point(0, 0), _topWindow);
                            _initialMouseOffset = _initialMousePosition - position;
                            IList<object> selectedItems = _selector.SelectedItems.OfType<object>().ToList();
                            // If the first currently selected item was part of the press-time
                            // snapshot, or a modifier key is held, the snapshot items are put back
                            // into the selection, undoing a narrowing caused by the click so the
                            // whole group is dragged.
                            if ((_selector.SelectedItems.Count > 0 && _selectedItems.Contains(_selector.SelectedItems[0])) || Utilities.ModifierKeysArePressed())
                            {
                                // This list type takes the merged selection through
                                // UpdateSelections in one call instead of adding items one at a
                                // time to SelectedItems.
                                if (_selector is NoAutoScrollListBox)
                                {
                                    foreach (var item in _selectedItems)
                                    {
                                        if (!_selector.SelectedItems.Contains(item))
                                        {
                                            selectedItems.Add(item);
                                        }
                                    }
                                    (_selector as NoAutoScrollListBox).UpdateSelections(selectedItems);
                                }
                                else
                                {
                                    foreach (var item in _selectedItems)
                                    {
                                        if (!_selector.SelectedItems.Contains(item))
                                        {
                                            _selector.SelectedItems.Add(item);
                                        }
                                    }
                                }
                            }
                            // The final selection is what gets dragged; an empty selection aborts
                            // before any drag starts.
                            _selectedItems = _selector.SelectedItems.OfType<object>().ToArray();
                            if (_selectedItems.Length == 0)
                            {
                                return;
                            }

                            DataObject data = new DataObject(_format.Name, _selectedItems);
                            // DoDragDrop blocks until the drop completes or is cancelled, and the
                            // target handlers run during that call, so the adorner cleanup on the
                            // next lines runs after the whole drag.
                            DragDrop.DoDragDrop(_selector, data, DragDropEffects.Copy);
                            RemoveDraggedAdorner();
                            RemoveInsertionAdorner(_insertionAdorner);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks up from the pressed element looking, in order, for a Slider, RangeSlider,
        /// EditableTextBlock or ColorCanvas, stopping at the first one found; a null source returns
        /// whatever Utilities.FindVisualParent gives for it.
        /// </summary>
        private bool IsDraggingSubControl(FrameworkElement source)
        {
            bool subControlFlag = false;

            Slider parentSlider = Utilities.FindVisualParent<Slider>(source);
            subControlFlag = parentSlider != null;

            if (!subControlFlag)
            {
                Controls.RangeSlider parentRangeSlider = Utilities.FindVisualParent<Controls.RangeSlider>(source);
                subControlFlag = parentRangeSlider != null;
            }

            if (!subControlFlag)
            {
                Controls.EditableTextBlock parentEditableTextBlock = Utilities.FindVisualParent<Controls.EditableTextBlock>(source);
                subControlFlag = parentEditableTextBlock != null;
            }
            
            if (!subControlFlag)
            {
                Xceed.Wpf.Toolkit.ColorCanvas parentColorCanvas = Utilities.FindVisualParent<Xceed.Wpf.Toolkit.ColorCanvas>(source);
                subControlFlag = parentColorCanvas != null;
            }

            return subControlFlag;
        }

        private void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the flag on release means later moves without a new press never start a
            // drag.
            _draggingItemFlag = false;
        }

        /// <summary>
        /// Fixes the target control for the whole hover, decides whether this target handles the
        /// drag, picks the drop placement and shows the ghost and insertion adorners.
        /// </summary>
        private void DropTarget_PreviewDragEnter(object sender, DragEventArgs e)
        {
            _targetItemsControl = (ItemsControl)sender;

            object draggedItemData = e.Data.GetData(_format.Name);
            // Both flags are stored on the shared instance, because drag over and drag leave reuse
            // them instead of recomputing.
            _allowParentDrop = AllowParentDrop((DependencyObject)e.OriginalSource, draggedItemData);
            _isChildItemDrag = IsChildItemDrag(draggedItemData, _targetItemsControl);
            // A child-type drag with no accepting Expander above the pointer is left unhandled so
            // other handlers on the route can deal with it.
            if (_isChildItemDrag && !_allowParentDrop)
            {
                e.Handled = false;
                return;
            }

            // Sets _targetItemContainer, _insertItem and the insert flags, and sets the effects to
            // None when the drop is refused.
            DecideDropTarget(e);

            if (draggedItemData != null)
            {
                Window topWindow = Window.GetWindow(_targetItemsControl);
                // Shift at hover time decides whether the ghost is drawn as a move or a copy; the
                // same rule is applied again at drop time.
                bool isMove = GetIsMove((e.KeyStates & DragDropKeyStates.ShiftKey) == DragDropKeyStates.ShiftKey, _sourceItemsControl);
                // The ghost is attached to the first DockPanel found in the target window's visual
                // tree.
                ShowDraggedAdorner(e.GetPosition(topWindow), Utilities.FindVisualChild<DockPanel>(topWindow), isMove);
                // Passing the field by reference lets the call replace the stored adorner with the
                // newly created one.
                CreateInsertionAdorner(_targetItemContainer, ref _insertionAdorner, _isInsertInto);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Returns true only when the original source has an Expander above it and the dragged type
        /// (the first element when the data is an object array) matches that Expander's
        /// AcceptedTypes.
        /// </summary>
        private bool AllowParentDrop(DependencyObject origSource, object draggedItem)
        {
            bool item = false;

            Expander parentExpander = Utilities.FindVisualParent<Expander>(origSource);
            if (parentExpander != null && draggedItem != null)
            {
                Type draggedType = draggedItem.GetType();
                object[] valueArray = draggedItem as object[];
                // An empty array would throw here; the drag start refuses an empty selection, so
                // drags from this helper always carry at least one item.
                if (valueArray != null) draggedType = valueArray[0].GetType();
                Type[] expanderAcceptedTypes = ParseTypes(GetAcceptedTypes(parentExpander));

                item = IsAllowed(draggedType, expanderAcceptedTypes);
            }

            return item;
        }

        /// <summary>
        /// Reads ChildDragTypes from the given control and tests the dragged type (or the first
        /// array element's type) against it; null data is never a child drag.
        /// </summary>
        private bool IsChildItemDrag(object draggedItem, DependencyObject obj)
        {
            bool isChildItemDrag = false;
            if (draggedItem == null) return isChildItemDrag;
            Type draggedType = draggedItem.GetType();
            object[] valueArray = draggedItem as object[];
            if (valueArray != null) draggedType = valueArray[0].GetType();
            Type[] childTypes = ParseTypes(GetChildDragTypes(obj));

            isChildItemDrag = IsAllowed(draggedType, childTypes);

            return isChildItemDrag;
        }

        /// <summary>
        /// A move needs all of: a source whose DataContext is IDragSource, Shift held, the source
        /// not read-only and allowing moves; anything else is a copy.
        /// </summary>
        private static bool GetIsMove(bool shiftPressed, ItemsControl sourceControl)
        {
            bool isMove = false;
            if (sourceControl != null && sourceControl.DataContext is IDragSource)
            {
                if (shiftPressed)
                {
                    IDragSource sourceDragSouce = _sourceItemsControl.DataContext as IDragSource;
                    isMove = !sourceDragSouce.IsReadOnly && sourceDragSouce.CanMove;
                }
            }
            return isMove;
        }

        /// <summary>
        /// Repeats the drop placement decision on every hover event, because the item under the
        /// pointer changes as it moves, then moves the ghost and redraws the insertion adorner.
        /// </summary>
        private void DropTarget_PreviewDragOver(object sender, DragEventArgs e)
        {
            object draggedItemData = e.Data.GetData(_format.Name);
            if (_isChildItemDrag && !_allowParentDrop)
            {
                e.Handled = false;
                return;
            }

            DecideDropTarget(e);

            if (draggedItemData != null)
            {
                Window topWindow = Window.GetWindow(_targetItemsControl);
                bool isMove = GetIsMove((e.KeyStates & DragDropKeyStates.ShiftKey) == DragDropKeyStates.ShiftKey, _sourceItemsControl);
                ShowDraggedAdorner(e.GetPosition(topWindow), Utilities.FindVisualChild<DockPanel>(topWindow), isMove);
                // Only invalidates the existing insertion adorner; a new adorner for a different
                // item is created only on drag enter.
                UpdateInsertionAdornerPosition(_insertionAdorner);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Scrolls the target by one line when the pointer, relative to the target, lies within 10
        /// px of the leading or trailing edge along the axis given by Orientation and inside the
        /// control across the other axis.
        /// </summary>
        private void UpdateScroll(DependencyObject targetControl, Point pos)
        {
            ScrollViewer scroll = Utilities.FindVisualChild<ScrollViewer>(targetControl);
            if (scroll != null)
            {
                FrameworkElement itemsControl = targetControl as FrameworkElement;
                if (itemsControl != null)
                {
                    if (GetOrientation(itemsControl).Equals("Vertical", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // With ActualHeight 300, a Y of 292 (at least 290) with X inside the width
                        // scrolls down; a Y of 8 scrolls up; a Y of 150 does nothing.
                        if (pos.Y >= (itemsControl.ActualHeight - 10) && (pos.X >= 0 && pos.X <= itemsControl.ActualWidth))
                        {
                            scroll.LineDown();
                        }
                        else if (pos.Y <= 10 && (pos.X >= 0 && pos.X <= itemsControl.ActualWidth))
                        {
                            scroll.LineUp();
                        }
                    }
                    else
                    {
                        if (pos.X >= (itemsControl.ActualWidth - 10) && (pos.Y >= 0 && pos.Y <= itemsControl.ActualHeight))
                        {
                            scroll.LineRight();
                        }
                        else if (pos.X <= 10 && (pos.Y >= 0 && pos.Y <= itemsControl.ActualHeight))
                        {
                            scroll.LineLeft();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Performs the drop: finds the view model that owns the target, calls Insert or AddNew on
        /// it, then, on a move, asks the source to remove the dragged items, and finally removes
        /// both adorners.
        /// </summary>
        private void DropTarget_PreviewDrop(object sender, DragEventArgs e)
        {
            object draggedItemData = e.Data.GetData(_format.Name);
            if (draggedItemData != null && _targetItemsControl != null)
            {
                // The target view model is the DataContext of the nearest UserControl above the
                // target container, or of the enclosing Window when there is none.
                UserControl parentItem = Utilities.FindVisualParent<UserControl>(_targetItemContainer);

                object targetItemData = null;
                if (parentItem == null)
                {
                    //  not in user control
                    Window parentWindow = Utilities.FindVisualParent<Window>(_targetItemContainer);
                    if (parentWindow != null)
                    {
                        targetItemData = parentWindow.DataContext;
                    }
                }
                else
                {
                    //  in user control
                    targetItemData = parentItem.DataContext;
                }

                bool isShiftPressed = (e.KeyStates & DragDropKeyStates.ShiftKey) == DragDropKeyStates.ShiftKey;

                IDragSource sourceDragSouce = null;
                if (_sourceItemsControl != null && _sourceItemsControl.DataContext is IDragSource)
                {
                    sourceDragSouce = _sourceItemsControl.DataContext as IDragSource;
                }

                bool success = false;

                // Nothing is added and nothing is removed from the source when the target view
                // model is not an IDropTarget.
                if (targetItemData != null && targetItemData is IDropTarget)
                {
                    IDropTarget targetDragDrop = targetItemData as IDropTarget;

                    // Insert receives the item under the pointer as its anchor; AddNew receives
                    // the source list's DataContext instead.
                    if (_insertItem)
                    {
                        try
                        {
                            targetDragDrop.Insert(targetItemData, _targetItemContainer.DataContext, draggedItemData, isShiftPressed, sourceDragSouce);
                            success = true;
                        }
                        catch (Exception)
                        {
                            // Any exception from the view model is swallowed and only blocks the
                            // source-side removal below.
                            success = false;
                        }
                    }
                    else
                    {
                        try
                        {
                            targetDragDrop.AddNew(targetItemData, _sourceItemsControl.DataContext, draggedItemData, isShiftPressed, sourceDragSouce);
                            success = true;
                        }
                        catch (Exception)
                        {
                            success = false;
                        }
                    }
                }

                // The source loses the items only after the target call returned normally, with
                // Shift held at drop time and a writable source that allows moving: the rule the
                // preview is shown with.
                if (success && sourceDragSouce != null)
                {
                    if (GetIsMove(isShiftPressed, _sourceItemsControl))
                    {
                        sourceDragSouce.RemoveItems(draggedItemData);
                    }
                }

                RemoveDraggedAdorner();
                RemoveInsertionAdorner(_insertionAdorner);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Leaves child-type drags unhandled like the other preview handlers; for drags carrying
        /// this helper's data it removes the insertion adorner when the pointer leaves the target.
        /// </summary>
        private void DropTarget_PreviewDragLeave(object sender, DragEventArgs e)
        {
            object draggedItemData = e.Data.GetData(_format.Name);
            if (_isChildItemDrag && !_allowParentDrop)
            {
                e.Handled = false;
                return;
            }

            if (draggedItemData != null)
            {
                RemoveInsertionAdorner(_insertionAdorner);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Bubbling counterpart that removes the insertion adorner whenever data in this helper's
        /// format leaves, independent of the child-drag flags.
        /// </summary>
        private void DropTarget_DragLeave(object sender, DragEventArgs e)
        {
            object draggedItemData = e.Data.GetData(_format.Name);
            if (draggedItemData != null)
            {
                RemoveInsertionAdorner(_insertionAdorner);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Runs for the window itself; where a drop target has already handled the preview event
        /// this bubbling handler is not reached, so elsewhere the ghost still follows the cursor
        /// while the effects refuse the drop.
        /// </summary>
        private static void TopWindow_DragEnter(object sender, DragEventArgs e)
        {
            bool isMove = GetIsMove((e.KeyStates & DragDropKeyStates.ShiftKey) == DragDropKeyStates.ShiftKey, _sourceItemsControl);
            ShowDraggedAdorner(e.GetPosition(sender as Window), Utilities.FindVisualChild<DockPanel>(sender as UIElement), isMove);
            // No drop effect here makes the cursor show that dropping outside a target does
            // nothing.
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private static void TopWindow_DragOver(object sender, DragEventArgs e)
        {
            bool isMove = GetIsMove((e.KeyStates & DragDropKeyStates.ShiftKey) == DragDropKeyStates.ShiftKey, _sourceItemsControl);
            ShowDraggedAdorner(e.GetPosition(sender as Window), Utilities.FindVisualChild<DockPanel>(sender as UIElement), isMove);
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        /// <summary>
        /// The ghost is detached when the drag leaves the window; ShowDraggedAdorner recreates it
        /// on the next enter.
        /// </summary>
        private static void TopWindow_DragLeave(object sender, DragEventArgs e)
        {
            RemoveDraggedAdorner();
            e.Handled = true;
        }

        /// <summary>
        /// Creates the ghost only once per drag, on the adorner layer of the given element, using
        /// the press-time selection and the source ListBox's template; when no adorner layer exists
        /// nothing is shown. Each call then moves it to the pointer and updates its move or copy
        /// look.
        /// </summary>
        public static void ShowDraggedAdorner(Point currentPosition, UIElement target, bool isMove)
        {
            if (_draggedAdorner == null)
            {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(target);
                if (adornerLayer != null)
                {
                    _draggedAdorner = new DragAdorner(_selectedItems, GetDragDropTemplate(_selector), target, adornerLayer, isMove);
                }
            }

            if (_draggedAdorner != null)
            {
                _draggedAdorner.UpdatePosition(currentPosition.X, currentPosition.Y, isMove);
            }
        }

        /// <summary>
        /// Also clears the drag flag, so after any drag ends a fresh press is needed before another
        /// drag can start.
        /// </summary>
        public static void RemoveDraggedAdorner()
        {
            _draggingItemFlag = false;
            if (_draggedAdorner != null)
            {
                _draggedAdorner.Detach();
                _draggedAdorner = null;
            }
        }

        /// <summary>
        /// For a null container no adorner is created. Otherwise, an adorner from a different
        /// earlier container is detached first, and a new adorner is built on the container, or on
        /// the Border around a StagingImage inside a ListBoxItem, carrying the insert-into and
        /// insert-before flags and the dragged items.
        /// </summary>
        public void CreateInsertionAdorner(FrameworkElement targetItemContainer, ref AddToItemAdorner insertionAdorner, bool isInsertInto)
        {
            if (targetItemContainer != null)
            {
                if (insertionAdorner != null && targetItemContainer != _lastTargetItemContainer)
                {
                    RemoveInsertionAdorner(insertionAdorner);
                }

                AdornerLayer layer = AdornerLayer.GetAdornerLayer(targetItemContainer);
                UIElement target = targetItemContainer;
                // For list items showing a StagingImage, the adorner is drawn on the image's
                // Border rather than on the whole item.
                if (targetItemContainer is ListBoxItem)
                {
                    StagingImage stagingImage = Utilities.FindVisualChild<StagingImage>(targetItemContainer);
                    if (stagingImage != null)
                    {
                        Border border = Utilities.FindVisualParent<Border>(stagingImage);
                        if (border != null)
                        {
                            target = border;
                        }
                    }
                }
                insertionAdorner = new AddToItemAdorner(target, layer, isInsertInto, _isInsertBefore, _selectedItems);
                _lastTargetItemContainer = targetItemContainer;
            }
        }

        /// <summary>
        /// Forces the existing insertion adorner to re-render; a null adorner is ignored.
        /// </summary>
        public void UpdateInsertionAdornerPosition(AddToItemAdorner insertionAdorner)
        {
            if (insertionAdorner != null)
            {
                insertionAdorner.InvalidateVisual();
            }
        }

        /// <summary>
        /// Detaches the given adorner from its layer; a null argument is ignored.
        /// </summary>
        public void RemoveInsertionAdorner(AddToItemAdorner insertionAdorner)
        {
            if (insertionAdorner != null)
            {
                insertionAdorner.Detach();
                insertionAdorner = null;
            }
        }

        /// <summary>
        /// Chooses the placement for the current pointer position: insert relative to the item
        /// under it, drop into an item, append to the end of the list, or refuse. Refusal always
        /// clears _insertItem and _targetItemContainer and sets the effects to None, and
        /// PreviewDrop later acts on the fields set here.
        /// </summary>
        private void DecideDropTarget(DragEventArgs e)
        {
            int count = _targetItemsControl.Items.Count;
            object draggedItemData = e.Data.GetData(_format.Name);

            // A drop back onto the source control is refused unless CanMoveItems is set on it or
            // the enclosing view model reports that it supports same-container drops.
            if (_targetItemsControl == _sourceItemsControl &&
                !GetCanMoveItems(_targetItemsControl) &&
                !SupportsSameContainerDrop(Utilities.FindVisualParent<UserControl>(_targetItemsControl)))
            {
                _insertItem = false;
                _targetItemContainer = null;
                e.Effects = DragDropEffects.None;
                return;
            }

            if (IsDropDataTypeAllowed(draggedItemData))
            {
                if (count > 0)
                {
                    // With items present, the container under the pointer decides between
                    // item-relative placement and end-of-list placement.
                    _targetItemContainer = _targetItemsControl.ContainerFromElement(e.OriginalSource as DependencyObject) as FrameworkElement;

                    if (_targetItemContainer != null)
                    {
                        _insertItem = true;

                        //  drag item onto item (add, insert into, or insert before)
                        UserControl parentItem = Utilities.FindVisualParent<UserControl>(_targetItemContainer);
                        if (parentItem != null && parentItem.DataContext is IDropTarget)
                        {
                            IDropTarget targetDragDrop = parentItem.DataContext as IDropTarget;
                            IDragSource sourceDragDrop = _sourceItemsControl.DataContext as IDragSource;

                            // Dropping onto an item the source view model reports as its own
                            // context is refused.
                            if (sourceDragDrop != null && sourceDragDrop.IsSameContext(_targetItemContainer.DataContext))
                            {
                                _insertItem = false;
                                _targetItemContainer = null;
                                e.Effects = DragDropEffects.None;
                                return;
                            }

                            // A target that imports into itself lets IsImportInto decide between
                            // dropping into the target and refusing; it never inserts relative to
                            // an item.
                            if(targetDragDrop.CanImportInto)
                            {
                                if(targetDragDrop.IsImportInto(sourceDragDrop))
                                {
                                    _isInsertInto = true;
                                    _isInsertBefore = false;
                                    _insertItem = false;
                                }
                                else
                                {
                                    _insertItem = false;
                                    _targetItemContainer = null;
                                    e.Effects = DragDropEffects.None;
                                    return;
                                }
                            }
                            else
                            {
                                // Otherwise the target decides per item whether the data goes into
                                // it; when it does not, the drop falls back to an append with the
                                // enclosing DockPanel as the adorner target.
                                _isInsertInto = targetDragDrop.IsInsertInto(_targetItemContainer.DataContext, draggedItemData);
                                _isInsertBefore = targetDragDrop.IsInsertBefore;

                                if (!_isInsertInto)
                                {
                                    _insertItem = false;
                                    _targetItemContainer = Utilities.FindVisualParent<DockPanel>(_targetItemsControl);
                                }
                            }
                        }
                    }
                    else
                    {
                        //drag item to end of items list
                        _targetItemContainer = Utilities.FindVisualParent<DockPanel>(_targetItemsControl);
                        // Pointer over the list but not over an item: the drop appends, with the
                        // adorner on the enclosing DockPanel, subject to the same import check as
                        // above.
                        UserControl parentItem = Utilities.FindVisualParent<UserControl>(_targetItemContainer);
                        if (parentItem != null && parentItem.DataContext is IDropTarget)
                        {
                            IDropTarget targetDragDrop = parentItem.DataContext as IDropTarget;
                            IDragSource sourceDragDrop = _sourceItemsControl.DataContext as IDragSource;

                            if(targetDragDrop.CanImportInto)
                            {
                                if(targetDragDrop.IsImportInto(sourceDragDrop))
                                {
                                    _isInsertInto = true;
                                    _isInsertBefore = false;
                                    _insertItem = false;
                                }
                                else
                                {
                                    _insertItem = false;
                                    _targetItemContainer = null;
                                    e.Effects = DragDropEffects.None;
                                    return;
                                }
                            }
                            else
                            {
                                _isInsertInto = true;
                                _isInsertBefore = false;
                                _insertItem = false;
                            }
                        }
                        else
                        {
                            _isInsertInto = true;
                            _isInsertBefore = false;
                            _insertItem = false;
                        }
                    }
                }
                else
                {
                    // An empty list uses the items control itself as the adorner target and
                    // appends, again subject to the import check.
                    _targetItemContainer = _targetItemsControl;
                    UserControl parentItem = Utilities.FindVisualParent<UserControl>(_targetItemContainer);
                    if (parentItem != null && parentItem.DataContext is IDropTarget)
                    {
                        IDropTarget targetDragDrop = parentItem.DataContext as IDropTarget;
                        IDragSource sourceDragDrop = _sourceItemsControl.DataContext as IDragSource;

                        if (targetDragDrop.CanImportInto)
                        {
                            if (targetDragDrop.IsImportInto(sourceDragDrop))
                            {
                                _isInsertInto = true;
                                _isInsertBefore = false;
                                _insertItem = false;
                            }
                            else
                            {
                                _insertItem = false;
                                _targetItemContainer = null;
                                e.Effects = DragDropEffects.None;
                                return;
                            }
                        }
                        else
                        {
                            _isInsertInto = true;
                            _isInsertBefore = false;
                            _insertItem = false;
                        }
                    }
                    else
                    {
                        _isInsertInto = true;
                        _isInsertBefore = false;
                        _insertItem = false;
                    }
                }
            }
            else
            {
                _insertItem = false;
                _targetItemContainer = null;
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Returns the view model's IsSameContainerDrop answer when the UserControl's DataContext
        /// is an IDropTarget; otherwise false.
        /// </summary>
        private bool SupportsSameContainerDrop(UserControl userControlParentItem)
        {
            bool isSameContainerDrop = false;

            if (userControlParentItem != null && userControlParentItem.DataContext is IDropTarget)
            {
                IDropTarget targetDragDrop = userControlParentItem.DataContext as IDropTarget;
                isSameContainerDrop = targetDragDrop.IsSameContainerDrop();
            }

            return isSameContainerDrop;
        }

        /// <summary>
        /// Null data is refused; a target without ItemsSource accepts anything. A generic IList
        /// source must match AcceptedTypes; a non-generic IList or an ICollectionView accepts
        /// anything; any other source refuses.
        /// </summary>
        private bool IsDropDataTypeAllowed(object draggedItem)
        {
            bool isDropDataTypeAllowed;
            IEnumerable itemsSource = _targetItemsControl.ItemsSource;
            Type[] acceptedTypes = ParseTypes(GetAcceptedTypes(_targetItemsControl));

            if (draggedItem != null)
            {
                if (itemsSource != null)
                {
                    // get the draggedItem type AND the targetCollection type
                    Type draggedType = draggedItem.GetType();
                    Type itemsType = itemsSource.GetType();

                    //regardless of the IList type, 'obj' is *always* of compile time type 'object', which is why we can't do the simple 'obj is IList' thing
                    Type genericList = itemsType.GetInterface("IList`1");  //search for IList<T> on the type

                    if (genericList != null)
                    {
                        //we found a "List of T", so get the T
                        // if our list item is an object[],
                        object[] valueArray = draggedItem as object[];
                        // The dragged data is the selection array, so the first element's type
                        // stands for the whole drag.
                        if (valueArray != null) draggedType = valueArray[0].GetType();

                        isDropDataTypeAllowed = IsAllowed(draggedType, acceptedTypes);
                    }
                    else if (typeof(IList).IsAssignableFrom(itemsType))
                    {
                        // we found a non-generic IList (will generally only happen for something like a CompositeCollection)
                        // since we don't know what types are allowed in the IList ... we really can't make any promises ... so just go with it.
                        // The one thing to be mindful of is that if we get a CompositeCollection ... the user must define a collection composite, not an item composite :-)
                        isDropDataTypeAllowed = true;
                    }
                    else if (typeof(ICollectionView).IsAssignableFrom(itemsType))
                    {
                        // we found a collection view ... this happens if we're using a MS CollectionViewSource instance as our target
                        // again, since we don't know what types are allowed in the source ... we can't make any promises ... so just go with it.
                        isDropDataTypeAllowed = true;
                    }
                    else
                    {
                        // we don't know what the type is... nothing we can do ... so no
                        isDropDataTypeAllowed = false;
                    }
                }
                else
                {
                    isDropDataTypeAllowed = true;
                }
            }
            else
            {
                isDropDataTypeAllowed = false;
            }

            return isDropDataTypeAllowed;
        }

        /// <summary>
        /// Linear scan that stops at the first accepted type assignable from the dragged type; null
        /// entries never match, and an empty list yields false.
        /// </summary>
        private bool IsAllowed(Type draggedType, Type[] acceptedTypes)
        {
            bool allowed = false;
            foreach (Type type in acceptedTypes)
            {
                // Assignability means a base type or interface in the list accepts derived types,
                // for example an accepted Base matches a dragged Derived.
                allowed = type != null && type.IsAssignableFrom(draggedType);
                if (allowed) break;
            }

            return allowed;
        }

        /// <summary>
        /// Splits the list on semicolons and resolves each name with Type.GetType, so "TypeA;TypeB"
        /// gives two entries and any name that cannot be resolved becomes a null entry, which
        /// IsAllowed skips.
        /// </summary>
        private Type[] ParseTypes(string acceptedTypes)
        {
            List<Type> parsedTypes = new List<Type>();

            if (!string.IsNullOrEmpty(acceptedTypes))
            {
                string[] typeArray = acceptedTypes.Split(';');

                foreach (string type in typeArray)
                {
                    parsedTypes.Add(Type.GetType(type));
                }
            }

            return parsedTypes.ToArray();
        }

        /// <summary>
        /// Starts a drag from outside the normal mouse-down path: records the same source state as
        /// the left-press handler but with a caller-supplied start position, then runs the move
        /// handler at once, so the drag begins immediately if the pointer is already past the
        /// threshold from that position.
        /// </summary>
        public void StartDrag(object sender, MouseEventArgs e, Point initialMousePos)
        {
            FrameworkElement controlSource = (FrameworkElement)sender;
            _sourceItemsControl = (ItemsControl)sender;
            FrameworkElement sourceItem = controlSource.InputHitTest(e.GetPosition(controlSource)) as FrameworkElement;
            ListBoxItem listBoxItem = Utilities.FindVisualParent<ListBoxItem>(sourceItem);

            _selector = Utilities.FindVisualParent<ListBox>(sourceItem);
            if (_selector != null)
            {
                _sourceItemContainer = _selector.ContainerFromElement(e.OriginalSource as Visual) as FrameworkElement;
            }

            if (listBoxItem != null)
            {
                _draggingItemFlag = true;
                _topWindow = Window.GetWindow(sourceItem);
                // Must be in the same window-relative coordinates the move handler uses with
                // _topWindow, or the threshold comparison is meaningless.
                _initialMousePosition = initialMousePos;
                _selectedItems = _selector.SelectedItems.OfType<object>().ToArray();
            }

            //  call move method
            DragSource_PreviewMouseMove(sender, e);
        }

        #endregion
    }

}
