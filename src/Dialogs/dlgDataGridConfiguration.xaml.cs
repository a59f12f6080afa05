/*
 * A dialog for setting up a data grid control: choosing its data source, building its columns and
 * adjusting font size, padding and row behaviour, with a live preview. The constructor rebuilds
 * the passed grid from its serialized XML into a private preview workspace, and every later edit
 * goes to that rebuilt object, which the caller reads back through PreviewGrid once DialogResult
 * is true. Each column is a header control and a cell control kept at the same index in two
 * parallel lists. The tree view shows one item per header in list order, so a tree index is also a
 * list index. The Add/Update button's caption records whether an existing column is being edited,
 * and PromptToUpdate settles any pending edit before OK or any move, delete or edit of a column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;

using QwikTouchProControls;
using QwikTouchProControls.DataSources;

namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for dlgDataGridConfiguration.xaml
    /// </summary>
    public partial class dlgDataGridConfiguration : Window
    {
        /// <summary>
        /// The grid being edited. It is set only by the constructor, and only when deserialization
        /// succeeds.
        /// </summary>
        private QTPControl _previewGrid;
        /// <summary>
        /// The header and cell being edited. Both are set by ButtonEditColumn_Click and cleared by
        /// CancelEdit or after a save. While they are set, ManuallyAddColumn changes these objects
        /// in place instead of adding new ones.
        /// </summary>
        private QTPControl HeaderToEdit;
        private QTPControl CellToEdit;
        private QTPEditorWorkSpace PreviewWorkspace;
        /// <summary>
        /// The data source last opened by DataSourceChanged, or null if opening failed.
        /// </summary>
        private GenericDataSource CurrentDataSource;

        public QTPControl PreviewGrid
        {
            get { return _previewGrid; }
        }

        /// <summary>
        /// The grid goes through SerializeQTControl and DeserializeQTPControl, and the dialog then
        /// works only on the deserialized result. The order of the steps matters: the preview grid
        /// must be in the workspace before its columns and data source are loaded.
        /// </summary>
        public dlgDataGridConfiguration(QTPControl PreviewGrid)
        {
            InitializeComponent();
            PreviewWorkspace = new QTPEditorWorkSpace(null);
            PreviewWorkspace.HideZoomPanel(true);
            //set the absolute min size before we know how the actual sizing will work out 
            PreviewWorkspace.Width = 500;
            PreviewWorkspace.Height = 575;

            PreviewStackpanel.Children.Add(PreviewWorkspace);
            if (PreviewGrid != null)
            {

                // If deserialization does not give a QTPControl, the constructor shows an error
                // and stops here. The padding and font size spinners then stay as the XAML defines
                // them and _previewGrid stays null.
                string tmpxml = PreviewWorkspace.SerializeQTControl(PreviewGrid);
                _previewGrid = PreviewWorkspace.DeserializeQTPControl(tmpxml) as QTPControl;
                if (_previewGrid == null)
                {
                    MessageBox.Show("There was an error opening the Datagrid, please contact support");
                    return;

                }

                // The grid is placed at the workspace origin so that the canvas, sized to the grid
                // below, fits it exactly.
                _previewGrid.Left = 0;
                _previewGrid.Top = 0;
                _previewGrid.OriginalLeft = 0;
                _previewGrid.OriginalTop = 0;
                qtpsDataGridPadding.IsEnabled = true;
                qtpsDataGridFontSizeSpinner.IsEnabled = true;
                qtpsDataGridPadding.Value = (decimal)_previewGrid.Padding;
                qtpsDataGridFontSizeSpinner.Value = (decimal)_previewGrid.HeaderFontSize;

                // The template is sized to the grid in units of 100. For example, an 800 by 600
                // grid gives 8 columns and 6 rows.
                QTPTemplate tmpTemplate = new QTPTemplate();
                PreviewWorkspace.WorkspaceTemplate = tmpTemplate;
                tmpTemplate.Columns = _previewGrid.Width / 100;
                tmpTemplate.Rows = _previewGrid.Height / 100;

                PreviewWorkspace.MainCanvas.Width = _previewGrid.Width;
                PreviewWorkspace.MainCanvas.Height = _previewGrid.Height;

                // The preview canvas is disabled so that its contents can't be clicked or changed
                // in the preview.
                PreviewWorkspace.MainCanvas.IsEnabled = false;
                PreviewWorkspace.AddControl(PreviewWorkspace.MainCanvas, _previewGrid, false);

                // DataSourceChanged runs before AddColumns so that cmbColumns already lists the
                // source's fields when the column tree is built.
                if (_previewGrid.DataSourceFileName != null && _previewGrid.DataSourceFileName !="")
                {
                    tbDataSource.Text = _previewGrid.DataSourceFileName;
                    DataSourceChanged();
                }


                chkAutoScroll.IsChecked = _previewGrid.AutoScrollToLastRow;
                chkAutoSelect.IsChecked = _previewGrid.AutoSelectLastRow;
                chkPlayClickSound.IsChecked = _previewGrid.PlayClickSound;
                AddColumns();

                // The preview takes the place of the instruction text only when the grid already
                // has at least one column.
                if (_previewGrid.QTPDataGridHeaders != null && _previewGrid.QTPDataGridHeaders.Count > 0)
                {
                    InstructionText.Visibility = Visibility.Collapsed;
                    PreviewCanvas.Visibility = Visibility.Visible;
                    PreviewWorkspace.ZoomToWidth();
                }


            }
            else
            {
                MessageBox.Show("There was an error adding the Datagrid, please contact support");
            }
        }

        /// <summary>
        /// PromptToUpdate runs first so that a pending column edit is saved or dropped before the
        /// grid is written. If the user picks Cancel in that prompt, the dialog stays open.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!PromptToUpdate())
            {
                return;
                //we must cancel now!
            }


            if (tbDataSource.Text == "")
            {
                MessageBox.Show("Choose a Data Source");
                return;
            }


            // These values go onto the grid only here, so closing with Cancel leaves these four
            // settings unchanged. Column and font changes, by contrast, were already made to the
            // grid directly.
            _previewGrid.DataSourceFileName = tbDataSource.Text;
            _previewGrid.AutoScrollToLastRow = chkAutoScroll.IsChecked.Value;
            _previewGrid.AutoSelectLastRow = chkAutoSelect.IsChecked.Value;
            _previewGrid.PlayClickSound = chkPlayClickSound.IsChecked.Value;
            DialogResult = true;

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window that was shown modally.
            DialogResult = false;
            e.Handled = true;
        }

        private void lbBrowseDataSource_Click(object sender, RoutedEventArgs e)
        {
            // Only .qtpds files that exist can be picked. The dialog starts in the configured
            // Programs folder when that folder exists.
            Microsoft.Win32.OpenFileDialog dlgOpenFile = new Microsoft.Win32.OpenFileDialog();
            dlgOpenFile.DefaultExt = ".qtpds";
            dlgOpenFile.CheckFileExists = true;

            if (System.IO.Directory.Exists(Properties.Settings.Default.ProgramsFolder))
            {
                dlgOpenFile.InitialDirectory = Properties.Settings.Default.ProgramsFolder;
            }

            dlgOpenFile.Filter = "QwikTouchPro DataSources (.qtpds)|*.qtpds";

            if (dlgOpenFile.ShowDialog() == true)
            {
                string fileName = dlgOpenFile.FileName;
                // RefreshDataSource may return without changing tbDataSource.Text, for example
                // when the user cancels. The grid then gets whatever path the text box already
                // held.
                RefreshDataSource(fileName);
                _previewGrid.DataSourceFileName = tbDataSource.Text;
                DataSourceChanged();
            }

        
            e.Handled = true;
        }
        /// <summary>
        /// Sets tbDataSource.Text to the path the grid should store for the chosen file, and may
        /// copy the file into the Programs folder first. A path inside that folder is stored as
        /// "\Programs\" plus the file name. A path outside it is stored as chosen, or the file is
        /// copied in, as the user decides.
        /// </summary>
        private void RefreshDataSource(string filename)
        {
            try
            {
                //first determine if it needs to be copied
                //may be the programs folder, and we don't need to do anything
                if (filename.Length <= 9 || filename.Substring(0, 9).ToUpper() != "\\PROGRAMS")
                {
                    //next, determine if we are loading out of the programs folder, if so just use the filename as is
                    // we will assume they did it on purpose
                    if (Properties.Settings.Default.ProgramsFolder.ToUpper() == System.IO.Path.GetDirectoryName(filename).ToUpper())
                    {

                        tbDataSource.Text = "\\Programs\\" + System.IO.Path.GetFileName(filename);
                    }
                    else
                    {
                        MessageBoxResult result = MessageBox.Show("Would you like to add this DataSource to your Programs folder?" + Environment.NewLine +
                            Environment.NewLine + "Yes :  Copy this DataSource to your Programs Folder" + Environment.NewLine +
                                                        "No : Refer to this DataSource in it's current location" + Environment.NewLine +
                                                        "Cancel : Choose a new DataSource" + Environment.NewLine +
                                                        Environment.NewLine +
                                                        "Current Location : " + filename
                                                        , "Add to DataSource Folder?", MessageBoxButton.YesNoCancel);
                        //we are loading from somewhere else, copy it to program folder
                        if (result == MessageBoxResult.Yes)
                        {
                            string justFilename = System.IO.Path.GetFileName(filename);
                            if (System.IO.File.Exists(Properties.Settings.Default.ProgramsFolder + "\\" + justFilename))
                            {
                                // When the file already exists in the Programs folder, it is
                                // overwritten only if the user agrees. Declining leaves the text
                                // box as it was.
                                MessageBoxResult overwrite = MessageBox.Show(Properties.Settings.Default.ProgramsFolder + "\\" + justFilename + Environment.NewLine +
                                    "Already Exists, Overwrite?", "Overwrite", MessageBoxButton.YesNo);

                                if (overwrite == MessageBoxResult.Yes)
                                {
                                    System.IO.File.Copy(filename, Properties.Settings.Default.ProgramsFolder + "\\" + justFilename, true);
                                    // After an overwrite, the full Programs-folder path is stored,
                                    // not the "\Programs\" form used below.
                                    tbDataSource.Text = Properties.Settings.Default.ProgramsFolder + "\\" + justFilename;
                                }
                                else
                                {
                                    return; 
                                    // did not want to copy, don't reload!
                                }

                            }
                            else
                            {
                                // The last argument allows overwriting, though this branch runs
                                // only when no file of that name exists.
                                System.IO.File.Copy(filename, Properties.Settings.Default.ProgramsFolder + "\\" + justFilename, true);
                                tbDataSource.Text = "\\Programs\\" + System.IO.Path.GetFileName(filename);
                            }
                        }
                        else if (result == MessageBoxResult.No)
                        {
                            // No keeps the file where it is and stores its full path.
                            tbDataSource.Text = filename;
                        }
                        else
                        {
                            return;//determine we don't want to load
                        }
                    }
                }

            }
            catch (Exception x)
            {
                // Any exception from the checks or the copy is shown here. The text box keeps
                // whatever it held before the failure.
                MessageBox.Show("Error With Programs Folder : " + x.Message);
            }
            
        }
        /// <summary>
        /// Opens the source named in tbDataSource.Text and fills cmbColumns with the column names
        /// the user can bind to. If the text is empty, or OpenDataSource returns null, the method
        /// returns early and the list is left as it was.
        /// </summary>
        private void DataSourceChanged()
        {
            if (tbDataSource.Text == "")
            {
                MessageBox.Show("Choose a DataSource");
                return;
            }
            
            QTPEditorWorkSpace tmpWS = new QTPEditorWorkSpace(null);
            CurrentDataSource = PreviewWorkspace.OpenDataSource(tbDataSource.Text);
            if (CurrentDataSource == null)
            {
                return;
            }

            tbDataSourceType.Text = CurrentDataSource.Type;

            // The list of field names depends on the source type. ADO and CSV sources are opened
            // so their table columns can be read. KSDP uses a fixed list of names. Any other type
            // leaves cmbColumns untouched.
            switch (CurrentDataSource.Type)
            {
                case "ADO":
                    cmbColumns.Items.Clear();
                    // Parameter1 and Parameter2 are passed to ADODataSource as they stand. Only
                    // the names of the resulting DataTable's columns are used.
                    ADODataSource tmpADO = new ADODataSource(CurrentDataSource.Parameter1, CurrentDataSource.Parameter2);
                    if (tmpADO != null)
                    {
                        if (tmpADO.DataTable != null)
                        {
                            if (tmpADO.DataTable.Columns != null)
                            {
                                if (tmpADO.DataTable.Columns.Count > 0)
                                {
                                    foreach (DataColumn sCol in tmpADO.DataTable.Columns)
                                    {
                                        cmbColumns.Items.Add(sCol.ColumnName);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case "CSV":
                    cmbColumns.Items.Clear();
                    // The CSV source is built from the file parameter and its header settings, and
                    // its ReturnTable gives the column names.
                    CSVDataSource ds = new CSVDataSource(CurrentDataSource.Parameter1, CurrentDataSource.HasColumnHeaders, CurrentDataSource.CSVColumnHeader, CurrentDataSource.CSVColumnType);
                    if (ds != null)
                    {
                        if (ds.ReturnTable != null)
                        {
                            if (ds.ReturnTable.Columns != null)
                            {
                                if (ds.ReturnTable.Columns.Count > 0)
                                {
                                    foreach (DataColumn sCol in ds.ReturnTable.Columns)
                                    {
                                        cmbColumns.Items.Add(sCol.ColumnName);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case "KSDP":
                    cmbColumns.Items.Clear();
                    // For this type the names are not read from the source; they come from this
                    // fixed list, in this order.
                    cmbColumns.Items.Add("LINENUM");
                    cmbColumns.Items.Add("Quantity_Ordered");
                    cmbColumns.Items.Add("Product_Code");
                    cmbColumns.Items.Add("Description");
                    cmbColumns.Items.Add("Price");
                    cmbColumns.Items.Add("Price_Extension");
                    cmbColumns.Items.Add("Taxable_");
                    cmbColumns.Items.Add("Comment");
                    cmbColumns.Items.Add("Stock_Number");
                    cmbColumns.Items.Add("Cost");
                    cmbColumns.Items.Add("Cost_Extension");
                    cmbColumns.Items.Add("List_Price");
                    cmbColumns.Items.Add("List_Price_Extension");
                    cmbColumns.Items.Add("Mark_down_from_List_Price");
                    cmbColumns.Items.Add("Total_Mark_down_from_List_Price");
                    cmbColumns.Items.Add("Mark_down_from_Base_Price");
                    cmbColumns.Items.Add("Total_Mark_down_from_Base_Price");
                    cmbColumns.Items.Add("Quantity_Shipped");
                    cmbColumns.Items.Add("Quantity_Back_Ordered");
                    cmbColumns.Items.Add("Class");
                    cmbColumns.Items.Add("Department");
                    cmbColumns.Items.Add("Category");
                    cmbColumns.Items.Add("Price_Code");
                    cmbColumns.Items.Add("Base_Price");
                    cmbColumns.Items.Add("Base_Price_Extension");
                    cmbColumns.Items.Add("Sales_Tax");
                    cmbColumns.Items.Add("Tax_Code");
                    cmbColumns.Items.Add("Profit_$");
                    cmbColumns.Items.Add("Profit_%");
                    cmbColumns.Items.Add("Percent_Mark_down_from_List_Price");
                    cmbColumns.Items.Add("Percent_Mark_down_from_Base_Price");
                    cmbColumns.Items.Add("Price_Extension_Shipped");
                    cmbColumns.Items.Add("Cost_Extension_Shipped");
                    cmbColumns.Items.Add("Profit_$-Shipped");
                    cmbColumns.Items.Add("List_Price_Extension_Shipped");
                    cmbColumns.Items.Add("Base_Price_Extension_Shipped");
                    cmbColumns.Items.Add("Total_Mark_down_from_List_Price_Shipped");
                    cmbColumns.Items.Add("Total_Mark_down_from_Base_Price_Shipped");
                    cmbColumns.Items.Add("Sales_Tax_Shipped");
                    cmbColumns.Items.Add("Sale_Unit");
                    cmbColumns.Items.Add("Manufacturer");
                    cmbColumns.Items.Add("Extended_Description");
                    cmbColumns.Items.Add("Commission_Code");
                    cmbColumns.Items.Add("Sales_Person_Number");
                    cmbColumns.Items.Add("Flags");
                    cmbColumns.Items.Add("Quantity_On_Order");
                    cmbColumns.Items.Add("Location");
                    cmbColumns.Items.Add("Weight");
                    cmbColumns.Items.Add("Weight_Extension");
                    cmbColumns.Items.Add("Weight_Extension_Shipped");
                    cmbColumns.Items.Add("Qty_Shipped_Total");
                    cmbColumns.Items.Add("QOH");
                    cmbColumns.Items.Add("Adjusted_Total");
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Picking a column makes its name the default header text and clears the format.
        /// ButtonEditColumn_Click relies on this happening when it sets SelectedItem, which is why
        /// it fills the header and format boxes afterwards.
        /// </summary>
        private void cmbColumns_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbColumns.SelectedValue != null)
            {
                tbHeader.Text = cmbColumns.SelectedValue.ToString();
            }
            else
            {
                tbHeader.Text = cmbColumns.Text;
            }
            tbFormat.Text = "";

        }

        /// <summary>
        /// Returns false only when the user cancels the save prompt, and callers then stop. In
        /// every other case the form is reset through CancelEdit, even when no edit is pending, so
        /// a move, delete or edit always starts from a cleared form.
        /// </summary>
        private bool PromptToUpdate()
        {
            if (bAddUpdate.Content.ToString() == "Update")
            {
                MessageBoxResult result = MessageBox.Show("You have unsaved edits, would you like to save them?", "Save Edit?", MessageBoxButton.YesNoCancel);
                if (result == MessageBoxResult.Yes)
                {
                    // Saving goes through ManuallyAddColumn, which needs a selected column in
                    // cmbColumns. If none is selected it returns without saving, and CancelEdit
                    // still clears the form.
                    ManuallyAddColumn();
                    CancelEdit();
                    return true;
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    return false;
                }
                else
                {
                    CancelEdit();
                    return true;
                }
            }
           CancelEdit();
            return true;
        }

        private void AddColumn_Click(object sender, RoutedEventArgs e)
        {

            ManuallyAddColumn();
        }

        /// <summary>
        /// Adds a new header and cell pair from the form, or updates the pair held in HeaderToEdit
        /// and CellToEdit in place. Adding appends to the end of both lists, which keeps them
        /// aligned by index. The method does nothing until a grid exists and a column is chosen.
        /// </summary>
        private void ManuallyAddColumn()
        {
            if (_previewGrid == null)
            {
                return;
            }

            if (cmbColumns == null || cmbColumns.SelectedValue == null)
            {
                return;
            }

            if (_previewGrid.QTPDataGridHeaders == null)
            {
                _previewGrid.QTPDataGridHeaders = new List<QTPControl>();
            }

            if (_previewGrid.QTPDataGridCells == null)
            {
                _previewGrid.QTPDataGridCells = new List<QTPControl>();
            }
            QTPControl tmpQTP;
            if (HeaderToEdit != null)
            {
                tmpQTP = HeaderToEdit;
            }
            else
            {
                // New headers are bold, size 28 text. Headers being edited keep their own font
                // settings.
                tmpQTP = new QTPControl();
                tmpQTP.Type = "Text";
                tmpQTP.FontWeight = "Bold";
                tmpQTP.FontSize = 28;
            }
            tmpQTP.Text = tbHeader.Text;
            tmpQTP.WrapDataGridText = cbWrapHeader.IsChecked.Value;
            tmpQTP.TextAlignment = cmbHeaderAlignment.SelectionBoxItem.ToString();
            // A width of 0 is raised to 1 unless Fill Width is checked. With Fill Width checked,
            // the width is forced to 0 and ExpandColumn is set. For example, a spinner value of 0
            // with Fill Width off gives width 1, and a value of 150 with Fill Width on gives width
            // 0.
            tmpQTP.Width = (double)HeaderWidthSpinner.Value;
            if (tmpQTP.Width == 0)
            {
                tmpQTP.Width = 1;
            }
            if (chkFillWidth.IsChecked == true)
            {
                tmpQTP.Width = 0;
            }
            tmpQTP.ExpandColumn = chkFillWidth.IsChecked.Value;
            if (HeaderToEdit == null)
            {
                _previewGrid.QTPDataGridHeaders.Add(tmpQTP);
            }

            //add the cells we go!
            QTPControl tmpCell;
            if (CellToEdit != null)
            {
                tmpCell = CellToEdit;
            }
            else
            {
                tmpCell = new QTPControl();
                tmpCell.Type = "Text";
                tmpCell.DataPath = cmbColumns.SelectedValue.ToString();
                tmpCell.FontSize = 28;

            }
            // DataPath is set again here so that an edited cell also takes up the column now
            // chosen in the combo box.
            tmpCell.DataPath = cmbColumns.SelectedValue.ToString();
            tmpCell.WrapDataGridText = cbWrapColumn.IsChecked.Value;
            tmpCell.TextAlignment = cmbColumnAlignment.SelectionBoxItem.ToString();
            tmpCell.StringFormat = tbFormat.Text;
            if (CellToEdit == null)
            {
                _previewGrid.QTPDataGridCells.Add(tmpCell);
            }
            // The tree is rebuilt so that it shows the new or renamed header. Clearing the edit
            // references afterwards ends edit mode, so the next save adds a new column.
            AddColumns();
            HeaderToEdit = null;
            CellToEdit = null;
            if (cmbColumns.SelectedValue != null)
            {
                tbHeader.Text = cmbColumns.SelectedValue.ToString();
            }
            else
            {
                tbHeader.Text = cmbColumns.Text;
            }
            tbFormat.Text = "";

            bAddUpdate.Content ="Add";
            ResetForm();

            PreviewWorkspace.RefreshTemplate();
            // The preview is shown here only if a delete had hidden it (Hidden is the state
            // ButtonDelete_Click sets).
            if (_previewGrid.QTPDataGridHeaders != null && _previewGrid.QTPDataGridHeaders.Count > 0 && PreviewCanvas.Visibility == Visibility.Hidden)
            {
                InstructionText.Visibility = Visibility.Collapsed;
                PreviewCanvas.Visibility = Visibility.Visible;
                PreviewWorkspace.ZoomToWidth();
            }


        }

        /// <summary>
        /// Puts the column form back to its defaults: centred alignment, width 100, and no wrapping
        /// or fill.
        /// </summary>
        private void ResetForm()
        {
            cmbColumns.Text ="";
            tbHeader.Text = "";
            tbFormat.Text = "";
            cmbHeaderAlignment.Text = "Center";
            cmbColumnAlignment.Text = "Center";
            HeaderWidthSpinner.Value = 100;
            chkFillWidth.IsChecked = false;
            cbWrapHeader.IsChecked = false;
            cbWrapColumn.IsChecked = false;
        }

        /// <summary>
        /// Rebuilds the column tree with one top-level item per header, in list order. The up,
        /// down, delete and edit handlers depend on this order to turn a tree position into a list
        /// index. tbNoColumns is shown only when the tree is empty.
        /// </summary>
        private void AddColumns()
        {
            tvColumnTree.Items.Clear();
            int i = 0;
            if (_previewGrid.QTPDataGridHeaders != null)
            {
                foreach (QTPControl tmpQTP in _previewGrid.QTPDataGridHeaders)
                {
                    TreeViewItem tmpTVI = new TreeViewItem();
                    tmpTVI.IsExpanded = false;
                    // An empty header text is replaced by spaces. This is written back to the
                    // header control itself, so the grid's header changes as well as the tree.
                    if (tmpQTP.Text == "")
                    {
                        tmpQTP.Text = "          ";
                    }
                    tmpTVI.Header = tmpQTP.Text;
                    tvColumnTree.Items.Add(tmpTVI);
                    i++;
                }
            }

            if (tvColumnTree.Items.Count > 0)
            {
                tbNoColumns.Visibility = Visibility.Collapsed;
            }
            else
            {
                tbNoColumns.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Adds three child items under a column's tree item: the cell's DataPath, its alignment
        /// and its wrap setting.
        /// </summary>
        private void AddColumnDetail(TreeViewItem tviColumnDef, QTPControl QTPColumn)
        {
            // now we add sub items for each property layer
            //so the qtpcontrol will now be a single line item
            TreeViewItem tmpTVI = new TreeViewItem();
            tmpTVI.IsExpanded = false;
            tmpTVI.Header = QTPColumn.DataPath;
            tviColumnDef.Items.Add(tmpTVI);

            TreeViewItem tmpTVI2 = new TreeViewItem();
            tmpTVI2.IsExpanded = false;
            tmpTVI2.Header = "Alignment : " + QTPColumn.TextAlignment;

            tviColumnDef.Items.Add(tmpTVI2);

            TreeViewItem tmpTVI3 = new TreeViewItem();
            tmpTVI3.IsExpanded = false;
            tmpTVI3.Header = "Wrap Text: " + QTPColumn.WrapDataGridText;

            tviColumnDef.Items.Add(tmpTVI3);

        }

        /// <summary>
        /// Finds the selected tree item's index and swaps that column with the one before it, in
        /// both the header and cell lists. The check idx &gt; 0 keeps the first column in place.
        /// </summary>
        private void ButtonUp_Click(object sender, RoutedEventArgs e)
        {

            if (tvColumnTree.SelectedItem == null)
            {
                return;
            }

            if (!PromptToUpdate())
            {
                return;
            }

            int idx = 0;
            foreach (TreeViewItem tmpTVI in tvColumnTree.Items)
            {
                if (tmpTVI.IsSelected && idx >0)
                {
                    // Remove followed by Insert at idx - 1 moves the item back by one. For
                    // example, with headers [A, B, C] and idx 2, C is removed and inserted at 1,
                    // giving [A, C, B]. The cells list is moved the same way so the pairs stay
                    // aligned.
                    QTPControl tmpQC = _previewGrid.QTPDataGridHeaders[idx];
                    _previewGrid.QTPDataGridHeaders.Remove(tmpQC);
                    _previewGrid.QTPDataGridHeaders.Insert(idx - 1, tmpQC);

                    QTPControl tmpQC2 = _previewGrid.QTPDataGridCells[idx];
                    _previewGrid.QTPDataGridCells.Remove(tmpQC2);
                    _previewGrid.QTPDataGridCells.Insert(idx - 1, tmpQC2);

                    // AddColumns clears the tree, so the moved item is selected again at its new
                    // position. This allows repeated clicks to keep moving it.
                    AddColumns();
                    ((TreeViewItem)tvColumnTree.Items[idx - 1]).IsSelected = true;

                    break;
                }
                idx++;

            }

            PreviewWorkspace.RefreshTemplate();

            e.Handled = true;
           
        }

        /// <summary>
        /// This mirrors ButtonUp_Click. The check idx &lt; Count - 1 keeps the last column in
        /// place.
        /// </summary>
        private void ButtonDown_Click(object sender, RoutedEventArgs e)
        {
            if (tvColumnTree.SelectedItem == null)
            {
                return;
            }
            if (!PromptToUpdate())
            {
                return;
            }
            int idx = 0;
            foreach (TreeViewItem tmpTVI in tvColumnTree.Items)
            {
                if (tmpTVI.IsSelected && idx < (tvColumnTree.Items.Count-1))
                {
                    // Removing at idx and inserting at idx + 1 moves the item forward by one. For
                    // example, [A, B, C] with idx 0 becomes [B, C] and then [B, A, C].
                    QTPControl tmpQC = _previewGrid.QTPDataGridHeaders[idx];
                    _previewGrid.QTPDataGridHeaders.Remove(tmpQC);
                    _previewGrid.QTPDataGridHeaders.Insert(idx + 1, tmpQC);

                    QTPControl tmpQC2 = _previewGrid.QTPDataGridCells[idx];
                    _previewGrid.QTPDataGridCells.Remove(tmpQC2);
                    _previewGrid.QTPDataGridCells.Insert(idx + 1, tmpQC2);

                    tmpTVI.IsSelected = true;

                    AddColumns();
                    ((TreeViewItem)tvColumnTree.Items[idx + 1]).IsSelected = true;
                    break;
                }
                idx++;

            }

                PreviewWorkspace.RefreshTemplate();
            
            e.Handled = true;
        }

        /// <summary>
        /// Removes the selected column's header and cell at the same index, so the two lists stay
        /// paired.
        /// </summary>
        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (tvColumnTree.SelectedItem == null)
            {
                return;
            }
            if (!PromptToUpdate())
            {
                return;
            }
            int idx = 0;
            foreach (TreeViewItem tmpTVI in tvColumnTree.Items)
            {
                if (tmpTVI.IsSelected)
                {
                    QTPControl tmpQC = _previewGrid.QTPDataGridHeaders[idx];
                    _previewGrid.QTPDataGridHeaders.Remove(tmpQC);

                    QTPControl tmpQC2 = _previewGrid.QTPDataGridCells[idx];
                    _previewGrid.QTPDataGridCells.Remove(tmpQC2);

                    AddColumns();
                     break;
                }
                idx ++;
            
            }

            // With no columns left, the instruction text takes the place of the preview. The
            // preview is set to Hidden, which is the state ManuallyAddColumn checks before showing
            // it again.
            if (_previewGrid.QTPDataGridHeaders == null || _previewGrid.QTPDataGridHeaders.Count == 0)
            {
                InstructionText.Visibility = Visibility.Visible;
                PreviewCanvas.Visibility = Visibility.Hidden;
            }
            else
            {
                PreviewWorkspace.RefreshTemplate();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Enters edit mode for the selected column. It sets the Update caption that PromptToUpdate
        /// looks for, keeps references to the column's header and cell, and loads their values into
        /// the form.
        /// </summary>
        private void ButtonEditColumn_Click(object sender, RoutedEventArgs e)
        {
            if (tvColumnTree.SelectedItem == null)
            {
                return;
            }

            if (!PromptToUpdate())
            {
                return;
            }

            bAddUpdate.Content = "Update";

            int idx = 0;
            foreach (TreeViewItem tmpTVI in tvColumnTree.Items)
            {
                if (tmpTVI.IsSelected)
                {

                    HeaderToEdit = _previewGrid.QTPDataGridHeaders[idx];
                    CellToEdit = _previewGrid.QTPDataGridCells[idx];
                    //load the menu
                    tbDataSource.Text = _previewGrid.DataSourceFileName;
                    // Setting SelectedItem raises cmbColumns_SelectionChanged, which overwrites
                    // the header and clears the format. That is why these two boxes are filled
                    // after it. If DataPath is not among the listed columns, nothing is selected,
                    // and a later save returns without changes.
                    cmbColumns.SelectedItem = CellToEdit.DataPath;
                    tbHeader.Text = HeaderToEdit.Text;
                    tbFormat.Text = CellToEdit.StringFormat;
                    cmbHeaderAlignment.Text = HeaderToEdit.TextAlignment;
                    cmbColumnAlignment.Text = CellToEdit.TextAlignment;
                    // A fill-width column was stored with width 0, so the spinner shows 0 for it.
                    HeaderWidthSpinner.Value = Convert.ToDecimal(HeaderToEdit.Width);
                    cbWrapHeader.IsChecked = HeaderToEdit.WrapDataGridText;
                    cbWrapColumn.IsChecked = CellToEdit.WrapDataGridText;
                    chkFillWidth.IsChecked = HeaderToEdit.ExpandColumn;
                    break;

                }
                idx++;
            }

            e.Handled = true;
        }

        private void bCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelEdit();
        }
        /// <summary>
        /// Leaves edit mode without changing any column. The edit references are dropped and the
        /// form is reset.
        /// </summary>
        private void CancelEdit()
        {
            bAddUpdate.Content = "Add";
            HeaderToEdit = null;
            CellToEdit = null;
            ResetForm();
        }

        /// <summary>
        /// A single size is used for the header, rows and alternate rows. The null check covers the
        /// case where the constructor never set the grid.
        /// </summary>
        private void qtpsDataGridFontSizeSpinner_SpinnerValueChanged(object sender, RoutedEventArgs e)
        {
            if (_previewGrid != null)
            {
                _previewGrid.HeaderFontSize = (double)qtpsDataGridFontSizeSpinner.Value;
                _previewGrid.RowFontSize = (double)qtpsDataGridFontSizeSpinner.Value;
                _previewGrid.altRowFontSize = (double)qtpsDataGridFontSizeSpinner.Value;
            }
        }

        /// <summary>
        /// Padding is written straight to the grid, so it takes effect even if the dialog is later
        /// cancelled.
        /// </summary>
        private void qtpsDataGridPadding_SpinnerValueChanged(object sender, RoutedEventArgs e)
        {
            if (_previewGrid != null)
            {

                _previewGrid.Padding = (double)qtpsDataGridPadding.Value;
            }
        }

    }
}
