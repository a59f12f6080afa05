/*
 * Converts the editor's template, control, program, macro, filter and data-source objects to UTF-8
 * XML strings with XmlSerializer and back, and runs the editor canvas view: zoom, Space-drag
 * panning, the canvas context menu and rebuilding the canvas from the template. On first load the
 * control binds the sizes of the canvas, border and grid layer to the template's Columns and Rows,
 * adds the grid layer, fits the zoom and builds the children from WorkspaceTemplate.QTPControls.
 * RefreshTemplate can be called again later to drop every canvas child and create it again.
 * GetNextID and GetNextZIndex walk the control tree to give out the next number, and they keep
 * running maxima in fields.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using QwikTouchProControls;
using Microsoft.Win32;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for QTPEditorWorkSpace.xaml
    /// </summary>
    public partial class QTPEditorWorkSpace : UserControl
    {

        #region MacroConditions

        /// <summary>
        /// Reads the whole file as text, passes it through QTPFileOps.Decrypt and deserializes the
        /// result as a list of Filter. The reader is closed only after deserializing, so an
        /// exception from reading, decrypting or parsing propagates to the caller without reaching
        /// the Close call.
        /// </summary>
        public List<QwikTouchProControls.Filter> OpenQTPMacroConditions(String FileName)
        {
            List<QwikTouchProControls.Filter> conditions;
            StreamReader reader = File.OpenText(FileName);
            string qtpFile = null;
            qtpFile = reader.ReadToEnd();
            // The cast is safe only because DeserializeQTPMacroConditions builds its serializer
            // for List<Filter>, so the two must keep the same type.
            conditions = (List<Filter>)DeserializeQTPMacroConditions(QwikTouchProControls.QTPFileOps.Decrypt(qtpFile));
            reader.Close();
            reader.Dispose();
            return conditions;
        }
        #endregion

        #region XML Node Handling
        /// <summary>
        /// Writes pObject as XML with a serializer fixed to QTPTemplate and returns the text, or
        /// null after showing a message box if serializing throws. Callers must be ready for a null
        /// result.
        /// </summary>
        public string SerializeQTTemplate(object pObject)
        {
            try
            {
                string XmlizedString = null;
                MemoryStream memoryStream = new System.IO.MemoryStream();
                XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(QwikTouchProControls.QTPTemplate));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
                xs.Serialize(xmlTextWriter, pObject);
                // BaseStream is the same MemoryStream given to the writer, so ToArray returns the
                // bytes the serializer has just written.
                memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
                XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
                memoryStream.Close();
                memoryStream.Dispose();
                return XmlizedString;
            }
            catch (Exception ex)
            {
                // XmlSerializer reports a failure as an InvalidOperationException whose
                // InnerException holds the real cause, so the inner exception is what gets shown.
                MessageBox.Show(ex.InnerException.ToString());
                return null;
            }
        }

        /// <summary>
        /// Same steps as SerializeQTTemplate, but the serializer is fixed to QTPControl, so pObject
        /// must be a QTPControl.
        /// </summary>
        public string SerializeQTControl(object pObject)
        {
            try
            {
                string XmlizedString = null;
                MemoryStream memoryStream = new System.IO.MemoryStream();
                XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(QwikTouchProControls.QTPControl));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
                xs.Serialize(xmlTextWriter, pObject);
                memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
                XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
                memoryStream.Close();
                memoryStream.Dispose();
                return XmlizedString;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.InnerException.ToString());
                return null;
            }
        }

        /// <summary>
        /// Same steps as SerializeQTTemplate, with the serializer fixed to QTPProgram.
        /// </summary>
        public string SerializeQTPProgram(object pObject)
        {
            try
            {
                string XmlizedString = null;
                MemoryStream memoryStream = new System.IO.MemoryStream();
                XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(QwikTouchProControls.QTPProgram));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
                xs.Serialize(xmlTextWriter, pObject);
                memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
                XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
                memoryStream.Close();
                memoryStream.Dispose();
                return XmlizedString;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.InnerException.ToString());
                return null;
            }
        }

        /// <summary>
        /// Picks the serializer from the exact runtime type of pObject: GenericDataSource,
        /// QTPMacroDef, QTPMacroAction or List&lt;Filter&gt;. Because the test compares with ==, a
        /// subclass of any of these does not match and falls to the error branch.
        /// </summary>
        public string SerializeQTPObject(object pObject)
        {
            try
            {
                string XmlizedString = null;
                MemoryStream memoryStream = new System.IO.MemoryStream();
                XmlSerializer xs = null;

                if (pObject.GetType() == typeof(QwikTouchProControls.DataSources.GenericDataSource))
                {
                    xs = new System.Xml.Serialization.XmlSerializer(typeof(QwikTouchProControls.DataSources.GenericDataSource));
                }
                else if (pObject.GetType() == typeof(QwikTouchProControls.QTPMacroDef))
                {
                    xs = new System.Xml.Serialization.XmlSerializer(typeof(QwikTouchProControls.QTPMacroDef));
                }
                else if (pObject.GetType() == typeof(QwikTouchProControls.QTPMacroAction))
                {
                    xs = new System.Xml.Serialization.XmlSerializer(typeof(QwikTouchProControls.QTPMacroAction));
                }
                else if (pObject.GetType() == typeof(List<QwikTouchProControls.Filter>))
                {
                    xs = new System.Xml.Serialization.XmlSerializer(typeof(List<QwikTouchProControls.Filter>));
                }
                else
                {

                    // An unsupported type shows "Error Saving" and returns null without writing
                    // anything.
                    ShowMessage("Error Saving");
                    return null;
                }

                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
                xs.Serialize(xmlTextWriter, pObject);
                memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
                XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
                memoryStream.Close();
                memoryStream.Dispose();
                return XmlizedString;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.InnerException.ToString());
                return null;
            }
        }

        /// <summary>
        /// Accepts only an object whose runtime type is exactly List&lt;QTPMacroDef&gt;; any other
        /// type shows "Error Saving" and returns null.
        /// </summary>
        public string SerializeQTPMacroDefs(object pObject)
        {
            try
            {
                string XmlizedString = null;
                MemoryStream memoryStream = new System.IO.MemoryStream();
                XmlSerializer xs = null;

                if (pObject.GetType() == typeof(List<QwikTouchProControls.QTPMacroDef>))
                {
                    xs = new System.Xml.Serialization.XmlSerializer(typeof(List<QwikTouchProControls.QTPMacroDef>));
                }
                else
                {
                    ShowMessage("Error Saving");
                    return null;
                }

                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
                xs.Serialize(xmlTextWriter, pObject);
                memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
                XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
                memoryStream.Close();
                memoryStream.Dispose();
                return XmlizedString;
            }
            catch (Exception ex)
            {
                // Unlike the other serializers, this shows the whole exception text and not only
                // the inner exception.
                MessageBox.Show(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Reads a single QTPMacroDef, not a list; DeserializeQTPMacroDefsList reads the
        /// List&lt;QTPMacroDef&gt; written by SerializeQTPMacroDefs. A null string becomes a null
        /// byte array, and the MemoryStream constructor then throws ArgumentNullException.
        /// </summary>
        public object DeserializeQTPMacroDefs(string pXmlizedString)
        {
            XmlSerializer xs = new XmlSerializer(typeof(QTPMacroDef));
            MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
            // The serializer reads straight from the MemoryStream. Malformed XML or a root element
            // of the wrong type throws InvalidOperationException, and this method does not catch
            // it.
            object pObject = xs.Deserialize(memoryStream);
            memoryStream.Close();
            memoryStream.Dispose();
            return pObject;
        }

        /// <summary>
        /// Reverses SerializeQTPMacroDefs: UTF-8 bytes of the string are parsed as
        /// List&lt;QTPMacroDef&gt;. The result is returned as object, so the caller has to cast it.
        /// </summary>
        public object DeserializeQTPMacroDefsList(string pXmlizedString)
        {
            XmlSerializer xs = new XmlSerializer(typeof(List<QwikTouchProControls.QTPMacroDef>));
            MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
            object pObject = xs.Deserialize(memoryStream);

            memoryStream.Close();
            memoryStream.Dispose();
            return pObject;
        }

        /// <summary>
        /// Parses one QTPMacroAction, the type that SerializeQTPObject writes for an action. Parse
        /// errors propagate to the caller.
        /// </summary>
        public object DeserializeQTPMacroActions(string pXmlizedString)
        {
            XmlSerializer xs = new XmlSerializer(typeof(QTPMacroAction));
            MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
            object pObject = xs.Deserialize(memoryStream);

            memoryStream.Close();
            memoryStream.Dispose();
            return pObject;
        }

        /// <summary>
        /// Parses a List&lt;Filter&gt;, the form SerializeQTPObject writes for filters and the form
        /// OpenQTPMacroConditions expects after decrypting.
        /// </summary>
        public object DeserializeQTPMacroConditions(string pXmlizedString)
        {
            XmlSerializer xs = new XmlSerializer(typeof(List<Filter>));
            MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
            object pObject = xs.Deserialize(memoryStream);
            memoryStream.Close();
            memoryStream.Dispose();
            return pObject;
        }



        /// <summary>
        /// Parses one QTPControl, matching the output of SerializeQTControl. Parse errors propagate
        /// to the caller.
        /// </summary>
        public object DeserializeQTPControl(string pXmlizedString)
        {
            XmlSerializer xs = new XmlSerializer(typeof(QTPControl));
            MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
            object pObject = xs.Deserialize(memoryStream);

            memoryStream.Close();
            memoryStream.Dispose();
            return pObject;
        }

        /// <summary>
        /// Unlike the other readers, this builds its serializer for System.Object instead of a
        /// concrete type.
        /// </summary>
        public object DeserializeQTPObject(string pXmlizedString)
        {
            XmlSerializer xs = new XmlSerializer(typeof(object));
            MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
            object pObject = xs.Deserialize(memoryStream);

            memoryStream.Close();
            memoryStream.Dispose();
            return pObject;
        }

        /// <summary>
        /// Reverses SerializeQTPProgram by parsing the string as a QTPProgram.
        /// </summary>
        public object DeserializeQTPProgram(string pXmlizedString)
        {
            XmlSerializer xs = new XmlSerializer(typeof(QwikTouchProControls.QTPProgram));
            MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
            object pObject = xs.Deserialize(memoryStream);

            memoryStream.Close();
            memoryStream.Dispose();
            return pObject;
        }

        /// <summary>
        /// Reverses SerializeQTTemplate by parsing the string as a QTPTemplate.
        /// </summary>
        public object DeserializeQTTemplate(string pXmlizedString)
        {
            XmlSerializer xs = new XmlSerializer(typeof(QTPTemplate));
            MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
            object pObject = xs.Deserialize(memoryStream);

            memoryStream.Close();
            memoryStream.Dispose();
            return pObject;
        }

        /// <summary>
        /// The one reader that catches its own errors. On a parse failure it shows "Error 826" with
        /// the exception message and returns null, so callers must check for null.
        /// </summary>
        public object DeserializeQTPDataSource(string pXmlizedString)
        {
            XmlSerializer xs = new XmlSerializer(typeof(QwikTouchProControls.DataSources.GenericDataSource));
            MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
            object pObject = null;
            try
            {
                pObject = xs.Deserialize(memoryStream);
            }
            catch (Exception ex)
            {
                ShowMessage("Error 826: " + ex.Message);
            }
            finally
            {
                memoryStream.Close();
                memoryStream.Dispose();
            }

            return pObject;
        }


        /// <summary>
        /// Decodes with a default UTF8Encoding, which puts the replacement character in place of
        /// invalid bytes instead of throwing.
        /// </summary>
        private string UTF8ByteArrayToString(Byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return (constructedString);
        }

        /// <summary>
        /// Returns null for a null string instead of throwing here, which moves the failure to the
        /// MemoryStream constructor in the readers.
        /// </summary>
        private Byte[] StringToUTF8ByteArray(string pXmlString)
        {
            if (pXmlString == null)
                return null;

            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }
        #endregion

        /// <summary>
        /// The public zoom commands below call the private helpers, so outside callers and the
        /// toolbar handlers share one implementation.
        /// </summary>
        public void ZoomToPage()
        {
            AutoFit();
        }

        public void ZoomToWidth()
        {
            ZoomWidth();
        }

        public void ZoomToHeight()
        {
            ZoomHeight();
        }

        public void ZoomToActual()
        {
            ZoomActual();
        }

        /// <summary>
        /// Steps the slider by 0.1, for example from 1.0 to 1.1. The slider keeps its Value inside
        /// its own Minimum and Maximum, so repeated steps stop at the limits.
        /// </summary>
        public void ZoomIn()
        {
            zoomSlider.Value = zoomSlider.Value + 0.1;
        }

        public void ZoomOut()
        {
            zoomSlider.Value = zoomSlider.Value - 0.1;
        }

        /// <summary>
        /// Exposes the routed event SelectedElementChangedEvent as a CLR event, so handlers attach
        /// through AddHandler and RemoveHandler on this element.
        /// </summary>
        public event RoutedEventHandler SelectedElementChanged
        {
            add { AddHandler(SelectedElementChangedEvent, value); }
            remove { RemoveHandler(SelectedElementChangedEvent, value); }
        }



        #region Drag Wheel Pan

        /// <summary>
        /// Panning starts only while Space is held and the pointer is over the ScrollViewer. The
        /// start point and the scroll offsets are recorded so each later move can be measured from
        /// the start of the drag.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (!Keyboard.IsKeyDown(Key.Space))
                return;

            if (this.ScrollViewer.IsMouseOver)
            {
                scrollStartPoint = e.GetPosition(this);
                scrollStartOffset.X = this.ScrollViewer.HorizontalOffset;
                scrollStartOffset.Y = this.ScrollViewer.VerticalOffset;

                // The ScrollAll cursor shows only when the content is larger than the viewport in
                // at least one direction, that is, when there is something to scroll.
                this.Cursor = (this.ScrollViewer.ExtentWidth > this.ScrollViewer.ViewportWidth ||
                    this.ScrollViewer.ExtentHeight > this.ScrollViewer.ViewportHeight) ?
                    Cursors.ScrollAll : Cursors.Arrow;
                // Capturing the mouse makes move and up events come here even when the pointer
                // leaves the control, so the drag ends cleanly.
                this.CaptureMouse();
            }

            // The base is always called and the event is not marked handled, so a Space-click
            // still reaches the canvas handlers.
            base.OnPreviewMouseDown(e);
        }

        /// <summary>
        /// Acts only while this control holds the capture taken in OnPreviewMouseDown.
        /// </summary>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (this.IsMouseCaptured)
            {
                Point currentPoint = e.GetPosition(this);
                // Both branches of each conditional give start minus current, so the offset moves
                // against the pointer and the content follows the mouse. For example, start X 100
                // and current X 130 give delta −30, and a start offset of 200 becomes 170.
                Point delta = new Point(
                  (currentPoint.X > this.scrollStartPoint.X) ? -(currentPoint.X - this.scrollStartPoint.X) : (this.scrollStartPoint.X - currentPoint.X),
                    (currentPoint.Y > this.scrollStartPoint.Y) ? -(currentPoint.Y - this.scrollStartPoint.Y) : (this.scrollStartPoint.Y - currentPoint.Y));

                this.ScrollViewer.ScrollToHorizontalOffset(this.scrollStartOffset.X + delta.X);
                this.ScrollViewer.ScrollToVerticalOffset(this.scrollStartOffset.Y + delta.Y);
            }

            base.OnPreviewMouseMove(e);
        }

        /// <summary>
        /// Ending the drag puts the arrow cursor back and releases the capture, which stops
        /// OnPreviewMouseMove from scrolling.
        /// </summary>
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            if (this.IsMouseCaptured)
            {
                this.Cursor = Cursors.Arrow;
                this.ReleaseMouseCapture();
            }

            base.OnPreviewMouseUp(e);
        }
        #endregion


        double SnapWidth = 10;
        double SnapHeight = 10;

        /// <summary>
        /// The startup folder is stored before InitializeComponent, so it is already set while the
        /// XAML tree is being built.
        /// </summary>
        public QTPEditorWorkSpace(string StartupFolder)
        {
            _startupFolder = StartupFolder;
            InitializeComponent();
        }

        /// <summary>
        /// Builds the context menu for the empty canvas. Each item is tied to a routed command on
        /// MainWindow, so enabling and running it depend on that command's bindings.
        /// </summary>
        private void AddCanvasContextMenu()
        {
            var cm = new System.Windows.Controls.ContextMenu();

            var item = new MenuItem();
            item.Name = "mnuMainCanvasPaste";
            item.Header = "Paste";
            item.Command = MainWindow.PasteCommand;
            // The parameter "MainCanvas" tells the paste command that the canvas itself is the
            // paste target.
            item.CommandParameter = "MainCanvas";
            item.Icon = MenuIcon16x16("Icons/Paste32x32.png");
            cm.Items.Add(item);

            item = new MenuItem();
            item.Name = "mnuMainCanvasEditMacros";
            item.Header = "Edit Macros";
            item.Command = MainWindow.EditTemplateMacrosCommand;
            item.Icon = MenuIcon16x16("Icons/MacroEditor24x24.png");
            cm.Items.Add(item);

            // Background has no command of its own; it only holds the Solid, Gradient, Image and
            // Clear sub-items.
            var mnuBackground = new MenuItem();
            mnuBackground.Name = "mnuBackground";
            mnuBackground.Header = "Background";
            cm.Items.Add(mnuBackground);

            var mnuSolidBackground = new MenuItem();
            mnuSolidBackground.Name = "mnuSolidBackground";
            mnuSolidBackground.Header = "Solid";
            mnuSolidBackground.Command = MainWindow.TemplateSolidBackgroundCommand;
            mnuSolidBackground.Icon = MenuIcon16x16("Icons/SolidTemplateBackground32x32.png");
            mnuBackground.Items.Add(mnuSolidBackground);

            var mnuGradientBackground = new MenuItem();
            mnuGradientBackground.Name = "mnuGradientBackground";
            mnuGradientBackground.Header = "Gradient";
            mnuGradientBackground.Command = MainWindow.TemplateGradientBackgroundCommand;
            mnuGradientBackground.Icon = MenuIcon16x16("Icons/GradientTemplateBackground32x32.png");
            mnuBackground.Items.Add(mnuGradientBackground);

            var mnuImageBackground = new MenuItem();
            mnuImageBackground.Name = "mnuImageBackground";
            mnuImageBackground.Header = "Image";
            mnuImageBackground.Command = MainWindow.TemplateImageBackgroundCommand;
            mnuImageBackground.Icon = MenuIcon16x16("Icons/Image32x32.png");
            mnuBackground.Items.Add(mnuImageBackground);

            var mnuClearBackground = new MenuItem();
            mnuClearBackground.Name = "mnuClearBackground";
            mnuClearBackground.Header = "Clear";
            mnuClearBackground.Command = MainWindow.TemplateClearBackgroundCommand;
            mnuClearBackground.Icon = MenuIcon16x16("Icons/Cancel32x32.png");
            mnuBackground.Items.Add(mnuClearBackground);

            item = new MenuItem();
            item.Name = "mnuMainCanvasEditMacros";
            item.Header = "Preview Template";
            item.Command = MainWindow.PreviewTemplateCommand;
            item.Icon = MenuIcon16x16("Icons/Preview32x32.png");
            cm.Items.Add(item);

            item = new MenuItem();
            item.Name = "mnuMainCanvasRefresh";
            item.Header = "Refresh Template";
            item.Command = MainWindow.RefreshTemplateCommand;
            item.Icon = MenuIcon16x16("Icons/Refresh32x32.png");
            cm.Items.Add(item);

            cm.Items.Add(new Separator());

            item = new MenuItem();
            item.Name = "mnuMainCanvasTemplateProperties";
            item.Header = "Properties";
            item.Command = MainWindow.ActiveTemplatePropertiesCommand;
            item.Icon = MenuIcon16x16("Icons/TemplatePropertiesPlain32x32.png");
            cm.Items.Add(item);

            MainCanvas.ContextMenu = cm;
        }

        /// <summary>
        /// Loaded can fire more than once in WPF, for example when the control is added to the
        /// visual tree again. Testing thisGridCanvas for null makes the setup, the handler hookups
        /// and the menu run only the first time.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (thisGridCanvas == null)
            {
                Binding b = new Binding();
                b.Source = WorkspaceTemplate;
                b.Converter = new TemplateSizeConverter();
                b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                b.Path = new PropertyPath("Columns");
                // The border and the canvas share one binding, so both resize together when the
                // template's Columns changes.
                MainBorder.SetBinding(WidthProperty, b);
                MainCanvas.SetBinding(WidthProperty, b);


                Binding h = new Binding();
                h.Source = WorkspaceTemplate;
                h.Converter = new TemplateSizeConverter();
                h.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                h.Path = new PropertyPath("Rows");
                MainBorder.SetBinding(HeightProperty, h);
                MainCanvas.SetBinding(HeightProperty, h);

                // The grid canvas must exist before AddGridCanvas, which returns early while the
                // field is null.
                thisGridCanvas = new GridCanvas(100, 10);
                this.AddGridCanvas();

                // Zoom fitting reads MainCanvas.Width and Height, so it comes after the size
                // bindings have been set.
                AutoFit();
                TemplateBindings();
                RefreshTemplate();


                // The handlers are added only inside the first-load branch, so each one is
                // attached once.
                MainCanvas.PreviewMouseLeftButtonDown += MainCanvas_PreviewMouseLeftButtonDown;
                MainCanvas.PreviewMouseRightButtonDown += MainCanvas_PreviewMouseRightButtonDown;
                MainCanvas.PreviewMouseLeftButtonUp += MainCanvasMouseUp;




                AddCanvasContextMenu();
            }
        }

        /// <summary>
        /// Drops every canvas child and creates the grid layer, the controls and the selection
        /// rectangle again from WorkspaceTemplate. A null template shows a message. A null control
        /// list returns and leaves the canvas as it is.
        /// </summary>
        public void RefreshTemplate()
        {
            if (WorkspaceTemplate == null)
            {
                MessageBox.Show("Workspace is Null");
                return;
            }

            if (WorkspaceTemplate.QTPControls == null)
                return;

            // Clearing first also frees selectionRectangle and the grid canvas from their parent.
            // A WPF element that is still a child of a panel cannot be added again without an
            // exception.
            MainCanvas.Children.Clear();
            this.MainCanvas.UpdateLayout();
            // Forces a full garbage collection straight after the old elements are dropped.
            GC.Collect();

            // The grid layer is added before the controls, so it comes first in the child order
            // and sits under them unless a ZIndex says otherwise.
            AddGridCanvas();

            Binding b = new Binding();
            b.Source = WorkspaceTemplate;
            b.Converter = new QTPColorConverter(GetMediaFolder());
            b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            b.Path = new PropertyPath("Background");

            Binding bWidth = new Binding();
            bWidth.Source = WorkspaceTemplate;
            bWidth.Converter = new TemplateSizeConverter();
            bWidth.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            bWidth.Path = new PropertyPath("Columns");

            Binding bHeight = new Binding();
            bHeight.Source = WorkspaceTemplate;
            bHeight.Converter = new TemplateSizeConverter();
            bHeight.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            bHeight.Path = new PropertyPath("Rows");

            MainCanvas.SetBinding(BackgroundProperty, b);
            MainCanvas.SetBinding(WidthProperty, bWidth);
            MainCanvas.SetBinding(HeightProperty, bHeight);

            MainBorder.SetBinding(WidthProperty, bWidth);
            MainBorder.SetBinding(HeightProperty, bHeight);


            // Each top-level control in the template is turned into a canvas element by
            // AddFEFromControl.
            foreach (QwikTouchProControls.QTPControl NewControl in WorkspaceTemplate.QTPControls)
            {
               AddFEFromControl(MainCanvas, NewControl, false);
            }

            // The selection rectangle is added last, so among children with equal ZIndex it is
            // drawn on top of the controls.
            MainCanvas.Children.Add(selectionRectangle);
            this.MainCanvas.UpdateLayout();
        }

        /// <summary>
        /// Binds only the canvas background. QTPColorConverter receives the media folder so that
        /// template backgrounds can be resolved.
        /// </summary>
        private void TemplateBindings()
        {
            Binding b = new Binding();
            b.Source = WorkspaceTemplate;
            b.Converter = new QTPColorConverter(GetMediaFolder());
            b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            b.Path = new PropertyPath("Background");
            MainCanvas.SetBinding(BackgroundProperty, b);
        }

        private void AddGridCanvas()
        {
            // The grid canvas is made in Loaded; a refresh before that (the preview workspaces)
            // goes without it.
            if (thisGridCanvas == null) return;
            Binding Bw = new Binding();
            Bw.Source = WorkspaceTemplate;
            Bw.Converter = new TemplateSizeConverter();
            Bw.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            Bw.Path = new PropertyPath("Columns");
            thisGridCanvas.SetBinding(WidthProperty, Bw);

            Binding Bh = new Binding();
            Bh.Source = WorkspaceTemplate;
            Bh.Converter = new TemplateSizeConverter();
            Bh.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            Bh.Path = new PropertyPath("Rows");
            thisGridCanvas.SetBinding(HeightProperty, Bh);

            // With hit testing off, clicks pass through the grid lines to the canvas and the
            // controls.
            thisGridCanvas.IsHitTestVisible = false;
            // Removes any GridCanvas that is already a child, so the single instance is never
            // added twice. The type is compared exactly, so subclasses are left in place.
            for (int i = 0; i <= MainCanvas.Children.Count - 1; i++)
            {
                if (MainCanvas.Children[i].GetType() == typeof(GridCanvas))
                {
                    MainCanvas.Children.RemoveAt(i);
                }
            }

            MainCanvas.Children.Add(thisGridCanvas);
        }

        private void ShowMessage(string Message)
        {
            MessageBox.Show(Message);
        }

        /// <summary>
        /// Each wheel notch zooms by one 0.1 step, and a delta of 0 does nothing. Marking the event
        /// handled stops the ScrollViewer from also scrolling its content.
        /// </summary>
        private void ScrollViewer_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                ZoomIn();
            }
            if (e.Delta < 0)
            {
                ZoomOut();
            }
            e.Handled = true;
        }


        /// <summary>
        /// Fits the longer side. A canvas 1920 wide and 1080 high fits by width. Equal sides fit by
        /// height. If either size is still NaN the comparison is false, ZoomHeight's check fails,
        /// and the zoom is left unchanged.
        /// </summary>
        private void AutoFit()
        {
            if (MainCanvas.Width > MainCanvas.Height)
            {
                ZoomToWidth();
            }
            else
            {
                ZoomToHeight();
            }
        }

        private void ZoomActual()
        {
            zoomSlider.Value = 1;
        }

        /// <summary>
        /// The scale is the viewer width divided by the canvas width, minus 0.1 of margin. For
        /// example, a viewer 1000 wide and a canvas 800 wide give 1.25 − 0.1 = 1.15. A width of
        /// zero or NaN skips the change.
        /// </summary>
        private void ZoomWidth()
        {
            if (MainCanvas.Width > 0)
            {
                double newval;
                newval = (ScrollViewer.RenderSize.Width / MainCanvas.Width);
                zoomSlider.Value = newval - 0.1;
            }
        }

        /// <summary>
        /// The same as ZoomWidth for height, but with a margin of 0.06. For example, 600 / 1200 =
        /// 0.5 gives 0.44.
        /// </summary>
        private void ZoomHeight()
        {
            if (MainCanvas.Height > 0)
            {
                double newval;
                newval = (ScrollViewer.RenderSize.Height / MainCanvas.Height);
                zoomSlider.Value = newval - 0.06;
            }
        }

        private void FitActual_Click(object sender, RoutedEventArgs e)
        {
            ZoomActual();
        }

        private void FitAuto_Click(object sender, RoutedEventArgs e)
        {
            AutoFit();
        }

        private void FitWidth_Click(object sender, RoutedEventArgs e)
        {
            ZoomWidth();
        }

        private void FitHeight_Click(object sender, RoutedEventArgs e)
        {
            ZoomHeight();
        }

        private void tbToggleGridLines_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable; both false and the indeterminate null hide the grid.
            if (tbToggleGridLines.IsChecked == true)
            {
                thisGridCanvas.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                thisGridCanvas.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Walks the whole control tree to refresh CurrentMaxID and returns one more than it,
        /// without storing the result. Two calls made without adding a control in between return
        /// the same number. For example, IDs 3 and 7 with a nested 12 give 13.
        /// </summary>
        public int GetNextID()
        {
            // With a null control list the scan is skipped, and the value depends only on the
            // maximum kept from earlier calls.
            if (WorkspaceTemplate.QTPControls != null)
            {
                UpdateCurrentMaxID(WorkspaceTemplate.QTPControls);
            }
            return CurrentMaxID + 1;
        }

        /// <summary>
        /// Only ever raises CurrentMaxID. Because the field is never lowered, the IDs of deleted
        /// controls are not handed out again. Both SubChildren and QTChildren are searched
        /// recursively.
        /// </summary>
        private void UpdateCurrentMaxID(List<QwikTouchProControls.QTPControl> thisList)
        {
            foreach (QwikTouchProControls.QTPControl DesignControl in thisList)
            {
                if (DesignControl.Id > CurrentMaxID)
                    CurrentMaxID = DesignControl.Id;
                if (DesignControl.SubChildren != null)
                {
                    if (DesignControl.SubChildren.Count > 0)
                        UpdateCurrentMaxID(DesignControl.SubChildren);
                }

                if (DesignControl.QTChildren != null)
                {
                    if (DesignControl.QTChildren.Count > 0)
                        UpdateCurrentMaxID(DesignControl.QTChildren);
                }
            }
        }

        /// <summary>
        /// Works like GetNextID but for Z order, returning the largest counted ZIndex plus 1.
        /// </summary>
        public Int64 GetNextZIndex()
        {
            if (WorkspaceTemplate.QTPControls != null)
            {
                UpdateCurrentMaxZIndex(WorkspaceTemplate.QTPControls);
            }
            return CurrentMaxZIndex + 1;
        }

        /// <summary>
        /// Controls whose Type is "TEMPLATEVIEWER" in any letter case are skipped together with all
        /// their children. ZIndex values of 99999 or more are ignored. Only QTChildren are
        /// searched, not SubChildren. For example, ZIndex values 5 and 99999 with a child at 8 give
        /// a maximum of 8, so GetNextZIndex returns 9.
        /// </summary>
        private void UpdateCurrentMaxZIndex(List<QwikTouchProControls.QTPControl> thisList)
        {
            foreach (QwikTouchProControls.QTPControl DesignControl in thisList)
            {
                if (!DesignControl.Type.ToUpper().Equals("TEMPLATEVIEWER"))
                {
                    if (DesignControl.ZIndex > CurrentMaxZIndex && DesignControl.ZIndex < 99999)
                        CurrentMaxZIndex = DesignControl.ZIndex;
                    if (DesignControl.QTChildren != null)
                    {
                        UpdateCurrentMaxZIndex(DesignControl.QTChildren);
                    }
                }
            }
        }
    }
}
