/*
 * Builds a source reference from cascading combo boxes: a type, a control and a value, plus an
 * optional string format. It can also parse an existing reference back into those boxes. Choosing
 * a type fills cmbControls from the source template, and selecting the first entry there in turn
 * fills cmbValues, so each selection change drives the next list. Controls are found by walking
 * the template's control tree, and value lists come from opening the chosen data source and
 * branching on its type. The import button can replace _SourceTemplate with another template or
 * list an imported data source. On OK, the combo texts are written back through the s-properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Media.Animation;

using QwikTouchProControls;
using QwikTouchProControls.DataSources;

namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for dlgSourceControlBuilder.xaml
    /// </summary>
    public partial class dlgSourceControlBuilder : Window
    {
        private string _sType;
        private string _sControl;
        private string _sValue;
        /// <summary>
        /// This field holds the unescaped form. Escaping happens only in the sStringFormat getter.
        /// </summary>
        private string _sStringFormat;

        public QTPTemplate _SourceTemplate { get; set; }
        /// <summary>
        /// Assigning any of these properties also puts the value into its combo, which is how
        /// ConvertSourceControl preloads the dialog.
        /// </summary>
        public string sType
        {
            get { return _sType; }
            // Setting the value shows it, adding it to the combo's items only when it is not one
            // of the types the constructor filled in.
            set { _sType = value; if (!cmbControlType.Items.Contains(value)) cmbControlType.Items.Add(value); cmbControlType.Text = value; }
        }
        public string sControl
        {
            get { return _sControl; }
            // Unlike sType, each assignment adds the value to the items without a Contains check.
            set { _sControl = value; cmbControls.Items.Add(value); cmbControls.Text = value; }
        }

        public string sValue
        {
            get { return _sValue; }
            set { _sValue = value; cmbValues.Items.Add(value); cmbValues.Text = value; }
        }
        
        public string sStringFormat
        {
            // Every "." and ";" is backslash-escaped on read, so "0.00;-0.00" comes back as
            // "0\.00\;-0.00".
            get { return _sStringFormat.Replace(".", @"\.").Replace(";", @"\;"); }
            // The escapes are stripped for display, so the text box shows the plain format while a
            // get after a set returns the escaped form.
            set { _sStringFormat = value; tbStringFormat.Text = _sStringFormat.Replace(@"\.", ".").Replace(@"\;", ";"); }
        }

        public dlgSourceControlBuilder(QTPTemplate SourceTemplate)
        {
            InitializeComponent();
            _SourceTemplate = SourceTemplate;
            // The type names are added only after InitializeComponent, so the combo has no items
            // until this runs.
            AddControlTypes();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void AddControlTypes()
        {
            cmbControlType.Items.Add("DataView");
            cmbControlType.Items.Add("DataGrid");
            cmbControlType.Items.Add("DataSource");
            cmbControlType.Items.Add("Text");
            cmbControlType.Items.Add("DateTime");
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Only the type is required. An empty control or value text is accepted and passed
            // through as is.
            if (cmbControlType.Text == "")
            {
                MessageBox.Show("Please Select a Control Type");
                return;
            }

            // Assigning through the setters stores the typed text. For sType, the text is also
            // added to the items if it is not already there.
            sType = cmbControlType.Text;
            sControl = cmbControls.Text;
            sValue = cmbValues.Text;
            sStringFormat = tbStringFormat.Text;
            
            DialogResult = true;
            this.Close();

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            btnOK.IsEnabled = false;
            DialogResult = false;
        }

        private void cmbControlType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing is done while cmbControls is still null.
            if (cmbControls != null)
            {
                string ControlType = cmbControlType.SelectedItem.ToString();
                // The list is cleared before any early return, so a template with no data sources
                // leaves cmbControls empty.
                cmbControls.Items.Clear();
                
                if (ControlType == "DataSource")
                {
                    if (_SourceTemplate.GenericDataSources == null || _SourceTemplate.GenericDataSources.Count == 0)
                    {
                        return;
                    }
                    foreach (GenericDataSource G in _SourceTemplate.GenericDataSources)
                    {
                        // The last six characters of the file name are dropped, which is the
                        // length of ".qtpds" that cmbControls_SelectionChanged appends back; for
                        // example, "orders.qtpds" is shown as "orders".
                        cmbControls.Items.Add(G.FileName.Substring(0, G.FileName.Length - 6));
                    }
                } 
                else if (ControlType == "DataView" || ControlType == "DataList"|| ControlType == "DataGrid")
                {
                    List<QTPControl> ResultControls = FindQTPControlsByType(ControlType, _SourceTemplate.QTPControls);
                    foreach (QTPControl C in ResultControls)
                    {
                        cmbControls.Items.Add(C.Name);
                    }
                }
                else if (ControlType == "Text")
                {
                    // The Text type offers Text, HeaderText and DateTime controls together, in
                    // that order, with each group in tree order.
                    List<QTPControl> ResultControls = FindQTPControlsByType("Text", _SourceTemplate.QTPControls);
                    foreach (QTPControl C in ResultControls)
                    {
                        cmbControls.Items.Add(C.Name);
                    }

                    ResultControls = FindQTPControlsByType("HeaderText", _SourceTemplate.QTPControls);
                    foreach (QTPControl C in ResultControls)
                    {
                        cmbControls.Items.Add(C.Name);
                    }

                    ResultControls = FindQTPControlsByType("DateTime", _SourceTemplate.QTPControls);
                    foreach (QTPControl C in ResultControls)
                    {
                        cmbControls.Items.Add(C.Name);
                    }
                }
                else if (ControlType == "DateTime")
                {
                    // These names are fixed parts of a date rather than controls from the
                    // template.
                    cmbControls.Items.Add("Date");
                    cmbControls.Items.Add("Time");
                    cmbControls.Items.Add("Date and Time");
                    cmbControls.Items.Add("Month");
                    cmbControls.Items.Add("Day");
                    cmbControls.Items.Add("Year");
                    cmbControls.Items.Add("Hour");
                    cmbControls.Items.Add("Minute");
                    cmbControls.Items.Add("Second");
                }

                if (cmbControls.Items.Count > 0)
                {
                    // Selecting index 0 raises cmbControls_SelectionChanged, which fills cmbValues
                    // for that first entry.
                    cmbControls.SelectedIndex = 0;
                }

            }
        }

        private void cmbControls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler runs only when there is a real selection. Clearing cmbControls fires it
            // with no selected item, and in that case cmbValues is left as it was.
            if (cmbControls != null && cmbControls.Items.Count > 0 && cmbControls.SelectedItem != null)
            {
                string ControlType = cmbControlType.SelectedItem.ToString();
                cmbValues.Items.Clear();
                if (ControlType == "DataSource")
                {
                    // The extension trimmed when the list was filled is put back, so "orders"
                    // opens "orders.qtpds".
                    AddDataSourceColumns(cmbControls.SelectedItem.ToString() + ".qtpds", false);
                }
                else if (ControlType == "DataView" || ControlType == "DataList")
                {
                    // The selected name is compared with every control of that type, so controls
                    // with duplicate names each add their columns.
                    List<QTPControl> ResultControls = FindQTPControlsByType(ControlType, _SourceTemplate.QTPControls);
                    foreach (QTPControl C in ResultControls)
                    {
                        if (C.Name == cmbControls.SelectedItem.ToString())
                        {
                            // These controls pass IsLineItem true, so a KSDP source lists only
                            // line-item properties for them.
                            AddDataSourceColumns(C.DataSourceFileName,true);
                        }
                    } 
                }
                else if (ControlType == "DataGrid")
                {
                    List<QTPControl> ResultControls = FindQTPControlsByType(ControlType, _SourceTemplate.QTPControls);
                    foreach (QTPControl C in ResultControls)
                    {
                        if (C.Name == cmbControls.SelectedItem.ToString())
                        {
                            AddDataSourceColumns(C.DataSourceFileName,true);
                        }
                    } 
                }
                else if (ControlType == "Text")
                {
                    // Text and DateTime sources each offer one fixed value.
                    cmbValues.Items.Add("Text");
                }
                else if (ControlType == "DateTime")
                {
                    cmbValues.Items.Add("Now");
                }

                if (cmbValues.Items.Count > 0)
                {
                    // Preselecting the first value makes its text available to btnOK_Click without
                    // a further pick.
                    cmbValues.SelectedIndex = 0;
                }
            }
        }

        private void AddDataSourceColumns(string DataSourceFileName, bool IsLineItem)
        {
            // A workspace is created here only to open the data source file, and it is dropped
            // right after.
            QTPEditorWorkSpace WS = new QTPEditorWorkSpace("");
            QwikTouchProControls.DataSources.GenericDataSource G = WS.OpenDataSource(DataSourceFileName);
            WS = null;
            if (G != null)
            {
                // Type is compared upper-cased, so "csv" and "CSV" both match. A type not listed
                // below adds no values.
                if (G.Type.ToUpper() == "FLDR")
                {
                            cmbValues.Items.Add("Path");
                            cmbValues.Items.Add("Name");
                            cmbValues.Items.Add("Directory");
                            cmbValues.Items.Add("Extension");
                            cmbValues.Items.Add("Size");
                            cmbValues.Items.Add("CreationTime");
                            cmbValues.Items.Add("LastAccessTime");
                            cmbValues.Items.Add("LastWriteTime");
                            cmbValues.Items.Add("SourceFolder");
                }
                else if (G.Type.ToUpper() == "CSV")
                {
                    foreach (string s in G.CSVColumnHeader)
                    {
                        cmbValues.Items.Add(s);
                    }
                }
                else if (G.Type.ToUpper() == "ADO")
                {
                    // The columns come from the DataTable built from the source's two parameters.
                    // A missing or empty table adds nothing.
                    ADODataSource ADO = new ADODataSource(G.Parameter1, G.Parameter2);
                    if (ADO != null && ADO.DataTable != null && ADO.DataTable.Columns != null && ADO.DataTable.Columns.Count > 0)
                    {
                        foreach (DataColumn DCol in ADO.DataTable.Columns)
                        {
                            cmbValues.Items.Add(DCol.ColumnName);
                        }
                    }
                    
                    
                }
                else if (G.Type.ToUpper() == "KSDP" && IsLineItem)
                {
                    // Property names are taken by reflection, so adding a public property to
                    // KSDataPortLineItem adds a value here.
                    System.Reflection.PropertyInfo[] piLI = typeof(KSDataPortLineItem).GetProperties();
                    foreach (System.Reflection.PropertyInfo pi in piLI)
                    {
                        cmbValues.Items.Add(pi.Name);
                    }
                }
                else if (G.Type.ToUpper() == "KSDP" && !IsLineItem)
                {
                    System.Reflection.PropertyInfo[] pi = typeof(KSDataPortFields).GetProperties();
                    foreach (System.Reflection.PropertyInfo p in pi)
                    {
                        cmbValues.Items.Add(p.Name);
                    }

                    System.Reflection.PropertyInfo[] piLI = typeof(KSDataPortLineItem).GetProperties();
                    foreach (System.Reflection.PropertyInfo pLI in piLI)
                    {
                        // The "LineItem_" prefix keeps line-item properties apart from field
                        // properties of the same name in a single list.
                        cmbValues.Items.Add("LineItem_" + pLI.Name);
                    }
                }
                else if (G.Type.ToUpper() == "KSCD")
                {
                    cmbValues.Items.Add("LastDisplay");
                    cmbValues.Items.Add("IsKeystrokeOpen");
                    cmbValues.Items.Add("IsKeystrokeClerkedIn");
                }
                else if (G.Type.ToUpper() == "SCS")
                {
                    cmbValues.Items.Add("Weight");
                }
                else if (G.Type.ToUpper() == "KSOF")
                {
                    cmbValues.Items.Add("WaitingOnScale");
                }
                else if (G.Type.ToUpper() == "PC")
                {
                    cmbValues.Items.Add("IsClockRunning");
                    cmbValues.Items.Add("OnBreak");
                    cmbValues.Items.Add("Seconds Remaining in Level");
                    cmbValues.Items.Add("Minutes Remaining in Level");
                    cmbValues.Items.Add("Hours Remaining in Level");
                    cmbValues.Items.Add("Minutes Elapsed");
                    cmbValues.Items.Add("CurrentLevel");
                    cmbValues.Items.Add("CurrentLevelDescription");
                    cmbValues.Items.Add("Ante");
                    cmbValues.Items.Add("SmallBlind");
                    cmbValues.Items.Add("BigBlind");
                    cmbValues.Items.Add("NextLevel");
                    cmbValues.Items.Add("NextLevelDescription");
                    cmbValues.Items.Add("NextAnte");
                    cmbValues.Items.Add("NextSmallBlind");
                    cmbValues.Items.Add("NextBigBlind");
                }
                else if (G.Type.ToUpper() == "CALC")
                {
                    cmbValues.Items.Add("Result");
                    cmbValues.Items.Add("Calculation");
                    cmbValues.Items.Add("Calculation With Variables");
                }
            }
        }

        private void lbImportControl_Click(object sender, RoutedEventArgs e)
        {
            // Import needs a type first, because each type opens a different dialog and fills
            // cmbControls differently.
            if (cmbControlType.SelectedItem == null)
            {
                MessageBox.Show("Selected a Source Type First");
                return;
            }
            string ControlType = cmbControlType.SelectedItem.ToString();

            if (ControlType == "DataSource")
            {
                QTPEditorWorkSpace WS = new QTPEditorWorkSpace("");
                string FileName = WS.ImportDataSourceDialog();
                if (FileName != null && FileName != "")
                {
                    cmbControls.Items.Clear();
                    // The imported file's name replaces the whole list, with its last six
                    // characters trimmed the same way as the template's data sources.
                    cmbControls.Items.Add(FileName.Substring(0, FileName.Length - 6));
                    if (cmbControls.Items != null && cmbControls.Items.Count > 0)
                    {
                        cmbControls.SelectedIndex = 0;
                    }
                }
                WS = null;
            }
            else if (ControlType == "DataView")
            {
                QTPEditorWorkSpace WS = new QTPEditorWorkSpace("");
                string FileName = WS.TemplateDialog();
                if (FileName != null && FileName != "")
                {
                    QTPTemplate T = WS.OpenTemplate(FileName);
                    if (T != null && T.QTPControls != null && T.QTPControls.Count > 0)
                    {
                        // _SourceTemplate is replaced before the DataView check, so it stays the
                        // new template even when none is found. Later lookups in
                        // cmbControls_SelectionChanged search this new template.
                        _SourceTemplate = T;
                        List<QTPControl> ResultControls = FindQTPControlsByType("DataView", _SourceTemplate.QTPControls);
                        if (ResultControls == null || ResultControls.Count == 0)
                        {
                            MessageBox.Show("No DataViews Found");
                            return;
                        }
                        cmbControls.Items.Clear();
                        foreach (QTPControl C in ResultControls)
                        {
                            cmbControls.Items.Add(C.Name);
                        }
                        if (cmbControls.Items != null && cmbControls.Items.Count > 0)
                        {
                            // Selecting the first name triggers the value fill for it, as in
                            // cmbControlType_SelectionChanged.
                            cmbControls.SelectedIndex = 0;
                        }

                    }
                    else
                    {
                        MessageBox.Show("Error loading template, or no controls found");
                    }

                }
                WS = null;
            }
            else if (ControlType == "DataList")
            {
                QTPEditorWorkSpace WS = new QTPEditorWorkSpace("");
                string FileName = WS.TemplateDialog();
                if (FileName != null && FileName != "")
                {
                    QTPTemplate T = WS.OpenTemplate(FileName);
                    if (T != null && T.QTPControls != null && T.QTPControls.Count > 0)
                    {
                        _SourceTemplate = T;
                        // This branch works the same way as the DataView import, but looks for
                        // DataList controls.
                        List<QTPControl> ResultControls = FindQTPControlsByType("DataList", _SourceTemplate.QTPControls);
                        if (ResultControls == null || ResultControls.Count == 0)
                        {
                            MessageBox.Show("No DataLists Found");
                            return;
                        }
                        cmbControls.Items.Clear();
                        foreach (QTPControl C in ResultControls)
                        {
                            cmbControls.Items.Add(C.Name);
                        }
                        if (cmbControls.Items != null && cmbControls.Items.Count > 0)
                        {
                            cmbControls.SelectedIndex = 0;
                        }

                    }
                    else
                    {
                        MessageBox.Show("Error loading template, or no controls found");
                    }

                }
                WS = null;
                e.Handled = true;
            }
            else if (ControlType == "DataGrid")
            {
                QTPEditorWorkSpace WS = new QTPEditorWorkSpace("");
                string FileName = WS.TemplateDialog();
                if (FileName != null && FileName != "")
                {
                    QTPTemplate T = WS.OpenTemplate(FileName);
                    if (T != null && T.QTPControls != null && T.QTPControls.Count > 0)
                    {
                        _SourceTemplate = T;
                        // This branch works the same way as the DataView import, but looks for
                        // DataGrid controls.
                        List<QTPControl> ResultControls = FindQTPControlsByType("DataGrid", _SourceTemplate.QTPControls);
                        if (ResultControls == null || ResultControls.Count == 0)
                        {
                            MessageBox.Show("No DataGrids Found");
                            return;
                        }
                        cmbControls.Items.Clear();
                        foreach (QTPControl C in ResultControls)
                        {
                            cmbControls.Items.Add(C.Name);
                        }
                        if (cmbControls.Items != null && cmbControls.Items.Count > 0)
                        {
                            cmbControls.SelectedIndex = 0;
                        }

                    }
                    else
                    {
                        MessageBox.Show("Error loading template, or no controls found");
                    }

                }
                WS = null;
                e.Handled = true;
            }
            else if (ControlType == "Text")
            {
                QTPEditorWorkSpace WS = new QTPEditorWorkSpace("");
                string FileName = WS.TemplateDialog();
                if (FileName != null && FileName != "")
                {
                    QTPTemplate T = WS.OpenTemplate(FileName);
                    if (T != null && T.QTPControls != null && T.QTPControls.Count > 0)
                    {
                        _SourceTemplate = T;
                        List<QTPControl> ResultTextControls = FindQTPControlsByType("Text", _SourceTemplate.QTPControls);
                        // Both lists are gathered, and the import stops only when both are empty.
                        // DateTime controls are not gathered here, unlike in the selection
                        // handler.
                        List<QTPControl> ResultHeaderTextControls = FindQTPControlsByType("HeaderText", _SourceTemplate.QTPControls);
                        if (ResultTextControls == null || ResultTextControls.Count == 0)
                        {
                            if (ResultHeaderTextControls == null || ResultHeaderTextControls.Count == 0)
                            {
                                MessageBox.Show("No Controls Found");
                                return;
                            }
                        }

                        cmbControls.Items.Clear();
                        foreach (QTPControl C in ResultTextControls)
                        {
                            cmbControls.Items.Add(C.Name);
                        }

                        foreach (QTPControl C in ResultHeaderTextControls)
                        {
                            cmbControls.Items.Add(C.Name);
                        }

                        if (cmbControls.Items != null && cmbControls.Items.Count > 0)
                        {
                            cmbControls.SelectedIndex = 0;
                        }

                    }
                    else
                    {
                        MessageBox.Show("Error loading template, or no controls found");
                    }

                }
                WS = null;
                e.Handled = true;

            }
        }

        /// <summary>
        /// The control tree is walked depth first, so each match comes before its matching
        /// descendants; a DataView with a DataView child yields the parent, then the child. The
        /// type comparison ignores case, and a null list gives an empty result.
        /// </summary>
        private List<QTPControl> FindQTPControlsByType(string QTPType, List<QTPControl> SourceControls)
        {
            List<QTPControl> ResultControls = new List<QTPControl>();
            if (SourceControls == null)
            {
                return ResultControls;
            }

            foreach (QTPControl C in SourceControls)
            {
                if (C.Type.ToUpper() == QTPType.ToUpper())
                {
                    ResultControls.Add(C);
                }
                if (C.QTChildren != null && C.QTChildren.Count > 0)
                {
                    List<QTPControl> Children = new List<QTPControl>();
                    Children = AddEachChildByType(QTPType, C.QTChildren, Children);
                    foreach (QTPControl C2 in Children)
                    {
                        ResultControls.Add(C2);
                    }
                }
            }

            return ResultControls;
        }

        /// <summary>
        /// Matches from QTPControls and all deeper levels are appended to Results, and that same
        /// list is returned. Each nested level collects into a fresh list that is then copied in.
        /// </summary>
        private List<QTPControl> AddEachChildByType(string QTPType, List<QTPControl> QTPControls, List<QTPControl> Results)
        {
            foreach (QTPControl C in QTPControls)
            {
                if (C.Type.ToUpper() == QTPType.ToUpper())
                {
                    Results.Add(C);
                }
                if (C.QTChildren != null && C.QTChildren.Count > 0)
                {
                    List<QTPControl> Children = new List<QTPControl>();
                    Children = AddEachChildByType(QTPType, C.QTChildren, Children);
                    foreach (QTPControl C2 in Children)
                    {
                        Results.Add(C2);
                    }
                }

            }
            return Results;
        }

        /// <summary>
        /// A reference that starts with "=" and is at least six characters long is parsed by
        /// dropping its first two characters and its last one, then splitting the rest on "." For
        /// example, "={A.B.C}" gives type A, control B and value C.
        /// </summary>
        public void ConvertSourceControl(string stringToConvert)
        {
            if (stringToConvert != null)
            {
                // Escaped dots are masked first so that the split does not treat them as
                // separators.
                stringToConvert = stringToConvert.Replace(@"\.", "~~~~~");
            }
            if (stringToConvert != null && stringToConvert !="" && stringToConvert.Length >= 6 && stringToConvert.Substring(0, 1) == "=")
            {
                string[] items = stringToConvert.Substring(2, stringToConvert.Length - 3).Split('.');
                // Three parts set the type, control and value. Four parts also set the format. Any
                // other count leaves every field unchanged.
                if (items != null && items.Length == 3)
                {
                    sType = items[0];
                    sControl = items[1];
                    sValue = items[2];
                }
                if (items != null && items.Length == 4)
                {
                    sType = items[0];
                    sControl = items[1];
                    sValue = items[2];
                    // The mask is turned back into a plain ".", which the sStringFormat getter
                    // escapes again.
                    sStringFormat = items[3].Replace("~~~~~", ".");
                }
            }
        }

    }
}
