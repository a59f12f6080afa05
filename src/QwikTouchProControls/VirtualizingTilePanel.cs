using System;
using System.Windows;
using System.Windows.Controls;

namespace QwikTouchProControls
{
    /// <summary>
    /// The items panel of a vertical data view: every item gets a ChildWidth x ChildHeight tile,
    /// tiles run left to right and wrap to a new row when the width is full. All items are laid
    /// out (the data view shows them without scrolling).
    /// </summary>
    public class VirtualizingTilePanel : Panel
    {
        public static readonly DependencyProperty ChildWidthProperty = DependencyProperty.Register("ChildWidth", typeof(double), typeof(VirtualizingTilePanel),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty ChildHeightProperty = DependencyProperty.Register("ChildHeight", typeof(double), typeof(VirtualizingTilePanel),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public double ChildWidth
        {
            get { return (double)GetValue(ChildWidthProperty); }
            set { SetValue(ChildWidthProperty, value); }
        }

        public double ChildHeight
        {
            get { return (double)GetValue(ChildHeightProperty); }
            set { SetValue(ChildHeightProperty, value); }
        }

        /// <summary>
        /// Tiles in a row: as many as fit the width, at least one; all of them when the width is
        /// unbounded.
        /// </summary>
        private int TilesPerRow(double width)
        {
            if (double.IsInfinity(width)) return Math.Max(1, InternalChildren.Count);
            return Math.Max(1, (int)(width / ChildWidth));
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(new Size(ChildWidth, ChildHeight));
            }
            int perRow = TilesPerRow(availableSize.Width);
            int rows = (InternalChildren.Count + perRow - 1) / perRow;
            return new Size(Math.Min(perRow, InternalChildren.Count) * ChildWidth, rows * ChildHeight);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            int perRow = TilesPerRow(finalSize.Width);
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                InternalChildren[i].Arrange(new Rect(i % perRow * ChildWidth, i / perRow * ChildHeight, ChildWidth, ChildHeight));
            }
            return finalSize;
        }
    }
}
