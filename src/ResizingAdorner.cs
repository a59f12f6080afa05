using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using System.IO;
using QwikTouchProControls;
namespace DorbeNex
{
    #region Code Sourece
    /// <summary>
    /// Represents the visual marker, or handler, for a resizing operation.
    /// </summary>
    /// 
    public class ResizingAdorner : Adorner
    {
        #region "Variables"
        /// <summary>
        /// The selected elements and control lists are held by reference, so changes the caller
        /// makes to them show up in later drags.
        /// </summary>
        List<FrameworkElement> selectedElements;
        double _snapWidth;
        double _snapHeight;
        Style _thumbStyle;
        public List<QTPControl> qtpControls;
        QTPEditorWorkSpace parentCanvas;
        #endregion
        #region "Evenets"
        // Keep a reference to the custom events we've defined.
        public static readonly RoutedEvent ReSizeCompleteEvent = EventManager.RegisterRoutedEvent(

          "ReSizeComplete", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Thumb));

        // Provide CLR accessors for the event
        public event RoutedEventHandler ReSizeComplete
        {
            add { AddHandler(ReSizeCompleteEvent, value); }
            remove { RemoveHandler(ReSizeCompleteEvent, value); }
        }
        #endregion
        #region "Private variables"
        // The thumbs for the corners and sides of the adorned element.
        Thumb topLeft, topRight, bottomLeft, bottomRight, bottom, top, left, right;

        // To store and manage the adorner's visual children.
        VisualCollection visualChildren;

