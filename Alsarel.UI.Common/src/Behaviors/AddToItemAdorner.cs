/*
 * Paints a drop indicator over the adorned element while items are dragged onto it. The indicator
 * depends on the element's DataContext and on the dragged data. The constructor adds the adorner
 * to the given layer at once, and Detach removes it from the same layer. OnRender first computes
 * the element's bounds, then sets flags that select one drawing: a plain border with an optional
 * insert tab, a translucent highlight over a named expander or over the whole element, a top
 * insert bar, or nothing. The pen and fill brush are static and shared by every instance.
 */
using Alsarel.UI.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace Alsarel.UI.Common.Behaviors
{
    /// <summary>
    /// Adorner that marks the drop target while items are dragged onto an element.
    /// </summary>
    public class AddToItemAdorner : Adorner
    {
        AdornerLayer _adornerLayer;
        static Pen pen;
        /// <summary>
        /// When true, DrawRect adds a filled 25-pixel tab with a triangle at the left edge, and
        /// _isInsertBefore picks which way that triangle points.
        /// </summary>
        bool _isInsertInto;
        bool _isInsertBefore;
        static Brush fillBrush;
        /// <summary>
        /// Dragged data, read only when it is an object array, in which case the runtime type name
        /// of its first element decides the highlight.
        /// </summary>
        object _AdornerItems;

        /// <summary>
        /// Builds the shared light cyan brush and a 2-pixel pen from it; freezing the pen makes it
        /// unmodifiable so every instance can reuse it.
        /// </summary>
        static AddToItemAdorner()
        {
            fillBrush = new SolidColorBrush(Color.FromRgb(168, 252, 253));
            pen = new Pen();
            pen.Brush = fillBrush;
            pen.Thickness = 2;
            pen.Freeze();
        }

        /// <summary>
        /// Registers itself on the layer immediately, so the caller must call Detach to remove the
        /// indicator.
        /// </summary>
        public AddToItemAdorner(UIElement adornedElement, AdornerLayer adornerLayer, bool isInsertInto, bool isInsertBefore, object data)
            : base(adornedElement)
        {
            _AdornerItems = data;
            _isInsertInto = isInsertInto;
            _isInsertBefore = isInsertBefore;


            _adornerLayer = adornerLayer;
            _adornerLayer.Add(this);
            // Turning off hit testing keeps the adorner from intercepting mouse and drag events
            // meant for the element beneath it.
            this.IsHitTestVisible = false;
        }

        public void Detach()
        {
            _adornerLayer.Remove(this);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect();
            // Bounds start at the element's origin with its RenderSize and pass through its
            // RenderTransform, so a 100 by 40 element scaled by 2 yields a 200 by 80 rectangle.
            adornedElementRect = this.AdornedElement.RenderTransform.TransformBounds(new Rect(new Point(0, 0), this.AdornedElement.RenderSize));

            // Only drawNormalBorder starts true; each branch below clears it and may set one of
            // the other flags, and the chain after the branches picks the first flag that is set.
            bool drawNormalBorder = true;
            bool binItem = false;
            bool filterMaskItem = false;
            bool filterEffectItem = false;

            bool forDepthFXControls = false;
            // Render a custom drag adorner element when over either the sequence waterfall list or the timeline list
            FrameworkElement fe = this.AdornedElement as FrameworkElement;
            // A frame at time offset 0 clears drawNormalBorder and sets no other flag, so nothing
            // is drawn for it.
            if (fe != null && fe.DataContext is IAnimationFrame)
            {
                IAnimationFrame animationFrame = fe.DataContext as IAnimationFrame;
                if (animationFrame.TimeOffset == 0)
                {
                    drawNormalBorder = false;
                }
                else
                {
                    // Try to get the item container stack panel
                    StackPanel itemContainerStackPanel = Utilities.FindVisualChild<StackPanel>(this.AdornedElement);
                    // Find the item container stack panel inside of the adorned element, if found use that rectangle instead
                    if (itemContainerStackPanel != null)
                    {
                        // Maps the panel's top-left corner into the adorned element's coordinates
                        // so the replacement rectangle lines up with the adorner.
                        GeneralTransform itemTransform = itemContainerStackPanel.TransformToVisual(this.AdornedElement);
                        Point elementsTopLeft = itemTransform.Transform(new Point(0, 0));
                        adornedElementRect = itemContainerStackPanel.RenderTransform.TransformBounds(new Rect(elementsTopLeft, itemContainerStackPanel.RenderSize));
                    }
                }
            }
            else if (fe != null)
            {
                // Still could be the sequence waterfall list or the sequence timeline list
                ListBox mainThumbnailList = fe.FindName("timelineList") as ListBox;
                // This only suppresses the border; the type-name checks below still run and can
                // set another flag.
                if (mainThumbnailList != null && mainThumbnailList.ItemsSource is LFWrapper.IObservableNativeCollection<IAnimationFrame>)
                {
                    drawNormalBorder = false;
                }
                ItemsControl masksList = fe.FindName("filterContainerList") as ItemsControl;

                // A null DataContext is treated as object, so no name below matches and the
                // outcome rests on the timelineList check alone.
                Type myType = fe.DataContext != null ? fe.DataContext.GetType() : typeof(object);
                // Matching is on the simple type name, case-insensitively, so any class with this
                // name matches whatever its namespace.
                if (myType.Name.Equals("FilterContainer", StringComparison.InvariantCultureIgnoreCase))
                {
                    // FilterContainer - drag operation of a FilterMask or FilterEffect onto the container
                    drawNormalBorder = false;

                    object[] sourceItems = _AdornerItems as object[];
                    if (sourceItems != null)
                    {
                        // Dragged data that is not an object array sets no flag here, so nothing
                        // is drawn; a first item that is neither a mask nor an effect is treated
                        // as a bin item.
                        Type dragItemsType = sourceItems[0].GetType();
                        if (dragItemsType.Name.Equals("FilterMask", StringComparison.InvariantCultureIgnoreCase))
                        {
                            filterMaskItem = true;
                        }
                        else if (dragItemsType.Name.Equals("FilterEffect", StringComparison.InvariantCultureIgnoreCase))
                        {
                            filterEffectItem = true;
                        }
                        else
                        {
                            binItem = true;
                        }
                    }
                }
                else if (myType.Name.Equals("FilterMask", StringComparison.InvariantCultureIgnoreCase) ||
                    myType.Name.Equals("FilterEffect", StringComparison.InvariantCultureIgnoreCase))
                {
                    // FilterMask or FilterEffect
                    drawNormalBorder = false;
                    // Dropping onto an existing mask or effect shows the insert-before bar rather
                    // than a highlight.
                    binItem = true;
                }
                else if (myType.Name.Equals("DepthFXToolbarViewModel", StringComparison.InvariantCultureIgnoreCase))
                {
                    // DepthFXToolbar
                    drawNormalBorder = false;
                    forDepthFXControls = true;
                }
            }

            if (drawNormalBorder)
            {
                DrawRect(drawingContext, adornedElementRect);
            }
            else if (filterMaskItem)
            {
                // Highlight the mask expander display panel
                UserControl myUserControl = Utilities.FindVisualChild<UserControl>(this.AdornedElement);
                // Looks up the named expander in the name scope of the first UserControl found
                // below the adorned element.
                DrawHighlight(drawingContext, myUserControl.FindName("MaskExpander") as UIElement);
            }
            else if (filterEffectItem)
            {
                // Highlight the effect expander display panel
                UserControl myUserControl = Utilities.FindVisualChild<UserControl>(this.AdornedElement);
                DrawHighlight(drawingContext, myUserControl.FindName("EffectExpander") as UIElement);
            }
            else if (forDepthFXControls)
            {
                DrawHighlight(drawingContext, this.AdornedElement);
            }
            else if (binItem)
            {
                DrawInsertBefore(drawingContext, adornedElementRect);
            }
        }

        /// <summary>
        /// Fills the element's area with orange at alpha 55 of 255; a null element draws nothing.
        /// </summary>
        private void DrawHighlight(DrawingContext drawingContext, UIElement elem)
        {
            if (elem != null)
            {
                Point point = elem.TranslatePoint(new Point(0, 0), this.AdornedElement);
                // The element's origin is translated into the adorned element's space, then the
                // adorned element's RenderTransform is applied, matching how OnRender computes its
                // own bounds.
                Rect bounds = this.AdornedElement.RenderTransform.TransformBounds(new Rect(point, elem.RenderSize));
                drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(55, 249, 170, 0)), null, bounds);
            }
        }

        /// <summary>
        /// Uses only the rectangle's width and draws from the adorner's origin: a 3-pixel orange
        /// bar along the top, plus two 10-pixel corner triangles. For width 200 the triangles are
        /// (0,0),(10,0),(0,10) and (200,0),(190,0),(200,10).
        /// </summary>
        private void DrawInsertBefore(DrawingContext drawingContext, Rect rectangleBounds)
        {
            Point point = new Point(0, 0);
            LineSegment[] segments = new LineSegment[] { new LineSegment(new Point(10, 0), true), new LineSegment(new Point(0, 10), true) };

            PathFigure pf0 = new PathFigure(point, segments, true);

            point = new Point(rectangleBounds.Width, 0);
            segments = new LineSegment[] { new LineSegment(new Point(rectangleBounds.Width - 10, 0), true), new LineSegment(new Point(rectangleBounds.Width, 10), true) };

            PathFigure pf1 = new PathFigure(point, segments, true);

            PathGeometry pathGeometry = new PathGeometry(new PathFigure[] { pf0, pf1 });

            RectangleGeometry rg = new RectangleGeometry();
            rg.Rect = new Rect(0, 0, rectangleBounds.Width, 3);

            GeometryGroup gg = new GeometryGroup();
            gg.Children.Add(pathGeometry);

            Brush theBrush = new SolidColorBrush(Color.FromRgb(249, 170, 0));
            drawingContext.DrawGeometry(theBrush, null, gg);
            drawingContext.DrawRectangle(theBrush, null, new Rect(0, 0, rectangleBounds.Width, 3));
        }

        /// <summary>
        /// Outlines the bounds with the shared pen. For a height of 40, the insert-before triangle
        /// has its tip at (5,20) and its base at x=20 spanning y 10 to 30, so it points left;
        /// otherwise the tip is at (20,20) with the base at x=5.
        /// </summary>
        private void DrawRect(DrawingContext drawingContext, Rect rectangleBounds)
        {
            drawingContext.DrawRectangle(null, pen, rectangleBounds);
            if (_isInsertInto)
            {
                if (_isInsertBefore)
                {
                    Point point = new Point(5, rectangleBounds.Height / 2);
                    LineSegment[] segments = new LineSegment[] { new LineSegment(new Point(20, rectangleBounds.Height / 2 - 10), true), new LineSegment(new Point(20, rectangleBounds.Height / 2 + 10), true) };

                    PathFigure pf0 = new PathFigure(point, segments, true);

                    PathGeometry pathGeometry = new PathGeometry(new PathFigure[] { pf0 });

                    RectangleGeometry rg = new RectangleGeometry();
                    rg.Rect = new Rect(0, 0, 25, rectangleBounds.Height);

                    GeometryGroup gg = new GeometryGroup();
                    // GeometryGroup fills with the EvenOdd rule by default, so where the triangle
                    // lies inside the 25-pixel strip it shows as a transparent cut-out rather than
                    // a solid shape.
                    gg.Children.Add(rg);
                    gg.Children.Add(pathGeometry);

                    drawingContext.DrawGeometry(fillBrush, null, gg);
                }
                else
                {
                    Point point = new Point(20, rectangleBounds.Height / 2);
                    LineSegment[] segments = new LineSegment[] { new LineSegment(new Point(5, rectangleBounds.Height / 2 - 10), true), new LineSegment(new Point(5, rectangleBounds.Height / 2 + 10), true) };

                    PathFigure pf0 = new PathFigure(point, segments, true);

                    PathGeometry pathGeometry = new PathGeometry(new PathFigure[] { pf0 });

                    RectangleGeometry rg = new RectangleGeometry();
                    rg.Rect = new Rect(0, 0, 25, rectangleBounds.Height);

                    GeometryGroup gg = new GeometryGroup();
                    gg.Children.Add(rg);
                    gg.Children.Add(pathGeometry);

                    drawingContext.DrawGeometry(fillBrush, null, gg);
                }
            }
        }
    }
}
