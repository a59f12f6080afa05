/*
 * Adds controls to the editor's template, groups and ungroups selected controls, rescales a
 * canvas's children when it resizes, and records undo snapshots. AddNewQTPControlToTemplate builds
 * a QTPControl for a type name, often asking the user for a file or settings through a dialog. It
 * then hands the control to AddControl, which appends it to WorkspaceTemplate.QTPControls and
 * builds its element on MainCanvas, and CreateUndoPoint then stores a serialized copy of the whole
 * template. Grouping and ungrouping move controls between the top-level list and a GROUP control's
 * QTChildren, converting between canvas and group-relative coordinates, and both end with an undo
 * point. The methods share WorkspaceTemplate, MainCanvas, SelectedElements, and UndoStack with
 * CurrentUndoIndex.
 */
namespace DorbeNex
{
    using Colors = System.Windows.Media.Colors;

    using QwikTouchProControls;
    using System.Linq;
    public partial class QTPEditorWorkSpace : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Builds one control of the given type at X, Y and adds it. Every early return below (a
        /// cancelled dialog, an empty file name, a template that fails to open) leaves the template
        /// unchanged and takes no undo point. A type name that matches no case still gets a control
        /// with only id, name, z-order and position. thisOwner is used only as the owner of the
        /// data grid dialog.
        /// </summary>
        public void AddNewQTPControlToTemplate(string Type, double X, double Y, System.Windows.Window thisOwner)
        {
            // Runs before any dialog, so the current selection is cleared even if the user then
            // cancels.
            this.DeselectAll();

            QwikTouchProControls.QTPControl myQTPControl = new QwikTouchProControls.QTPControl();
            myQTPControl.Id = this.GetNextID();
            myQTPControl.Type = Type;
            // Name joins the type as passed with the id, e.g. Type "Text" and id 7 give "Text7";
            // cases that replace the control or rename it below override this.
            myQTPControl.Name = myQTPControl.Type + myQTPControl.Id.ToString();
            myQTPControl.ZIndex = this.GetNextZIndex();
            myQTPControl.Top = Y;
            myQTPControl.Left = X;

            // These three gradients are built once and shared: in DATETIME, FontColor and
            // FontStrokeColor both get the same BlackColor object, while BORDER and the data
            // controls call DefaultGradient again for their own instances.
            QwikTouchProControls.QTPGradient TransparentColor = this.DefaultGradient(Colors.Transparent);
            QwikTouchProControls.QTPGradient WhiteColor = this.DefaultGradient(Colors.White);
            QwikTouchProControls.QTPGradient BlackColor = this.DefaultGradient(Colors.Black);

            // ToUpper makes the match ignore case, so "image" and "Image" both reach the IMAGE
            // case.
            switch (Type.ToUpper())
            {
                case "BORDER":
                    myQTPControl.Background = this.DefaultGradient(Colors.White);
                    myQTPControl.BorderColor = this.DefaultGradient(Colors.Black);
                    myQTPControl.Width = 100;
                    myQTPControl.Height = 100;
                    break;
                case "TEXT":
                    myQTPControl.Text = "QTP";
                    myQTPControl.FontColor = BlackColor;
                    myQTPControl.Width = 100;
                    myQTPControl.Height = 100;
                    break;
                case "HEADERTEXT":
                    myQTPControl.Text = "QTP";
                    myQTPControl.FontColor = WhiteColor;
                    myQTPControl.FontStrokeColor = BlackColor;
                    myQTPControl.FontStrokeThickness = .2;
                    myQTPControl.Width = 100;
                    myQTPControl.Height = 100;
                    break;
                case "PLAINTEXT":
                    myQTPControl.Text = "QTP";
                    myQTPControl.FontColor = BlackColor;
                    myQTPControl.Width = 100;
                    myQTPControl.Height = 100;
                    myQTPControl.IsPlainText = true;
                    // Type is set back to TEXT after the name was built, so the control is named
                    // PLAINTEXT plus its id but is a TEXT control told apart only by IsPlainText.
                    myQTPControl.Type = "TEXT";
                    break;
                case "IMAGE":
                    string ImageFile = this.ImageDialog();
                    // An image is required; with no file chosen nothing is added.
                    if (ImageFile == null || ImageFile == "") return;
                    myQTPControl.ImageSource = ImageFile;
                    System.Windows.Media.Imaging.BitmapImage QTImage = new System.Windows.Media.Imaging.BitmapImage();
                    QTImage.BeginInit();
                    // The stored ImageSource keeps the path as chosen, and only the URI used to
                    // measure the image goes through ConvertMediaFolder. The control is then sized
                    // to the bitmap's Width and Height, which also become the image's recorded
                    // actual size.
                    QTImage.UriSource = new System.Uri(this.ConvertMediaFolder(myQTPControl.ImageSource), System.UriKind.RelativeOrAbsolute);
                    QTImage.EndInit();
                    if (QTImage != null)
                    {
                        myQTPControl.ImageWidthActual = QTImage.Width;
                        myQTPControl.ImageHeightActual = QTImage.Height;
                        myQTPControl.Width = QTImage.Width;
                        myQTPControl.Height = QTImage.Height;
                    }
                    else
                    {
                        myQTPControl.ImageWidthActual = 100;
                        myQTPControl.ImageHeightActual = 100;
                        myQTPControl.Width = 100;
                        myQTPControl.Height = 100;
                    }
                    break;
                case "VIDEO":
                    string VideoFile = this.VideoDialog();
                    if (VideoFile == null || VideoFile == "") return;
                    myQTPControl.VideoSource = VideoFile;
                    System.Windows.Controls.MediaElement TestVideo = new System.Windows.Controls.MediaElement();
                    TestVideo.Source = new System.Uri(myQTPControl.VideoSource, System.UriKind.RelativeOrAbsolute);
                    myQTPControl.Width = TestVideo.Width;
                    myQTPControl.Height = TestVideo.Height;
                    // The video control opens at a fixed 160 by 90.
                    myQTPControl.Width = 160;
                    myQTPControl.Height = 90;
                    break;
                case "DATETIME":
                    DorbeNex.Dialogs.dlgDateTimeFormatPicker dlgDateTime = new DorbeNex.Dialogs.dlgDateTimeFormatPicker();
                    // The dialog starts from the control's current date-time settings; a result of
                    // false abandons the add, otherwise the chosen settings are copied back.
                    dlgDateTime.SelectedDateTimeFormat = myQTPControl.DateTimeFormat;
                    dlgDateTime.SelectedOffset = myQTPControl.DateTimeOffset;
                    dlgDateTime.SelectedOffsetType = myQTPControl.DateTimeOffsetType;
                    dlgDateTime.DateTimeTextType = myQTPControl.DatetimeType;
                    if (dlgDateTime.ShowDialog() == false) return;
                    myQTPControl.DateTimeFormat = dlgDateTime.SelectedDateTimeFormat;
                    myQTPControl.DateTimeOffset = dlgDateTime.SelectedOffset;
                    myQTPControl.DateTimeOffsetType = dlgDateTime.SelectedOffsetType;
                    myQTPControl.DatetimeType = dlgDateTime.DateTimeTextType;
                    myQTPControl.FontColor = BlackColor;
                    myQTPControl.FontStrokeColor = BlackColor;
                    myQTPControl.FontStrokeThickness = 0;
                    myQTPControl.FontWeight = "BOLD";
                    myQTPControl.Width = 100;
                    myQTPControl.Height = 100;
                    break;
                case "CUSTOMCONTROL":
                    // Loads a saved .qtc template and adds the controls in it in place of the
                    // blank control built above, which is discarded once the template holds at
                    // least one control.
                    Microsoft.Win32.OpenFileDialog fdlg = new Microsoft.Win32.OpenFileDialog();
                    fdlg.DefaultExt = ".qtc";
                    fdlg.CheckFileExists = true;
                    // The dialog opens in the configured template folder only when that folder
                    // exists; otherwise the dialog's own default applies.
                    if (System.IO.Directory.Exists(DorbeNex.Properties.Settings.Default.TemplateFolder))
                    {
                        fdlg.InitialDirectory = DorbeNex.Properties.Settings.Default.TemplateFolder;
                    }
                    fdlg.Filter = "QwikTouchPro Controls (.qtc)|*.qtc";
                    bool? fdlgRetVal = fdlg.ShowDialog();
                    // A cancelled or closed dialog gives null or false, and both abort.
                    if ((!fdlgRetVal.GetValueOrDefault(false)))
                    {
                        return;
                    }
                    string CustomTemplateFileName = fdlg.FileName;
                    QwikTouchProControls.QTPTemplate CustomQTPTemplate = this.OpenTemplate(CustomTemplateFileName);
                    if (CustomQTPTemplate == null) return;
                    foreach (QwikTouchProControls.QTPControl aControl in CustomQTPTemplate.QTPControls)
                    {
                        // Each loaded control but the last is added here, before the next takes its
                        // id; the last is added below like any other control.
                        if (CustomQTPTemplate.QTPControls.Contains(myQTPControl)) this.AddControl(this.MainCanvas, myQTPControl, true);
                        myQTPControl = aControl;
                        // Each loaded control takes a new id and z-order from the workspace in
                        // place of the ones saved in the file, and nested QTChildren and
                        // SubChildren are passed to UpdateChildIDs.
                        myQTPControl.Id = this.GetNextID();
                        myQTPControl.ZIndex = this.GetNextZIndex();
                        if (myQTPControl.QTChildren != null && myQTPControl.QTChildren.Count > 0) UpdateChildIDs(myQTPControl.QTChildren);
                        if (myQTPControl.SubChildren != null && myQTPControl.SubChildren.Count > 0) UpdateChildIDs(myQTPControl.SubChildren);
                        //The custom control is placed at the point where it was dropped
                        myQTPControl.Left = X;
                        myQTPControl.Top = Y;
                        // All loaded controls get their top-left at the drop point. Only the last
                        // reaches the snap step below; the others were added inside the loop at
                        // the raw X, Y.
                        myQTPControl.Name = "CustomControl" + myQTPControl.Id.ToString();
                    }
                    break;
                case "PROGRAMWINDOW":
                    // The program window is fixed at z-order -2, one under the exclude window's
                    // -1, and its z-order, opacity and drop shadow are locked.
                    myQTPControl.ZIndex = -2;
                    myQTPControl.CanModZIndex = false;
                    myQTPControl.CanModOpacity = false;
                    myQTPControl.CanModDropShadow = false;
                    myQTPControl.Width = 640;
                    myQTPControl.Height = 480;
                    break;
                case "EXCLUDEWINDOW":
                    myQTPControl.ZIndex = -1;
                    myQTPControl.CanModZIndex = false;
                    myQTPControl.CanModOpacity = false;
                    myQTPControl.CanModDropShadow = false;
                    myQTPControl.Width = 620;
                    myQTPControl.Height = 440;
                    break;
                case "TEMPLATEVIEWER":
                    string TemplateViewerSource = this.TemplateDialog();
                    // An empty result from the template dialog abandons the add.
                    if (TemplateViewerSource == "") return;
                    try
                    {
                        // The template is opened through ConvertTemplateFolder, but the control
                        // stores the unconverted path. Its size is 100 per column and per row,
                        // e.g. 4 columns and 3 rows give 400 by 300; any exception here is shown
                        // to the user and nothing is added.
                        QwikTouchProControls.QTPTemplate TVTemplate = this.OpenTemplate(this.ConvertTemplateFolder(TemplateViewerSource));
                        myQTPControl.Width = TVTemplate.Columns * 100;
                        myQTPControl.Height = TVTemplate.Rows * 100;
                    }
                    catch (System.Exception ex)
                    {
                        this.ShowMessage(ex.Message);
                        return;
                    }
                    myQTPControl.TemplateViewerSource = TemplateViewerSource;
                    break;
                case "WEBBROWSER":
                    DorbeNex.Dialogs.dlgWebBrowser dlgWebFile = new DorbeNex.Dialogs.dlgWebBrowser();
                    System.Nullable<bool> retvalfile = dlgWebFile.ShowDialog();
                    // The control is configured only when the dialog returns true; false or null
                    // aborts the add.
                    if ((retvalfile.GetValueOrDefault()) && (retvalfile.HasValue))
                    {
                        // The browser is fixed at z-order 99999, with z-order changes locked.
                        myQTPControl.ZIndex = 99999;
                        myQTPControl.CanModZIndex = false;
                        myQTPControl.Width = 320;
                        myQTPControl.Height = 240;
                        myQTPControl.isURLSource = dlgWebFile.isURLSource;
                        myQTPControl.WebBrowserURL = dlgWebFile.WebBrowserURL;
                    }
                    else return;
                    break;
                case "ABROWSER":

                    myQTPControl.Background = this.DefaultGradient(Colors.White);
                    myQTPControl.BorderColor = this.DefaultGradient(Colors.Black);

                    DorbeNex.Dialogs.dlgWebBrowser dlgWebURL = new DorbeNex.Dialogs.dlgWebBrowser();
                    System.Nullable<bool> retvalurl = dlgWebURL.ShowDialog();
                    // Unlike WEBBROWSER, only the URL is copied from the dialog, and the z-order
                    // stays as assigned at the start.
                    if ((retvalurl.GetValueOrDefault()) && (retvalurl.HasValue))
                    {
                        myQTPControl.Width = 320;
                        myQTPControl.Height = 240;
                        myQTPControl.WebBrowserURL = dlgWebURL.WebBrowserURL;
                    }
                    else return;
                    break;
                case "VLCPLAYER":
                    DorbeNex.Dialogs.dlgURLBrowser dlgURLVLC = new DorbeNex.Dialogs.dlgURLBrowser();
                    System.Nullable<bool> retvalvlc = dlgURLVLC.ShowDialog();
                    if ((retvalvlc.GetValueOrDefault()) && (retvalvlc.HasValue))
                    {
                        // Same fixed z-order as the web browser, with opacity and angle also
                        // locked.
                        myQTPControl.VLCPlayerURL = dlgURLVLC.URL;
                        myQTPControl.ZIndex = 99999;
                        myQTPControl.CanModZIndex = false;
                        myQTPControl.CanModOpacity = false;
                        myQTPControl.CanModAngle = false;
                        myQTPControl.Width = 640;
                        myQTPControl.Height = 480;
                    }
                    else return;
                    break;
                case "DATAGRID":
                    // These defaults are set before the dialog because the dialog receives this
                    // control to start from.
                    myQTPControl.Width = 700;
                    myQTPControl.Height = 450;
                    myQTPControl.Padding = 10;
                    myQTPControl.Background = this.DefaultGradient(Colors.White);
                    myQTPControl.BorderColor = this.DefaultGradient(Colors.Black);
                    myQTPControl.BorderThickness = new System.Windows.Thickness(1);
                    myQTPControl.HeaderBackground = DefaultGradient(Colors.Orange);
                    myQTPControl.RowBackground = DefaultGradient(Colors.White);
                    myQTPControl.AltRowBackground = DefaultGradient(Colors.White);
                    myQTPControl.HeaderColor = DefaultGradient(Colors.Black);
                    myQTPControl.RowColor = DefaultGradient(Colors.Black);
                    myQTPControl.AltRowColor = DefaultGradient(Colors.Black);
                    myQTPControl.GridLines = "All";
                    myQTPControl.SelectionMode = "All";

                    DorbeNex.Dialogs.dlgDataGridConfiguration dlg = new DorbeNex.Dialogs.dlgDataGridConfiguration(myQTPControl);
                    dlg.Owner = thisOwner;

                    if ((dlg.ShowDialog().GetValueOrDefault(false)) == false)
                        return;

                    // From here the control is the dialog's PreviewGrid, not the one built above,
                    // so the drop point is applied again and also recorded as its original
                    // position.
                    myQTPControl = dlg.PreviewGrid;
                    myQTPControl.Left = X;
                    myQTPControl.Top = Y;
                    myQTPControl.OriginalLeft = X;
                    myQTPControl.OriginalTop = Y;
                    break;
                case "DATALIST":
                    DorbeNex.Dialogs.dlgDataListProperties dlgDataList = new DorbeNex.Dialogs.dlgDataListProperties(this.WorkspaceTemplate);
                    dlgDataList.DataControlType = "DataList";

                    if ((dlgDataList.ShowDialog().GetValueOrDefault(false)) == false)
                        return;
                    // Every list setting comes from the dialog; the dialog's ScrollPageDelay is
                    // stored as ScrollPauseDelay.
                    myQTPControl.DataSourceFileName = dlgDataList.DataSourceFileName;
                    myQTPControl.ItemsTemplateFileName = dlgDataList.ItemsTemplateFileName;
                    myQTPControl.SelectedItemsTemplateFileName = dlgDataList.SelectedItemsTemplateFileName;
                    myQTPControl.Orientation = dlgDataList.Orientation;
                    myQTPControl.SelectionMode = dlgDataList.SelectionMode;
                    myQTPControl.AutoScroll = dlgDataList.AutoScroll;
                    myQTPControl.AutoReverse = dlgDataList.AutoReverse;
                    myQTPControl.RepeatForever = dlgDataList.RepeatForever;
                    myQTPControl.ScrollDelay = dlgDataList.ScrollDelay;
                    myQTPControl.ScrollCount = dlgDataList.ScrollCount;
                    myQTPControl.ScrollSpeedPerItem = dlgDataList.ScrollSpeedPerItem;
                    myQTPControl.PagedScrolling = dlgDataList.PagedScrolling;
                    myQTPControl.ScrollPauseDelay = dlgDataList.ScrollPageDelay;
                    myQTPControl.ScrollCount = dlgDataList.ScrollCount;
                    myQTPControl.DefaultRowFilter = dlgDataList.DefaultRowFilter;
                    myQTPControl.DataListConditions = dlgDataList.Conditions;

                    // Size follows the items template: 100 per column and row, stretched 3.5 times
                    // along the list's orientation. For example, 2 columns by 1 row laid out
                    // horizontally give 200 by 100 and then 700 by 100. When the template does not
                    // open, the list falls back to 400 by 300.
                    QwikTouchProControls.QTPTemplate DataListItemsTemplate = this.OpenTemplate(dlgDataList.ItemsTemplateFileName);
                    if (DataListItemsTemplate != null)
                    {
                        myQTPControl.Width = DataListItemsTemplate.Columns * 100;
                        myQTPControl.Height = DataListItemsTemplate.Rows * 100;
                        // Any orientation other than HORIZONTAL, in any letter case, stretches the
                        // height instead.
                        if (dlgDataList.Orientation.ToUpper() == "HORIZONTAL")
                        {
                            myQTPControl.Width *= 3.5;
                        }
                        else
                        {
                            myQTPControl.Height *= 3.5;
                        }
                    }
                    else
                    {
                        myQTPControl.Width = 400;
                        myQTPControl.Height = 300;
                    }
                    break;
                case "DATAVIEW":
                    // Same as DATALIST except for the DataView type, a zero-width black border and
                    // a stretch factor of 3 instead of 3.5. For example, 1 column by 2 rows laid
                    // out vertically give 100 by 200 and then 100 by 600.
                    DorbeNex.Dialogs.dlgDataListProperties dlgDataView = new DorbeNex.Dialogs.dlgDataListProperties(this.WorkspaceTemplate);
                    dlgDataView.DataControlType = "DataView";

                    if ((dlgDataView.ShowDialog().GetValueOrDefault(false)) == false)
                        return;
                    myQTPControl.DataSourceFileName = dlgDataView.DataSourceFileName;
                    myQTPControl.ItemsTemplateFileName = dlgDataView.ItemsTemplateFileName;
                    myQTPControl.SelectedItemsTemplateFileName = dlgDataView.SelectedItemsTemplateFileName;
                    myQTPControl.Orientation = dlgDataView.Orientation;
                    myQTPControl.SelectionMode = dlgDataView.SelectionMode;
                    myQTPControl.AutoScroll = dlgDataView.AutoScroll;
                    myQTPControl.AutoReverse = dlgDataView.AutoReverse;
                    myQTPControl.RepeatForever = dlgDataView.RepeatForever;
                    myQTPControl.ScrollDelay = dlgDataView.ScrollDelay;
                    myQTPControl.ScrollCount = dlgDataView.ScrollCount;
                    myQTPControl.ScrollSpeedPerItem = dlgDataView.ScrollSpeedPerItem;
                    myQTPControl.PagedScrolling = dlgDataView.PagedScrolling;
                    myQTPControl.ScrollPauseDelay = dlgDataView.ScrollPageDelay;
                    myQTPControl.ScrollCount = dlgDataView.ScrollCount;
                    myQTPControl.BorderThickness = new System.Windows.Thickness(0);
                    myQTPControl.BorderColor = this.DefaultGradient(Colors.Black);
                    myQTPControl.DefaultRowFilter = dlgDataView.DefaultRowFilter;
                    myQTPControl.DataListConditions = dlgDataView.Conditions;

                    QwikTouchProControls.QTPTemplate DataViewItemsTemplate = this.OpenTemplate(dlgDataView.ItemsTemplateFileName);
                    if (DataViewItemsTemplate != null)
                    {
                        myQTPControl.Width = DataViewItemsTemplate.Columns * 100;
                        myQTPControl.Height = DataViewItemsTemplate.Rows * 100;
                        if (dlgDataView.Orientation.ToUpper() == "HORIZONTAL")
                        {
                            myQTPControl.Width *= 3;
                        }
                        else
                        {
                            myQTPControl.Height *= 3;
                        }
                    }
                    else
                    {
                        myQTPControl.Width = 400;
                        myQTPControl.Height = 300;
                    }
                    break;
            }


            // Snapping rounds the position down to the grid: with SnapWidth 20, Left 137 leaves a
            // remainder of 17 and becomes 120. Because % keeps the sign of Left, a negative Left
            // such as -5 rounds toward zero and becomes 0.
            if(isSnapToGrid == true)
            {
                myQTPControl.Left = myQTPControl.Left - (myQTPControl.Left % SnapWidth);
                myQTPControl.Top = myQTPControl.Top - (myQTPControl.Top % SnapHeight);
            }


            // The undo point is taken only after the control is in the template, so the snapshot
            // includes it.
            this.AddControl(this.MainCanvas, myQTPControl, true);
            this.CreateUndoPoint();
        }

        /// <summary>
        /// Replaces the selected controls with one GROUP control that holds them in QTChildren. A
        /// first pass checks every selected element before anything changes. A missing control, or
        /// a program window, exclude window or web browser in the selection, therefore aborts with
        /// the template untouched.
        /// </summary>
        public void GroupSelectedKeys()
        {
            if (SelectedElements == null) return;

            foreach (System.Windows.FrameworkElement thisFE in SelectedElements)
            {
                // Elements with an empty Tag are not looked up here or moved below, though they
                // still count toward the group's bounds.
                if (thisFE.Tag.ToString() != "")
                {
                    QwikTouchProControls.QTPControl SelectedControl = WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == thisFE.Tag.ToString());
                    if (SelectedControl == null)
                    {
                        this.ShowMessage("Selected Control was Null?");
                        return;
                    }
                    if (SelectedControl.Type.ToUpper() == "PROGRAMWINDOW" || SelectedControl.Type.ToUpper() == "EXCLUDEWINDOW" || SelectedControl.Type.ToUpper() == "WEBBROWSER")
                    {
                        this.ShowMessage("Program Windows, Exclude Windows and Web Browser Controls cannot be Grouped");
                        return;
                    }
                }
            }
            QwikTouchProControls.QTPControl GroupCanvas = new QwikTouchProControls.QTPControl();
            GroupCanvas.Type = "GROUP";
            GroupCanvas.Id = this.GetNextID();
            GroupCanvas.Name = GroupCanvas.Type + GroupCanvas.Id.ToString();
            GroupCanvas.ZIndex = this.GetNextZIndex();
            GroupCanvas.CanModDropShadow = false;
            // The bounds start at the canvas's far edges and at zero, so any element within the
            // canvas narrows them. For elements at (10, 20) sized 50 by 30 and at (100, 5) sized
            // 20 by 40, minLeft is 10, minTop 5, maxRight 120 and maxBottom 50, giving a 110 by 45
            // group at (10, 5).
            double minTop = MainCanvas.Height;
            double minLeft = MainCanvas.Width;
            double maxRight = 0;
            double maxBottom = 0;

            foreach (System.Windows.FrameworkElement thisFE in SelectedElements)
            {
                if (System.Windows.Controls.Canvas.GetTop(thisFE) < minTop) minTop = System.Windows.Controls.Canvas.GetTop(thisFE);
                if (System.Windows.Controls.Canvas.GetLeft(thisFE) < minLeft) minLeft = System.Windows.Controls.Canvas.GetLeft(thisFE);
                if (System.Windows.Controls.Canvas.GetLeft(thisFE) + thisFE.Width > maxRight) maxRight = System.Windows.Controls.Canvas.GetLeft(thisFE) + thisFE.Width;
                if (System.Windows.Controls.Canvas.GetTop(thisFE) + thisFE.Height > maxBottom) maxBottom = System.Windows.Controls.Canvas.GetTop(thisFE) + thisFE.Height;
            }

            GroupCanvas.Top = minTop;
            GroupCanvas.Left = minLeft;
            GroupCanvas.OriginalTop = minTop;
            GroupCanvas.OriginalLeft = minLeft;
            GroupCanvas.Width = maxRight - minLeft;
            GroupCanvas.Height = maxBottom - minTop;
            GroupCanvas.OriginalWidth = GroupCanvas.Width;
            GroupCanvas.OriginalHeight = GroupCanvas.Height;

            GroupCanvas.QTChildren = new System.Collections.Generic.List<QwikTouchProControls.QTPControl>();
            foreach (System.Windows.FrameworkElement thisFE in SelectedElements)
            {
                if (thisFE.Tag.ToString() != "")
                {
                    QwikTouchProControls.QTPControl SelectedControl = WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == thisFE.Tag.ToString());
                    if (SelectedControl == null)
                    {
                        this.ShowMessage("Selected Control was Null?");
                        return;
                    }
                    // Children are moved into the group's coordinates by subtracting its corner,
                    // e.g. a child at Left 100 in a group with minLeft 10 gets Left 90;
                    // UngroupQTControl adds the group's position back.
                    SelectedControl.Top = SelectedControl.Top - minTop;
                    SelectedControl.OriginalTop = SelectedControl.OriginalTop - minTop;
                    SelectedControl.Left = SelectedControl.Left - minLeft;
                    SelectedControl.OriginalLeft = SelectedControl.OriginalLeft - minLeft;
                    // The control leaves the top-level list and its element leaves MainCanvas, so
                    // it exists only inside the group until AddControl builds the group's element.
                    WorkspaceTemplate.QTPControls.Remove(SelectedControl);
                    GroupCanvas.QTChildren.Add(SelectedControl);

                    MainCanvas.Children.Remove(thisFE);
                }
            }
            // The selection is cleared because its elements were just taken off the canvas.
            SelectedElements.Clear();
            this.AddControl(MainCanvas, GroupCanvas, true);
            this.CreateUndoPoint();
        }

        /// <summary>
        /// Rescales the children of a resized canvas, found by matching its Tag against control Ids
        /// anywhere in the control tree. Scale factors are the rendered size over the control's
        /// OriginalWidth and OriginalHeight. A control first 200 wide now rendered at 300 gives
        /// 1.5, so a child with OriginalLeft 40 and OriginalWidth 50 moves to 60 and becomes 75
        /// wide.
        /// </summary>
        private void thisCanvas_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (this.WorkspaceTemplate.QTPControls == null)
            {
                System.Windows.MessageBox.Show("Then why are we looking?");
                return;
            }
            System.Windows.Controls.Canvas SelectedCanvas = sender as System.Windows.Controls.Canvas;
            string SelectedCanvasTag = SelectedCanvas.Tag.ToString();
            QwikTouchProControls.QTPControl FoundControl = FindControlByTag(this.WorkspaceTemplate.QTPControls, SelectedCanvasTag);

            if (FoundControl == null)
            {
                System.Windows.MessageBox.Show("Could not find " + SelectedCanvas.Tag.ToString());
            }

            // SubChildren take precedence. When present, they are scaled recursively through
            // SizeTemplateViewerChildren and QTChildren are left alone; otherwise only the direct
            // QTChildren are scaled, one level deep.
            if (FoundControl != null && FoundControl.SubChildren != null && FoundControl.SubChildren.Count > 0)
            {
                foreach (QwikTouchProControls.QTPControl thisQTPControl in FoundControl.SubChildren)
                {
                    SizeTemplateViewerChildren(thisQTPControl, (SelectedCanvas.RenderSize.Width / FoundControl.OriginalWidth), (SelectedCanvas.RenderSize.Height / FoundControl.OriginalHeight));
                }
            }
            else if (FoundControl != null && FoundControl.QTChildren != null)
            {
                foreach (QwikTouchProControls.QTPControl thisQTPControl in FoundControl.QTChildren)
                {
                    thisQTPControl.Width = (thisQTPControl.OriginalWidth * (SelectedCanvas.RenderSize.Width / FoundControl.OriginalWidth));
                    thisQTPControl.Height = (thisQTPControl.OriginalHeight * (SelectedCanvas.RenderSize.Height / FoundControl.OriginalHeight));
                    thisQTPControl.Left = (thisQTPControl.OriginalLeft * (SelectedCanvas.RenderSize.Width / FoundControl.OriginalWidth));
                    thisQTPControl.Top = (thisQTPControl.OriginalTop * (SelectedCanvas.RenderSize.Height / FoundControl.OriginalHeight));
                }
            }
        }

        /// <summary>
        /// Scales one control from its Original values and recurses into its QTChildren, passing
        /// the same factors down unchanged. Every nested level is thus scaled by the outer canvas's
        /// ratio rather than its own parent's. SubChildren of nested controls are not visited.
        /// </summary>
        private void SizeTemplateViewerChildren(QwikTouchProControls.QTPControl thisQTPControl, double WidthX, double HeightX)
        {
            thisQTPControl.Width = (thisQTPControl.OriginalWidth * WidthX);
            thisQTPControl.Height = (thisQTPControl.OriginalHeight * HeightX);
            thisQTPControl.Left = (thisQTPControl.OriginalLeft * WidthX);
            thisQTPControl.Top = (thisQTPControl.OriginalTop * HeightX);
            if (thisQTPControl.QTChildren != null && thisQTPControl.QTChildren.Count > 0)
            {
                foreach (QwikTouchProControls.QTPControl thisSubQTPControl in thisQTPControl.QTChildren)
                {
                    SizeTemplateViewerChildren(thisSubQTPControl, WidthX, HeightX);
                }
            }
        }

        /// <summary>
        /// Breaks selected GROUP controls back into top-level controls; selected controls of other
        /// types are skipped. Groups are collected in a first loop and ungrouped in a second, and
        /// the template is refreshed once at the end rather than once per group.
        /// </summary>
        public void UnGroupSelectedKeys()
        {
            if (SelectedElements == null) return;
            System.Collections.Generic.List<QwikTouchProControls.QTPControl> TempQTPControl = new System.Collections.Generic.List<QwikTouchProControls.QTPControl>();
            bool ShownMacroMessage = false;

            // The wait cursor is cleared on both exits, including the early return when a selected
            // element has no matching top-level control.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            foreach (System.Windows.FrameworkElement selectedElement in SelectedElements)
            {
                QwikTouchProControls.QTPControl QTPGroupCanvas = WorkspaceTemplate.QTPControls.Find(thisQTPC => thisQTPC.Id.ToString() == selectedElement.Tag.ToString());
                if (QTPGroupCanvas == null)
                {
                    System.Windows.Input.Mouse.OverrideCursor = null;
                    this.ShowMessage("Error Ungrouping Keys");
                    return;
                }
                if (QTPGroupCanvas.Type.ToUpper() == "GROUP")
                {
                    // The macro warning is shown at most once after an OK: after OK, later groups
                    // with macros are added without asking. After Cancel that group is skipped,
                    // and the next group with macros asks again.
                    if (QTPGroupCanvas.QTPMacroDefs != null && QTPGroupCanvas.QTPMacroDefs.Count > 0 && !ShownMacroMessage)
                    {

                        System.Windows.MessageBoxResult MessageDialogResult = System.Windows.MessageBox.Show("Un-grouping this Control will delete all of it's Macros" + System.Environment.NewLine + "Continue for ALL selected Keys?", "Warning", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Asterisk);
                        if (MessageDialogResult == System.Windows.MessageBoxResult.OK)
                        {
                            TempQTPControl.Add(QTPGroupCanvas);
                            ShownMacroMessage = true;
                        }
                    }
                    else
                    {
                        TempQTPControl.Add(QTPGroupCanvas);
                    }
                }
            }
            foreach (QwikTouchProControls.QTPControl QTPGroupCanvas in TempQTPControl)
            {
                // Passing false defers RefreshTemplate to the single call below.
                this.UngroupQTControl(QTPGroupCanvas, false);
            }

            System.Windows.Input.Mouse.OverrideCursor = null;
            this.RefreshTemplate();
            this.CreateUndoPoint();
        }

        /// <summary>
        /// Moves each child back to the top-level list in canvas coordinates by adding the group's
        /// current Top and Left, the reverse of the subtraction in GroupSelectedKeys, and turns hit
        /// testing on for it. The group itself, with any QTPMacroDefs it holds, is then removed
        /// from the list. This method does not touch MainCanvas; the elements change through
        /// RefreshTemplate.
        /// </summary>
        private void UngroupQTControl(QwikTouchProControls.QTPControl QTPGroupCanvas, bool shouldRefreshTemplate)
        {
            foreach (var SubKey in QTPGroupCanvas.QTChildren)
            {
                SubKey.isHitTest = true;
                SubKey.Top = SubKey.Top + QTPGroupCanvas.Top;
                SubKey.OriginalTop = SubKey.OriginalTop + QTPGroupCanvas.Top;
                SubKey.Left = SubKey.Left + QTPGroupCanvas.Left;
                SubKey.OriginalLeft = SubKey.OriginalLeft + QTPGroupCanvas.Left;
                WorkspaceTemplate.QTPControls.Add(SubKey);
            }
            WorkspaceTemplate.QTPControls.Remove(QTPGroupCanvas);
            if (shouldRefreshTemplate)
            {
                this.RefreshTemplate();
            }
        }

        /// <summary>
        /// Depth-first search by Id text: each control is checked before its QTChildren, then its
        /// SubChildren, and the first match is returned. Null means no control at any depth has
        /// that Id.
        /// </summary>
        private QwikTouchProControls.QTPControl FindControlByTag(System.Collections.Generic.List<QwikTouchProControls.QTPControl> QTPControls, string Tag)
        {
            foreach (QwikTouchProControls.QTPControl thisQTPControl in QTPControls)
            {
                if (thisQTPControl.Id.ToString() == Tag)
                {
                    return thisQTPControl;
                }
                else
                {
                    if (thisQTPControl.QTChildren != null && thisQTPControl.QTChildren.Count > 0)
                    {
                        QwikTouchProControls.QTPControl FoundKey = FindControlByTag(thisQTPControl.QTChildren, Tag);
                        if (FoundKey != null) return FoundKey;
                    }
                    if (thisQTPControl.SubChildren != null && thisQTPControl.SubChildren.Count > 0)
                    {
                        QwikTouchProControls.QTPControl FoundKey = FindControlByTag(thisQTPControl.SubChildren, Tag);
                        if (FoundKey != null) return FoundKey;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a fresh gradient with a single stop at offset 0, so it carries one solid color;
        /// each call returns a new object.
        /// </summary>
        public QwikTouchProControls.QTPGradient DefaultGradient(System.Windows.Media.Color TargetColor)
        {
            QwikTouchProControls.QTPGradient DefaultGradient = new QwikTouchProControls.QTPGradient();

            QwikTouchProControls.QTPGradientStop TGradientStop = new QwikTouchProControls.QTPGradientStop();
            TGradientStop.Offset = 0.0d;
            TGradientStop.GradientColor = TargetColor;

            System.Collections.Generic.List<QwikTouchProControls.QTPGradientStop> TGradientStops = new System.Collections.Generic.List<QwikTouchProControls.QTPGradientStop>();
            TGradientStops.Add(TGradientStop);
            DefaultGradient.GradientStops = TGradientStops;

            return (DefaultGradient);
        }

        /// <summary>
        /// Creates the control list on first use and marks the template unsaved. It then hands the
        /// control to AddFEFromControl to build its element on TargetCanvas, so the list entry and
        /// the element are added together.
        /// </summary>
        public void AddControl(System.Windows.Controls.Canvas TargetCanvas, QwikTouchProControls.QTPControl thisControl, bool isSelected)
        {
            if (this.WorkspaceTemplate.QTPControls == null) this.WorkspaceTemplate.QTPControls = new System.Collections.Generic.List<QwikTouchProControls.QTPControl>();

            this.WorkspaceTemplate.QTPControls.Add(thisControl);
            this.WorkspaceTemplate.isDirty = true;

            this.AddFEFromControl(TargetCanvas, thisControl, isSelected);
        }

        /// <summary>
        /// Keeps at most 16 snapshots of the whole template, with CurrentUndoIndex pointing at the
        /// one that matches the workspace.
        /// </summary>
        public void CreateUndoPoint()
        {
            //If this is the first time setting up, then create a new stack
            if (UndoStack == null)
            {
                UndoStack = new System.Collections.Generic.List<QwikTouchProControls.QTPTemplate>();
                // -1 means no snapshot yet; the first point raises it to 0.
                CurrentUndoIndex = -1;
            }

            //If we have gone backwards have made some undo's and then attempt to make a new action
            if (UndoStack.Count - 1 > CurrentUndoIndex)
            {
                //Remove the  range from the Undo stack.
                this.UndoStack.RemoveRange(CurrentUndoIndex + 1, UndoStack.Count - CurrentUndoIndex - 1);
            }
            // Every edit takes an undo point, so this is where the template becomes unsaved. It is
            // set before the copy, so an undo or redo to this point leaves the template unsaved too.
            WorkspaceTemplate.isDirty = true;

            //Create a deep copy of the template to the new point in the stack
            string serializedTemplate = SerializeQTTemplate(WorkspaceTemplate);

            QwikTouchProControls.QTPTemplate newMemento = (QwikTouchProControls.QTPTemplate)DeserializeQTTemplate(serializedTemplate);

            //Auto save the template.
            AutoSaveTemplate();
            // The snapshot takes the workspace's file name after the autosave has run.
            newMemento.FileName = WorkspaceTemplate.FileName;

            // After any redo entries were cut, the new snapshot goes last: with 5 entries and
            // index 2, entries 3 and 4 were removed, and this one becomes index 3.
            UndoStack.Add(newMemento);
            CurrentUndoIndex++;
            // On a 17th entry the oldest is dropped and the index moves back with it, e.g. 17
            // entries at index 16 become 16 at index 15.
            if (UndoStack.Count > 16)
            {
                UndoStack.RemoveAt(0);
                CurrentUndoIndex--;
            }
        }
    }
}
