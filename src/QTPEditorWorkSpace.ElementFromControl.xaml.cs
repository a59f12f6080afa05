/*
 * Turns one QTPControl into a WPF element tree on an editor canvas. The control's Type string,
 * compared in upper case, picks the kind of element, and most visual properties are bound to the
 * control through CreateBinding, so later edits to the control show without a rebuild. Most kinds
 * wrap the real content in a Border with a nearly transparent background and make the inner
 * content ignore hit tests, so clicks reach the outer element that carries the control's Id in Tag
 * and the thisFE_MouseDown handler. Groups and template viewers build their children by calling
 * AddFEFromControl recursively, while data lists and data views build item templates from a loaded
 * template through AddFEFFromControl. After the kind-specific block, a shared tail binds position,
 * size, z-order, opacity, enablement and drop shadow, records the control's original position and
 * size, adds the element to the target canvas and can select it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using QwikTouchProControls;
using System.IO;
using System.Windows.Threading;
using DorbeNex;
using System.Xml.Serialization;
using System.Security.AccessControl;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for QTPEditorWorkSpace.xaml
    /// </summary>
    public partial class QTPEditorWorkSpace : System.Windows.Controls.UserControl
    {


        /// <summary>
        /// Builds the element for thisControl, adds it to TargetCanvas and calls SelectElement on
        /// it when isSelected is true. Each kind has its own if rather than an else chain, but Type
        /// holds one value, so at most one kind block matches. A toolbox, a template viewer whose
        /// template fails to open, a data list or data view whose item template fails to open, and
        /// an unmatched type all return before anything is added to TargetCanvas.
        /// </summary>
        private void AddFEFromControl( System.Windows.Controls.Canvas TargetCanvas, QTPControl thisControl,bool isSelected)
        {

            // Stays null when no kind block matches, and the tail uses that to report an unknown
            // type.
            FrameworkElement thisFE = null;
            // A toolbox control produces no element and no error message, because it returns
            // before the null check in the tail.
            if (thisControl.Type.ToUpper() == "TOOLBOX") return;

            // Uses two borders. The outer one receives position, size, opacity and clicks from the
            // shared tail. The inner one shows the bound background, border colour, thickness,
            // corner radius and rotation.
            if (thisControl.Type.ToUpper() == "BORDER")
            { 
                Border thisBorder = new Border();
                Border innerBorder = new Border();
                // An alpha of 1 out of 255 is almost invisible. Unlike a null background, it still
                // lets the whole area of the outer border receive mouse hits, and the same brush
                // is used by most kinds below.
                thisBorder.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(1,128,128,128));
                innerBorder.RenderTransformOrigin = new Point(0.5, 0.5);
                RotateTransform rotate = new RotateTransform();
                // The bound Angle drives a RotateTransform used as a LayoutTransform. Layout
                // therefore fits the rotated bounds inside the outer border instead of drawing the
                // rotated content past it.
                BindingOperations.SetBinding(rotate,System.Windows.Media.RotateTransform.AngleProperty, CreateBinding(thisControl, "Angle"));
                innerBorder.LayoutTransform = rotate;
                // With the inner border ignoring hit tests, a click on the visible shape lands on
                // the outer border, where the MouseDown handler and Tag are attached.
                innerBorder.IsHitTestVisible = false;
                thisFE = thisBorder;
                // Colours pass through QTPColorConverter, built with the folder from
                // GetMediaFolder. A separate converter instance is created for each colour binding
                // in this method.
                Binding backbinding = CreateBinding(thisControl, "Background",new QTPColorConverter(GetMediaFolder()));
                innerBorder.SetBinding(Border.BackgroundProperty, backbinding);
                Binding borderColorbinding = CreateBinding(thisControl, "BorderColor",new QTPColorConverter(GetMediaFolder()));
                innerBorder.SetBinding(Border.BorderBrushProperty, borderColorbinding);
                innerBorder.SetBinding(Border.BorderThicknessProperty, CreateBinding(thisControl, "BorderThickness"));

                innerBorder.SetBinding(Border.CornerRadiusProperty, CreateBinding(thisControl, "CornerRadius"));
                thisBorder.Child = innerBorder;
            }

            // Text has two layouts chosen by IsPlainText. Scaled text sits in a Viewbox and
            // stretches to the box. Plain text sits directly in the border at its bound font size.
            if (thisControl.Type.ToUpper() == "TEXT")
            {
                Border thisBorder = new Border();
                Viewbox thisviewbox = new Viewbox();
                TextBlock thisTextBlock = new TextBlock();
                thisBorder.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(1, 128, 128, 128));
                thisTextBlock.RenderTransformOrigin = new Point(0.5, 0.5);
                RotateTransform rotate = new RotateTransform();
                BindingOperations.SetBinding(rotate, System.Windows.Media.RotateTransform.AngleProperty, CreateBinding(thisControl, "Angle"));
                thisTextBlock.LayoutTransform = rotate;
                thisTextBlock.IsHitTestVisible = false;
                thisviewbox.IsHitTestVisible = false;
                if (!thisControl.IsPlainText)
                {
                    thisviewbox.Child = thisTextBlock;
                    thisBorder.Child = thisviewbox;
                    thisFE = thisBorder;
                    // Fixing the width at 100 makes wrapping and trimming happen at 100 units
                    // before the Viewbox scales the result. Under the Viewbox's default uniform
                    // stretch, a text block 100 wide and 50 tall in a 300 by 300 box scales by
                    // min(300/100, 300/50) = 3.
                    thisTextBlock.Width = 100;

                    Binding TextvAlignBinding = CreateBinding(thisControl, "TextvAlignment");
                    // In the scaled layout the vertical alignment is bound on the Viewbox, because
                    // the text block inside it is already sized by the scaling.
                    thisviewbox.SetBinding(Control.VerticalAlignmentProperty, TextvAlignBinding);
                }
                else
                {
                    thisBorder.Child = thisTextBlock;
                    thisFE = thisBorder;
                    Binding TextvAlignBinding = CreateBinding(thisControl, "TextvAlignment");
                    // In the plain layout the alignment goes on the text block itself, placing it
                    // inside the border's height.
                    thisTextBlock.SetBinding(Control.VerticalAlignmentProperty, TextvAlignBinding);
                }


                // These text and font bindings apply to both layouts. Fonts, weights, styles and
                // wrapping pass through their own converters; size, text and alignment are bound
                // directly.
                thisTextBlock.SetBinding(TextBlock.TextProperty, CreateBinding(thisControl, "Text"));
                Binding FontFamilyBinding = CreateBinding(thisControl, "QTPFontFamily", new QTPFontFamilyConverter());
                thisTextBlock.SetBinding(TextBlock.FontFamilyProperty, FontFamilyBinding);
                Binding FontColorBinding = CreateBinding(thisControl, "FontColor",new QTPColorConverter(GetMediaFolder()));
                thisTextBlock.SetBinding(TextBlock.ForegroundProperty, FontColorBinding);
                thisTextBlock.SetBinding(TextBlock.FontSizeProperty, CreateBinding(thisControl, "FontSize"));
                Binding FontWeightBinding = CreateBinding(thisControl, "FontWeight", new QTPFontWeightConverter());
                thisTextBlock.SetBinding(TextBlock.FontWeightProperty, FontWeightBinding);
                Binding FontStyleBinding = CreateBinding(thisControl, "FontStyle", new QTPFontStyleConverter());
                thisTextBlock.SetBinding(TextBlock.FontStyleProperty, FontStyleBinding);
                Binding TextAlignBinding = CreateBinding(thisControl, "TextAlignment");
                thisTextBlock.SetBinding(TextBlock.TextAlignmentProperty, TextAlignBinding);
                Binding TextWrapBinding = CreateBinding(thisControl, "TextWrapping", new QTPTextWrapConverter());
                thisTextBlock.SetBinding(TextBlock.TextWrappingProperty, TextWrapBinding);
                // Ideal formatting together with CharacterEllipsis trimming makes text that
                // overflows its width end in an ellipsis instead of being cut off.
                TextOptions.SetTextFormattingMode(thisTextBlock,System.Windows.Media.TextFormattingMode.Ideal);
                thisTextBlock.TextTrimming = TextTrimming.CharacterEllipsis;
            }


            // Header text uses a TextPath inside a Viewbox, so it always scales to the box. Unlike
            // TEXT, it binds a fill and a stroke colour and thickness, and has no font size,
            // wrapping or text alignment bindings.
            if (thisControl.Type.ToUpper() == "HEADERTEXT")
            {
                Border thisBorder = new Border();
                Viewbox thisviewbox = new Viewbox();
                TextPath thisTextPath = new TextPath();
                thisTextPath.RenderTransformOrigin = new Point(0.5, 0.5);
                RotateTransform rotate = new RotateTransform();
                BindingOperations.SetBinding(rotate, System.Windows.Media.RotateTransform.AngleProperty, CreateBinding(thisControl, "Angle"));
                thisTextPath.LayoutTransform = rotate;

                thisBorder.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(1, 128, 128, 128));
                thisTextPath.IsHitTestVisible = false;
                thisviewbox.IsHitTestVisible = false;
                thisviewbox.Child = thisTextPath;
                thisBorder.Child = thisviewbox;
                thisFE = thisBorder;

                thisTextPath.SetBinding(TextPath.TextProperty, CreateBinding(thisControl, "Text"));
                Binding FontFamilyBinding = CreateBinding(thisControl, "QTPFontFamily", new QTPFontFamilyConverter());
                thisTextPath.SetBinding(TextPath.FontFamilyProperty, FontFamilyBinding);
                Binding FontColorBinding = CreateBinding(thisControl, "FontColor",new QTPColorConverter(GetMediaFolder()));
                thisTextPath.SetBinding(TextPath.FillProperty, FontColorBinding);
                Binding FontStrokeColorBinding = CreateBinding(thisControl, "FontStrokeColor",new QTPColorConverter(GetMediaFolder()));
                thisTextPath.SetBinding(TextPath.StrokeProperty, FontStrokeColorBinding);
                thisTextPath.SetBinding(TextPath.StrokeThicknessProperty, CreateBinding(thisControl, "FontStrokeThickness"));
                Binding FontWeightBinding = CreateBinding(thisControl, "FontWeight", new QTPFontWeightConverter());
                thisTextPath.SetBinding(TextPath.FontWeightProperty, FontWeightBinding);
                Binding FontStyleBinding = CreateBinding(thisControl, "FontStyle", new QTPFontStyleConverter());
                thisTextPath.SetBinding(TextPath.FontStyleProperty, FontStyleBinding);
                // Vertical alignment here is fixed to Center rather than bound to the control.
                thisTextPath.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            }

            // A group is a Canvas that holds its children's elements. Its nearly transparent
            // background lets clicks on empty parts of the group reach the group itself.
            if (thisControl.Type.ToUpper() == "GROUP")
            {
                Canvas thisCanvas = new Canvas();
                thisCanvas.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(1, 128, 128, 128));

                foreach (QTPControl thisChild in thisControl.QTChildren)
                {
                    // Setting isHitTest to false before the recursive call matters, because the
                    // shared tail reads isHitTest to set IsHitTestVisible. Each child therefore
                    // ignores clicks and the group receives them.
                    thisChild.isHitTest = false;
                    // Passing false keeps every child unselected, even when the group itself is
                    // built selected.
                    AddFEFromControl(thisCanvas, thisChild, false);     
                }
                thisCanvas.SizeChanged += new SizeChangedEventHandler(thisCanvas_SizeChanged);
                // The Width and Height setters throw on negative or infinite values. The empty
                // catch lets the build continue, and the tail binds both sizes to the control
                // again afterwards.
                try
                {
                    thisCanvas.Width = thisControl.Width;
                    thisCanvas.Height = thisControl.Height;
                }
                catch (Exception) 
                {

                }
                thisFE = thisCanvas;
            }

            
            // The image source converter receives the control itself as well as the media folder,
            // unlike the colour converters, which get only the folder.
            if (thisControl.Type.ToUpper() == "IMAGE")
            {
                Border thisBorder = new Border();
                Image thisImage = new Image();
                thisFE = thisBorder;
                thisBorder.Child = thisImage;
                thisImage.IsHitTestVisible = false;
                thisBorder.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(1, 128, 128, 128));
                thisImage.RenderTransformOrigin = new Point(0.5, 0.5);
                RotateTransform rotate = new RotateTransform();
                BindingOperations.SetBinding(rotate, System.Windows.Media.RotateTransform.AngleProperty, CreateBinding(thisControl, "Angle"));
                thisImage.LayoutTransform = rotate;
                // ImageSource goes through QTPImageSourceConverter and ImageStretch through
                // QTPImageStretchConverter; the image is centred in the outer border.
                Binding bImageSource = CreateBinding(thisControl, "ImageSource", new QTPImageSourceConverter(thisControl,GetMediaFolder()));
                thisImage.SetBinding(Image.SourceProperty, bImageSource);
                
                Binding ImageStretchSource = CreateBinding(thisControl, "ImageStretch", new QTPImageStretchConverter());
                thisImage.SetBinding(Image.StretchProperty, ImageStretchSource);
                thisImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                thisImage.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            }

            // A video uses a MediaElement in a border. Its source comes from VideoSource through
            // QTPVideoSourceConverter.
            if (thisControl.Type.ToUpper() == "VIDEO")
            {
                
                Border thisBorder = new Border();
                MediaElement thisMedia = new MediaElement();
                thisFE = thisBorder;
                thisBorder.Child = thisMedia;
                thisMedia.IsHitTestVisible = false;
                thisBorder.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(1, 128, 128, 128));
                thisMedia.RenderTransformOrigin = new Point(0.5, 0.5);
                RotateTransform rotate = new RotateTransform();
                BindingOperations.SetBinding(rotate, System.Windows.Media.RotateTransform.AngleProperty, CreateBinding(thisControl, "Angle"));
                thisMedia.LayoutTransform = rotate;
                Binding bVideoSource = CreateBinding(thisControl, "VideoSource", new QTPVideoSourceConverter(GetMediaFolder()));
                thisMedia.SetBinding(MediaElement.SourceProperty,bVideoSource);
                // With Manual loading the media does not start when the element loads, so the
                // explicit Play call below starts playback. The position is set to 5 seconds
                // beforehand.
                thisMedia.LoadedBehavior = MediaState.Manual;
                thisMedia.Position = new TimeSpan(0, 0, 5);


                // The MediaOpened handler is attached before Play, so it is already in place when
                // the media opens.
                thisMedia.MediaOpened += new RoutedEventHandler(thisMediaElement_MediaOpened);
                thisMedia.Play();

                thisMedia.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                thisMedia.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            }

            // A date-time display builds the same scaled TextPath as header text, but its text
            // comes from DateTimeFormat through DateTimeFormatConverter instead of from a Text
            // property.
            if (thisControl.Type.ToUpper() == "DATETIME")
            {
                Border thisBorder = new Border();
                Viewbox thisviewbox = new Viewbox();
                TextPath thisTextPath = new TextPath();
                thisBorder.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(1, 128, 128, 128));
                thisTextPath.IsHitTestVisible = false;
                thisviewbox.IsHitTestVisible = false;
                thisviewbox.Child = thisTextPath;
                thisBorder.Child = thisviewbox;
                thisFE = thisBorder;
                thisTextPath.RenderTransformOrigin = new Point(0.5, 0.5);
                RotateTransform rotate = new RotateTransform();
                BindingOperations.SetBinding(rotate, System.Windows.Media.RotateTransform.AngleProperty, CreateBinding(thisControl, "Angle"));
                thisTextPath.LayoutTransform = rotate;
                Binding bDateTime = CreateBinding(thisControl, "DateTimeFormat", new DateTimeFormatConverter());
                // The converter parameter is the offset, a semicolon and the offset type. For
                // example, an offset of 2 gives "2;" followed by DateTimeOffsetType. The parameter
                // is a fixed string captured now, so changing the offset later takes effect only
                // when the element is rebuilt.
                bDateTime.ConverterParameter = thisControl.DateTimeOffset.ToString() + ";" + thisControl.DateTimeOffsetType;
                thisTextPath.SetBinding(TextPath.TextProperty, bDateTime);
                Binding FontFamilyBinding = CreateBinding(thisControl, "QTPFontFamily", new QTPFontFamilyConverter());
                thisTextPath.SetBinding(TextPath.FontFamilyProperty, FontFamilyBinding);
                Binding FontColorBinding = CreateBinding(thisControl, "FontColor",new QTPColorConverter(GetMediaFolder()));
                thisTextPath.SetBinding(TextPath.FillProperty, FontColorBinding);
                Binding FontStrokeColorBinding = CreateBinding(thisControl, "FontStrokeColor",new QTPColorConverter(GetMediaFolder()));
                thisTextPath.SetBinding(TextPath.StrokeProperty, FontStrokeColorBinding);
                thisTextPath.SetBinding(TextPath.StrokeThicknessProperty, CreateBinding(thisControl, "FontStrokeThickness"));
                Binding FontWeightBinding = CreateBinding(thisControl, "FontWeight", new QTPFontWeightConverter());
                thisTextPath.SetBinding(TextPath.FontWeightProperty, FontWeightBinding);
                Binding FontStyleBinding = CreateBinding(thisControl, "FontStyle", new QTPFontStyleConverter());
                thisTextPath.SetBinding(TextPath.FontStyleProperty, FontStyleBinding);
                thisTextPath.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            }

            // A program window is drawn as a plain dark orange box with a black 1-pixel outline.
            // Nothing on it is bound except through the shared tail.
            if (thisControl.Type.ToUpper() == "PROGRAMWINDOW")
            {
                thisFE = new Border() { Background = new SolidColorBrush(Colors.DarkOrange), BorderBrush = new SolidColorBrush(Colors.Black), BorderThickness = new Thickness(1) };
            }

            // An exclude window keeps a fixed AntiqueWhite fill and binds only its border colour,
            // thickness and corner radius. It has no inner child and no rotation.
            if (thisControl.Type.ToUpper() == "EXCLUDEWINDOW")
            {
                Border thisBorder = new Border() { Background = new SolidColorBrush(Colors.AntiqueWhite)};
                Binding bBorderColor = CreateBinding(thisControl, "BorderColor",new QTPColorConverter(GetMediaFolder()));
                thisBorder.SetBinding(Border.BorderBrushProperty, bBorderColor);
                thisBorder.SetBinding(Border.BorderThicknessProperty, CreateBinding(thisControl, "BorderThickness"));

                thisBorder.SetBinding(Border.CornerRadiusProperty, CreateBinding(thisControl, "CornerRadius"));
                thisFE = thisBorder;
            }

            // A template viewer opens another template and draws scaled copies of its controls on
            // a canvas of the viewer's size.
            if (thisControl.Type.ToUpper() == "TEMPLATEVIEWER")
            {
                Canvas thisCanvas = new Canvas();

                // The source path is passed through ConvertTemplateFolder before OpenTemplate. A
                // null result shows a message and returns before anything is added to
                // TargetCanvas.
                QTPTemplate thisTemplateSource = OpenTemplate(ConvertTemplateFolder(thisControl.TemplateViewerSource));
                if (thisTemplateSource == null) { ShowMessage("Error opening Source Template"); return;}
                thisCanvas.Width=thisControl.Width;
                thisCanvas.Height=thisControl.Height;
                // Each template cell counts as 100 units, so the zoom is the viewer size divided
                // by the template size. For example, a 400-wide viewer over a 2-column template
                // gives 400 / 200 = 2.
                double zoomWidth = thisControl.Width / (thisTemplateSource.Columns*100);
                double zoomHeight = thisControl.Height / (thisTemplateSource.Rows*100);

                // The viewer's own Background is overwritten with the template's on every build.
                // The canvas then shows it through the usual colour binding.
                thisControl.Background = thisTemplateSource.Background;
                    thisCanvas.SetBinding(Panel.BackgroundProperty, CreateBinding(thisControl, "Background",new QTPColorConverter(GetMediaFolder())));
                

                // Each build replaces the copy of the viewed template in SubChildren.
                thisControl.SubChildren = new List<QTPControl>();
                // A template with a null or empty control list yields an empty canvas that still
                // gets the size handler and the shared tail.
                if (thisTemplateSource.QTPControls != null && thisTemplateSource.QTPControls.Count > 0)
                {
                    foreach (QTPControl thisChild in thisTemplateSource.QTPControls)
                    {
                        // Each copied control gets a fresh id from GetNextID in place of the id
                        // read from the template. Its nested QTChildren and SubChildren lists are
                        // renumbered by UpdateChildIDs.
                        thisChild.Id = GetNextID();
                        if (thisChild.QTChildren != null && thisChild.QTChildren.Count>0)
                            UpdateChildIDs(thisChild.QTChildren);
                        if (thisChild.SubChildren != null && thisChild.SubChildren.Count>0)
                            UpdateChildIDs(thisChild.SubChildren);
                        // PrepareSubChild receives the child, the viewer and both zoom factors
                        // before the child is made non-hit-testable. The child is then recorded in
                        // SubChildren and built onto the viewer canvas.
                        PrepareSubChild(thisChild, thisControl, zoomWidth, zoomHeight);
                        thisChild.isHitTest = false;
                        thisControl.SubChildren.Add(thisChild);
                        AddFEFromControl(thisCanvas, thisChild, false);
                    }
                }
                // The same SizeChanged handler as groups is attached, after all child elements
                // exist.
                thisCanvas.SizeChanged += new SizeChangedEventHandler(thisCanvas_SizeChanged);
                thisFE = thisCanvas;
            }


            // A web browser control is drawn as a light blue box with a black outline, with no
            // browser content created.
            if (thisControl.Type.ToUpper() == "WEBBROWSER")
            {
                thisFE = new Border() { Background = new SolidColorBrush(Colors.LightBlue), BorderBrush = new SolidColorBrush(Colors.Black), BorderThickness = new Thickness(1) };
            }


            // An ABROWSER hosts an Awesomium WebControl inside a border, loading WebBrowserURL at
            // build time.
            if (thisControl.Type.ToUpper() == "ABROWSER")
            { 
                Border thisBorder = new Border();
                Awesomium.Windows.Controls.WebControl thisIE = new Awesomium.Windows.Controls.WebControl();
                thisBorder.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(1, 128, 128, 128));
                thisIE.RenderTransformOrigin = new Point(0.5, 0.5);
                RotateTransform rotate = new RotateTransform();
                BindingOperations.SetBinding(rotate, System.Windows.Media.RotateTransform.AngleProperty, CreateBinding(thisControl, "Angle"));
                thisIE.LayoutTransform = rotate;
                thisIE.IsHitTestVisible = false;
                thisFE = thisBorder;
                // The Uri constructor throws on a null or non-absolute string, so WebBrowserURL
                // has to hold a full address when this runs.
                thisIE.Source = new Uri(thisControl.WebBrowserURL);
                // Background, border colour and thickness are bound on the web control through the
                // Border dependency properties, using the usual colour converter.
                Binding backbinding = CreateBinding(thisControl, "Background",new QTPColorConverter(GetMediaFolder()));
                thisIE.SetBinding(Border.BackgroundProperty, backbinding);
                Binding borderColorbinding = CreateBinding(thisControl, "BorderColor",new QTPColorConverter(GetMediaFolder()));
                thisIE.SetBinding(Border.BorderBrushProperty, borderColorbinding);
                thisIE.SetBinding(Border.BorderThicknessProperty, CreateBinding(thisControl, "BorderThickness"));

                // ABrowsers is created on first use, and every web control built here is added to
                // it.
                if (ABrowsers == null) ABrowsers = new List<Awesomium.Windows.Controls.WebControl>();

                // Nearest-neighbour scaling, no keyboard focus and a transparent surface are set
                // before the control is stored and placed in the border.
                RenderOptions.SetBitmapScalingMode(thisIE, BitmapScalingMode.NearestNeighbor);
                thisIE.Focusable = false;

                thisIE.IsTransparent = true;

                ABrowsers.Add(thisIE);
                thisBorder.Child = thisIE;
                
                }


            // A VLC player control is drawn as a dark olive green box with a black outline,
            // without a media player.
            if (thisControl.Type.ToUpper() == "VLCPLAYER")
            {
                thisFE = new Border() { Background = new SolidColorBrush(Colors.DarkOliveGreen), BorderBrush = new SolidColorBrush(Colors.Black), BorderThickness = new Thickness(1) };
            }

            // A data grid is a read-only DataGrid inside a border, with one template column for
            // each header control.
            if (thisControl.Type.ToUpper() == "DATAGRID")
            {
                Border thisBorder = new Border();

                DataGrid thisDataGrid = new DataGrid();
                // The grid hides its vertical scroll bar, virtualizes rows and columns, and
                // disables sorting, adding, deleting and row resizing. It is a display, not an
                // editor.
                thisDataGrid.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                // An AlternationCount of 2 gives rows alternation indexes 0, 1, 0, 1 and so on.
                // The two row triggers below style on these values.
                thisDataGrid.AlternationCount = 2;
                
                thisBorder.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(1, 128, 128, 128));
                thisDataGrid.EnableRowVirtualization = true;
                thisDataGrid.EnableColumnVirtualization = true;
                // GridLines is mapped to the grid's lines visibility by GridlinesConverter.
                thisDataGrid.SetBinding(DataGrid.GridLinesVisibilityProperty, CreateBinding(thisControl,"GridLines",new GridlinesConverter()));           
                thisDataGrid.CanUserSortColumns = false;
                thisDataGrid.AutoGenerateColumns = false;
                thisDataGrid.CanUserAddRows = false;
                thisDataGrid.CanUserDeleteRows = false;
                thisDataGrid.CanUserResizeRows = false;
                thisDataGrid.IsReadOnly = true;

                thisDataGrid.RenderTransformOrigin = new Point(0.5, 0.5);
                RotateTransform rotate = new RotateTransform();
                BindingOperations.SetBinding(rotate, System.Windows.Media.RotateTransform.AngleProperty, CreateBinding(thisControl, "Angle"));
                thisDataGrid.LayoutTransform = rotate;

                thisDataGrid.IsHitTestVisible = false;

                thisFE = thisBorder;
                thisBorder.Child = thisDataGrid;

                thisDataGrid.SetBinding(DataGrid.BackgroundProperty, CreateBinding(thisControl, "Background",new QTPColorConverter(GetMediaFolder())));
                thisDataGrid.SetBinding(DataGrid.BorderBrushProperty, CreateBinding(thisControl, "BorderColor",new QTPColorConverter(GetMediaFolder())));
                thisDataGrid.SetBinding(DataGrid.BorderThicknessProperty, CreateBinding(thisControl, "BorderThickness"));

                thisFE = thisBorder;

                // Header i is paired with QTPDataGridCells[i]. The cell list must have at least as
                // many entries as the header list, or the indexer throws. A new grid has no header
                // list yet and shows no columns.
                int cellitem = 0;
                foreach (QTPControl currentHeader in thisControl.QTPDataGridHeaders ?? new List<QTPControl>())
                {
                    DataGridTemplateColumn thiscolumn = new DataGridTemplateColumn();
                    
                    // Column width is chosen in this order: a positive header Width gives fixed
                    // pixels. Otherwise ExpandColumn gives one star share, FitHeader sizes to the
                    // header, and the fallback sizes to the cells. For example, Width 0 with
                    // ExpandColumn and FitHeader both set still gives a star column.
                    if (currentHeader.Width > 0)
                    {
                        thiscolumn.SetValue(DataGridColumn.WidthProperty, new DataGridLength(currentHeader.Width, DataGridLengthUnitType.Pixel));
                    }
                    else if (currentHeader.ExpandColumn)
                    {
                        thiscolumn.SetValue(DataGridColumn.WidthProperty, new DataGridLength(1, DataGridLengthUnitType.Star));
                    }
                    else if (currentHeader.FitHeader)
                    {
                        thiscolumn.SetValue(DataGridColumn.WidthProperty, new DataGridLength(1, DataGridLengthUnitType.SizeToHeader));
                    }
                    else
                    {
                        thiscolumn.SetValue(DataGridColumn.WidthProperty, new DataGridLength(1, DataGridLengthUnitType.SizeToCells));
                    }

                    // The header template is a Border holding a TextBlock, built with
                    // FrameworkElementFactory so each header instance gets its own copy.
                    FrameworkElementFactory headerfactory = new FrameworkElementFactory(typeof(Border));


                    FrameworkElementFactory headertextfactory = new FrameworkElementFactory(typeof(TextBlock));

                    

                    // Padding and header font settings come from the grid control, while text,
                    // wrapping and alignment come from this header control.
                    headertextfactory.SetBinding(TextBlock.PaddingProperty, CreateBinding(thisControl, "Padding"));
                    headertextfactory.SetBinding(TextBlock.TextProperty, CreateBinding(currentHeader, "Text"));
                    headertextfactory.SetBinding(TextBlock.FontFamilyProperty, CreateBinding(thisControl, "HeaderFontFamily",new QTPFontFamilyConverter()));
                    headertextfactory.SetBinding(TextBlock.FontSizeProperty, CreateBinding(thisControl, "HeaderFontSize"));
                    headertextfactory.SetBinding(TextBlock.FontWeightProperty, CreateBinding(thisControl, "HeaderFontWeight", new QTPFontWeightConverter()));
                    headertextfactory.SetBinding(TextBlock.FontStyleProperty, CreateBinding(thisControl, "HeaderFontStyle", new QTPFontStyleConverter()));
                    headertextfactory.SetBinding(TextBlock.TextWrappingProperty, CreateBinding(currentHeader,"WrapDataGridText",new QTPTextWrapConverter()));
                    headertextfactory.SetBinding(TextBlock.TextAlignmentProperty, CreateBinding(currentHeader, "TextAlignment", new QTPDGTextAlignmentConverter()));
                    



                    headerfactory.AppendChild(headertextfactory);

                    DataTemplate hTemplate = new DataTemplate();
                    hTemplate.VisualTree = headerfactory;
                    thiscolumn.HeaderTemplate = hTemplate;

                    // cellitem advances once per header, so header i is matched with
                    // QTPDataGridCells[i].
                    QTPControl currentcells = thisControl.QTPDataGridCells[cellitem];
                    FrameworkElementFactory factory = new FrameworkElementFactory(typeof(Border));

                    FrameworkElementFactory textfactory = new FrameworkElementFactory(typeof(TextBlock));
                    factory.AppendChild(textfactory);

                    // The cell text binding has no Source, so its DataPath resolves against each
                    // row's data item. StringFormat formats the value; for example, N2 shows
                    // 3.14159 as 3.14.
                    Binding cellTextBinding = new Binding();
                    cellTextBinding.Path = new PropertyPath(currentcells.DataPath);
                    textfactory.SetBinding(TextBlock.TextProperty, cellTextBinding);
                    cellTextBinding.StringFormat = currentcells.StringFormat;

                    // Cell padding comes from the grid control, while alignment and wrapping come
                    // from the cell control.
                    textfactory.SetBinding(TextBlock.PaddingProperty, CreateBinding(thisControl, "Padding"));
                    textfactory.SetBinding(TextBlock.TextAlignmentProperty, CreateBinding(currentcells, "TextAlignment", new QTPDGTextAlignmentConverter()));
                    textfactory.SetBinding(TextBlock.TextWrappingProperty, CreateBinding(currentcells, "WrapDataGridText", new QTPTextWrapConverter()));

                    DataTemplate cTemplate = new DataTemplate();
                    cTemplate.VisualTree = factory;
                    thiscolumn.CellTemplate = cTemplate;
                    thisDataGrid.Columns.Add(thiscolumn);

                    // For a fixed-width column that does not expand, both header and cell text are
                    // bound to the header's Width and the column width is set to it again.
                    // Otherwise the header text width follows the column's ActualWidth.
                    if (currentHeader.Width > 0& !currentHeader.ExpandColumn)
                    {
                        textfactory.SetBinding(TextBlock.WidthProperty, CreateBinding(currentHeader, "Width"));
                        headertextfactory.SetBinding(TextBlock.WidthProperty, CreateBinding(currentHeader, "Width"));
                        thiscolumn.Width = (DataGridLength)currentHeader.Width;
                    }
                    else
                    {
                        // The binding's source is the column itself, so the header text is sized
                        // by whatever width the star or auto sizing produces.
                        Binding lengthDataBinding = new Binding();
                        lengthDataBinding.Source = thiscolumn;
                        lengthDataBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        lengthDataBinding.Path = new PropertyPath("ActualWidth");

                        headertextfactory.SetBinding(TextBlock.WidthProperty, lengthDataBinding);
                    }

                    // The header style sets alignment from the header's TextAlignment, a
                    // transparent background, the grid's header colour, and black borders whose
                    // thickness depends on GridLines.
                    Style HeaderStyle = new Style();
                    
                    HeaderStyle.Setters.Add(new Setter(Control.HorizontalAlignmentProperty, CreateBinding(currentHeader, "TextAlignment", new QTPDGHorizontalAlignmentConverter())));
                    HeaderStyle.Setters.Add(new Setter(Control.BackgroundProperty, new System.Windows.Media.SolidColorBrush(Colors.Transparent)));
                    HeaderStyle.Setters.Add(new Setter(Control.ForegroundProperty, CreateBinding(thisControl, "HeaderColor",new QTPColorConverter(GetMediaFolder()))));
                    HeaderStyle.Setters.Add(new Setter(Control.BorderBrushProperty, new System.Windows.Media.SolidColorBrush(Colors.Black)));
                    HeaderStyle.Setters.Add(new Setter(Control.BorderThicknessProperty, CreateBinding(thisControl, "GridLines",new HeaderGridlinesConverter())));
                    thiscolumn.HeaderStyle = HeaderStyle;
                    cellitem++;
                }

                // Data is loaded only when DataSourceFileName is neither null nor empty. Otherwise
                // the grid shows headers with no rows.
                if (thisControl.DataSourceFileName != null && thisControl.DataSourceFileName != "")
                {
                    SetDataGridDataSource(thisDataGrid, thisControl.DataSourceFileName);
                }

                // The header background comes from HeaderBackground. It sits on the grid's column
                // header style, while the per-column style above leaves its own background
                // transparent.
                Style columHeaderStyle = new Style();
                columHeaderStyle.Setters.Add(new Setter(Control.BackgroundProperty, CreateBinding(thisControl, "HeaderBackground",new QTPColorConverter(GetMediaFolder()))));
                thisDataGrid.ColumnHeaderStyle = columHeaderStyle;

                Style rowStyle = new Style();

                // Rows at alternation index 0 use the Row properties and rows at index 1 use the
                // AltRow properties. For example, the third row, with index 2 mod 2 = 0, looks
                // like the first.
                Trigger rowTrigger1 = new Trigger();
                rowTrigger1.Property = DataGrid.AlternationIndexProperty;
                rowTrigger1.Value = 0;
                rowTrigger1.Setters.Add(new Setter(Control.BackgroundProperty, CreateBinding(thisControl, "RowBackground",new QTPColorConverter(GetMediaFolder()))));
                rowTrigger1.Setters.Add(new Setter(Control.ForegroundProperty, CreateBinding(thisControl, "RowColor",new QTPColorConverter(GetMediaFolder()))));
                rowTrigger1.Setters.Add(new Setter(Control.FontFamilyProperty, CreateBinding(thisControl, "RowFontFamily",new QTPFontFamilyConverter())));
                rowTrigger1.Setters.Add(new Setter(Control.FontSizeProperty, CreateBinding(thisControl, "RowFontSize")));
                rowTrigger1.Setters.Add(new Setter(Control.FontWeightProperty, CreateBinding(thisControl, "RowFontWeight", new QTPFontWeightConverter())));
                rowTrigger1.Setters.Add(new Setter(Control.FontStyleProperty, CreateBinding(thisControl, "RowFontStyle", new QTPFontStyleConverter())));
                rowStyle.Triggers.Add(rowTrigger1);

                Trigger rowTrigger2 = new Trigger();
                rowTrigger2.Property = DataGrid.AlternationIndexProperty;
                rowTrigger2.Value = 1;
                rowTrigger2.Setters.Add(new Setter(Control.BackgroundProperty, CreateBinding(thisControl, "AltRowBackground",new QTPColorConverter(GetMediaFolder()))));
                rowTrigger2.Setters.Add(new Setter(Control.ForegroundProperty, CreateBinding(thisControl, "AltRowColor",new QTPColorConverter(GetMediaFolder()))));
                rowTrigger2.Setters.Add(new Setter(Control.FontFamilyProperty, CreateBinding(thisControl, "altRowFontFamily",new QTPFontFamilyConverter())));
                rowTrigger2.Setters.Add(new Setter(Control.FontSizeProperty, CreateBinding(thisControl, "altRowFontSize")));
                rowTrigger2.Setters.Add(new Setter(Control.FontWeightProperty, CreateBinding(thisControl, "AltRowFontWeight", new QTPFontWeightConverter())));
                rowTrigger2.Setters.Add(new Setter(Control.FontStyleProperty, CreateBinding(thisControl, "AltRowFontStyle", new QTPFontStyleConverter())));
                rowStyle.Triggers.Add(rowTrigger2);
                
                thisDataGrid.RowStyle = rowStyle;

                // Only column headers are shown, so no row header strip appears on the left.
                thisDataGrid.HeadersVisibility = DataGridHeadersVisibility.Column;
            }
            // A data list is a ListBox whose items each render a copy of a template file, arranged
            // in a virtualizing stack panel.
            if (thisControl.Type.ToUpper() == "DATALIST")
            {
                ListBox thisDataList = new ListBox();
                thisDataList.Margin = new Thickness(0);
                // The list is disabled rather than made non-hit-testable, unlike the data view
                // below, so it does not respond to input here.
                thisDataList.IsEnabled = false;
                thisDataList.Tag = thisControl.Id.ToString();
                thisFE = thisDataList;

                thisDataList.RenderTransformOrigin = new Point(0.5, 0.5);
                RotateTransform rotate = new RotateTransform();
                BindingOperations.SetBinding(rotate, System.Windows.Media.RotateTransform.AngleProperty, CreateBinding(thisControl, "Angle"));
                thisDataList.LayoutTransform = rotate;

                Binding backbinding = CreateBinding(thisControl, "Background",new QTPColorConverter(GetMediaFolder()));
                thisDataList.SetBinding(ListBox.BackgroundProperty, backbinding);
                Binding borderColorbinding = CreateBinding(thisControl, "BorderColor",new QTPColorConverter(GetMediaFolder()));
                thisDataList.SetBinding(Border.BorderBrushProperty, borderColorbinding);
                thisDataList.SetBinding(Border.BorderThicknessProperty, CreateBinding(thisControl, "BorderThickness"));


                FrameworkElementFactory factory = new FrameworkElementFactory(typeof(Canvas));
                
                // The item template is opened from ItemsTemplateFileName. If it fails to open, the
                // method returns without adding anything and without showing a message, unlike the
                // template viewer.
                QTPTemplate thisTemplate = OpenTemplate(thisControl.ItemsTemplateFileName);

                if (thisTemplate == null) { return; }
                thisControl.DataSourceFileName = thisControl.DataSourceFileName;

                // The item canvas background binds to the opened template object itself, not to
                // the list control.
                Binding BackgroundBinding = new Binding();
                BackgroundBinding.Source = thisTemplate;
                BackgroundBinding.Converter = new QTPColorConverter(GetMediaFolder());
                BackgroundBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                BackgroundBinding.Path = new PropertyPath("Background");
                factory.SetBinding(Canvas.BackgroundProperty, BackgroundBinding);
                
                // Each template cell is 100 units. For example, a 3-column, 2-row template gives
                // items 300 wide and 200 tall.
                factory.SetValue(Canvas.WidthProperty, thisTemplate.Columns * 100);
                factory.SetValue(Canvas.HeightProperty, thisTemplate.Rows * 100);

                // Template controls are added to the item factory through AddFEFFromControl, which
                // works on element factories instead of live elements.
                foreach (QTPControl thisControlInTemplate in thisTemplate.QTPControls)
                {
                    AddFEFFromControl(factory, thisControlInTemplate );
                }

                ItemsPanelTemplate thisTemplateItemsPanel = new ItemsPanelTemplate();
                FrameworkElementFactory stackPanelFactory = null;
                stackPanelFactory = new FrameworkElementFactory(typeof(VirtualizingStackPanel));

                // An Orientation of HORIZONTAL in any letter case stacks items side by side. Every
                // other value stacks them vertically.
                if (thisControl.Orientation.ToUpper()=="HORIZONTAL")
                {
                    stackPanelFactory.SetValue(VirtualizingStackPanel.OrientationProperty, Orientation.Horizontal);
                }
                else
                {
                    stackPanelFactory.SetValue(VirtualizingStackPanel.OrientationProperty, Orientation.Vertical);
                }


                thisTemplateItemsPanel.VisualTree = stackPanelFactory;
                thisDataList.ItemsPanel = thisTemplateItemsPanel;
                DataTemplate ItemTemplate = new DataTemplate();
                ItemTemplate.VisualTree = factory;

                thisDataList.ItemTemplate = ItemTemplate;
                // The data source is set after the item panel and item template are in place, and
                // the Loaded handler is attached last.
                SetDataListDataSource(thisDataList, thisControl.DataSourceFileName);
                thisDataList.Loaded += new RoutedEventHandler(thisListBox_Loaded);
                }

            // A data view is a ListBox of template items laid out in a virtualizing tile panel
            // instead of a stack. It ignores hit tests instead of being disabled.
            if (thisControl.Type.ToUpper() == "DATAVIEW")
            {
                ListBox thisTileList = new ListBox();
                thisTileList.Loaded += new RoutedEventHandler(thisListBox_Loaded);
                thisTileList.Margin = new Thickness(0);
                thisTileList.Padding = new Thickness(0);
                thisTileList.Tag = thisControl.Id.ToString();
                thisFE = thisTileList;
                

                thisTileList.RenderTransformOrigin = new Point(0.5, 0.5);
                RotateTransform rotate = new RotateTransform();
                BindingOperations.SetBinding(rotate, System.Windows.Media.RotateTransform.AngleProperty, CreateBinding(thisControl, "Angle"));
                thisTileList.LayoutTransform = rotate;
                thisTileList.IsHitTestVisible = false;

                Binding backbinding = CreateBinding(thisControl, "Background", new QTPColorConverter(GetMediaFolder()));
                thisTileList.SetBinding(ListBox.BackgroundProperty, backbinding);
                Binding borderColorbinding = CreateBinding(thisControl, "BorderColor", new QTPColorConverter(GetMediaFolder()));
                thisTileList.SetBinding(Border.BorderBrushProperty, borderColorbinding);
                thisTileList.SetBinding(Border.BorderThicknessProperty, CreateBinding(thisControl, "BorderThickness"));

                FrameworkElementFactory factory = new FrameworkElementFactory(typeof(Canvas));
                // A top margin of -2 shifts each item canvas up by two units within its tile.
                factory.SetValue(Canvas.MarginProperty, new Thickness(0,-2,0,0));
                QTPTemplate thisTemplate = OpenTemplate(thisControl.ItemsTemplateFileName);
                if (thisTemplate == null) { return; }
                thisControl.DataSourceFileName = thisControl.DataSourceFileName;

                factory.SetValue(Canvas.WidthProperty, thisTemplate.Columns * 100);
                factory.SetValue(Canvas.HeightProperty, thisTemplate.Rows * 100);
                Binding BackgroundBinding = new Binding();
                BackgroundBinding.Source = thisTemplate;
                BackgroundBinding.Converter = new QTPColorConverter(GetMediaFolder());
                BackgroundBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                BackgroundBinding.Path = new PropertyPath("Background");
                factory.SetBinding(Canvas.BackgroundProperty, BackgroundBinding);

                foreach (QTPControl thisControlInTemplate in thisTemplate.QTPControls)
                {
                    AddFEFFromControl(factory, thisControlInTemplate);
                }

                ItemsPanelTemplate thisTemplateItemsPanel = new ItemsPanelTemplate();
                FrameworkElementFactory tilePanelFactory = null;

                // Horizontal orientation uses HorizontalVirtualizingTilePanel and any other value
                // uses VirtualizingTilePanel. Both get a tile size of Columns × 100 by Rows × 100.
                if (thisControl.Orientation.ToUpper() == "HORIZONTAL")
                {
                    tilePanelFactory = new FrameworkElementFactory(typeof(HorizontalVirtualizingTilePanel));
                    tilePanelFactory.SetValue(HorizontalVirtualizingTilePanel.HorizontalChildWidthProperty, thisTemplate.Columns * 100);
                    tilePanelFactory.SetValue(HorizontalVirtualizingTilePanel.HorizontalChildHeightProperty, thisTemplate.Rows * 100);
                } 
                else
                {
                    tilePanelFactory = new FrameworkElementFactory(typeof(VirtualizingTilePanel));
                    tilePanelFactory.SetValue(VirtualizingTilePanel.ChildWidthProperty, thisTemplate.Columns * 100);
                    tilePanelFactory.SetValue(VirtualizingTilePanel.ChildHeightProperty, thisTemplate.Rows * 100);
                }



                thisTemplateItemsPanel.VisualTree = tilePanelFactory;
                thisTileList.ItemsPanel = thisTemplateItemsPanel;
                DataTemplate ItemTemplate = new DataTemplate();
                ItemTemplate.VisualTree = factory;
                thisTileList.ItemTemplate = ItemTemplate;
                SetDataListDataSource(thisTileList, thisControl.DataSourceFileName);
            }

            // When no kind block produced an element, a message names the unknown type.
            // CUSTOMCONTROL is skipped silently.
            if (thisFE == null) 
            {
                if (thisControl.Type.ToUpper() != "CUSTOMCONTROL")
                {
                    ShowMessage("Error Creating Control Type : "+thisControl.Type);
                }
                return;
            }

            // The control's Id is stored as a string in Tag, linking the element back to its
            // control.
            thisFE.Tag = thisControl.Id.ToString();
            thisFE.SetBinding(IsEnabledProperty, CreateBinding(thisControl, "isEnabled"));
            thisFE.SetBinding(Panel.ZIndexProperty, CreateBinding(thisControl, "ZIndex"));
            // A frozen control gets a fixed opacity of 0.3 and ignores hit tests. These are set
            // values, not bindings, so later changes to Opacity or isHitTest do not show until the
            // element is rebuilt.
            if (thisControl.isFrozen)
            {
                thisFE.SetValue(OpacityProperty, 0.3);
                thisFE.SetValue(IsHitTestVisibleProperty,false);
            }
            else
            {
                thisFE.SetBinding(OpacityProperty, CreateBinding(thisControl, "Opacity"));
                // For a control that is not frozen, hit testing is copied once from isHitTest,
                // which groups and template viewers set to false for their children.
                thisFE.IsHitTestVisible = thisControl.isHitTest;
            }
            // Top and Left are attached Canvas properties, so they position the element only while
            // its parent is a Canvas, as TargetCanvas is.
            thisFE.SetBinding(Canvas.TopProperty, CreateBinding(thisControl, "Top"));
            thisFE.SetBinding(Canvas.LeftProperty, CreateBinding(thisControl, "Left"));

            // The original position and size are recorded from the control's values at build time,
            // after the bindings are set and before the element joins the canvas.
            thisControl.OriginalTop = thisControl.Top;
            thisControl.OriginalLeft = thisControl.Left;

            thisFE.SetBinding(FrameworkElement.WidthProperty,CreateBinding(thisControl, "Width"));            
            thisFE.SetBinding(FrameworkElement.HeightProperty, CreateBinding(thisControl, "Height"));

            thisControl.OriginalWidth = thisControl.Width;
            thisControl.OriginalHeight = thisControl.Height;

            // DropShadow is turned into the element's Effect by DropShadowConverter.
            Binding DropShadowBinding = CreateBinding(thisControl, "DropShadow",new DropShadowConverter());
            thisFE.SetBinding(UIElement.EffectProperty, DropShadowBinding);

            // The element joins the canvas before SelectElement is called, and the MouseDown
            // handler is attached after selection.
            TargetCanvas.Children.Add(thisFE);
            if (isSelected) SelectElement(thisFE);
            thisFE.MouseDown += new MouseButtonEventHandler(thisFE_MouseDown);

        }
    }
}
