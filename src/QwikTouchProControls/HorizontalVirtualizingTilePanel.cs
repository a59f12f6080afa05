using System;
using System.Windows;
using System.Windows.Controls;

namespace QwikTouchProControls
{
    /// <summary>
    /// The items panel of a horizontal data view: every item gets a HorizontalChildWidth x
    /// HorizontalChildHeight tile, tiles run top to bottom and wrap to a new column when the
    /// height is full. All items are laid out (the data view shows them without scrolling).
    /// </summary>
    public class HorizontalVirtualizingTilePanel : Panel
    {
        public static readonly DependencyProperty HorizontalChildWidthProperty = DependencyProperty.Register("HorizontalChildWidth", typeof(double), typeof(HorizontalVirtualizingTilePanel),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty HorizontalChildHeightProperty = DependencyProperty.Register("HorizontalChildHeight", typeof(double), typeof(HorizontalVirtualizingTilePanel),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public double HorizontalChildWidth
        {
            get { return (double)GetValue(HorizontalChildWidthProperty); }
            set { SetValue(HorizontalChildWidthProperty, value); }
        }

        public double HorizontalChildHeight
        {
            get { return (double)GetValue(HorizontalChildHeightProperty); }
            set { SetValue(HorizontalChildHeightProperty, value); }
        }

        /// <summary>
        /// Tiles in a column: as many as fit the height, at least one; all of them when the
        /// height is unbounded.
        /// </summary>
        private int TilesPerColumn(double height)
        {
            if (double.IsInfinity(height)) return Math.Max(1, InternalChildren.Count);
            return Math.Max(1, (int)(height / HorizontalChildHeight));
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(new Size(HorizontalChildWidth, HorizontalChildHeight));
            }
            int perColumn = TilesPerColumn(availableSize.Height);
            int columns = (InternalChildren.Count + perColumn - 1) / perColumn;
            return new Size(columns * HorizontalChildWidth, Math.Min(perColumn, InternalChildren.Count) * HorizontalChildHeight);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            int perColumn = TilesPerColumn(finalSize.Height);
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                InternalChildren[i].Arrange(new Rect(i / perColumn * HorizontalChildWidth, i % perColumn * HorizontalChildHeight, HorizontalChildWidth, HorizontalChildHeight));
            }
            return finalSize;
        }
    }
}
