/*
 * Lays out items as fixed-size tiles in rows and realizes item containers only for the rows that
 * cover the vertical viewport. Each measure pass first recomputes the extent and viewport from the
 * item count and width through UpdateScrollInfo. GetVisibleRange then turns the vertical offset
 * into a range of item indices made of whole rows. The generator realizes that range in item
 * order, and CleanUpItems drops every other container. Arrange places each realized child by its
 * item index. _extent, _viewport and _offset are shared by layout and the IScrollInfo members, and
 * SetVerticalOffset moves the translate transform and asks for a new measure so newly visible rows
 * get containers.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Alsarel.UI.Common.Controls
{
    /// <summary>
    /// Lays out items as tiles of ItemWidth x ItemHeight in rows, creating containers only for
    /// the rows in view, and scrolls vertically. The room left over in a row is shared equally
    /// among the gaps, both outer edges included. The panel moves itself by a render transform,
    /// so positions taken relative to it are positions in the whole extent.
    /// </summary>
    public class VirtualizingTilePanel : VirtualizingPanel, IScrollInfo
    {
        /// <summary>
        /// One line step in pixels. A wheel notch moves LineSize times the system wheel lines, for
        /// example 16 x 3 = 48 pixels.
        /// </summary>
        private const double LineSize = 16;

        /// <summary>
        /// AffectsMeasure makes a new tile width recompute the tiles per row, the extent and the
        /// realized range.
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(double), typeof(VirtualizingTilePanel),
            new FrameworkPropertyMetadata(200.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// A new tile height changes row positions and the visible range, so it also forces a
        /// measure.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(double), typeof(VirtualizingTilePanel),
            new FrameworkPropertyMetadata(200.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Holds the negative vertical offset. Children are arranged at their extent positions, and
        /// this transform shifts the whole panel up by the scrolled amount.
        /// </summary>
        private readonly TranslateTransform _trans = new TranslateTransform();
        /// <summary>
        /// Size of all rows: the available width (or one row of all items when the width is
        /// infinite) by rows times ItemHeight.
        /// </summary>
        private Size _extent = new Size(0, 0);
        private Size _viewport = new Size(0, 0);
        /// <summary>
        /// Only Y is ever assigned, because SetHorizontalOffset does nothing, so X stays 0.
        /// </summary>
        private Point _offset;

        /// <summary>
        /// A row of tiles, in the coordinates of the whole extent.
        /// </summary>
        public class PanelRow
        {
            /// <summary>
            /// Top is the row number times ItemHeight, as GetRow computes it.
            /// </summary>
            public double Top { get; set; }
            public double Height { get; set; }
        }

        public VirtualizingTilePanel()
        {
            // Set once here; SetVerticalOffset only changes the transform's Y afterwards.
            RenderTransform = _trans;
        }

        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        /// <summary>
        /// Returns -1 when the panel has no items owner or the item is not in the owner's Items.
        /// </summary>
        public int GetItemIndex(object item)
        {
            ItemsControl owner = ItemsControl.GetItemsOwner(this);
            return owner == null ? -1 : owner.Items.IndexOf(item);
        }

        /// <summary>
        /// Scrolls the least distance that shows the row of the item at index.
        /// </summary>
        public void BringIntoViewWithIndex(int index)
        {
            // Negative indices, such as the -1 from GetItemIndex for an unknown item, do nothing.
            if (index < 0)
            {
                return;
            }
            // The row is found with the viewport's tiles per row. For example, with 4 per row,
            // index 9 is in row 2, whose Top is 2 x ItemHeight.
            PanelRow row = GetRow(index / ChildrenPerRow(_viewport.Width));
            // A row above the view is scrolled so its top meets the viewport top.
            if (row.Top < _offset.Y)
            {
                SetVerticalOffset(row.Top);
            }
            else if (row.Top + row.Height > _offset.Y + _viewport.Height)
            {
                // A row below the view is scrolled so its bottom meets the viewport bottom. For
                // example, a row at 400 with height 200 in a 500-high viewport gives offset 100.
                SetVerticalOffset(row.Top + row.Height - _viewport.Height);
            }
        }

        public double CalculateRowFromPosition(double position)
        {
            // The position is in extent coordinates. For example, 450 with ItemHeight 200 gives
            // row 2.
            return Math.Floor(position / ItemHeight);
        }

        public PanelRow GetRow(int row)
        {
            return new PanelRow { Top = row * ItemHeight, Height = ItemHeight };
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Runs first so the visible range below is computed from the new viewport and extent.
            UpdateScrollInfo(availableSize);

            int firstIndex, lastIndex;
            GetVisibleRange(out firstIndex, out lastIndex);

            IItemContainerGenerator generator = ItemContainerGenerator;
            // With no items, lastIndex is -1, so nothing is generated, but CleanUpItems still
            // removes every container.
            if (generator != null && lastIndex >= firstIndex)
            {
                GeneratorPosition startPos = generator.GeneratorPositionFromIndex(firstIndex);
                // An Offset of 0 means the item at firstIndex already has a container at child
                // Index. Otherwise its new container belongs right after that child.
                int childIndex = (startPos.Offset == 0) ? startPos.Index : startPos.Index + 1;
                // The true argument lets the generator start on an already realized item and
                // return it, with newlyRealized false.
                using (generator.StartAt(startPos, GeneratorDirection.Forward, true))
                {
                    for (int itemIndex = firstIndex; itemIndex <= lastIndex; ++itemIndex, ++childIndex)
                    {
                        bool newlyRealized;
                        UIElement child = generator.GenerateNext(out newlyRealized) as UIElement;
                        if (child == null)
                        {
                            break;
                        }
                        if (newlyRealized)
                        {
                            // New containers are added or inserted at childIndex. This keeps
                            // InternalChildren in item order, which Arrange and CleanUpItems rely
                            // on when they map child positions back to item indices.
                            if (childIndex >= InternalChildren.Count)
                            {
                                AddInternalChild(child);
                            }
                            else
                            {
                                InsertInternalChild(childIndex, child);
                            }
                            // Prepared only after it is in the visual children, so templates and
                            // bindings apply to a child that is in the tree.
                            generator.PrepareItemContainer(child);
                        }
                        // Every tile is measured at the fixed tile size, whatever its content
                        // wants.
                        child.Measure(new Size(ItemWidth, ItemHeight));
                    }
                }
            }
            // Runs after generation, so containers that scrolled out of the range are removed and
            // their items unlinked from the generator.
            CleanUpItems(firstIndex, lastIndex);

            // An infinite side is replaced by the extent, because layout cannot take an infinite
            // desired size.
            return new Size(double.IsInfinity(availableSize.Width) ? _extent.Width : availableSize.Width,
                            double.IsInfinity(availableSize.Height) ? _extent.Height : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            IItemContainerGenerator generator = ItemContainerGenerator;
            UpdateScrollInfo(finalSize);

            // The gap is the leftover width divided among perRow + 1 gaps. For example, with width
            // 900, tile 200 and 4 per row, 100 is left, so the gaps are 20 and the columns start
            // at 20, 240, 460 and 680.
            int perRow = ChildrenPerRow(finalSize.Width);
            double spacing = Math.Max(0, finalSize.Width - ItemWidth * perRow) / (perRow + 1);
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                // Each child's item index comes from its generator position, so children need not
                // start at item 0.
                int itemIndex = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                int row = itemIndex / perRow;
                int col = itemIndex % perRow;
                // Y is the row's position in the whole extent; the render transform supplies the
                // scroll.
                InternalChildren[i].Arrange(new Rect(col * ItemWidth + spacing * (col + 1), row * ItemHeight, ItemWidth, ItemHeight));
            }
            return finalSize;
        }

        /// <summary>
        /// Containers of removed, replaced or moved items are dropped so the child list matches the
        /// generator. Other actions do nothing here, and the next measure realizes what is needed.
        /// </summary>
        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    break;
            }
        }

        /// <summary>
        /// Counts 0 when the panel has no items owner.
        /// </summary>
        private int ItemCount
        {
            get
            {
                ItemsControl owner = ItemsControl.GetItemsOwner(this);
                return owner == null ? 0 : owner.Items.Count;
            }
        }

        /// <summary>
        /// Always returns at least 1, so the divisions by perRow never divide by zero.
        /// </summary>
        private int ChildrenPerRow(double width)
        {
            if (double.IsInfinity(width))
            {
                // With infinite width, all items go into one row (at least 1 per row when there
                // are none).
                return Math.Max(1, ItemCount);
            }
            // For example, 900 / 200 gives 4, and 150 / 200 floors to 0, which is raised to 1.
            return Math.Max(1, (int)Math.Floor(width / ItemWidth));
        }

        private void GetVisibleRange(out int firstIndex, out int lastIndex)
        {
            int perRow = ChildrenPerRow(_viewport.Width);
            // Whole rows are taken. For example, offset 300 with ItemHeight 200 starts at row 1,
            // which with 4 per row is index 4.
            firstIndex = (int)Math.Floor(_offset.Y / ItemHeight) * perRow;
            // Continuing the example with a 500-high viewport: Ceiling(800 / 200) = 4 rows, so the
            // last index is 4 x 4 - 1 = 15.
            lastIndex = (int)Math.Ceiling((_offset.Y + _viewport.Height) / ItemHeight) * perRow - 1;
            // Capped at the last item. This gives -1 for an empty list.
            lastIndex = Math.Min(lastIndex, ItemCount - 1);
        }

        private void CleanUpItems(int firstIndex, int lastIndex)
        {
            IItemContainerGenerator generator = ItemContainerGenerator;
            // Walks backwards, so removing a child does not shift the positions of children not
            // yet visited.
            for (int i = InternalChildren.Count - 1; i >= 0; i--)
            {
                GeneratorPosition childPos = new GeneratorPosition(i, 0);
                int itemIndex = generator.IndexFromGeneratorPosition(childPos);
                if (itemIndex < firstIndex || itemIndex > lastIndex)
                {
                    generator.Remove(childPos, 1);
                    RemoveInternalChildRange(i, 1);
                }
            }
        }

        private void UpdateScrollInfo(Size availableSize)
        {
            int perRow = ChildrenPerRow(availableSize.Width);
            // Rounds the row count up. For example, 10 items at 4 per row make 3 rows.
            int rows = (ItemCount + perRow - 1) / perRow;
            Size extent = new Size(double.IsInfinity(availableSize.Width) ? perRow * ItemWidth : availableSize.Width, rows * ItemHeight);
            // The scroll owner is notified only when something changed, so repeated layout passes
            // do not re-invalidate its scroll bars.
            if (extent != _extent)
            {
                _extent = extent;
                InvalidateScrollOwner();
            }
            if (availableSize != _viewport)
            {
                _viewport = availableSize;
                InvalidateScrollOwner();
            }
            // An offset beyond the new maximum, for example after items were removed or the view
            // grew, is pulled back. SetVerticalOffset clamps the result to at least 0.
            if (_offset.Y > Math.Max(0, _extent.Height - _viewport.Height))
            {
                SetVerticalOffset(_extent.Height - _viewport.Height);
            }
        }

        private void InvalidateScrollOwner()
        {
            // ScrollOwner stays null when no ScrollViewer has taken this panel as its scroll info.
            if (ScrollOwner != null)
            {
                ScrollOwner.InvalidateScrollInfo();
            }
        }

        #region IScrollInfo

        public bool CanHorizontallyScroll { get; set; }
        public bool CanVerticallyScroll { get; set; }
        public ScrollViewer ScrollOwner { get; set; }

        public double ExtentWidth { get { return _extent.Width; } }
        public double ExtentHeight { get { return _extent.Height; } }
        public double ViewportWidth { get { return _viewport.Width; } }
        public double ViewportHeight { get { return _viewport.Height; } }
        public double HorizontalOffset { get { return _offset.X; } }
        public double VerticalOffset { get { return _offset.Y; } }

        /// <summary>
        /// Every line, page and wheel step goes through SetVerticalOffset or SetHorizontalOffset,
        /// so clamping happens in one place. The horizontal ones have no effect.
        /// </summary>
        public void LineUp() { SetVerticalOffset(VerticalOffset - LineSize); }
        public void LineDown() { SetVerticalOffset(VerticalOffset + LineSize); }
        public void LineLeft() { SetHorizontalOffset(HorizontalOffset - LineSize); }
        public void LineRight() { SetHorizontalOffset(HorizontalOffset + LineSize); }
        public void PageUp() { SetVerticalOffset(VerticalOffset - _viewport.Height); }
        public void PageDown() { SetVerticalOffset(VerticalOffset + _viewport.Height); }
        public void PageLeft() { SetHorizontalOffset(HorizontalOffset - _viewport.Width); }
        public void PageRight() { SetHorizontalOffset(HorizontalOffset + _viewport.Width); }
        public void MouseWheelUp() { SetVerticalOffset(VerticalOffset - LineSize * SystemParameters.WheelScrollLines); }
        public void MouseWheelDown() { SetVerticalOffset(VerticalOffset + LineSize * SystemParameters.WheelScrollLines); }
        public void MouseWheelLeft() { LineLeft(); }
        public void MouseWheelRight() { LineRight(); }

        /// <summary>
        /// Tiles always fit the width, so only the vertical offset moves.
        /// </summary>
        public void SetHorizontalOffset(double offset)
        {
        }

        public void SetVerticalOffset(double offset)
        {
            // Kept between 0 and extent minus viewport. When the extent is shorter than the
            // viewport, the upper bound is negative and the offset becomes 0.
            offset = Math.Max(0, Math.Min(offset, _extent.Height - _viewport.Height));
            if (offset != _offset.Y)
            {
                // The offset and the transform change together, so the drawn position always
                // matches _offset.
                _offset.Y = offset;
                _trans.Y = -offset;
                InvalidateScrollOwner();
                // A new measure realizes the rows that have just come into view and drops those
                // that left.
                InvalidateMeasure();
            }
        }

        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // Bounds relative to the panel are extent coordinates, because children are arranged
            // there and the panel's own transform is not part of this mapping.
            Rect bounds = visual.TransformToAncestor(this).TransformBounds(rectangle);
            // Scrolls the least distance, as BringIntoViewWithIndex does, and returns the
            // rectangle as given.
            if (bounds.Top < _offset.Y)
            {
                SetVerticalOffset(bounds.Top);
            }
            else if (bounds.Bottom > _offset.Y + _viewport.Height)
            {
                SetVerticalOffset(bounds.Bottom - _viewport.Height);
            }
            return rectangle;
        }

        #endregion
    }
}
