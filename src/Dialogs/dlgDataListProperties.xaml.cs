// part of DorbeNex.dll
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for dlgDataListProperties.xaml
    /// </summary>
    public partial class dlgDataListProperties : Window
    {
        /// <summary>
        /// Chosen by the caller before the dialog is shown. Window_Loaded reads it: "DataList"
        /// hides both scrolling group boxes and titles the window "DataList Properties". Any other
        /// value, null included, shows them and uses "DataView Properties".
        /// </summary>
        public string DataControlType { get; set; }
        /// <summary>
        /// This property and the ones after it are written by btnOK_Click from the dialog's fields,
        /// so a caller should read them only after ShowDialog returns true. The SelectedDataControl
        /// setter fills the fields from a control but writes only Conditions and DefaultRowFilter
        /// itself.
        /// </summary>
        public string DataSourceFileName { get; set; }
        public string ItemsTemplateFileName { get; set; }
        public string SelectedItemsTemplateFileName { get; set; }
        public string Orientation { get; set; }
        public string SelectionMode { get; set; }
        public bool AutoScroll { get; set; }
        public bool AutoReverse { get; set; }
        public bool RepeatForever { get; set; }
        public decimal ScrollDelay { get; set; }
        public decimal ScrollCount { get; set; }
        public bool ScrollSpeedPerItem { get; set; }
        public bool PagedScrolling { get; set; }
        public decimal ScrollPageDelay { get; set; }
        public decimal ScrollItemsPerPage { get; set; }
        /// <summary>
        /// Stored as "column;operator;value", and "" means no filter. The setter also keeps it so
        /// that RefreshDefaultRowFilter can put the column back after it rebuilds the column list.
        /// </summary>
        public string DefaultRowFilter { get; set; }
        /// <summary>
        /// Each entry has the form "column;operator;value;template", built by bAdd_Click. A null
        /// list stays null until the first add or a Clear All.
        /// </summary>
        public List<string> Conditions { get; set; }
        /// <summary>
        /// Template passed to dlgSourceControlBuilder when a row filter value is bound to a
        /// control. It may be null and is then created empty on first use.
        /// </summary>
        private QwikTouchProControls.QTPTemplate _sourceTemplate;
        /// <summary>
        /// Write-only: it copies one control's settings into the dialog's fields. It must be given
        /// a non-null control after construction, since it dereferences the value and uses controls
        /// created by InitializeComponent. It is meant to be set before ShowDialog, so that
        /// Window_Loaded sees tbDataSource filled.
        /// </summary>
        public QwikTouchProControls.QTPControl SelectedDataControl
        {
            set
            {
                QwikTouchProControls.QTPControl datalist = value;
                this.tbDataSource.Text = datalist.DataSourceFileName;
                this.tbItemsTemplateName.Text = datalist.ItemsTemplateFileName;
                this.tbSelectedItemsTemplateName.Text = datalist.SelectedItemsTemplateFileName;

                // Any orientation other than "Horizontal", null included, selects Vertical.
                if (datalist.Orientation == "Horizontal")
                    this.rbHorizontal.IsChecked = true;
                else
                    this.rbVertical.IsChecked = true;

                // A null or unrecognised mode falls through to Multiple.
                if (datalist.SelectionMode == "Click")
                    this.rbClick.IsChecked = true;
                else if (datalist.SelectionMode == "Single")
                    this.rbSingle.IsChecked = true;
                else
                    this.rbMultiple.IsChecked = true;

                this.chkAutoScroll.IsChecked = datalist.AutoScroll;
                this.chkAutoReverse.IsChecked = datalist.AutoReverse;
                this.chkRepeatForever.IsChecked = datalist.RepeatForever;
                this.ScrollDelaySpinner.Value = datalist.ScrollDelay;

                // False means the scroll speed applies to the whole list.
                if (datalist.ScrollSpeedPerItem)
                    this.rbScrollSpeedPerItem.IsChecked = true;
                else
                    this.rbScrollSpeedPerList.IsChecked = true;

                this.chkPagedScrolling.IsChecked = datalist.PagedScrolling;
                this.PageDelaySpinner.Value = datalist.ScrollPauseDelay;
                this.ScrollCountSpinner.Value = datalist.ScrollCount;

                // Clearing ItemsSource first forces the list box to rebind, even when the same
                // list instance is assigned again.
                this.lbCurrentConditionalTemplates.ItemsSource = null;
                this.lbCurrentConditionalTemplates.ItemsSource = datalist.DataListConditions;
                // Conditions is a copy of the control's DataListConditions, so Cancel leaves the
                // control's list as it was.
                this.Conditions = datalist.DataListConditions == null ? null : new List<string>(datalist.DataListConditions);

                // Only a filter that splits into exactly three parts is loaded. For example,
                // "Price;>;10" sets column Price, operator ">" and value 10. Anything else leaves
                // the fields blank and DefaultRowFilter unset.
                if (datalist.DefaultRowFilter != null && datalist.DefaultRowFilter != "")
                {
                    string[] filter = datalist.DefaultRowFilter.Split(';');
                    if (filter.Length == 3)
                    {
                        this.cmbDataControlColumns.Text = filter[0];
                        this.cmbOperators .Text = filter[1];
                        this.tbRowFilterValue .Text = filter[2];
                        // Saved because RefreshDefaultRowFilter, run on load, clears the column
                        // combo and selects its blank entry, and it restores the column from this
                        // value.
                        this.DefaultRowFilter = datalist.DefaultRowFilter;
                    }
                }
            }
        }

        /// <summary>
        /// InitializeComponent must run before SelectedDataControl is set, because the setter
        /// writes to the named controls.
        /// </summary>
        public dlgDataListProperties(QwikTouchProControls.QTPTemplate SourceTemplate)
        {
            InitializeComponent();
            _sourceTemplate = SourceTemplate;
        }


        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // With no data source the dialog stays open, and none of the output properties change.
            if (tbDataSource.Text == "")
            {
                MessageBox.Show("Choose a Data Source");
                return;
            }

            DataSourceFileName = tbDataSource.Text;
            ItemsTemplateFileName = tbItemsTemplateName.Text;
            SelectedItemsTemplateFileName = tbSelectedItemsTemplateName.Text;

            if ((bool)rbHorizontal.IsChecked)
                Orientation = "Horizontal";
            else
                Orientation = "Vertical";

            // If no selection radio button is checked, SelectionMode keeps its previous value,
            // which starts as null.
            if ((bool)rbClick.IsChecked)
                SelectionMode = "Click";
            else if ((bool)rbSingle.IsChecked)
                SelectionMode = "Single";
            else if ((bool)rbMultiple.IsChecked)
                SelectionMode = "Multiple";

            AutoScroll = (bool)chkAutoScroll.IsChecked;
            AutoReverse = (bool)chkAutoReverse.IsChecked;
            RepeatForever = (bool)chkRepeatForever.IsChecked;
            ScrollDelay = (decimal)ScrollDelaySpinner.Value;
            ScrollCount = (decimal)ScrollCountSpinner.Value;
            ScrollSpeedPerItem = (bool)rbScrollSpeedPerItem.IsChecked;
            PagedScrolling = (bool)chkPagedScrolling.IsChecked;
            ScrollPageDelay = (decimal)PageDelaySpinner.Value;
            ScrollItemsPerPage = (decimal)ScrollCountSpinner.Value;

            // The filter is rebuilt from the fields; with no column chosen it is saved blank.
            DefaultRowFilter = cmbDataControlColumns.Text == "" ? "" : cmbDataControlColumns.Text + ";" + cmbOperators.Text + ";" + tbRowFilterValue.Text;

            // Setting DialogResult closes the modal window, and ShowDialog then returns true to
            // the caller.
            this.DialogResult = true;
        }

        /// <summary>
        /// Setting false closes the window. Any Conditions edits stay only in the dialog's copy,
        /// and the output properties are left as they were.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Runs the data source dialog, then stores the chosen file either relative to the Programs
        /// folder or as an absolute path. After that it reloads the column lists. The flow is the
        /// same as in lbBrowseDataSource_Click.
        /// </summary>
        private void lbNewDataSource_Click(object sender, RoutedEventArgs e)
        {
            dlgDataSource f = new dlgDataSource(null);
            // Continues only when the dialog returns true and gives a non-empty file name.
            if ((bool)f.ShowDialog() && f._DataSourceFile != null && f._DataSourceFile != "")
            {
                string DataSourceFile = f._DataSourceFile;
                try
                {
                    // The length test comes before Substring(0, 9), which would throw on shorter
                    // strings. A path already beginning with "\Programs" in any case skips the
                    // folder handling and goes straight to the refresh.
                    if ((DataSourceFile.Length <= 9) || (!(DataSourceFile.Substring(0, 9).ToUpper() == "\\PROGRAMS")))
                    {
                        // Directory names are compared case-insensitively. For example, with
                        // ProgramsFolder "C:\Q\Programs", the file "c:\q\programs\menu.qtpds"
                        // matches and becomes "\Programs\menu.qtpds".
                        if (DorbeNex.Properties.Settings.Default.ProgramsFolder.ToUpper() ==
                            System.IO.Path.GetDirectoryName(DataSourceFile).ToUpper())
                        {
                            tbDataSource.Text = "\\Programs\\" + System.IO.Path.GetFileName(DataSourceFile);
                        }
                        else
                        {
                            switch (MessageBox.Show("Would you like to add this DataSource to your Programs folder?" +
                                Environment.NewLine + Environment.NewLine +
                                "Yes :  Copy this DataSource to your Programs Folder" + System.Environment.NewLine +
                                "No : Refer to this DataSource in it's current location" + Environment.NewLine +
                                "Cancel : Choose a new DataSource" + Environment.NewLine + Environment.NewLine +
                                "Current Location : " + DataSourceFile,
                                "Add to DataSource Folder?", MessageBoxButton.YesNoCancel))
                            {
                                // Copies the file into the Programs folder, asking first if a file
                                // of that name is already there.
                                case MessageBoxResult.Yes:
                                    string justFilename = System.IO.Path.GetFileName(DataSourceFile);
                                    if (System.IO.File.Exists(DorbeNex.Properties.Settings.Default.ProgramsFolder + "\\" + justFilename))
                                    {
                                        MessageBoxResult result = MessageBox.Show(DorbeNex.Properties.Settings.Default.ProgramsFolder + "\\" + justFilename + Environment.NewLine + "Already Exists, Overwrite?", "Overwrite", MessageBoxButton.YesNo);
                                        if (result == MessageBoxResult.Yes)
                                        {
                                            System.IO.File.Copy(DataSourceFile, DorbeNex.Properties.Settings.Default.ProgramsFolder + "\\" + justFilename, true);
                                            tbDataSource.Text = DorbeNex.Properties.Settings.Default.ProgramsFolder + "\\" + justFilename;
                                        }
                                        else
                                        {
                                            // Declining the overwrite returns at once, so the text
                                            // box and the column lists stay unchanged.
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        System.IO.File.Copy(DataSourceFile, DorbeNex.Properties.Settings.Default.ProgramsFolder + "\\" + justFilename, true);
                                        tbDataSource.Text = "\\Programs\\" + System.IO.Path.GetFileName(DataSourceFile);
                                    }

                                    break;
                                // No keeps the absolute path as it is, without copying.
                                case MessageBoxResult.No:
                                    tbDataSource.Text = DataSourceFile;
                                    break;
                                // Cancel, or a closed message box, leaves everything unchanged and
                                // skips the refresh.
                                default:
                                    return;
                            }
                        } // not in programs folder
                    }
                    RefreshDefaultRowFilter();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error With Programs Folder : " + ex.Message);
                }
            }

            // Marks the routed click as handled so it does not bubble further.
            e.Handled = true;
        }

        /// <summary>
        /// Lets the user pick a .qtpds file, starting in the Programs folder when that folder
        /// exists. The file is then handled exactly as in lbNewDataSource_Click.
        /// </summary>
        private void lbBrowseDataSource_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog OFD = new Microsoft.Win32.OpenFileDialog();
            OFD.DefaultExt = ".qtpds"; // Default file extension
            OFD.CheckFileExists = true;
            if (System.IO.Directory.Exists(DorbeNex.Properties.Settings.Default.ProgramsFolder))
                OFD.InitialDirectory = DorbeNex.Properties.Settings.Default.ProgramsFolder;
            OFD.Filter = "QwikTouchPro DataSources (.qtpds)|*.qtpds"; // Filter files by extension
            // ShowDialog returns false when the user cancels, and then nothing changes.
            if ((bool)OFD.ShowDialog())
            {
                string FileName = OFD.FileName;
                try
                {
                    // The length check guards Substring. Paths already beginning with "\Programs"
                    // skip the copy prompt.
                    if ((FileName.Length <= 9) || (!(FileName.Substring(0, 9).ToUpper() == "\\PROGRAMS")))
                    {
                        if (DorbeNex.Properties.Settings.Default.ProgramsFolder.ToUpper() ==
                            System.IO.Path.GetDirectoryName(FileName).ToUpper())
                        {
                            tbDataSource.Text = "\\Programs\\" + System.IO.Path.GetFileName(FileName);
                        }
                        else
                        {
                            switch (MessageBox.Show("Would you like to add this DataSource to your Programs folder?" +
                                Environment.NewLine + Environment.NewLine +
                                "Yes :  Copy this DataSource to your Programs Folder" + System.Environment.NewLine +
                                "No : Refer to this DataSource in it's current location" + Environment.NewLine +
                                "Cancel : Choose a new DataSource" + Environment.NewLine + Environment.NewLine +
                                "Current Location : " + FileName,
                                "Add to DataSource Folder?", MessageBoxButton.YesNoCancel))
                            {
                                // Same copy and overwrite handling as the new-data-source path.
                                // Cancelling the overwrite returns without touching the text box.
                                case MessageBoxResult.Yes:
                                    string justFilename = System.IO.Path.GetFileName(FileName);
                                    if (System.IO.File.Exists(DorbeNex.Properties.Settings.Default.ProgramsFolder + "\\" + justFilename))
                                    {
                                        MessageBoxResult result = MessageBox.Show(DorbeNex.Properties.Settings.Default.ProgramsFolder + "\\" + justFilename + Environment.NewLine + "Already Exists, Overwrite?", "Overwrite", MessageBoxButton.YesNo);
                                        if (result == MessageBoxResult.Yes)
                                        {
                                            System.IO.File.Copy(FileName, DorbeNex.Properties.Settings.Default.ProgramsFolder + "\\" + justFilename, true);
                                            tbDataSource.Text = DorbeNex.Properties.Settings.Default.ProgramsFolder + "\\" + justFilename;
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        System.IO.File.Copy(FileName, DorbeNex.Properties.Settings.Default.ProgramsFolder + "\\" + justFilename, true);
                                        tbDataSource.Text = "\\Programs\\" + System.IO.Path.GetFileName(FileName);
                                    }
                                    break;

                                case MessageBoxResult.No:
                                    tbDataSource.Text = FileName;
                                    break;

                                // Cancel leaves the current data source in place and skips the
                                // refresh.
                                default:
                                    return;
                            }
                        } // not in programs folder
                    }

                    // Runs only when a path was kept, so the filter column list matches the new
                    // source.
                    RefreshDefaultRowFilter();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error With Programs Folder : " + ex.Message);
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Rebuilds the default row filter column list from the data source named in tbDataSource.
        /// It reselects the saved column and then refreshes the condition column list. It returns
        /// silently when the path is blank or the source cannot be opened.
        /// </summary>
        private void RefreshDefaultRowFilter()
        {
            if (tbDataSource.Text == null || tbDataSource.Text == "")
                return;

            QTPEditorWorkSpace editor = new QTPEditorWorkSpace("");
            QwikTouchProControls.DataSources.GenericDataSource ds = editor.OpenDataSource(this.tbDataSource.Text);
            if (ds == null)
                return;

            // Only ADO, CSV and KSDP sources fill the list. Any other type leaves the current
            // items in place.
            if (ds.Type == "ADO")
            {
                this.cmbDataControlColumns.Items.Clear();
                // The leading blank entry lets the user choose no column, which btnOK_Click saves
                // as an empty filter.
                this.cmbDataControlColumns.Items.Add("");
                var dbSource = new QwikTouchProControls.DataSources.ADODataSource(ds.Parameter1, ds.Parameter2);
                if (dbSource != null && dbSource.DataTable != null && dbSource.DataTable.Columns != null && dbSource.DataTable.Columns.Count > 0)
                {
                    foreach (System.Data.DataColumn dc in dbSource.DataTable.Columns)
                        this.cmbDataControlColumns.Items.Add(dc.ColumnName);
                }
            }
            else if (ds.Type == "CSV")
            {
                this.cmbDataControlColumns.Items.Clear();
                this.cmbDataControlColumns.Items.Add("");
                var csvSource = new QwikTouchProControls.CSVDataSource(ds.Parameter1, ds.HasColumnHeaders, ds.CSVColumnHeader, ds.CSVColumnType);
                if (csvSource != null && csvSource.ReturnTable != null && csvSource.ReturnTable.Columns != null && csvSource.ReturnTable.Columns.Count > 0)
                {
                    foreach (System.Data.DataColumn dc in csvSource.ReturnTable.Columns)
                        this.cmbDataControlColumns.Items.Add(dc.ColumnName);
                }
            }
            else if (ds.Type == "KSDP")
            {
                this.cmbDataControlColumns.Items.Clear();
                this.cmbDataControlColumns.Items.Add("");
                // For KSDP sources the columns are the public property names of
                // KSDataPortLineItem, read by reflection instead of from a table.
                PropertyInfo[] fields = typeof(QwikTouchProControls.DataSources.KSDataPortLineItem).GetProperties();
                if (fields == null)
                    return;
                foreach (PropertyInfo field in fields)
                    this.cmbDataControlColumns.Items.Add(field.Name);
            }

            // Selecting index 0 picks the blank entry. The saved column below then overrides it
            // when a filter exists.
            if (this.cmbDataControlColumns.Items.Count > 0)
                this.cmbDataControlColumns.SelectedIndex = 0;
            if (DefaultRowFilter != null && DefaultRowFilter != "")
            {
                string[] filter = DefaultRowFilter.Split(';');
                // Unlike the setter, this accepts three or more parts and uses only the first, the
                // column name.
                if (filter.Length >= 3)
                    this.cmbDataControlColumns.Text = filter[0];
            }

            // Also refreshes the condition column list, so one call keeps both combos in step with
            // the data source.
            FillDataSourceColumnDropDown();
        }

        private void BrowseForItemsTemplate_Click(object sender, RoutedEventArgs e)
        {
            // The template dialog's result replaces the text box contents.
            QTPEditorWorkSpace editor = new QTPEditorWorkSpace(null);
            tbItemsTemplateName.Text = editor.TemplateDialog();
        }

        private void BrowseForSelectedItemsTemplate_Click(object sender, RoutedEventArgs e)
        {
            QTPEditorWorkSpace editor = new QTPEditorWorkSpace(null);
            tbSelectedItemsTemplateName.Text = editor.TemplateDialog();
        }

        private void BrowseForConditionalItemsTemplate_Click(object sender, RoutedEventArgs e)
        {
            QTPEditorWorkSpace editor = new QTPEditorWorkSpace(null);
            tbConditionalTemplateName.Text = editor.TemplateDialog();
        }

        /// <summary>
        /// Fill runs first, and then RefreshDefaultRowFilter runs it again after rebuilding the
        /// filter columns. Both read tbDataSource, which the SelectedDataControl setter has already
        /// filled.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FillDataSourceColumnDropDown();
            RefreshDefaultRowFilter();
            if (DataControlType == "DataList")
            {
                this.gbScrolling.Visibility = System.Windows.Visibility.Collapsed;
                this.gbPagedScrolling.Visibility = System.Windows.Visibility.Collapsed;
                this.Title = "DataList Properties";
            }
            else
            {
                this.gbScrolling.Visibility = System.Windows.Visibility.Visible;
                this.gbPagedScrolling.Visibility = System.Windows.Visibility.Visible;
                this.Title = "DataView Properties";
            }
        }

        /// <summary>
        /// Fills cbSourceFields, the column choices for conditional templates, from the current
        /// data source. Unlike the filter list it has no blank entry, so any added condition names
        /// a real column.
        /// </summary>
        private void FillDataSourceColumnDropDown()
        {
            if (tbDataSource.Text == "")
                return;

            QTPEditorWorkSpace editor = new QTPEditorWorkSpace("");
            QwikTouchProControls.DataSources.GenericDataSource ds = editor.OpenDataSource(tbDataSource.Text);
            // Unlike RefreshDefaultRowFilter, a source that cannot be opened here is reported to
            // the user.
            if (ds == null)
            {
                System.Windows.MessageBox.Show("Error Opening DataSource");
                return;
            }

            this.cbSourceFields.Items.Clear();
            if (ds.Type == "ADO")
            {
                this.cbSourceFields.Items.Clear();
                var dbSource = new QwikTouchProControls.DataSources.ADODataSource(ds.Parameter1, ds.Parameter2);
                if (dbSource != null && dbSource.DataTable != null && dbSource.DataTable.Columns != null && dbSource.DataTable.Columns.Count > 0)
                {
                    foreach (System.Data.DataColumn dc in dbSource.DataTable.Columns)
                        this.cbSourceFields.Items.Add(dc.ColumnName);
                }
            }
            else if (ds.Type == "CSV")
            {
                this.cbSourceFields.Items.Clear();
                var csvSource = new QwikTouchProControls.CSVDataSource(ds.Parameter1, ds.HasColumnHeaders, ds.CSVColumnHeader, ds.CSVColumnType);
                if (csvSource != null && csvSource.ReturnTable != null && csvSource.ReturnTable.Columns != null && csvSource.ReturnTable.Columns.Count > 0)
                {
                    foreach (System.Data.DataColumn dc in csvSource.ReturnTable.Columns)
                        this.cbSourceFields.Items.Add(dc.ColumnName);
                }
            }
            else if (ds.Type == "KSDP")
            {
                // KSDP columns come from KSDataPortLineItem's public property names.
                PropertyInfo[] fields = typeof(QwikTouchProControls.DataSources.KSDataPortLineItem).GetProperties();
                if (fields == null)
                    return;
                foreach (PropertyInfo field in fields)
                    this.cbSourceFields.Items.Add(field.Name);
            }

            // Picks the first column, so bAdd_Click has a selection whenever any column exists.
            if (this.cbSourceFields.Items.Count > 0)
                this.cbSourceFields.SelectedIndex = 0;
        }

        /// <summary>
        /// Appends a condition built from the selected column, operator, value and template to
        /// Conditions, and rebinds the list box to show it.
        /// </summary>
        private void bAdd_Click(object sender, RoutedEventArgs e)
        {
            if (this.cbSourceFields.SelectedItem == null)
            {
                MessageBox.Show("Please Choose a Source Column");
                return;
            }

            if (tbConditionalTemplateName.Text == "")
            {
                MessageBox.Show("Please Choose a Conditional Template");
                return;
            }

            // For example, column "Qty", operator ">", value "5" and template "Low" give
            // "Qty;>;5;Low". The same text can be added more than once.
            string Condition = this.cbSourceFields.SelectedItem.ToString() + ";" + cbOpperands.Text + ";" + tbValue.Text + ";" + tbConditionalTemplateName.Text;
            if (Conditions == null)
                Conditions = new List<string>();
            Conditions.Add(Condition);
            // List<string> raises no change notices, so the list box is reset and rebound to show
            // the new entry.
            this.lbCurrentConditionalTemplates.ItemsSource = null;
            this.lbCurrentConditionalTemplates.ItemsSource = Conditions;
        }

        private void bClearAll_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Clear all Conditions for this Data Control?", "Are you sure?", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // Assigns a new empty list instead of clearing in place, so a caller reading
                // Conditions after OK gets an empty list.
                Conditions = new List<string>();
                this.lbCurrentConditionalTemplates.ItemsSource = null;
                this.lbCurrentConditionalTemplates.ItemsSource = Conditions;
            }
        }

        /// <summary>
        /// Removes the selected condition after the user confirms.
        /// </summary>
        private void bRemove_Click(object sender, RoutedEventArgs e)
        {
            if (this.lbCurrentConditionalTemplates.SelectedItem == null)
                return;

            if (MessageBox.Show("Remove Selected Condition?", "Are you sure?", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // List.Remove takes out only the first entry equal to the selected text, so one of
                // a set of duplicates goes per click.
                Conditions.Remove(this.lbCurrentConditionalTemplates.SelectedItem.ToString());
                this.lbCurrentConditionalTemplates.ItemsSource = null;
                this.lbCurrentConditionalTemplates.ItemsSource = Conditions;
            }
        }

        /// <summary>
        /// Opens the source control builder and writes its result into tbRowFilterValue as a bound
        /// value in place of a literal one.
        /// </summary>
        private void SetRowFilterSourceControl_Click(object sender, RoutedEventArgs e)
        {
            // A template is created when none was passed to the constructor, so the builder always
            // receives one.
            if (_sourceTemplate == null)
                _sourceTemplate = new QwikTouchProControls.QTPTemplate();

            dlgSourceControlBuilder f = new dlgSourceControlBuilder(_sourceTemplate);

            // For example, a type "Label", control "lblPrice", value "Text" and format "N2" give
            // "=[Label.lblPrice.Text.N2]".
            if ((bool)f.ShowDialog())
            {
                // Produces a bound value "=[Type.Control.Value.Format]", as the other builders do.
                this.tbRowFilterValue.Text = "=[" + f.sType + "." + f.sControl + "." + f.sValue + "." + f.sStringFormat + "]";
            }
        }

        /// <summary>
        /// Resets the filter fields to a blank column, the "=" operator and an empty value.
        /// Clearing DefaultRowFilter stops RefreshDefaultRowFilter from restoring the old column,
        /// and btnOK_Click then saves a blank filter.
        /// </summary>
        private void ClearRowFilterSourceControl_Click(object sender, RoutedEventArgs e)
        {
            this.cmbDataControlColumns.Text = "";
            this.cmbOperators.Text = "=";
            this.tbRowFilterValue.Text = "";

            DefaultRowFilter = "";
        }


    }
}
