/*
 * Edits a data grid control's settings: its data source file, three behaviour flags, and an
 * ordered list of columns. Each column is a pair of controls, a header in QTPDataGridHeaders and a
 * cell at the same index in QTPDataGridCells. The add, move, delete and edit handlers act on both
 * lists by that index, which they find from the selected item's position in tvColumnTree. Picking
 * or browsing for a source file first adjusts its path against the configured Programs folder,
 * then DataSourceChanged opens it and fills cmbColumns with column names. Column edits change the
 * grid object at once and refresh the workspace template, while the source and flags are written
 * back only when OK is pressed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using QwikTouchProControls;
using QwikTouchProControls.DataSources;
using System.IO;

namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for dlgDataGridProperties.xaml
    /// </summary>
    public partial class dlgDataGridProperties : Window
    {
        /// <summary>
        /// Descriptor of the source last opened by DataSourceChanged, the only shown code that sets
        /// or reads it; its Type picks how cmbColumns is filled.
        /// </summary>
        GenericDataSource thisDataSource;
        QTPControl _selectedDataGrid;
        /// <summary>
        /// Setting this to a non-null control copies the control's source file name and its three
        /// flags into the form and rebuilds the column tree. Assigning null leaves the form
        /// untouched. Setting the backing field directly skips all of this.
        /// </summary>
        public QTPControl SelectedDataGrid
        {
            get { return _selectedDataGrid; }
            set 
            {
                _selectedDataGrid = value;
                if (_selectedDataGrid != null)
                {
                    tbDataSource.Text = _selectedDataGrid.DataSourceFileName;
                    AddColumns();
                    chkAutoScroll.IsChecked = _selectedDataGrid.AutoScrollToLastRow;
                    chkAutoSelect.IsChecked =_selectedDataGrid.AutoSelectLastRow;
                    chkPlayClickSound.IsChecked =_selectedDataGrid.PlayClickSound;
                }
            }
        }
        /// <summary>
        /// Workspace whose RefreshTemplate is called after every column add, move or delete, so the
        /// editor shows changes before the dialog closes.
        /// </summary>
        QTPEditorWorkSpace _currentWorkSpace;
        /// <summary>
        /// Non-null only between Edit and Add/Update. While set, Add/Update changes these objects
        /// in place and does not append new ones. bCancel_Click resets the button and clears
        /// these, so the next Add appends a new column.
        /// </summary>
        QTPControl HeaderToEdit;
        QTPControl CellToEdit;

        /// <summary>
        /// The grid is assigned first, so the setter fills tbDataSource from the grid. The
        /// CurrentDataSource argument then overrides that text; when it is null or empty the text
        /// is cleared, replacing what the setter wrote.
        /// </summary>
        public dlgDataGridProperties(string CurrentDataSource, QTPControl CurrentDataGrid, QTPEditorWorkSpace CurrentWorkspace)
        {
            InitializeComponent();
            SelectedDataGrid = CurrentDataGrid;
            _currentWorkSpace = CurrentWorkspace;
            if (CurrentDataSource != null && CurrentDataSource != "")
            {

                this.tbDataSource.Text = CurrentDataSource;
                // Loads the column names for the given source, so the user can add columns right
                // away without picking a file.
                DataSourceChanged();
            }
            else
            {
                this.tbDataSource.Text = "";
            }
        }

        /// <summary>
        /// Validates and writes back the source path and flags, then closes by setting
        /// DialogResult; columns were already changed in place by the other handlers.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (this.tbDataSource.Text == "")
            {
                MessageBox.Show("Choose a Data Source");
                return;
            }
            // A missing grid is created through the field, not the property, so the setter does
            // not overwrite the form with the new control's empty values before they are read
            // below.
            if (SelectedDataGrid == null)
            {
                _selectedDataGrid = new QTPControl();
            }
            SelectedDataGrid.DataSourceFileName = this.tbDataSource.Text;
            _selectedDataGrid.AutoScrollToLastRow = (bool)chkAutoScroll.IsChecked;
            _selectedDataGrid.AutoSelectLastRow = (bool)chkAutoSelect.IsChecked;
            _selectedDataGrid.PlayClickSound = (bool)chkPlayClickSound.IsChecked;
            this.DialogResult = true;
        }

        /// <summary>
        /// Closes with a false result; column changes already made to the grid object are not
        /// rolled back here.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Gets a file from dlgDataSource and stores it in tbDataSource, relative to the Programs
        /// folder where possible, then reloads the column list. A false or empty result from the
        /// child dialog skips everything but marking the event handled.
        /// </summary>
        private void lbNewDataSource_Click(object sender, RoutedEventArgs e)
        {
            dlgDataSource d = new dlgDataSource(null);
            if ((bool)d.ShowDialog() && d._DataSourceFile != null && d._DataSourceFile != "")
            {
                string fileFullName = d._DataSourceFile;
                try
                {
                    // A path that already begins with \Programs (compared case-insensitively, and
                    // longer than the prefix itself) takes neither branch, so tbDataSource keeps
                    // its previous text before DataSourceChanged runs.
                    if (fileFullName.Length > 9 && fileFullName.Substring(0, 9).ToUpper() == "\\PROGRAMS")
                    { }
                    else
                    {
                        // Only a file directly in the Programs folder matches; the directory
                        // comparison is exact apart from case, so a file in a subfolder goes to
                        // the prompt below. Example: with folder C:\Data\Programs, the file
                        // C:\Data\Programs\orders has directory C:\Data\Programs and is stored as
                        // \Programs\orders.
                        if (Properties.Settings.Default.ProgramsFolder.ToUpper() == System.IO.Path.GetDirectoryName(fileFullName).ToUpper())
                        {
                            this.tbDataSource.Text = "\\Programs\\" + System.IO.Path.GetFileName(fileFullName);
                        }
                        else
                        {
                            MessageBoxResult result = MessageBox.Show("Would you like to add this DataSource to your Programs folder?" +
                                Environment.NewLine + Environment.NewLine +
                                "Yes :  Copy this DataSource to your Programs Folder" + Environment.NewLine +
                                "No : Refer to this DataSource in it's current location" + Environment.NewLine +
                                "Cancel : Choose a new DataSource" + Environment.NewLine + Environment.NewLine +
                                "Current Location : " + fileFullName,
                                "Add to DataSource Folder?", MessageBoxButton.YesNoCancel);
                            // Yes copies the file into the Programs folder, No keeps the absolute
                            // path, and Cancel returns without reloading the column list.
                            if (result == MessageBoxResult.Yes)
                            {
                                string FileName = System.IO.Path.GetFileName(fileFullName);
                                // When a file of the same name is already there, the user must
                                // confirm the overwrite; declining returns without changing the
                                // source.
                                if (System.IO.File.Exists(Properties.Settings.Default.ProgramsFolder + @"\" + FileName))
                                {
                                    MessageBoxResult overwriteResult = MessageBox.Show(Properties.Settings.Default.ProgramsFolder + @"\" + FileName +
                                        Environment.NewLine +
                                        "Already Exists, Overwrite?", "Overwrite", MessageBoxButton.YesNo);
                                    if (overwriteResult == MessageBoxResult.Yes)
                                    {
                                        // Once confirmed, the copy replaces the existing file and
                                        // the text box gets the full Programs folder path, not the
                                        // \Programs\ relative form used in the other branches.
                                        System.IO.File.Copy(fileFullName, Properties.Settings.Default.ProgramsFolder + @"\" + FileName, true);
                                        this.tbDataSource.Text = Properties.Settings.Default.ProgramsFolder + @"\" + FileName;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }

                                else
                                {
                                    // Nothing of that name exists yet, so the copy needs no prompt
                                    // and the source is recorded in relative form.
                                    System.IO.File.Copy(fileFullName, Properties.Settings.Default.ProgramsFolder + @"\" + FileName, true);
                                    this.tbDataSource.Text =  "\\Programs\\" + System.IO.Path.GetFileName(fileFullName);
                                }
                            }
                            else if (result == MessageBoxResult.No)
                            {
                                this.tbDataSource.Text = fileFullName;
                            }
                            else
                            {
                                // Cancel in the first prompt leaves tbDataSource and cmbColumns as
                                // they were.
                                return;
                            }

                        }
                    }

                }
                catch (Exception ex)
                {
                    // A failure in the path checks or the copy is only reported; execution falls
                    // through to DataSourceChanged with whatever text tbDataSource holds at that
                    // point.
                    MessageBox.Show("Error With Programs Folder : " + ex.Message);
                }
                DataSourceChanged();

            }
            e.Handled = true;
        }

        /// <summary>
        /// Same path handling as lbNewDataSource_Click, but the file comes from a standard
        /// open-file dialog limited to existing files with the data source extension.
        /// </summary>
        private void lbBrowseDataSource_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".qtpds";
            dlg.CheckFileExists = true;
            // The dialog starts in the Programs folder only if that folder exists; otherwise its
            // default start directory is used.
            if (System.IO.Directory.Exists(Properties.Settings.Default.ProgramsFolder))
            {
                dlg.InitialDirectory = Properties.Settings.Default.ProgramsFolder;
            }
            dlg.Filter = "QwikTouchPro DataSources (.qtpds)|*.qtpds";

            // Cancelling the file dialog leaves the source and column list unchanged.
            if ((bool)dlg.ShowDialog())
            {
                string fileFullName = dlg.FileName;
                try
                {
                    // As in lbNewDataSource_Click, a path already starting with \Programs leaves
                    // tbDataSource unchanged.
                    if (fileFullName.Length > 9 && fileFullName.Substring(0, 9).ToUpper() == "\\PROGRAMS")
                    { }
                    else
                    {
                        if (Properties.Settings.Default.ProgramsFolder.ToUpper() == System.IO.Path.GetDirectoryName(fileFullName).ToUpper())
                        {
                            this.tbDataSource.Text =  "\\Programs\\" + System.IO.Path.GetFileName(fileFullName);
                        }
                        else
                        {
                            MessageBoxResult result = MessageBox.Show("Would you like to add this DataSource to your Programs folder?" +
                                Environment.NewLine + Environment.NewLine +
                            "Yes :  Copy this DataSource to your Programs Folder" + Environment.NewLine +
                            "No : Refer to this DataSource in it's current location" + Environment.NewLine +
                            "Cancel : Choose a new DataSource" + Environment.NewLine + Environment.NewLine +
                            "Current Location : " + fileFullName,
                            "Add to DataSource Folder?", MessageBoxButton.YesNoCancel);
                            // Yes copies the file into Programs, No keeps the chosen absolute
                            // path, and Cancel returns before DataSourceChanged.
                            if (result == MessageBoxResult.Yes)
                            {
                                string FileName = System.IO.Path.GetFileName(fileFullName);
                                if (System.IO.File.Exists(Properties.Settings.Default.ProgramsFolder + @"\" + FileName))
                                {
                                    MessageBoxResult overwriteResult = MessageBox.Show(Properties.Settings.Default.ProgramsFolder + @"\" + FileName +
                                        Environment.NewLine +
                                        "Already Exists, Overwrite?", "Overwrite", MessageBoxButton.YesNo);
                                    if (overwriteResult == MessageBoxResult.Yes)
                                    {
                                        System.IO.File.Copy(fileFullName, Properties.Settings.Default.ProgramsFolder + @"\" + FileName , true);
                                        this.tbDataSource.Text = Properties.Settings.Default.ProgramsFolder + @"\" + FileName;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }

                                else
                                {
                                    System.IO.File.Copy(fileFullName, Properties.Settings.Default.ProgramsFolder + @"\" + FileName, true);
                                    this.tbDataSource.Text =  "\\Programs\\" + System.IO.Path.GetFileName(fileFullName);
                                }
                            }
                            else if (result == MessageBoxResult.No)
                            {
                                this.tbDataSource.Text = fileFullName;
                            }
                            else
                            {
                                // Cancel here skips both the reload and setting e.Handled.
                                return;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Errors are shown and the column list is still reloaded from the current
                    // text.
                    MessageBox.Show("Error With Programs Folder : " + ex.Message);
                }
                DataSourceChanged();

            }
            e.Handled = true;
        }
        /// <summary>
        /// Opens the source named in tbDataSource through a temporary workspace and fills
        /// cmbColumns according to the source's Type. Each known type clears the list first. Any
        /// other type leaves the previous column names in place, while tbDataSourceType still shows
        /// the new type.
        /// </summary>
        private void DataSourceChanged()
        {
            // An empty path only shows a prompt; the previous descriptor and column list stay.
            if (this.tbDataSource.Text == "")
            {
                MessageBox.Show("Choose a DataSource");
                return;
            }
            QTPEditorWorkSpace qws = new QTPEditorWorkSpace(null);
            thisDataSource = qws.OpenDataSource(this.tbDataSource.Text);
            tbDataSourceType.Text = thisDataSource.Type;
            if (thisDataSource.Type == "ADO")
            {
                cmbColumns.Items.Clear();
                // ADO sources are built from the descriptor's two parameters. Column names come
                // from the resulting DataTable, and a null or empty table leaves the list empty
                // after the clear.
                ADODataSource ado = new ADODataSource(thisDataSource.Parameter1, thisDataSource.Parameter2);
                if (ado != null && ado.DataTable != null && ado.DataTable.Columns != null && ado.DataTable.Columns.Count > 0)
                {
                    foreach (System.Data.DataColumn col in ado.DataTable.Columns)
                    {
                        cmbColumns.Items.Add(col.ColumnName);
                    }
                }
            }
            else if (thisDataSource.Type == "CSV")
            {
                cmbColumns.Items.Clear();
                // CSV sources get their file from Parameter1 plus the header flag and header/type
                // settings; names come from ReturnTable, and an empty table again leaves the list
                // cleared.
                CSVDataSource csv = new CSVDataSource(thisDataSource.Parameter1, thisDataSource.HasColumnHeaders, thisDataSource.CSVColumnHeader, thisDataSource.CSVColumnType);
                if (csv != null && csv.ReturnTable != null && csv.ReturnTable.Columns != null && csv.ReturnTable.Columns.Count > 0)
                {
                    foreach (System.Data.DataColumn col in csv.ReturnTable.Columns)
                    {
                        cmbColumns.Items.Add(col.ColumnName);
                    }
                }
            }
            else if (thisDataSource.Type == "KSDP")
            {
                // This type has a fixed set of field names rather than names read from the source,
                // so the list does not depend on the file's contents.
                cmbColumns.Items.Clear();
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
                cmbColumns.Items.Add("Profit_");
                cmbColumns.Items.Add("Profit_");
                cmbColumns.Items.Add("Percent_Mark_down_from_List_Price"); 
                cmbColumns.Items.Add("Percent_Mark_down_from_Base_Price"); 
                cmbColumns.Items.Add("Price_Extension_Shipped"); 
                cmbColumns.Items.Add("Cost_Extension_Shipped"); 
                cmbColumns.Items.Add("Profit_Shipped"); 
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

            }
            else if (thisDataSource.Type == "SCS")
            {
                // This type offers a single fixed column.
                cmbColumns.Items.Clear();
                cmbColumns.Items.Add("Weight");
            }

        }
        /// <summary>
        /// Proposes the chosen column name as the header text and clears the format, so a format
        /// typed for one column is not carried over to another.
        /// </summary>
        private void cmbColumns_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbColumns.SelectedValue != null)
            {
                tbHeader.Text = cmbColumns.SelectedValue.ToString();
            }
            else
            {
                // SelectedValue is null when nothing is selected, for example after the list is
                // cleared, so the combo's text is used instead.
                tbHeader.Text = cmbColumns.Text;
            }
            tbFormat.Text = "";
        }

        /// <summary>
        /// Adds a new header/cell pair, or in edit mode updates the pair picked by
        /// ButtonEditColumn_Click, from the form fields. Nothing happens unless a column is
        /// selected in cmbColumns.
        /// </summary>
        private void AddColumn_Click(object sender, RoutedEventArgs e)
        {
            if (cmbColumns == null || cmbColumns.SelectedValue == null)
            {
                return;
            }
            if(SelectedDataGrid == null)
            {
                // Assigning through the property runs its setter, which also copies the new
                // control's source name and flags into the form and rebuilds the tree.
                SelectedDataGrid = new QTPControl();
            }
            // Both lists are created on demand so the Add calls below never hit a null list.
            if (SelectedDataGrid.QTPDataGridHeaders == null)
            {
                SelectedDataGrid.QTPDataGridHeaders = new List<QTPControl>();
            }
            if (SelectedDataGrid.QTPDataGridCells == null)
            {
                SelectedDataGrid.QTPDataGridCells = new List<QTPControl>();
            }
            QTPControl thisHeaderDetail;
            if (HeaderToEdit != null)
            {
                thisHeaderDetail = HeaderToEdit;
            }
            else
            {
                // New headers start as bold text at size 28; when editing, the existing header
                // keeps its type, weight and size, and only the fields below are overwritten.
                thisHeaderDetail = new QTPControl();
                thisHeaderDetail.Type = "Text";
                thisHeaderDetail.FontWeight = "Bold";
                thisHeaderDetail.FontSize = 28;
            }
            thisHeaderDetail.Text = tbHeader.Text;
            thisHeaderDetail.WrapDataGridText = (bool)cbWrapHeader.IsChecked;
            thisHeaderDetail.TextAlignment = cmbHeaderAlignment.SelectionBoxItem.ToString();
            thisHeaderDetail.Width = (double)HeaderWidthSpinner.Value;
            thisHeaderDetail.ExpandColumn = (bool)chkFillWidth.IsChecked;
            thisHeaderDetail.FitHeader = (bool)chkFitHeader.IsChecked;
            
            // Appending only when not editing keeps the header and cell lists the same length,
            // which the index-based move, delete and edit handlers rely on.
            if (HeaderToEdit == null)
            {
                SelectedDataGrid.QTPDataGridHeaders.Add(thisHeaderDetail);
            }
            QTPControl thisCellDetail;
            if (CellToEdit != null)
            {
                thisCellDetail = CellToEdit;
            }
            else
            {
                // New cells are text at size 28 bound to the selected column; the DataPath is set
                // again below, so an edited cell is rebound to the currently selected column as
                // well.
                thisCellDetail = new QTPControl();
                thisCellDetail.Type = "Text";
                thisCellDetail.DataPath = cmbColumns.SelectedValue.ToString();
                thisCellDetail.FontSize = 28;
            }
            thisCellDetail.DataPath = cmbColumns.SelectedValue.ToString();
            thisCellDetail.WrapDataGridText = (bool)cbWrapColumn.IsChecked;
            thisCellDetail.FitCells = (bool)chkFitCells.IsChecked;
            thisCellDetail.TextAlignment = cmbColumnAlignment.SelectionBoxItem.ToString();
            thisCellDetail.StringFormat = tbFormat.Text;
            if(CellToEdit == null)
            {
                SelectedDataGrid.QTPDataGridCells.Add(thisCellDetail);
            }
            // The tree is rebuilt from the header list, and then edit mode is cleared so the next
            // click appends a new pair.
            AddColumns();
            HeaderToEdit = null;
            CellToEdit = null;
            // Resets the header text to the still-selected column name, ready for another add.
            if (cmbColumns.SelectedValue != null)
            {
                tbHeader.Text = cmbColumns.SelectedValue.ToString();
            }
            else
            {
                tbHeader.Text = cmbColumns.Text;
            }
            tbFormat.Text = "";
            bAddUpdate.Content = "Add";
            bCancel.Visibility = System.Windows.Visibility.Collapsed;
            // Redraws the workspace so the grid shows the new or changed column.
            _currentWorkSpace.RefreshTemplate();
        }
        /// <summary>
        /// Rebuilds tvColumnTree with one top-level item per header, in list order, labeled with
        /// the header text. Tree index i therefore matches header and cell index i. When there are
        /// no headers (or the list is null), the tree is emptied and the no-columns message is
        /// shown.
        /// </summary>
        private void AddColumns()
        {
            tvColumnTree.Items.Clear();
            int i = 0;
            if (SelectedDataGrid.QTPDataGridHeaders != null)
            {
                foreach (QTPControl thisColDet in SelectedDataGrid.QTPDataGridHeaders)
                {
                    TreeViewItem tviColumnDef = new TreeViewItem();
                    
                    tviColumnDef.IsExpanded = false;
                    tviColumnDef.Header = thisColDet.Text;
                    tvColumnTree.Items.Add(tviColumnDef);
                    i++;

                }
            }
            // The message is tied to the tree count, so it also shows when QTPDataGridHeaders is
            // null.
            if (tvColumnTree.Items.Count > 0)
            {
                tbNoColumns.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                tbNoColumns.Visibility = System.Windows.Visibility.Visible;
            }
        }
        /// <summary>
        /// Adds three child items under a column's tree item: the cell's data path, its alignment,
        /// and its wrap flag as True or False.
        /// </summary>
        private void AddColumnDetail(TreeViewItem tviColumnDef, QTPControl QTPColumn)
        {
            
            TreeViewItem tviColumnDefName = new TreeViewItem();
            
            tviColumnDefName.IsExpanded = false;
            tviColumnDefName.Header = QTPColumn.DataPath;
            tviColumnDef.Items.Add(tviColumnDefName);

            TreeViewItem tviColumnDefAlignment = new TreeViewItem();
            
            tviColumnDefAlignment.IsExpanded = false;
            tviColumnDefAlignment.Header = "Alignment : " + QTPColumn.TextAlignment;
            tviColumnDef.Items.Add(tviColumnDefAlignment);

            TreeViewItem tviColumnDefWrap = new TreeViewItem();
            
            tviColumnDefWrap.IsExpanded = false;
            tviColumnDefWrap.Header = "Wrap Text: " + QTPColumn.WrapDataGridText.ToString();
            tviColumnDef.Items.Add(tviColumnDefWrap);
        }

        /// <summary>
        /// Moves the selected column one place left by moving both its header and its cell from
        /// index i to i-1. Example: with columns A, B, C and B selected (i=1), both lists become B,
        /// A, C, and tree item 0 is selected after the rebuild. The first item is not moved, but
        /// the template is still refreshed.
        /// </summary>
        private void ButtonUp_Click(object sender, RoutedEventArgs e)
        {
            if (tvColumnTree.SelectedItem == null)
            {
                return;
            }
            int i = 0;
            foreach (TreeViewItem tvi in tvColumnTree.Items)
            {
                if (tvi.IsSelected && i > 0)
                {
                    // Header and cell are moved by the same index so the pair stays aligned.
                    QTPControl ctrl = SelectedDataGrid.QTPDataGridHeaders[i];
                    SelectedDataGrid.QTPDataGridHeaders.Remove(ctrl);
                    SelectedDataGrid.QTPDataGridHeaders.Insert(i - 1, ctrl);

                    QTPControl ctrl2 = SelectedDataGrid.QTPDataGridCells[i];
                    SelectedDataGrid.QTPDataGridCells.Remove(ctrl2);
                    SelectedDataGrid.QTPDataGridCells.Insert(i - 1, ctrl2);

                    // The rebuild replaces every tree item, so the selection is set again on the
                    // item at the column's new position.
                    AddColumns();
                    ((TreeViewItem)tvColumnTree.Items[i - 1]).IsSelected = true;
                    break;
                }
                i++;
            }

            _currentWorkSpace.RefreshTemplate();
            e.Handled = true;
        }

        /// <summary>
        /// Moves the selected column one place right. Example: with A, B, C and B selected (i=1),
        /// both lists become A, C, B, and item 2 is selected after the rebuild. The last item is
        /// skipped by the bound check.
        /// </summary>
        private void ButtonDown_Click(object sender, RoutedEventArgs e)
        {
            if (tvColumnTree.SelectedItem == null)
            {
                return;
            }
            int i = 0;
            foreach (TreeViewItem tvi in tvColumnTree.Items)
            {
                if (tvi.IsSelected && i < tvColumnTree.Items.Count - 1)
                {
                    QTPControl ctrl = SelectedDataGrid.QTPDataGridHeaders[i];
                    SelectedDataGrid.QTPDataGridHeaders.Remove(ctrl);
                    SelectedDataGrid.QTPDataGridHeaders.Insert(i + 1, ctrl);

                    QTPControl ctrl2 = SelectedDataGrid.QTPDataGridCells[i];
                    SelectedDataGrid.QTPDataGridCells.Remove(ctrl2);
                    SelectedDataGrid.QTPDataGridCells.Insert(i + 1, ctrl2);
                    // This selects the old item just before the rebuild discards it; the line
                    // after the rebuild sets the selection that remains.
                    tvi.IsSelected = true;
                    AddColumns();
                    ((TreeViewItem)tvColumnTree.Items[i + 1]).IsSelected = true;
                    break;
                }
                i++;
            }
            _currentWorkSpace.RefreshTemplate();
            e.Handled = true;
        }

        /// <summary>
        /// Removes the header and cell at the selected index together so the two lists stay the
        /// same length, then rebuilds the tree, which leaves nothing selected.
        /// </summary>
        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (tvColumnTree.SelectedItem == null)
            {
                return;
            }
            int i = 0;
            foreach (TreeViewItem tvi in tvColumnTree.Items)
            {
                if (tvi.IsSelected)
                {
                    QTPControl ctrl = SelectedDataGrid.QTPDataGridHeaders[i];
                    SelectedDataGrid.QTPDataGridHeaders.Remove(ctrl);

                    QTPControl ctrl2 = SelectedDataGrid.QTPDataGridCells[i];
                    SelectedDataGrid.QTPDataGridCells.Remove(ctrl2);

                    AddColumns();
                    break;
                }
                i++;
            }

            _currentWorkSpace.RefreshTemplate();
            e.Handled = true;
        }

        /// <summary>
        /// Loads the selected column into the editor fields and marks it as the target for the next
        /// Add/Update. When no source is chosen, the source path is set to the grid's saved path without calling
        /// DataSourceChanged, so cmbColumns still holds the columns of whatever source was last
        /// loaded. Selecting DataPath only works if that list contains it.
        /// </summary>
        private void ButtonEditColumn_Click(object sender, RoutedEventArgs e)
        {
            if (tvColumnTree.SelectedItem == null)
            {
                return;
            }
            // Switches the form into edit mode; bCancel_Click or a completed Add/Update switches
            // it back.
            bAddUpdate.Content = "Update";
            bCancel.Visibility = System.Windows.Visibility.Visible;
            int i = 0;
            foreach (TreeViewItem tvi in tvColumnTree.Items)
            {
                if (tvi.IsSelected)
                {
                    // The selected tree position is used directly as the index into both lists,
                    // relying on AddColumns having built the tree in list order.
                    HeaderToEdit = SelectedDataGrid.QTPDataGridHeaders[i];
                    CellToEdit = SelectedDataGrid.QTPDataGridCells[i];
                    if (this.tbDataSource.Text == "")
                    {
                        this.tbDataSource.Text = SelectedDataGrid.DataSourceFileName;
                    }
                    // Selecting by value works only if DataPath is among cmbColumns' items; if
                    // not, the combo selection does not move to the edited column, and the header
                    // field is set just below.
                    cmbColumns.SelectedItem = CellToEdit.DataPath;
                    tbHeader.Text = HeaderToEdit.Text;
                    tbFormat.Text = CellToEdit.StringFormat;
                    cmbHeaderAlignment.Text = HeaderToEdit.TextAlignment;
                    cmbColumnAlignment.Text = CellToEdit.TextAlignment;
                    // The spinner is loaded through a decimal conversion, and AddColumn_Click
                    // reads it back as a double.
                    HeaderWidthSpinner.Value = Convert.ToDecimal(HeaderToEdit.Width);
                    cbWrapHeader.IsChecked = HeaderToEdit.WrapDataGridText;
                    cbWrapColumn.IsChecked = CellToEdit.WrapDataGridText;
                    chkFillWidth.IsChecked = HeaderToEdit.ExpandColumn;
                    chkFitHeader.IsChecked = HeaderToEdit.FitHeader;
                    chkFitCells.IsChecked = CellToEdit.FitCells;
                    break;
                }
                i++;
            }
            e.Handled = true;
        }



        /// <summary>
        /// Leaves edit mode without changing the grid; the form fields keep the values loaded for
        /// editing until the user changes them or a column is picked.
        /// </summary>
        private void bCancel_Click(object sender, RoutedEventArgs e)
        {

            bAddUpdate.Content = "Add";
            bCancel.Visibility = System.Windows.Visibility.Collapsed;
            HeaderToEdit = null;
            CellToEdit = null;
        }
    }



}
