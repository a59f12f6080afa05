/*
 * Creates or edits a stored data source definition of one of nine kinds: ADO, CSV, folder, KSDP,
 * KSCD, SCS, KSOF, PC and CALC. A null path puts the dialog in create mode; otherwise
 * SetCurrentValues opens the stored source through QTPEditorWorkSpace and fills the fields for its
 * type code. Choosing a type in the combo shows only that type's group box. On OK the fields are
 * packed into GenericDataSource parameters, mostly as semicolon-joined strings, then saved to a
 * newly chosen .qtpds file or back to the existing path. CSV column names and types live in
 * ColumnHeaders and ColumnTypes, which loading, the column grid and saving all read and replace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using QwikTouchProControls;
using QwikTouchProControls.DataSources;
using QwikTouchProControls.Helpers;

namespace DorbeNex.Dialogs {

    /// <summary>
    /// dlgDataSource
    /// </summary>
    public partial class dlgDataSource : Window {

        /// <summary>
        /// CSV reader built by CreateCSVDataSource from the current file name, header flag and
        /// column lists; AddColumnHeaders reads its ReturnTable to build the column rows. It stays
        /// null until a CSV file is chosen or loaded.
        /// </summary>
        private CSVDataSource thisCSVDataSource;

        /// <summary>
        /// Path of the source being edited; null or empty means a new source is being created.
        /// After a successful create it holds the file chosen in the save dialog, so the caller can
        /// read it once DialogResult is true.
        /// </summary>
        public string _DataSourceFile { get; set; }

        public string DataSourceType { get; set; }

        /// <summary>
        /// One column name per CSV column, in file order. It is passed into CSVDataSource, rebuilt
        /// by AddColumnHeaders from the table, and on OK replaced from the editable boxes when the
        /// file has no header row.
        /// </summary>
        public List<string> ColumnHeaders { get; set; }

        /// <summary>
        /// One type name per CSV column, taken from the per-column combo boxes: "Text", "Number",
        /// "Decimal" or "DateTime".
        /// </summary>
        public List<string> ColumnTypes { get; set; }

        /// <summary>
        /// Pass null to create a new source or a .qtpds path to edit one. The constructor only
        /// stores the path; the controls are filled in Window_Loaded, after they exist.
        /// </summary>
        public dlgDataSource(string DataSourceFile) {
            InitializeComponent();
            _DataSourceFile = DataSourceFile;
        }

        /// <summary>
        /// Returns an empty string when the item has no content, so the StartsWith checks on the
        /// result cannot hit a null.
        /// </summary>
        private static string ItemText(ComboBoxItem item) {
            return item.Content != null ? item.Content.ToString() : string.Empty;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Only a null path gives create mode; an empty string takes the edit branch, but
            // SetCurrentValues then returns at once and OK treats it as a create.
            if (_DataSourceFile == null) {
                this.Title = "New DataSource";
                btnOK.Content = "Create";
                // No source is loaded in create mode, so the ADO description is shown up front.
                tbDataSourceDescription.Text = TemplateHelpers.DataSourceDescription("ADO");
                return;
            }
            this.Title = "Edit DataSource";
            btnOK.Content = "Update";
            SetCurrentValues();
        }

        /// <summary>
        /// Maps the stored type code to a combo index and fills that type's controls. Setting
        /// SelectedIndex raises cmbDataSourceType_SelectionChanged, which shows the matching group
        /// box and description. Indexes 0 to 8 must follow the same order as the combo items whose
        /// leading text btnOK_Click tests; otherwise a loaded source would be saved as another
        /// type.
        /// </summary>
        private void SetCurrentValues() {
            if (string.IsNullOrEmpty(_DataSourceFile)) {
                return;
            }
            // The workspace is used here only to read the stored file into a GenericDataSource.
            QTPEditorWorkSpace workSpace = new QTPEditorWorkSpace("");
            GenericDataSource dataSource = workSpace.OpenDataSource(_DataSourceFile);

            if (dataSource.Type == "ADO") {
                cmbDataSourceType.SelectedIndex = 0;
                tbAdoConnectionString.Text = dataSource.Parameter1;
                tbAdoCommand.Text = dataSource.Parameter2;
                return;
            }
            if (dataSource.Type == "CSV") {
                cmbDataSourceType.SelectedIndex = 1;
                tbCSVFileName.Text = dataSource.Parameter1;
                chkHasColumnHeaders.IsChecked = dataSource.HasColumnHeaders;
                // The stored names and types are set before CreateCSVDataSource so the reader
                // receives them. AddColumnHeaders then rebuilds both lists from the table it
                // produces.
                ColumnHeaders = dataSource.CSVColumnHeader;
                ColumnTypes = dataSource.CSVColumnType;
                CreateCSVDataSource();
                return;
            }
            if (dataSource.Type == "FLDR") {
                cmbDataSourceType.SelectedIndex = 2;
                tbFolderName.Text = dataSource.Parameter1;
                cmbFileType.Text = dataSource.Parameter2;
                return;
            }
            if (dataSource.Type == "KSDP") {
                cmbDataSourceType.SelectedIndex = 3;
                // KSDP paths are saved as a directory and a file name and are rejoined here. For
                // example, "C:\Data\a.KFO" is stored as "C:\Data" and "a.KFO".
                tbKFOFileName.Text = dataSource.Parameter1 + "\\" + dataSource.Parameter2;
                return;
            }
            if (dataSource.Type == "KSCD") {
                cmbDataSourceType.SelectedIndex = 4;
                tbCustomerDisplayFileName.Text = dataSource.Parameter1 + "\\" + dataSource.Parameter2;
                return;
            }
            if (dataSource.Type == "SCS") {
                cmbDataSourceType.SelectedIndex = 5;
                // Parameter1 is "port;baud;parity;databits;stopbits" as written by btnOK_Click.
                // With fewer than five parts the serial fields are left as they were.
                string[] portSettings = dataSource.Parameter1.Split(';');
                if (portSettings.Length >= 5) {
                    ComPort.Text = portSettings[0];
                    BaudRate.Text = portSettings[1];
                    Parity.Text = portSettings[2];
                    DataBits.Text = portSettings[3];
                    StopBits.Text = portSettings[4];
                }
                // Parameter2 holds eight request strings followed by eight response strings, 16
                // fields in all. With fewer, none of the rq and rs boxes are filled.
                string[] requestsResponses = dataSource.Parameter2.Split(';');
                if (requestsResponses.Length >= 16) {
                    rq1.Text = requestsResponses[0];
                    rq2.Text = requestsResponses[1];
                    rq3.Text = requestsResponses[2];
                    rq4.Text = requestsResponses[3];
                    rq5.Text = requestsResponses[4];
                    rq6.Text = requestsResponses[5];
                    rq7.Text = requestsResponses[6];
                    rq8.Text = requestsResponses[7];
                    rs1.Text = requestsResponses[8];
                    rs2.Text = requestsResponses[9];
                    rs3.Text = requestsResponses[10];
                    rs4.Text = requestsResponses[11];
                    rs5.Text = requestsResponses[12];
                    rs6.Text = requestsResponses[13];
                    rs7.Text = requestsResponses[14];
                    rs8.Text = requestsResponses[15];
                }
                ScaleMultiplier.Text = dataSource.Parameter3;
                // Parameters 4 and 5 hold the "True" or "False" text that btnOK_Click writes from
                // the check boxes.
                chkAutoPollScaleSerial.IsChecked = Convert.ToBoolean(dataSource.Parameter4);
                chkAutoSendWeightToKeystroke.IsChecked = Convert.ToBoolean(dataSource.Parameter5);
                tbKeystrokeScaleOutFile.Text = dataSource.Parameter6;
                return;
            }
            if (dataSource.Type == "KSOF") {
                cmbDataSourceType.SelectedIndex = 6;
                if (dataSource.Parameter1 != null) {
                    // Only the text before the first semicolon is shown as the file name.
                    string[] scaleOutParts = dataSource.Parameter1.Split(';');
                    tbKeystrokeScaleOutFileName.Text = scaleOutParts[0];
                }
                return;
            }
            if (dataSource.Type == "PC") {
                // Both lists are cleared first so repeated loads do not stack duplicate entries.
                CurrentLevels.Items.Clear();
                CurrentClients.Items.Clear();
                cmbDataSourceType.SelectedIndex = 7;
                // Every level is saved with a trailing semicolon, so the split ends in an empty
                // part that the check below skips. For example, "Level 1, 0, 25, 50, 20;" yields
                // the level and "".
                string[] levels = dataSource.Parameter1.Split(';');
                if (levels != null && levels.Length > 0) {
                    foreach (string level in levels) {
                        if (level != "" && level != " ") {
                            CurrentLevels.Items.Add(level);
                        }
                    }
                }
                bool doubleBlinds;
                // Anything that is not "True" or "False" text, including null, leaves double
                // blinds unchecked.
                if (bool.TryParse(dataSource.Parameter2, out doubleBlinds)) {
                    cbDoubleBlinds.IsChecked = doubleBlinds;
                } else {
                    cbDoubleBlinds.IsChecked = false;
                }
                if (dataSource.Parameter3 != null) {
                    // The master is stored as "ip;port". The fields are filled only when the split
                    // gives exactly two parts.
                    string[] master = dataSource.Parameter3.Split(';');
                    if (master != null && master.Length == 2) {
                        MasterIP.Text = master[0];
                        MasterPort.Text = master[1];
                    }
                }
                if (dataSource.Parameter4 != null) {
                    string[] clients = dataSource.Parameter4.Split(';');
                    if (clients != null && clients.Length > 0) {
                        foreach (string client in clients) {
                            if (client != "" && client != " ") {
                                CurrentClients.Items.Add(client);
                            }
                        }
                    }
                }
                return;
            }
            if (dataSource.Type == "CALC") {
                cmbDataSourceType.SelectedIndex = 8;
                // Calculation sources keep the expression in Parameter3 and the variables in
                // Parameter4, each saved as "name,value,sample;".
                tbCalculation.Text = dataSource.Parameter3;
                CurrentVariables.Items.Clear();
                string[] variables = dataSource.Parameter4.Split(';');
                if (variables != null && variables.Length > 0) {
                    foreach (string variable in variables) {
                        if (variable != "" && variable != " ") {
                            CurrentVariables.Items.Add(variable);
                        }
                    }
                }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            // Setting DialogResult closes the window and returns false from ShowDialog.
            DialogResult = false;
        }

        private void Window_ContentRendered(object sender, EventArgs e) {
        }

        private void KFOBrowse_Click(object sender, RoutedEventArgs e) {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".KFO";
            dialog.CheckFileExists = true;
            dialog.Filter = "Keystroke DataPort Files (.KFO)|*.KFO";
            if (dialog.ShowDialog() == true) {
                tbKFOFileName.Text = dialog.FileName;
            }
        }

        private void CustomerDisplayBrowse_Click(object sender, RoutedEventArgs e) {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".txt";
            dialog.CheckFileExists = true;
            dialog.Filter = "Customer Displays (*.txt)|*.txt|All files (*.*)|*.*";
            if (dialog.ShowDialog() == true) {
                tbCustomerDisplayFileName.Text = dialog.FileName;
            }
        }

        private void FolderBrowse_Click(object sender, RoutedEventArgs e) {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            // Browsing starts at the current folder only when that text names an existing
            // directory.
            if (Directory.Exists(tbFolderName.Text)) {
                dialog.SelectedPath = tbFolderName.Text;
            }
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                tbFolderName.Text = dialog.SelectedPath;
            }
        }

        private void cmbDataSourceType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Returns while gbADO is still null, which happens if the event fires before
            // InitializeComponent has created the group boxes.
            if (gbADO == null) {
                return;
            }
            // Every group box is hidden first, so at most one is visible after a selection.
            gbADO.Visibility = Visibility.Collapsed;
            gbCSV.Visibility = Visibility.Collapsed;
            gbFolder.Visibility = Visibility.Collapsed;
            gbKFO.Visibility = Visibility.Collapsed;
            gbCustomerDisplay.Visibility = Visibility.Collapsed;
            gbScaleSerial.Visibility = Visibility.Collapsed;
            gbKeystrokeScaleOut.Visibility = Visibility.Collapsed;
            gbPokerClock.Visibility = Visibility.Collapsed;
            gbCalculation.Visibility = Visibility.Collapsed;

            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null || comboBox.SelectedItem == null) {
                return;
            }
            // The type is chosen by the leading text of the item's content. The three "Keystroke"
            // prefixes differ in their second word, so each matches only its own entry.
            string selectedType = ItemText((ComboBoxItem)comboBox.SelectedItem);

            if (selectedType.StartsWith("ADO", StringComparison.Ordinal)) {
                tbDataSourceDescription.Text = TemplateHelpers.DataSourceDescription("ADO");
                gbADO.Visibility = Visibility.Visible;
            } else if (selectedType.StartsWith("Comma", StringComparison.Ordinal)) {
                tbDataSourceDescription.Text = TemplateHelpers.DataSourceDescription("CSV");
                gbCSV.Visibility = Visibility.Visible;
            } else if (selectedType.StartsWith("Folder", StringComparison.Ordinal)) {
                tbDataSourceDescription.Text = TemplateHelpers.DataSourceDescription("FLDR");
                gbFolder.Visibility = Visibility.Visible;
            } else if (selectedType.StartsWith("Keystroke Data", StringComparison.Ordinal)) {
                tbDataSourceDescription.Text = TemplateHelpers.DataSourceDescription("KSDP");
                gbKFO.Visibility = Visibility.Visible;
            } else if (selectedType.StartsWith("Keystroke Customer", StringComparison.Ordinal)) {
                tbDataSourceDescription.Text = TemplateHelpers.DataSourceDescription("KSCD");
                gbCustomerDisplay.Visibility = Visibility.Visible;
            } else if (selectedType.StartsWith("Electronic Scale", StringComparison.Ordinal)) {
                tbDataSourceDescription.Text = TemplateHelpers.DataSourceDescription("SCS");
                gbScaleSerial.Visibility = Visibility.Visible;
            } else if (selectedType.StartsWith("Keystroke Scale Out", StringComparison.Ordinal)) {
                tbDataSourceDescription.Text = TemplateHelpers.DataSourceDescription("KSOF");
                gbKeystrokeScaleOut.Visibility = Visibility.Visible;
            } else if (selectedType.StartsWith("Poker Clock", StringComparison.Ordinal)) {
                tbDataSourceDescription.Text = TemplateHelpers.DataSourceDescription("PC");
                gbPokerClock.Visibility = Visibility.Visible;
            } else if (selectedType.StartsWith("Calculation", StringComparison.Ordinal)) {
                tbDataSourceDescription.Text = TemplateHelpers.DataSourceDescription("CALC");
                gbCalculation.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Validates the fields of the chosen type and packs them into a new GenericDataSource,
        /// then saves it. A failed check shows a message and returns with the dialog still open.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e) {
            GenericDataSource dataSource = new GenericDataSource();
            if (cmbDataSourceType.SelectedItem == null) {
                return;
            }
            string selectedType = ItemText((ComboBoxItem)cmbDataSourceType.SelectedItem);

            if (selectedType.StartsWith("ADO", StringComparison.Ordinal)) {
                if (tbAdoConnectionString.Text == "") {
                    MessageBox.Show("Please enter a connection string.");
                    return;
                }
                if (tbAdoCommand.Text == "") {
                    MessageBox.Show("Please enter a Command.");
                    return;
                }
                dataSource.Type = "ADO";
                dataSource.Parameter1 = tbAdoConnectionString.Text;
                dataSource.Parameter2 = tbAdoCommand.Text;
            } else if (selectedType.StartsWith("Comma", StringComparison.Ordinal)) {
                if (tbCSVFileName.Text == "") {
                    MessageBox.Show("Please enter a FileName.");
                    return;
                }
                // Each row in spColumns holds the type combo at child 0 and the header control at
                // child 1, as AddColumnHeaders builds them. The types are always read back from
                // the combos.
                ColumnTypes = new List<string>();
                foreach (StackPanel column in spColumns.Children) {
                    ComboBox typeBox = column.Children[0] as ComboBox;
                    ColumnTypes.Add(typeBox.Text);
                }
                // Header names are read from the TextBoxes only when the file has no header row.
                // Otherwise the names AddColumnHeaders took from the table are kept.
                if (chkHasColumnHeaders.IsChecked == false) {
                    ColumnHeaders = new List<string>();
                    foreach (StackPanel column in spColumns.Children) {
                        TextBox headerBox = column.Children[1] as TextBox;
                        ColumnHeaders.Add(headerBox.Text);
                    }
                }
                dataSource.Type = "CSV";
                dataSource.Parameter1 = tbCSVFileName.Text;
                dataSource.HasColumnHeaders = chkHasColumnHeaders.IsChecked.Value;
                dataSource.CSVColumnHeader = ColumnHeaders;
                dataSource.CSVColumnType = ColumnTypes;
            } else if (selectedType.StartsWith("Folder", StringComparison.Ordinal)) {
                if (tbFolderName.Text == "") {
                    MessageBox.Show("Please browse to a valid Folder");
                    return;
                }
                dataSource.Type = "FLDR";
                dataSource.Parameter1 = tbFolderName.Text;
                dataSource.Parameter2 = cmbFileType.Text;
            } else if (selectedType.StartsWith("Keystroke Data", StringComparison.Ordinal)) {
                if (tbKFOFileName.Text == "") {
                    MessageBox.Show("Please browse to a valid DataPort File");
                    return;
                }
                dataSource.Type = "KSDP";
                // The path is split into a directory and a file name, and SetCurrentValues joins
                // them again when loading.
                dataSource.Parameter1 = Path.GetDirectoryName(tbKFOFileName.Text);
                dataSource.Parameter2 = Path.GetFileName(tbKFOFileName.Text);
            } else if (selectedType.StartsWith("Keystroke Customer", StringComparison.Ordinal)) {
                if (tbCustomerDisplayFileName.Text == "") {
                    MessageBox.Show("Please browse to a valid Customer Display File");
                    return;
                }
                dataSource.Type = "KSCD";
                dataSource.Parameter1 = Path.GetDirectoryName(tbCustomerDisplayFileName.Text);
                dataSource.Parameter2 = Path.GetFileName(tbCustomerDisplayFileName.Text);
            } else if (selectedType.StartsWith("Electronic Scale", StringComparison.Ordinal)) {
                dataSource.Type = "SCS";
                // The order port, baud, parity, data bits, stop bits must match the indexes
                // SetCurrentValues reads.
                dataSource.Parameter1 = ComPort.Text + ";" + BaudRate.Text + ";" + Parity.Text + ";" + DataBits.Text + ";" + StopBits.Text;
                // The semicolon after rq8 joins the two halves, so the saved text has 16 fields
                // separated by 15 semicolons.
                dataSource.Parameter2 = rq1.Text + ";" + rq2.Text + ";" + rq3.Text + ";" + rq4.Text + ";" + rq5.Text + ";" + rq6.Text + ";" + rq7.Text + ";" + rq8.Text + ";";
                dataSource.Parameter2 += rs1.Text + ";" + rs2.Text + ";" + rs3.Text + ";" + rs4.Text + ";" + rs5.Text + ";" + rs6.Text + ";" + rs7.Text + ";" + rs8.Text;
                dataSource.Parameter3 = ScaleMultiplier.Text;
                // A nullable bool prints as "True" or "False" when checked or unchecked, which is
                // the text SetCurrentValues converts back.
                dataSource.Parameter4 = chkAutoPollScaleSerial.IsChecked.ToString();
                dataSource.Parameter5 = chkAutoSendWeightToKeystroke.IsChecked.ToString();
                dataSource.Parameter6 = tbKeystrokeScaleOutFile.Text;
            } else if (selectedType.StartsWith("Keystroke Scale Out", StringComparison.Ordinal)) {
                dataSource.Type = "KSOF";
                dataSource.Parameter1 = tbKeystrokeScaleOutFileName.Text;
            } else if (selectedType.StartsWith("Poker Clock", StringComparison.Ordinal)) {
                dataSource.Type = "PC";
                // Each level is written with a trailing semicolon; SetCurrentValues skips the
                // resulting empty last part.
                StringBuilder levels = new StringBuilder();
                foreach (string level in CurrentLevels.Items) {
                    levels.Append(string.Format("{0};", level));
                }
                dataSource.Parameter1 = levels.ToString();
                dataSource.Parameter2 = cbDoubleBlinds.IsChecked.ToString();
                // Saved as "ip;port"; SetCurrentValues restores it only when it splits into
                // exactly two parts.
                dataSource.Parameter3 = MasterIP.Text + ";" + MasterPort.Text;
                StringBuilder clients = new StringBuilder();
                foreach (string client in CurrentClients.Items) {
                    clients.Append(string.Format("{0};", client));
                }
                dataSource.Parameter4 = clients.ToString();
            } else if (selectedType.StartsWith("Calculation", StringComparison.Ordinal)) {
                dataSource.Type = "CALC";
                // Parameters 1 and 2 are left unset for this type.
                dataSource.Parameter3 = tbCalculation.Text;
                StringBuilder variables = new StringBuilder();
                foreach (string variable in CurrentVariables.Items) {
                    variables.Append(string.Format("{0};", variable));
                }
                dataSource.Parameter4 = variables.ToString();
            }

            // With no stored path the user picks a new file; otherwise the source is written back
            // over the path it was loaded from.
            if (string.IsNullOrEmpty(_DataSourceFile)) {
                try {
                    SaveFileDialog dialog = new SaveFileDialog();
                    if (Directory.Exists(DorbeNex.Properties.Settings.Default.ProgramsFolder)) {
                        dialog.InitialDirectory = DorbeNex.Properties.Settings.Default.ProgramsFolder;
                    }
                    dialog.DefaultExt = ".qtpds";
                    dialog.OverwritePrompt = true;
                    dialog.Filter = "QwikTouchPro DataSources (.qtpds)|*.qtpds";
                    // Cancelling the save dialog returns without setting DialogResult, so the
                    // editor stays open.
                    if (dialog.ShowDialog() != true) {
                        return;
                    }
                    QTPEditorWorkSpace workSpace = new QTPEditorWorkSpace("");
                    workSpace.SaveQTPObject(dialog.FileName, dataSource);
                    // The chosen path is stored before DialogResult closes the window, so the
                    // caller can read it afterwards.
                    _DataSourceFile = dialog.FileName;
                    DialogResult = true;
                } catch (Exception ex) {
                    // Any exception from the dialog or the save is shown as a message, and the
                    // editor stays open.
                    MessageBox.Show("Error Saving DataSource : " + ex.Message);
                }
            } else {
                try {
                    QTPEditorWorkSpace workSpace = new QTPEditorWorkSpace("");
                    // The stored path is passed through workSpace.ConvertProgramFolder before
                    // saving.
                    workSpace.SaveQTPObject(workSpace.ConvertProgramFolder(_DataSourceFile), dataSource);
                    DialogResult = true;
                } catch (Exception ex) {
                    MessageBox.Show("Error Saving DataSource : " + ex.Message);
                }
            }
        }

        private void btnBrowseForCSV_Click(object sender, RoutedEventArgs e) {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".csv";
            dialog.CheckFileExists = true;
            dialog.Filter = "CSV Files|*.csv;*.txt|All Files|*.*";
            if (dialog.ShowDialog() == true) {
                tbCSVFileName.Text = dialog.FileName;
                // Picking a file rebuilds the column rows from the new file straight away.
                CreateCSVDataSource();
            }
        }

        private void btnBrowseForKeystrokeScaleFile_Click(object sender, RoutedEventArgs e) {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".txt";
            dialog.CheckFileExists = true;
            dialog.Filter = "Keystroke Scale Out Files (*.txt)|*.txt|All files (*.*)|*.*";
            if (dialog.ShowDialog() == true) {
                tbKeystrokeScaleOutFile.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// Requires a file name. It builds the reader from the current header flag and column
        /// lists, then lets AddColumnHeaders rebuild the rows and both lists from the resulting
        /// table.
        /// </summary>
        private void CreateCSVDataSource() {
            if (tbCSVFileName.Text == "") {
                MessageBox.Show("Please select a valid CSV File");
                return;
            }
            thisCSVDataSource = new CSVDataSource(tbCSVFileName.Text, chkHasColumnHeaders.IsChecked.Value, ColumnHeaders, ColumnTypes);
            AddColumnHeaders();
        }

        /// <summary>
        /// Builds one row per table column: a type combo at child 0 and the header at child 1,
        /// which are the positions btnOK_Click reads. It returns without touching the existing rows
        /// when there is no reader or no table.
        /// </summary>
        private void AddColumnHeaders() {
            if (thisCSVDataSource == null || thisCSVDataSource.ReturnTable == null) {
                return;
            }
            spColumns.Children.Clear();
            System.Data.DataTable table = thisCSVDataSource.ReturnTable;
            // Both lists start empty and are filled in column order, so they always match the rows
            // shown.
            ColumnHeaders = new List<string>();
            ColumnTypes = new List<string>();
            for (int i = 0; i <= table.Columns.Count - 1; i++) {
                StackPanel row = new StackPanel();
                row.Orientation = Orientation.Horizontal;

                ComboBox typeBox = new ComboBox();
                typeBox.Items.Add("Text");
                typeBox.Items.Add("Number");
                typeBox.Items.Add("Decimal");
                typeBox.Items.Add("DateTime");
                typeBox.Width = 75d;
                typeBox.SelectedIndex = 0;
                // Column data types map to string as Text, int as Number, decimal as Decimal and
                // DateTime as DateTime. Any other type falls back to Text.
                Type columnType = table.Columns[i].DataType;
                if (columnType == typeof(string)) {
                    typeBox.SelectedIndex = 0;
                } else if (columnType == typeof(int)) {
                    typeBox.SelectedIndex = 1;
                } else if (columnType == typeof(decimal)) {
                    typeBox.SelectedIndex = 2;
                } else if (columnType == typeof(DateTime)) {
                    typeBox.SelectedIndex = 3;
                } else {
                    typeBox.SelectedIndex = 0;
                }
                row.Children.Add(typeBox);
                // Records the detected type; any later change in the combo is read back on OK.
                ColumnTypes.Add(typeBox.SelectedItem.ToString());

                string columnName = table.Columns[i].ColumnName;
                // With a header row the name is a read-only TextBlock; without one it is an
                // editable TextBox, which btnOK_Click reads back.
                if (chkHasColumnHeaders.IsChecked.Value) {
                    TextBlock header = new TextBlock();
                    header.Text = columnName;
                    row.Children.Add(header);
                } else {
                    TextBox header = new TextBox();
                    header.Text = columnName;
                    row.Children.Add(header);
                }
                ColumnHeaders.Add(columnName);
                spColumns.Children.Add(row);
            }
        }

        private void chkHasColumnHeaders_Checked(object sender, RoutedEventArgs e) {
            // The XAML default raises Checked during InitializeComponent; only a later check acts.
            if (IsLoaded) {
                CreateCSVDataSource();
            }
        }

        private void chkHasColumnHeaders_Unchecked(object sender, RoutedEventArgs e) {
            // Rebuilds the rows so the headers become editable boxes. If no file is chosen,
            // CreateCSVDataSource only shows its prompt.
            CreateCSVDataSource();
        }

        private void KeystrokeScaleOutBrowse_Click(object sender, RoutedEventArgs e) {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".txt";
            dialog.CheckFileExists = true;
            dialog.Filter = "Keystroke Scale Out Files (*.txt)|*.txt|All files (*.*)|*.*";
            if (dialog.ShowDialog() == true) {
                tbKeystrokeScaleOutFileName.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// Adds a level as "Level n, ante, sb, bb, minutes" or "Level n, Break, minutes", where n
        /// is the list count plus one. For example, with three levels listed, ante 0, SB 25, BB 50
        /// and 20 minutes, the new item is "Level 4, 0, 25, 50, 20".
        /// </summary>
        private void btnAddLevel_Click(object sender, RoutedEventArgs e) {
            double minutes = 0d;
            // Minutes must parse as a double. It is written back through that double, so "20.0" is
            // stored as "20".
            if (!double.TryParse(tbMinutes.Text, out minutes)) {
                MessageBox.Show("Minutes is required and must be a number");
                return;
            }
            StringBuilder level = new StringBuilder();
            level.Append(string.Format("Level {0}", (CurrentLevels.Items.Count + 1).ToString()));
            if (cbBreak.IsChecked == false) {
                level.Append(string.Format(", {0}", tbAnte.Text));
                level.Append(string.Format(", {0}", tbSB.Text));
                level.Append(string.Format(", {0}", tbBB.Text));
                level.Append(string.Format(", {0}", minutes));
            } else {
                level.Append(", Break");
                level.Append(string.Format(", {0}", minutes));
            }
            CurrentLevels.Items.Add(level.ToString());
        }

        private void lbRemoveAll_Click(object sender, RoutedEventArgs e) {
            CurrentLevels.Items.Clear();
        }

        /// <summary>
        /// Removes the first selected level, then renumbers the rest from 1. Splitting on commas
        /// keeps the spaces after them, so "Level 3, Break, 10" becomes "Level 2, Break, 10". Only
        /// items with five or three comma parts are kept after renumbering.
        /// </summary>
        private void lbRemoveSelected_Click(object sender, RoutedEventArgs e) {
            if (CurrentLevels.SelectedItems == null || CurrentLevels.SelectedItems.Count == 0) {
                return;
            }
            CurrentLevels.Items.Remove(CurrentLevels.SelectedItems[0]);
            List<string> renumbered = new List<string>();
            int levelNumber = 1;
            foreach (string item in CurrentLevels.Items) {
                string[] parts = item.Split(',');
                if (parts.Length == 5) {
                    renumbered.Add("Level " + levelNumber.ToString() + "," + parts[1] + "," + parts[2] + "," + parts[3] + "," + parts[4]);
                    levelNumber++;
                } else if (parts.Length == 3) {
                    renumbered.Add("Level " + levelNumber.ToString() + "," + parts[1] + "," + parts[2]);
                    levelNumber++;
                }
            }
            CurrentLevels.Items.Clear();
            foreach (string item in renumbered) {
                CurrentLevels.Items.Add(item);
            }
        }

        private void lbRemoveAllClients_Click(object sender, RoutedEventArgs e) {
            CurrentClients.Items.Clear();
        }

        /// <summary>
        /// Removes the first selected client and renumbers the rest. Only items that split into
        /// exactly two comma parts, "Client n" and "ip:port", are kept.
        /// </summary>
        private void lbRemoveSelectedClient_Click(object sender, RoutedEventArgs e) {
            if (CurrentClients.SelectedItems == null || CurrentClients.SelectedItems.Count == 0) {
                return;
            }
            CurrentClients.Items.Remove(CurrentClients.SelectedItems[0]);
            List<string> renumbered = new List<string>();
            int clientNumber = 1;
            foreach (string item in CurrentClients.Items) {
                string[] parts = item.Split(',');
                if (parts.Length == 2) {
                    renumbered.Add("Client " + clientNumber.ToString() + "," + parts[1]);
                    clientNumber++;
                }
            }
            CurrentClients.Items.Clear();
            foreach (string item in renumbered) {
                CurrentClients.Items.Add(item);
            }
        }

        private void bAddClient_Click(object sender, RoutedEventArgs e) {
            if (tbClientIP.Text == "" || tbClientPort.Text == "") {
                MessageBox.Show("Client IP and Port are Required");
                return;
            }
            StringBuilder client = new StringBuilder();
            client.Append(string.Format("Client {0},", (CurrentClients.Items.Count + 1).ToString()));
            client.Append(string.Format("{0}:{1}", tbClientIP.Text, tbClientPort.Text));
            CurrentClients.Items.Add(client.ToString());
        }

        private void AddVariable_Click(object sender, RoutedEventArgs e) {
            // Stores "name,value,sample" exactly as typed, even when a box is empty, then clears
            // the entry boxes.
            CurrentVariables.Items.Add(string.Format("{0},{1},{2}", NewVariableName.Text, NewVariableValue.Text, NewSampleVariableValue.Text));
            NewVariableName.Text = "";
            NewVariableValue.Text = "";
            NewSampleVariableValue.Text = "";
        }

        private void lbInsertSelectedVariable_Click(object sender, RoutedEventArgs e) {
            if (CurrentVariables.SelectedItems == null || CurrentVariables.SelectedItems.Count == 0) {
                return;
            }
            // The variable name is the text before the first comma of the selected item.
            string[] parts = CurrentVariables.SelectedItems[0].ToString().Split(',');
            if (parts.Length > 0) {
                string variableName = parts[0];
                // Inserts "[name]" at the caret, the token form that TestCalculation_Click
                // replaces with the sample value.
                tbCalculation.Text = tbCalculation.Text.Insert(tbCalculation.CaretIndex, string.Format("[{0}]", variableName));
            }
        }

        private void lbRemoveSelectedVariable_Click(object sender, RoutedEventArgs e) {
            if (CurrentVariables.SelectedItems == null || CurrentVariables.SelectedItems.Count == 0) {
                return;
            }
            CurrentVariables.Items.Remove(CurrentVariables.SelectedItems[0]);
        }

        private void lbRemoveAllVariables_Click(object sender, RoutedEventArgs e) {
            CurrentVariables.Items.Clear();
        }

        private void BrowseForVariableSource_Click(object sender, RoutedEventArgs e) {
            // The builder's four results are joined with dots into a value such as "=[a.b.c.d]".
            dlgSourceControlBuilder builder = new dlgSourceControlBuilder(new QTPTemplate());
            builder.Owner = this;
            if (builder.ShowDialog() == true) {
                NewVariableValue.Text = "=[" + builder.sType + "." + builder.sControl + "." + builder.sValue + "." + builder.sStringFormat + "]";
            }
        }

        private void ClearNewVariable_Click(object sender, RoutedEventArgs e) {
            NewVariableName.Text = "";
            NewVariableValue.Text = "";
            NewSampleVariableValue.Text = "";
        }

        /// <summary>
        /// Replaces each "[name]" token with that variable's sample value, then evaluates the text
        /// with NCalc. For example, a variable "Qty,=[...],3" and the calculation "[Qty]*2" become
        /// "3*2", which shows 6. The expression in tbCalculation itself is not changed.
        /// </summary>
        private void TestCalculation_Click(object sender, RoutedEventArgs e) {
            string calculation = tbCalculation.Text;
            foreach (object item in CurrentVariables.Items) {
                string[] parts = item.ToString().Split(',');
                // Items with fewer than three comma parts have no sample value and are left
                // unreplaced.
                if (parts.Length >= 3) {
                    calculation = calculation.Replace("[" + parts[0] + "]", parts[2]);
                }
            }

            string result = string.Empty;
            NCalc.Expression expression = new NCalc.Expression(calculation);
            // TotalDays, TotalHours and TotalMinutes take two DateTime arguments and return the
            // second minus the first. For example, TotalHours(a, b) with b six hours after a gives
            // 6.
            expression.EvaluateFunction += (name, args) => {
                if (name == "TotalDays") {
                    TimeSpan span = (DateTime)args.Parameters[1].Evaluate() - (DateTime)args.Parameters[0].Evaluate();
                    args.Result = span.TotalDays;
                } else if (name == "TotalHours") {
                    TimeSpan span = (DateTime)args.Parameters[1].Evaluate() - (DateTime)args.Parameters[0].Evaluate();
                    args.Result = span.TotalHours;
                } else if (name == "TotalMinutes") {
                    TimeSpan span = (DateTime)args.Parameters[1].Evaluate() - (DateTime)args.Parameters[0].Evaluate();
                    args.Result = span.TotalMinutes;
                }
            };
            try {
                result = expression.Evaluate().ToString();
            } catch (Exception ex) {
                result = ex.Message;
            }
            CalculationTestResult.Text = result;
        }

        private void cmbFileType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        }
    }
}