        // Initialize the ResizingAdorner.
        /// <summary>
        /// Controls the thumbs that will be adorned for the scaling operations
        /// </summary>
        /// <param name="adornedElement">The Adorned Element (in this case a rectangle)</param>
        /// <param name="SelectedElements">List of currently selected elements</param>
        /// <param name="SnapWidth">Snap Width for the grid</param>
        /// <param name="SnapHeight">Snap Height for the grid</param>
        /// <param name="QTProControls">List of controls being resized</param>
        /// <param name="ParentCanvas">Actually, parent is the stack panel inside a scroll viewer but can pass control to actual canvas</param>
        /// <param name="ThumbStyle">The styling for the thumbs to be adorned</param>
        public ResizingAdorner(UIElement adornedElement, List<FrameworkElement> SelectedElements, double SnapWidth, double SnapHeight, List<QTPControl> QTProControls, QTPEditorWorkSpace ParentCanvas, Style ThumbStyle)
          : base(adornedElement)
        {

            selectedElements = SelectedElements;
            _snapWidth = SnapWidth;
            _snapHeight = SnapHeight;
            _thumbStyle = ThumbStyle;
            parentCanvas = ParentCanvas;
            qtpControls = QTProControls;

            // The collection must exist before BuildAdornerCorner runs, because each thumb is
            // added to it there.
            visualChildren = new VisualCollection(this);

            // Call a helper method to initialize the Thumbs
            // that will lay on top of our element.
            BuildAdornerCorner(ref topLeft, Cursors.SizeNWSE);
            // Children draw in the order they are added, so the side thumbs added later draw over
            // the corner thumbs where they overlap.
            BuildAdornerCorner(ref topRight, Cursors.SizeNESW);
            BuildAdornerCorner(ref bottomLeft, Cursors.SizeNESW);
            BuildAdornerCorner(ref bottomRight, Cursors.SizeNWSE);
            BuildAdornerCorner(ref bottom, Cursors.SizeNS);
            BuildAdornerCorner(ref top, Cursors.SizeNS);
            BuildAdornerCorner(ref left, Cursors.SizeWE);
            BuildAdornerCorner(ref right, Cursors.SizeWE);
            // Hook up the Thumb event handlers.
            bottomLeft.DragDelta += new DragDeltaEventHandler(HandleBottomLeft);
            // Every handle resizes all selected controls, not just the adorned element.
            bottomRight.DragDelta += new DragDeltaEventHandler(HandleBottomRight);
            topLeft.DragDelta += new DragDeltaEventHandler(HandleTopLeft);
            topRight.DragDelta += new DragDeltaEventHandler(HandleTopRight);
            bottom.DragDelta += new DragDeltaEventHandler(HandleBottom);
            top.DragDelta += new DragDeltaEventHandler(HandleTop);
            left.DragDelta += new DragDeltaEventHandler(HandleLeft);
            right.DragDelta += new DragDeltaEventHandler(HandleRight);

            //Notify when control has been resized
            bottomLeft.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Adorner_PreviewMouseLeftButtonUp);
            // Each handle raises ReSizeComplete when the mouse button is released, once per drag.
            bottomRight.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Adorner_PreviewMouseLeftButtonUp);
            topLeft.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Adorner_PreviewMouseLeftButtonUp);
            topRight.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Adorner_PreviewMouseLeftButtonUp);
            top.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Adorner_PreviewMouseLeftButtonUp);
            bottom.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Adorner_PreviewMouseLeftButtonUp);
            left.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Adorner_PreviewMouseLeftButtonUp);
            right.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Adorner_PreviewMouseLeftButtonUp);
        }
        #endregion
        #region "Private Events"
        // Notify when resized
        void Adorner_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs ee)
        {
            // The event bubbles up from the adorner, so listeners attached higher in the tree
            // receive it.
            this.RaiseEvent(new RoutedEventArgs(ReSizeCompleteEvent));
        }
        // Handler for bottom right corner scaling operations.
        void HandleBottomRight(object sender, DragDeltaEventArgs args)
        {
            // Use typecasting to initialize these two for convenience.
            FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;
            // If no element is selected, return.
            if (adornedElement == null || hitThumb == null) return;

            // Prevent the element from being scaled smaller than zero - would throw exception
            EnforceSize(adornedElement);
            //build a list of QTPControls from selected elements
            // then itterate through each item selected and adjust


            foreach (FrameworkElement selectedElement in selectedElements)
            {
                // Matches a control to an element by comparing the control's Id text with the
                // element's Tag text, so every selected element must carry a non-null Tag holding
                // its control's Id. The lookup runs again for each element on every drag delta.
                QTPControl selectedQtpControl = qtpControls.Find(qtpc => qtpc.Id.ToString() == selectedElement.Tag.ToString());
                if (selectedQtpControl != null)
                {

                    // The cast truncates the drag change toward zero, so 7.6 adds 7 and -7.6
                    // removes 7. The width never drops below one grid cell.
                    double newWidth = Math.Max(selectedQtpControl.Width + (int)args.HorizontalChange, _snapWidth * 1);
                    double newHeight = Math.Max(selectedQtpControl.Height + (int)args.VerticalChange, _snapHeight * 1);
                    // Snap To Grid Check
                    if (parentCanvas.isSnapToGrid.Value)
                    {
                        // Rounds down to a whole multiple of the snap size: width 107 with snap 10
                        // becomes 100.
                        selectedQtpControl.Width = newWidth - newWidth % _snapWidth;
                        selectedQtpControl.Height = newHeight - newHeight % _snapHeight;
                    }
                    else
                    {
                        selectedQtpControl.Width = newWidth;
                        selectedQtpControl.Height = newHeight;
                    }

                }
            }



        }
        // Handler for TopRight resizing operations
        void HandleTopRight(object sender, DragDeltaEventArgs args)
        {
            // Use typecasting to initialize these two for convenience.
            FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;
            if (parentCanvas.isSnapToGrid.Value)
            {
                // Integer division counts whole grid cells dragged, so a change of 25 with a snap
                // of 10 gives 2 cells and any move under one cell gives 0. The snap size is cast
                // to int first, so snap sizes must be at least 1 or the divisor is zero and this
                // throws DivideByZeroException.
                int deltaWidth = (int)args.HorizontalChange / (int)_snapWidth;
                int deltaHeight = (int)args.VerticalChange / (int)_snapHeight;
                // Snap To Grid is turned On
                // cycle the selected elements and change them all - move etc.
                foreach (FrameworkElement selectedElement in selectedElements)
                {
                    QTPControl selectedQtpControl = qtpControls.Find(qtpc => qtpc.Id.ToString() == selectedElement.Tag.ToString());
                    // A selected element with no matching control ends the handler, so elements
                    // after it in the list are not resized on this delta.
                    if (selectedQtpControl == null) return;

                    selectedQtpControl.Width = Math.Max(selectedQtpControl.Width + deltaWidth * _snapWidth, hitThumb.DesiredSize.Width);
                    // Height shrinks by as many whole cells as the top edge moved down, and never
                    // below the thumb's own size.
                    double newHeight = Math.Max(selectedQtpControl.Height - deltaHeight * _snapHeight, hitThumb.DesiredSize.Height);

                    selectedQtpControl.Height = newHeight;
                    // Top moves by the same snapped amount the height lost, so the bottom edge
                    // stays put: top 40, height 100, two cells of 10 down gives top 60, height 80.
                    selectedQtpControl.Top = selectedQtpControl.Top + deltaHeight * _snapHeight;
                    // OriginalTop is kept equal to the new Top after every move.
                    selectedQtpControl.OriginalTop = selectedQtpControl.Top;

                }
            }
            else
            {
                foreach (FrameworkElement selectedElement in selectedElements)
                {
                    QTPControl selectedQtpControl = qtpControls.Find(qtpc => qtpc.Id.ToString() == selectedElement.Tag.ToString());
                    if (selectedQtpControl == null) return;

                    EnforceSize(selectedElement);
                    selectedQtpControl.Width = Math.Max(selectedQtpControl.Width + args.HorizontalChange, hitThumb.DesiredSize.Width);
                    double oldHeight = selectedQtpControl.Height;
                    double newHeight = Math.Max(selectedQtpControl.Height - args.VerticalChange, hitThumb.DesiredSize.Height);
                    double oldTop = selectedQtpControl.Top;
                    selectedQtpControl.Height = newHeight;
                    // Top shifts by how much the height actually changed after clamping, not by
                    // the raw drag, so the bottom edge stays fixed even when the minimum size
                    // stops the shrink. Top 40, height 100, drag +30 gives height 70 and top 70.
                    selectedQtpControl.Top = oldTop - (newHeight - oldHeight);
                    selectedQtpControl.OriginalTop = oldTop - (newHeight - oldHeight);
                }
            }

        }
        // Handler for Bottom resizing operations
        void HandleBottom(object sender, DragDeltaEventArgs args)
        {
            // Use typecasting to initialize these two for convenience.
            FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            // If no element is selected, return.
            if (adornedElement == null || hitThumb == null) return;

            // Prevent the element from being scaled smaller than zero - would throw exception
            EnforceSize(adornedElement);

            foreach (FrameworkElement selectedElement in selectedElements)
            {
                QTPControl selectedQtpControl = qtpControls.Find(qtpc => qtpc.Id.ToString() == selectedElement.Tag.ToString());
                if (selectedQtpControl == null) return;

                // The height never drops below one grid cell.
                double newHeight = Math.Max(selectedQtpControl.Height + (int)args.VerticalChange, _snapHeight);
                if (parentCanvas.isSnapToGrid.Value)
                    selectedQtpControl.Height = newHeight - (newHeight % _snapHeight);
                else
                    selectedQtpControl.Height = newHeight;

            }

        }
        // Handler for Right resizing operations
        void HandleRight(object sender, DragDeltaEventArgs args)
        {
            // Use typecasting to initialize these two for convenience.
            FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            // If no element is selected, return.
            if (adornedElement == null || hitThumb == null) return;

            // Prevent the element from being scaled smaller than zero - would throw exception
            EnforceSize(adornedElement);

            foreach (FrameworkElement selectedElement in selectedElements)
            {
                QTPControl selectedQtpControl = qtpControls.Find(qtpc => qtpc.Id.ToString() == selectedElement.Tag.ToString());
                if (selectedQtpControl == null) return;

                // The width never drops below two grid cells, unlike the one-cell floor on the
                // other edges.
                double newWidth = Math.Max(selectedQtpControl.Width + (int)args.HorizontalChange, _snapWidth * 2);
                if (parentCanvas.isSnapToGrid.Value)
                    selectedQtpControl.Width = newWidth - (newWidth % _snapWidth);
                else
                    selectedQtpControl.Width = newWidth;

            }
        }
        // Handler for Left resizing operations
        void HandleLeft(object sender, DragDeltaEventArgs args)
        {
            // Use typecasting to initialize these two for convenience.
            FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            // If no element is selected, return.
            if (adornedElement == null || hitThumb == null) return;

            // Prevent the element from being scaled smaller than zero - would throw exception
            EnforceSize(adornedElement);
            // The raw drag change is captured once and applied to every selected control.
            double deltaHorz = args.HorizontalChange;
            foreach (FrameworkElement selectedElement in selectedElements)
            {
                QTPControl selectedQtpControl = qtpControls.Find(qtpc => qtpc.Id.ToString() == selectedElement.Tag.ToString());
                if (selectedQtpControl == null) return;

                if (parentCanvas.isSnapToGrid.Value)
                {
                    // The C# % operator keeps the sign of the dividend, so the remainder is
                    // removed toward zero and only whole cells apply. A drag of -23 with snap 10
                    // leaves a remainder of -3, so the width grows by 20 and Left moves 20 to the
                    // left.
                    double delta = deltaHorz % _snapWidth;
                    double width = selectedQtpControl.Width;
                    // The width never drops below one grid cell.
                    selectedQtpControl.Width = Math.Max(width - deltaHorz + delta, _snapWidth);
                    // Left moves by exactly the amount the width lost, so the right edge stays
                    // fixed.
                    selectedQtpControl.Left = selectedQtpControl.Left + width - selectedQtpControl.Width;
                    selectedQtpControl.OriginalLeft = selectedQtpControl.Left;
                }
                else
                {
                    double width = selectedQtpControl.Width;
                    selectedQtpControl.Width = Math.Max(width - args.HorizontalChange, _snapWidth);
                    selectedQtpControl.Left = selectedQtpControl.Left + width - selectedQtpControl.Width;
                    selectedQtpControl.OriginalLeft = selectedQtpControl.Left;
                }
            }
        }
        // Handler for Top resizing operations
        void HandleTop(object sender, DragDeltaEventArgs args)
        {
            // Use typecasting to initialize these two for convenience.
            FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            // If no element is selected, return.
            if (adornedElement == null || hitThumb == null) return;

            // Prevent the element from being scaled smaller than zero - would throw exception
            EnforceSize(adornedElement);

            // The raw drag change is captured once and applied to every selected control.
            double deltaVert = args.VerticalChange;
            foreach (FrameworkElement selectedElement in selectedElements)
            {
                QTPControl selectedQtpControl = qtpControls.Find(qtpc => qtpc.Id.ToString() == selectedElement.Tag.ToString());
                if (selectedQtpControl == null) return;

                if (parentCanvas.isSnapToGrid.Value)
                {
                    // Same whole-cell rule as the left edge: a drag of 17 with snap 10 moves Top
                    // down 10 and shrinks the height by 10.
                    double delta = deltaVert % _snapHeight;
                    double height = selectedQtpControl.Height;
                    selectedQtpControl.Height = Math.Max(height - deltaVert + delta, _snapHeight);
                    selectedQtpControl.Top = selectedQtpControl.Top + height - selectedQtpControl.Height;
                    selectedQtpControl.OriginalTop = selectedQtpControl.Top;
                }
                else
                {
                    double height = selectedQtpControl.Height;
                    selectedQtpControl.Height = Math.Max(height - args.VerticalChange, _snapHeight);
                    selectedQtpControl.Top = selectedQtpControl.Top + height - selectedQtpControl.Height;
                    selectedQtpControl.OriginalTop = selectedQtpControl.Top;
                }

            }
        }
        // Handler for TopLeft resizing operations
        void HandleTopLeft(object sender, DragDeltaEventArgs args)
        {
            // Use typecasting to initialize these two for convenience.
            FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            // If no element is selected, return.
            if (adornedElement == null || hitThumb == null) return;

            // Prevent the element from being scaled smaller than zero - would throw exception
            EnforceSize(adornedElement);
            // Corner drags snap in whole cells on both axes, counted the same way as the top-right
            // handle.
            if (parentCanvas.isSnapToGrid.Value)
            {
                int deltaWidth = (int)args.HorizontalChange / (int)_snapWidth;
                int deltaHeight = (int)args.VerticalChange / (int)_snapHeight;
                foreach (FrameworkElement selectedElement in selectedElements)
                {
                    QTPControl selectedQtpControl = qtpControls.Find(qtpc => qtpc.Id.ToString() == selectedElement.Tag.ToString());
                    if (selectedQtpControl == null) return;

                    // The old size is read from the element rather than from the control, and Left
                    // is offset by the width change so the right edge stays fixed.
                    double width = selectedElement.Width;
                    double newWidth = Math.Max(selectedElement.Width - deltaWidth * _snapWidth, hitThumb.DesiredSize.Width);
                    double oldLeft = selectedQtpControl.Left;
                    selectedQtpControl.Width = newWidth;
                    selectedQtpControl.Left = oldLeft - (newWidth - width);
                    selectedQtpControl.OriginalLeft = oldLeft - (newWidth - width);
                    
                    double height = selectedElement.Height;
                    double newHeight = Math.Max(selectedElement.Height - deltaHeight * _snapHeight, hitThumb.DesiredSize.Height);
                    // The old top comes from the element's Canvas.Top attached value, and the
                    // height change is subtracted from it so the bottom edge stays fixed.
                    double oldTop = Canvas.GetTop(selectedElement);
                    selectedQtpControl.Height = newHeight;
                    selectedQtpControl.Top = oldTop - (newHeight - height);
                    selectedQtpControl.OriginalTop = oldTop - (newHeight - height);
                }
            }
            else
            {
                foreach (FrameworkElement selectedElement in selectedElements)
                {
                    QTPControl selectedQtpControl = qtpControls.Find(qtpc => qtpc.Id.ToString() == selectedElement.Tag.ToString());
                    if (selectedQtpControl == null) return;

                    double width = selectedElement.Width;
                    double newWidth = Math.Max(selectedElement.Width - args.HorizontalChange, hitThumb.DesiredSize.Width);
                    double oldLeft = selectedQtpControl.Left;
                    selectedQtpControl.Width = newWidth;
                    selectedQtpControl.Left = oldLeft - (newWidth - width);
                    selectedQtpControl.OriginalLeft = oldLeft - (newWidth - width);
                    
                    double height = selectedElement.Height;
                    double newHeight = Math.Max(selectedElement.Height - args.VerticalChange, hitThumb.DesiredSize.Height);
                    double oldTop = Canvas.GetTop(selectedElement);
                    selectedQtpControl.Height = newHeight;
                    selectedQtpControl.Top = oldTop - (newHeight - height);
                    selectedQtpControl.OriginalTop = oldTop - (newHeight - height);

                }
            }
        }
        // Handler for BottomLeft resizing operations
        void HandleBottomLeft(object sender, DragDeltaEventArgs args)
        {
            // Use typecasting to initialize these two for convenience.
            FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            // If no element is selected, return.
            if (adornedElement == null || hitThumb == null) return;

            // Prevent the element from being scaled smaller than zero - would throw exception
            EnforceSize(adornedElement);
            //group stuff
            if (parentCanvas.isSnapToGrid.Value)
            {
                int deltaWidth = (int)args.HorizontalChange / (int)_snapWidth;
                int deltaHeight = (int)args.VerticalChange / (int)_snapHeight;
                foreach (FrameworkElement selectedElement in selectedElements)
                {
                    QTPControl selectedQtpControl = qtpControls.Find(qtpc => qtpc.Id.ToString() == selectedElement.Tag.ToString());
                    if (selectedQtpControl == null) return;

                    // Dragging down grows the height from the top edge, so only Left needs
                    // adjusting, not Top.
                    double newHeight = Math.Max(deltaHeight * _snapHeight + selectedQtpControl.Height, hitThumb.DesiredSize.Height);
                    selectedQtpControl.Height = newHeight;
                    double width = selectedQtpControl.Width;
                    double newWidth = Math.Max(selectedQtpControl.Width - deltaWidth * _snapWidth, hitThumb.DesiredSize.Width);
                    double oldLeft = selectedQtpControl.Left;
                    selectedQtpControl.Width = newWidth;
                    // Left moves by the clamped width change, so the right edge stays fixed when
                    // the minimum size holds the width.
                    selectedQtpControl.Left = oldLeft - (newWidth - width);
                    selectedQtpControl.OriginalLeft = oldLeft - (newWidth - width);
                }
            }
            else
            {
                foreach (FrameworkElement selectedElement in selectedElements)
                {
                    QTPControl selectedQtpControl = qtpControls.Find(qtpc => qtpc.Id.ToString() == selectedElement.Tag.ToString());
                    if (selectedQtpControl == null) return;

                    // Height and width are clamped to the thumb's own size, so a control cannot
                    // shrink smaller than a handle.
                    selectedQtpControl.Height = Math.Max(args.VerticalChange + selectedQtpControl.Height, hitThumb.DesiredSize.Height);
                    double width = selectedQtpControl.Width;
                    double newWidth = Math.Max(selectedQtpControl.Width - args.HorizontalChange, hitThumb.DesiredSize.Width);
                    double oldLeft = selectedQtpControl.Left;
                    selectedQtpControl.Width = newWidth;
                    selectedQtpControl.Left = oldLeft - (newWidth - width);
                    selectedQtpControl.OriginalLeft = oldLeft - (newWidth - width);

                }
            }
        }
        #endregion
        #region "Protected Events"
        // Override the VisualChildrenCount and GetVisualChild properties to interface with 
        // the adorner's visual collection.
        protected override int VisualChildrenCount { get { return visualChildren.Count; } }
        /// <summary>
        /// Index order follows the order the thumbs were added in the constructor.
        /// </summary>
        protected override Visual GetVisualChild(int index) { return visualChildren[index]; }
        // Arrange the Adorners.
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {

            // desiredWidth and desiredHeight are the width and height of the element that's being adorned.  
            // These will be used to place the ResizingAdorner at the corners of the element.
            double desiredWidth = AdornedElement.DesiredSize.Width;
            double desiredHeight = AdornedElement.DesiredSize.Height;

            // Arrange Sides 
            left.Arrange(new Rect((-desiredWidth / 2), 0, desiredWidth, desiredHeight));
            // Each 8x8 thumb is centered in a rect the size of the adorned element, so offsetting
            // that rect by half a size puts the thumb on an edge or corner. For a 100x40 element,
            // the top-right rect starts at (50,-20) and its center is (100,0), the top-right
            // corner.
            right.Arrange(new Rect((desiredWidth / 2), 0, desiredWidth, desiredHeight));
            bottom.Arrange(new Rect(0, (desiredHeight / 2), desiredWidth, desiredHeight));
            top.Arrange(new Rect(0, (-desiredHeight / 2), desiredWidth, desiredHeight));

            // Arrange Corners 
            topLeft.Arrange(new Rect((-desiredWidth / 2), (-desiredHeight / 2), desiredWidth, desiredHeight));
            topRight.Arrange(new Rect((desiredWidth / 2), (-desiredHeight / 2), desiredWidth, desiredHeight));
            bottomLeft.Arrange(new Rect((-desiredWidth / 2), (desiredHeight / 2), desiredWidth, desiredHeight));
            bottomRight.Arrange(new Rect((desiredWidth / 2), (desiredHeight / 2), desiredWidth, desiredHeight));

            // Return the final size.
            return finalSize;
        }
        #endregion
        #region "Adorners"
        // Helper method to instantiate the corner Thumbs, set the Cursor property, 
        // set some appearance properties, and add the elements to the visual tree.
        void BuildAdornerCorner(ref Thumb cornerThumb, Cursor customizedCursor)
        {
            // A thumb that already exists is left alone, so it is never added to the visual
            // collection twice.
            if (cornerThumb != null)
                return;
            cornerThumb = new Thumb();
            // Set some arbitrary visual characteristics.
            cornerThumb.Cursor = customizedCursor;
            cornerThumb.Style = _thumbStyle;
            // A fixed 8x8 size is what lets ArrangeOverride center each thumb on an edge.
            cornerThumb.Height = cornerThumb.Width = 8;
            cornerThumb.Opacity = 0.8;
            visualChildren.Add(cornerThumb);
        }
        #endregion
        #region "Cursors"
        // Convert a Visual object to a Cursor.
        public System.Windows.Input.Cursor ConvertToCursor(System.Windows.Media.Visual visual, System.Windows.Point hotSpot)
        {
            // Draw the specified visual to a bitmap.
            int width = 32;
            int height = 32;
            // At 96 DPI one device-independent unit equals one pixel, so the visual is rendered at
            // 32x32 pixels.
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            bitmap.Render(visual);   // synchronous

            // Convert the bitmap to a cursor via an Icon.
            int[] pixels = new int[width * height];
            // Pbgra32 uses 4 bytes per pixel, so the stride is width * 4. Each int holds one pixel
            // and, read little-endian, is in ARGB order.
            bitmap.CopyPixels(pixels, width * 4, 0);
            var iconBitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // The packed int maps directly to Color.FromArgb, with alpha in the high byte.
                    iconBitmap.SetPixel(x, y, System.Drawing.Color.FromArgb(pixels[y * width + x]));
                }
            }
            MemoryStream ms = new MemoryStream();
            // The icon wraps an HICON created from the bitmap, and saving it gives the stream
            // format the Cursor constructor reads.
            System.Drawing.Icon ico = System.Drawing.Icon.FromHandle(iconBitmap.GetHicon());
            ico.Save(ms);
            // The stream is rewound so the Cursor reads the icon from its start.
            ms.Position = 0;
            return new System.Windows.Input.Cursor(ms);
        }
        #endregion
        #region "Private Methods"
        // Prevent the element from being scaled smaller than zero - would throw exception
        /// <param name="adornedElement"></param>
        void EnforceSize(FrameworkElement adornedElement)
        {
            double width = adornedElement.Width;
            // Double.Equals treats NaN as equal to itself, unlike ==, so this test does detect an
            // auto-sized (NaN) width. Setting an explicit size from DesiredSize lets later
            // arithmetic on Width and Height work with real numbers.
            if (width.Equals(double.NaN))
                //is width null? then set to passed return width
                adornedElement.Width = adornedElement.DesiredSize.Width;

            if (adornedElement.Height.Equals(double.NaN))
                adornedElement.Height = adornedElement.DesiredSize.Height;

        }
        #endregion
    }
    #endregion
}
