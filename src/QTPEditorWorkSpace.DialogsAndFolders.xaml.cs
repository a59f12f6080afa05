/*
 * Lets the editor workspace choose template files, map stored paths to configured folders, preview
 * the current template in a separate process, bind grids and lists to data sources, and build its
 * own visual tree in code. TemplateDialog returns "\Templates\name.qtt" for templates in the
 * configured folder, a full path for templates used in place, or an empty string;
 * ConvertTemplateFolder, ConvertMediaFolder and ConvertProgramFolder turn such relative forms back
 * into paths under the settings folders. The two data-source binders share
 * WorkspaceTemplate.GenericDataSources, adding each opened source to it once, keyed by FileName.
 */
namespace DorbeNex
{
    public partial class QTPEditorWorkSpace : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        internal System.Windows.Controls.Grid TotalGrid;
        internal System.Windows.Controls.Grid ToolBoxPanel;
        internal System.Windows.Controls.TextBlock lMessage;
        internal System.Windows.Controls.Primitives.ToggleButton tbToggleGridLines;
        internal System.Windows.Controls.Primitives.ToggleButton tbSnapToGrid;
        /// <summary>
        /// Its Value is bound in InitializeComponent to both scale factors of MainBorder's
        /// transform, so moving it zooms the design surface.
        /// </summary>
        internal System.Windows.Controls.Slider zoomSlider;
        internal System.Windows.Controls.ScrollViewer ScrollViewer;
        /// <summary>
        /// Wraps MainBorder inside the ScrollViewer and receives the mouse-wheel events for the
        /// design area.
        /// </summary>
        internal System.Windows.Controls.Border MarginBorder;
        internal System.Windows.Controls.Border MainBorder;
        /// <summary>
        /// Accepts drag-and-drop. Its first child is selectionRectangle.
        /// </summary>
        internal System.Windows.Controls.Canvas MainCanvas;
        /// <summary>
        /// Starts collapsed and is added to MainCanvas before any other child.
        /// </summary>
        internal System.Windows.Shapes.Rectangle selectionRectangle;
        /// <summary>
        /// Set on the first InitializeComponent call and by Connect; once true, InitializeComponent
        /// returns without building anything.
        /// </summary>
        private bool _contentLoaded;
        /// <summary>
        /// Registered with Thumb, not this control, as its owner type, and it bubbles up the
        /// element tree.
        /// </summary>
        public static readonly System.Windows.RoutedEvent SelectedElementChangedEvent = System.Windows.EventManager.RegisterRoutedEvent("SelectedElementChanged", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(System.Windows.Controls.Primitives.Thumb));
        /// <summary>
        /// Returns "\Templates\name.qtt" when the picked file is in TemplateFolder or the user
        /// chooses Yes to copy it there, the full path on No, and an empty string on Cancel, when
        /// the file dialog is dismissed, or when an exception occurs. Example: with TemplateFolder
        /// "C:\Q\Templates", picking "c:\q\templates\a.qtt" returns "\Templates\a.qtt".
        /// </summary>
        public string TemplateDialog()
        {
            string returnValue = string.Empty;
            //
            // Configure open file dialog box
            //
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".qtt"; // Default file extension
            dlg.Filter = "QwikTouchPro Templates (.qtt)|*.qtt"; // Filter files by extension
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            // set the Templates subfolder as the default directory (kind of a bandaid)
            if (System.IO.Directory.Exists(Properties.Settings.Default.TemplateFolder))
            {
                // Set only when the folder exists, so a missing folder leaves the dialog at its
                // default location.
                dlg.InitialDirectory = Properties.Settings.Default.TemplateFolder;
            }
            //
            // ShowDialog
            //
            if (dlg.ShowDialog() == true)
            {
                // Open document
                string filename = dlg.FileName;
                //
                // returning "\templates\filename.qtt"
                //
                try
                {
                    // GetDirectoryName gives the folder without a trailing separator, which is the
                    // form compared against TemplateFolder below.
                    string filepath = System.IO.Path.GetDirectoryName(filename);
                    // The leading backslash lets fileOnly be appended directly to TemplateFolder
                    // or to the literal "\Templates".
                    string fileOnly = @"\" + System.IO.Path.GetFileName(filename);
                    // add any missing template folders
                    if (!System.IO.Directory.Exists(Properties.Settings.Default.TemplateFolder))
                    {
                        // Created before the comparison so that the copy on Yes has a destination
                        // folder.
                        System.IO.Directory.CreateDirectory(Properties.Settings.Default.TemplateFolder);
                    }
                    // if they selected a file in the Templates folder just return it
                    if (filepath.ToUpper() == Properties.Settings.Default.TemplateFolder.ToUpper())
                    {
                        // The folder comparison ignores case because both sides are upper-cased.
                        // The literal "\Templates" prefix is what ConvertTemplateFolder
                        // recognises, not the configured folder's own name.
                        returnValue = @"\Templates" + fileOnly;
                    }
                    else
                    {
                        // ask if whether they want to copy it into the Templates folder or just use it where it is
                        System.Windows.MessageBoxResult msgboxresult = 
                            System.Windows.MessageBox.Show("Would you like to add this Template to your Templates folder?" + System.Environment.NewLine + System.Environment.NewLine +
                            "Yes :  Copy this Template to your Templates Folder" + System.Environment.NewLine +
                            "No : Use this Template in it's current location" + System.Environment.NewLine +
                            "Cancel : Cancel" + System.Environment.NewLine + System.Environment.NewLine +
                            "Current Location : " + filename, "Add to Templates Folder?", System.Windows.MessageBoxButton.YesNoCancel);
                        if (msgboxresult == System.Windows.MessageBoxResult.Yes)
                        {
                            // copy the file to Templates folder and open it from there (return the relative path)
                            string destinationfile = Properties.Settings.Default.TemplateFolder + fileOnly;
                            // Overwrite is true, so an existing template with the same name in
                            // TemplateFolder is replaced without asking.
                            System.IO.File.Copy(filename, destinationfile, true);
                            returnValue = @"\Templates" + fileOnly;
                        }
                        else if (msgboxresult == System.Windows.MessageBoxResult.No)
                        {
                            // return the filename and open it from there directly
                            returnValue = filename;
                        }
                        else
                        {
                            // This branch handles Cancel or closing the message box, so the caller
                            // gets the same empty result as when the file dialog is dismissed.
                            returnValue = string.Empty;
                        }
                    }
                    return returnValue;
                }
                catch (System.Exception ex)
                {
                    // Errors such as a failed copy or folder creation are shown to the user, and
                    // the method returns an empty string.
                    System.Windows.MessageBox.Show(ex.Message);
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty; 
            }
        }
        private string GetMediaFolder()
        {
            // Returns the setting as stored; it is not checked or created here.
            return Properties.Settings.Default.MediaFolder;
        }
        /// <summary>
        /// The save to the temp file may change isDirty, so the original value is put back and the
        /// preview leaves the workspace's unsaved state as it was. The main window is minimized
        /// before the executable is looked for, so it stays minimized while the "Cannot locate"
        /// message is shown.
        /// </summary>
        public void PreviewTemplate(System.Windows.Controls.Ribbon.RibbonWindow MainWindow)
        {
            bool originalDirtyValue = this.WorkspaceTemplate.isDirty;
            this.SaveTemplate(System.IO.Path.GetTempPath() + "~Preview.qtt");
            this.WorkspaceTemplate.isDirty = originalDirtyValue;
            try
            {
                MainWindow.WindowState = System.Windows.WindowState.Minimized;
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                if (System.IO.File.Exists(this._startupFolder + "\\QwikTouchPro.exe"))
                {
                    p.StartInfo.FileName = this._startupFolder + "\\QwikTouchPro.exe";
                }
                else
                {
                    System.Windows.MessageBox.Show("Cannot locate QTP (QwikTouchPro.exe)");
                    return;
                }
                // The path is wrapped in quotes so a temp folder containing spaces reaches the
                // process as a single argument.
                p.StartInfo.Arguments = "\"" + System.IO.Path.GetTempPath() + "~Preview.qtt\"";
                p.Start();
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Only the first ten characters are compared, case-sensitively, and only the file name is
        /// kept. Example: "\Templates\sub\a.qtt" becomes TemplateFolder + "\a.qtt". Strings without
        /// that prefix are returned unchanged.
        /// </summary>
        private string ConvertTemplateFolder(string FolderName)
        {
            if (FolderName.Length >= 10 && FolderName.Substring(0, 10) == @"\Templates")
            {
                string filename = System.IO.Path.GetFileName(FolderName);
                return Properties.Settings.Default.TemplateFolder + @"\" + filename;
            }
            else
            {
                return FolderName;
            }
        }
        /// <summary>
        /// Works like ConvertTemplateFolder, but with the six-character "\Media" prefix and
        /// MediaFolder. Example: "\Media\pic.png" becomes MediaFolder + "\pic.png".
        /// </summary>
        private string ConvertMediaFolder(string FolderName)
        {
            if (FolderName.Length >= 6 && FolderName.Substring(0, 6) == @"\Media")
            {
                string filename = System.IO.Path.GetFileName(FolderName);
                return Properties.Settings.Default.MediaFolder + @"\" + filename;
            }
            else
            {
                return FolderName;
            }
        }
        /// <summary>
        /// Null or empty input is returned as is before the prefix test. Otherwise a string
        /// starting with the nine characters "\Programs" becomes ProgramsFolder plus its file name.
        /// </summary>
        public string ConvertProgramFolder(string FolderName)
        {
            if (FolderName == null || FolderName == string.Empty)
            {
                return FolderName;
            }
            if (FolderName.Length >= 9 && FolderName.Substring(0, 9) == @"\Programs")
            {
                string filename = System.IO.Path.GetFileName(FolderName);
                return Properties.Settings.Default.ProgramsFolder + @"\" + filename;
            }
            else
            {
                return FolderName;
            }
        }
        /// <summary>
        /// Returns early, registering nothing, when OpenDataSource yields null. Types other than
        /// ADO, CSV and KSDP are registered but leave the grid's ItemsSource as it was.
        /// </summary>
        private void SetDataGridDataSource(System.Windows.Controls.DataGrid targetControl, string targetDataSourceID)
        {
            QwikTouchProControls.DataSources.GenericDataSource thisDataSource = this.OpenDataSource(targetDataSourceID);
            if (thisDataSource == null) { return; }
            // Overwriting FileName with the ID makes the duplicate search below match sources by
            // the ID they were opened with.
            thisDataSource.FileName = targetDataSourceID;
            if (WorkspaceTemplate.GenericDataSources == null)
            {
                WorkspaceTemplate.GenericDataSources = new System.Collections.Generic.List<QwikTouchProControls.DataSources.GenericDataSource>();
            }
            // if this datasource isn't already in the Generic datasources lits, add it :
            if (WorkspaceTemplate.GenericDataSources.Find(delegate(QwikTouchProControls.DataSources.GenericDataSource gds) { return gds.FileName == thisDataSource.FileName; }) == null)
            {
                // Only the first source opened under an ID is kept in the list. Later calls still
                // bind from the newly opened instance.
                WorkspaceTemplate.GenericDataSources.Add(thisDataSource);
            }
            if (thisDataSource.Type == "ADO")
            {
                // The grid is bound to the table's DefaultView. A null table leaves ItemsSource
                // unchanged, with no message.
                QwikTouchProControls.DataSources.ADODataSource ado = new QwikTouchProControls.DataSources.ADODataSource(thisDataSource.Parameter1, thisDataSource.Parameter2);
                // As in the list version, a source that yields no table binds nothing.
                if (ado.DataTable != null)
                    targetControl.ItemsSource = ado.DataTable.DefaultView;
            }
            else if (thisDataSource.Type == "CSV")
            {
                // Same pattern as ADO: the CSV's ReturnTable view is bound only when a table was
                // produced.
                QwikTouchProControls.CSVDataSource csv = new QwikTouchProControls.CSVDataSource(thisDataSource.Parameter1,thisDataSource.HasColumnHeaders, thisDataSource.CSVColumnHeader, thisDataSource.CSVColumnType);
                if (csv.ReturnTable != null)
                    targetControl.ItemsSource = csv.ReturnTable.DefaultView;
            }
            else if (thisDataSource.Type == "KSDP")
            {
                // LineItems is bound directly, with no null check, so a null collection clears the
                // grid.
                QwikTouchProControls.DataSources.KSDataPort ksdp = new QwikTouchProControls.DataSources.KSDataPort(null, thisDataSource.Parameter1, thisDataSource.Parameter2);
                targetControl.ItemsSource = ksdp.LineItems;
            }
        }
        /// <summary>
        /// Same as SetDataGridDataSource, but lists also accept folder ("FLDR") sources.
        /// </summary>
        private void SetDataListDataSource(System.Windows.Controls.ListBox targetControl, string targetDataSourceID)
        {
            QwikTouchProControls.DataSources.GenericDataSource thisDataSource = this.OpenDataSource(targetDataSourceID);
            if (thisDataSource == null) { return; }
            // Setting FileName to the ID before the search gives the same de-duplication rule as
            // SetDataGridDataSource.
            thisDataSource.FileName = targetDataSourceID;
            if (WorkspaceTemplate.GenericDataSources == null)
            {
                WorkspaceTemplate.GenericDataSources = new System.Collections.Generic.List<QwikTouchProControls.DataSources.GenericDataSource>();
            }
            // if this datasource isn't already in the Generic datasources lits, add it :
            if (WorkspaceTemplate.GenericDataSources.Find(delegate(QwikTouchProControls.DataSources.GenericDataSource gds) { return gds.FileName == thisDataSource.FileName; }) == null)
            {
                WorkspaceTemplate.GenericDataSources.Add(thisDataSource);
            }
            if (thisDataSource.Type == "ADO")
            {
                QwikTouchProControls.DataSources.ADODataSource ado = new QwikTouchProControls.DataSources.ADODataSource(thisDataSource.Parameter1,thisDataSource.Parameter2);
                // A missing table or view leaves the list unchanged and shows no message, unlike
                // the CSV branch.
                if (ado != null && ado.DataTable != null && ado.DataTable.DefaultView != null)
                {
                    targetControl.ItemsSource = ado.DataTable.DefaultView;
                }
            }
            else if (thisDataSource.Type == "CSV")
            {
                QwikTouchProControls.CSVDataSource csv = new QwikTouchProControls.CSVDataSource(thisDataSource.Parameter1, thisDataSource.HasColumnHeaders, thisDataSource.CSVColumnHeader, thisDataSource.CSVColumnType);
                if (csv != null && csv.ReturnTable != null && csv.ReturnTable.DefaultView != null)
                {
                    targetControl.ItemsSource = csv.ReturnTable.DefaultView;
                }
                else
                {
                    // The CSV failure is reported through ShowMessage using the CSV source's Name.
                    this.ShowMessage("Error with DataSource : " + csv.Name);
                }
            }
            else if (thisDataSource.Type == "KSDP")
            {
                QwikTouchProControls.DataSources.KSDataPort ksdp = new QwikTouchProControls.DataSources.KSDataPort(null, thisDataSource.Parameter1, thisDataSource.Parameter2);
                targetControl.ItemsSource = ksdp.LineItems;
            }
            else if (thisDataSource.Type == "FLDR")
            {
                // The folder source is built from the two stored parameters, and its FileItems
                // become the list's items.
                QwikTouchProControls.FolderDataSource fs = new QwikTouchProControls.FolderDataSource(thisDataSource.Parameter1, thisDataSource.Parameter2);
                targetControl.ItemsSource = fs.FileItems;
            }
        }
        /// <summary>
        /// Builds a two-row grid: an Auto-height toolbar with a message, grid-line and snap
        /// toggles, and a 150-wide zoom slider (0.1 to 4, starting at 1), above a scrollable design
        /// surface. The zoom is a LayoutTransform on MainBorder, so a slider value of 2 doubles the
        /// laid-out size and the scroll extents grow with it. Three empty Thumb styles are added as
        /// keyed resources on TotalGrid.
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;

            this.Loaded += new System.Windows.RoutedEventHandler(this.UserControl_Loaded);
            this.MouseMove += new System.Windows.Input.MouseEventHandler(this.UserControl_MouseMove);
            this.MouseLeave += new System.Windows.Input.MouseEventHandler(this.UserControl_MouseLeave);

            this.TotalGrid = new System.Windows.Controls.Grid();
            this.TotalGrid.RowDefinitions.Add(new System.Windows.Controls.RowDefinition { Height = System.Windows.GridLength.Auto });
            this.TotalGrid.RowDefinitions.Add(new System.Windows.Controls.RowDefinition());
            this.TotalGrid.Resources.Add("GroupThumbStyle", new System.Windows.Style(typeof(System.Windows.Controls.Primitives.Thumb)));
            this.TotalGrid.Resources.Add("TemplateViewerThumbStyle", new System.Windows.Style(typeof(System.Windows.Controls.Primitives.Thumb)));
            this.TotalGrid.Resources.Add("ThumbStyle", new System.Windows.Style(typeof(System.Windows.Controls.Primitives.Thumb)));

            // tool box : message, grid line toggle, snap toggle and zoom
            this.ToolBoxPanel = new System.Windows.Controls.Grid();
            this.ToolBoxPanel.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
            this.ToolBoxPanel.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = System.Windows.GridLength.Auto });
            this.ToolBoxPanel.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = System.Windows.GridLength.Auto });
            this.ToolBoxPanel.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new System.Windows.GridLength(150) });
            System.Windows.Controls.Grid.SetRow(this.ToolBoxPanel, 0);

            this.lMessage = new System.Windows.Controls.TextBlock();
            this.lMessage.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            this.lMessage.Margin = new System.Windows.Thickness(4, 0, 4, 0);
            System.Windows.Controls.Grid.SetColumn(this.lMessage, 0);
            this.ToolBoxPanel.Children.Add(this.lMessage);

            this.tbToggleGridLines = new System.Windows.Controls.Primitives.ToggleButton();
            this.tbToggleGridLines.Content = "Grid Lines";
            this.tbToggleGridLines.IsChecked = true;
            this.tbToggleGridLines.Margin = new System.Windows.Thickness(2);
            this.tbToggleGridLines.Click += new System.Windows.RoutedEventHandler(this.tbToggleGridLines_Click);
            System.Windows.Controls.Grid.SetColumn(this.tbToggleGridLines, 1);
            this.ToolBoxPanel.Children.Add(this.tbToggleGridLines);

            this.tbSnapToGrid = new System.Windows.Controls.Primitives.ToggleButton();
            this.tbSnapToGrid.Content = "Snap to Grid";
            this.tbSnapToGrid.Margin = new System.Windows.Thickness(2);
            System.Windows.Controls.Grid.SetColumn(this.tbSnapToGrid, 2);
            this.ToolBoxPanel.Children.Add(this.tbSnapToGrid);

            this.zoomSlider = new System.Windows.Controls.Slider();
            this.zoomSlider.Minimum = 0.1;
            this.zoomSlider.Maximum = 4;
            this.zoomSlider.Value = 1;
            this.zoomSlider.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            this.zoomSlider.Margin = new System.Windows.Thickness(2);
            System.Windows.Controls.Grid.SetColumn(this.zoomSlider, 3);
            this.ToolBoxPanel.Children.Add(this.zoomSlider);

            this.TotalGrid.Children.Add(this.ToolBoxPanel);

            // design surface
            this.ScrollViewer = new System.Windows.Controls.ScrollViewer();
            this.ScrollViewer.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
            this.ScrollViewer.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
            System.Windows.Controls.Grid.SetRow(this.ScrollViewer, 1);

            this.MarginBorder = new System.Windows.Controls.Border();
            this.MarginBorder.MouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.ScrollViewer_MouseWheel);

            this.MainBorder = new System.Windows.Controls.Border();
            System.Windows.Media.ScaleTransform zoomScale = new System.Windows.Media.ScaleTransform();
            System.Windows.Data.BindingOperations.SetBinding(zoomScale, System.Windows.Media.ScaleTransform.ScaleXProperty, new System.Windows.Data.Binding("Value") { Source = this.zoomSlider });
            System.Windows.Data.BindingOperations.SetBinding(zoomScale, System.Windows.Media.ScaleTransform.ScaleYProperty, new System.Windows.Data.Binding("Value") { Source = this.zoomSlider });
            this.MainBorder.LayoutTransform = zoomScale;

            this.MainCanvas = new System.Windows.Controls.Canvas();
            this.MainCanvas.AllowDrop = true;
            this.MainCanvas.DragEnter += new System.Windows.DragEventHandler(this.DragTarget_DragEnter);
            this.MainCanvas.Drop += new System.Windows.DragEventHandler(this.DragTarget_Drop);

            this.selectionRectangle = new System.Windows.Shapes.Rectangle();
            this.selectionRectangle.Stroke = System.Windows.Media.Brushes.Blue;
            this.selectionRectangle.StrokeThickness = 1;
            this.selectionRectangle.Visibility = System.Windows.Visibility.Collapsed;
            this.MainCanvas.Children.Add(this.selectionRectangle);

            this.MainBorder.Child = this.MainCanvas;
            this.MarginBorder.Child = this.MainBorder;
            this.ScrollViewer.Content = this.MarginBorder;
            this.TotalGrid.Children.Add(this.ScrollViewer);

            this.Content = this.TotalGrid;
        }
        /// <summary>
        /// Ignores connectionId and target and only sets _contentLoaded, after which
        /// InitializeComponent returns without building the tree.
        /// </summary>
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            this._contentLoaded = true;
        }
    }
}
