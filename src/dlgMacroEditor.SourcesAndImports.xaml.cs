/*
 * Event handlers for the macro editor dialog's source, import and condition sections. Import
 * handlers let the user pick a template file, open it through a short-lived QTPEditorWorkSpace,
 * and fill a combo box with the names of its data grid, list and view controls.
 * RefreshDataControlColumns then lists the columns of the chosen control's data source. Browse
 * handlers open dlgSourceControlBuilder against _sourceTemplate and write back an expression of
 * the form =[type.control.value.format]. The row filter and condition lists each keep a
 * List<Filter> as their ListBox ItemsSource and reassign it after every change so the list
 * redraws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using QwikTouchProControls;
using QwikTouchProControls.DataSources;
using System.Reflection;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for dlgMacroEditor.xaml
    /// </summary>
    public partial class dlgMacroEditor : Window
    {
        /// <summary>
        /// Fills cmbDataGrids with only the DataGrid controls of a chosen template; an empty string
        /// from ImportTemplateDialog means nothing was chosen. Unlike the data-control imports, it
        /// does not record the file name in a hidden text box.
        /// </summary>
        private void lbImportDataGrid_Click(object sender, RoutedEventArgs e)
        {
            string filename = ImportTemplateDialog();

            if (filename == "") return;
            // The workspace is created with an empty path just to call OpenTemplate. A null
            // template, a null control list or zero controls all end in the same message.
            QTPEditorWorkSpace qtpews = new QTPEditorWorkSpace("");
            QTPTemplate template = qtpews.OpenTemplate(filename);

            if (template == null || template.QTPControls == null || template.QTPControls.Count < 1)
            {
                MessageBox.Show("Error opening template, or no Data Grids");
                return;

            }

            cmbDataGrids.Items.Clear();
            // A template that has controls but none of type "DataGrid" passes the check above and
            // reaches the "No Data Grids Found" branch instead.
            foreach (QTPControl control in FindQTPControlsByType("DataGrid", template.QTPControls))
            {
                cmbDataGrids.Items.Add(control.Name);
            }

            if (cmbDataGrids.Items.Count > 0)
                cmbDataGrids.SelectedIndex = 0;
            else
            {
                MessageBox.Show("No Data Grids Found");
            }
        }

        /// <summary>
        /// Collects DataGrid, DataList and DataView names, in that order, into cmbDataControls. The
        /// path is stored in tbHiddenSourceTemplateName before the template is opened, so it stays
        /// there even when opening fails; RefreshDataControlColumns reads it later.
        /// </summary>
        private void lbImportDataControl_Click(object sender, RoutedEventArgs e)
        {
            string filename = ImportTemplateDialog();

            if (filename == "") return;

            tbHiddenSourceTemplateName.Text = filename;
            QTPEditorWorkSpace qtpews = new QTPEditorWorkSpace("");
            QTPTemplate template = qtpews.OpenTemplate(filename);

            if (template == null || template.QTPControls == null || template.QTPControls.Count == 0)
            {
                MessageBox.Show("Error opening template, or no Data Controls");
                return;

            }

            // Clearing first makes a second import replace the list rather than add to it; names
            // are added as found, without removing duplicates.
            cmbDataControls.Items.Clear();
            foreach (QTPControl control in FindQTPControlsByType("DataGrid", template.QTPControls))
            {
                cmbDataControls.Items.Add(control.Name);
            }
            foreach (QTPControl control in FindQTPControlsByType("DataList", template.QTPControls))
            {
                cmbDataControls.Items.Add(control.Name);
            }
            foreach (QTPControl control in FindQTPControlsByType("DataView", template.QTPControls))
            {
                cmbDataControls.Items.Add(control.Name);
            }

            // Setting SelectedIndex to 0 raises SelectionChanged on this box; when nothing was
            // found, the list stays empty with no selection.
            if (cmbDataControls.Items.Count > 0)
                cmbDataControls.SelectedIndex = 0;
            else
            {
                MessageBox.Show("No Data Controls Found");
            }

        }

        /// <summary>
        /// Same flow as lbImportDataControl_Click, but it fills cmbDataControlsRDV and records the
        /// file in tbHiddenSourceTemplateNameRDV.
        /// </summary>
        private void lbImportDataControlRDV_Click(object sender, RoutedEventArgs e)
        {
            string filename = ImportTemplateDialog();

            if (filename == "") return;

            // This path box is separate from tbHiddenSourceTemplateName, which is the only one
            // RefreshDataControlColumns reads.
            tbHiddenSourceTemplateNameRDV.Text = filename;
            QTPEditorWorkSpace qtpews = new QTPEditorWorkSpace("");
            QTPTemplate template = qtpews.OpenTemplate(filename);

            if (template == null || template.QTPControls == null || template.QTPControls.Count == 0)
            {
                MessageBox.Show("Error opening template, or no Data Controls");
                return;

            }

            cmbDataControlsRDV.Items.Clear();
            foreach (QTPControl control in FindQTPControlsByType("DataGrid", template.QTPControls))
            {
                cmbDataControlsRDV.Items.Add(control.Name);
            }
            foreach (QTPControl control in FindQTPControlsByType("DataList", template.QTPControls))
            {
                cmbDataControlsRDV.Items.Add(control.Name);
            }
            foreach (QTPControl control in FindQTPControlsByType("DataView", template.QTPControls))
            {
                cmbDataControlsRDV.Items.Add(control.Name);
            }

            if (cmbDataControlsRDV.Items.Count > 0)
                cmbDataControlsRDV.SelectedIndex = 0;
            else
            {
                MessageBox.Show("No Data Controls Found");
            }

        }

        /// <summary>
        /// Same listing as lbImportDataControl_Click but into cmbDataControlsSelectRows, and the
        /// chosen path is not stored in any hidden text box.
        /// </summary>
        private void lbImportDataControlSelectRows_Click(object sender, RoutedEventArgs e)
        {
            string filename = ImportTemplateDialog();

            if (filename == "") return;
            QTPEditorWorkSpace qtpews = new QTPEditorWorkSpace("");
            QTPTemplate template = qtpews.OpenTemplate(filename);

            if (template == null || template.QTPControls == null || template.QTPControls.Count == 0)
            {
                MessageBox.Show("Error opening template, or no Data Controls");
                return;

            }

            cmbDataControlsSelectRows.Items.Clear();
            foreach (QTPControl control in FindQTPControlsByType("DataGrid", template.QTPControls))
            {
                cmbDataControlsSelectRows.Items.Add(control.Name);
            }
            foreach (QTPControl control in FindQTPControlsByType("DataList", template.QTPControls))
            {
                cmbDataControlsSelectRows.Items.Add(control.Name);
            }
            foreach (QTPControl control in FindQTPControlsByType("DataView", template.QTPControls))
            {
                cmbDataControlsSelectRows.Items.Add(control.Name);
            }

            if (cmbDataControlsSelectRows.Items.Count > 0)
                cmbDataControlsSelectRows.SelectedIndex = 0;
            else
            {
                MessageBox.Show("No Data Controls Found");
            }


        }

        /// <summary>
        /// Builds a source expression for tbRemoteServer. In edit mode the current text is handed
        /// to ConvertSourceControl first, so the builder starts from the existing expression.
        /// </summary>
        private void BrowseForSource_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            if (EditMode)
            {
                dscb.ConvertSourceControl(tbRemoteServer.Text);
            }
            dscb.Owner = this;
            // GetValueOrDefault turns a null DialogResult into false, so any close other than an
            // accepted dialog leaves the text box unchanged.
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            // The four builder parts are joined with dots inside =[ ]. For example, parts A, B and
            // C with an empty format give =[A.B.C.].
            tbRemoteServer.Text = "=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]";
        }


        /// <summary>
        /// Same builder flow as BrowseForSource_Click; the expression goes to
        /// tbNewVideoSourceFileName.
        /// </summary>
        void importVideoSource_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            if (EditMode)
            {
                dscb.ConvertSourceControl(tbNewVideoSourceFileName.Text);
            }
            dscb.Owner = this;
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            tbNewVideoSourceFileName.Text = "=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]";
            
        }

        /// <summary>
        /// Same builder flow; the expression goes to tbChangeBrowserURL.
        /// </summary>
        private void BrowseForURL_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            if (EditMode)
            {
                dscb.ConvertSourceControl(tbChangeBrowserURL.Text);
            }
            dscb.Owner = this;
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            tbChangeBrowserURL.Text = "=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]";
        }

        /// <summary>
        /// Same builder flow; the expression goes to tbChangeBrowserString.
        /// </summary>
        private void BrowseForString_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            if (EditMode)
            {
                dscb.ConvertSourceControl(tbChangeBrowserString.Text);
            }
            dscb.Owner = this;
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            tbChangeBrowserString.Text = "=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]";
        }

        /// <summary>
        /// Same builder flow; the expression goes to tbText.
        /// </summary>
        private void BrowseForSendTextSource_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            if (EditMode)
            {
                dscb.ConvertSourceControl(tbText.Text);
            }
            dscb.Owner = this;
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            tbText.Text = "=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]";
        }

        /// <summary>
        /// Same builder flow; the expression replaces tbTemplateFileName, so a plain file name
        /// typed there is overwritten by the expression.
        /// </summary>
        private void ShowTemplateSourceControlBuilder_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            if (EditMode)
            {
                dscb.ConvertSourceControl(tbTemplateFileName.Text);
            }
            dscb.Owner = this;
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            tbTemplateFileName.Text = "=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]";
        }

        /// <summary>
        /// Same builder flow; the expression goes to tbValue, which bAddRowFilter_Click later reads
        /// as a filter's Value.
        /// </summary>
        private void ShowRowFilterValueControlBuilder_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            if (EditMode)
            {
                dscb.ConvertSourceControl(tbValue.Text);
            }
            dscb.Owner = this;
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            tbValue.Text = "=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]";
        }

        /// <summary>
        /// Same builder flow; the expression goes to tbChangeText.
        /// </summary>
        private void BrowseForTextControlSource_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            if (EditMode)
            {
                dscb.ConvertSourceControl(tbChangeText.Text);
            }
            dscb.Owner = this;
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            tbChangeText.Text = "=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]";

        }

        /// <summary>
        /// Same builder flow; the expression goes to tbOpacity as text, not as a number.
        /// </summary>
        private void BrowseForOpacityControlSource_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            if (EditMode)
            {
                dscb.ConvertSourceControl(tbOpacity.Text);
            }
            dscb.Owner = this;
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            tbOpacity.Text = "=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]";
        }

        /// <summary>
        /// Same builder flow; the expression goes to tbChangeImageFileName.
        /// </summary>
        private void BrowseForImageControlSource_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            if (EditMode)
            {
                dscb.ConvertSourceControl(tbChangeImageFileName.Text);
            }
            dscb.Owner = this;
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            tbChangeImageFileName.Text = "=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]";
        }

        /// <summary>
        /// Same builder flow; the expression goes to tbChangeTemplateFileName.
        /// </summary>
        private void BrowseForTemplateViewerSource_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            if (EditMode)
            {
                dscb.ConvertSourceControl(tbChangeTemplateFileName.Text);
            }
            dscb.Owner = this;
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            tbChangeTemplateFileName.Text = "=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]";
        }

        /// <summary>
        /// Unlike the other builders, this adds the expression as a new item and selects it.
        /// </summary>
        private void BrowseForTemplateViewer_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            if (EditMode)
            {
                dscb.ConvertSourceControl(cmbTemplateViewers.Text);
            }
            dscb.Owner = this;
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            cmbTemplateViewers.Items.Add("=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]");
            // Each accepted build appends another entry, even one equal to an existing item. With
            // two items already present, the new one is at index 2, which is Count - 1.
            cmbTemplateViewers.SelectedIndex = cmbTemplateViewers.Items.Count - 1;
        }

        /// <summary>
        /// Same builder flow; the expression goes to tbDataGridRowNumber in place of a literal row
        /// number.
        /// </summary>
        private void BrowseForDataGridRowSource_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            if (EditMode)
            {
                dscb.ConvertSourceControl(tbDataGridRowNumber.Text);
            }
            dscb.Owner = this;
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            tbDataGridRowNumber.Text = "=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]";
        }

        /// <summary>
        /// Same builder flow; the expression goes to tbDataViewIndexNumber in place of a literal
        /// index.
        /// </summary>
        private void BrowseForDataViewIndexSource_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            if (EditMode)
            {
                dscb.ConvertSourceControl(tbDataViewIndexNumber.Text);
            }
            dscb.Owner = this;
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            tbDataViewIndexNumber.Text = "=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]";
        }


        /// <summary>
        /// Works for whichever combo box raised the event, and only for an exact ComboBox type, not
        /// a subclass. Marking the event handled stops this routed event from bubbling to handlers
        /// on ancestor elements.
        /// </summary>
        private void cmbDataControls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender.GetType() == typeof(ComboBox))
            {
                RefreshDataControlColumns((ComboBox)sender);
                if (cmbDataControlColumns.Items.Count > 0)
                {
                    cmbDataControlColumns.SelectedIndex = 0;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Picks the template named in tbHiddenSourceTemplateName when that file exists and opens,
        /// and otherwise uses _sourceTemplate. It then finds the selected control by name, opens
        /// its data source and fills cmbDataControlColumns by the source Type: ADO and CSV list
        /// their table columns, and KSDP lists property names. Any other type, or a missing
        /// control, data source file name or data source, leaves the column list as it was.
        /// </summary>
        private void RefreshDataControlColumns(ComboBox selectionControls)
        {
            QTPEditorWorkSpace qtpews = new QTPEditorWorkSpace("");
            QTPTemplate t = null;
            // A path that is set but does not exist leaves t null, so it falls back to
            // _sourceTemplate below just as an empty path does.
            if (tbHiddenSourceTemplateName.Text != null && tbHiddenSourceTemplateName.Text != "")
            {
                if (File.Exists(tbHiddenSourceTemplateName.Text))
                {
                    t = qtpews.OpenTemplate(tbHiddenSourceTemplateName.Text);
                }
            }
            else
            {
                t = _sourceTemplate;
            }
            if (t == null)
            {
                t = _sourceTemplate;
            }
            
            // The checks use cmbDataControls while the value is read from selectionControls.
            string sControlName = string.Empty;
            if (cmbDataControls.SelectedItem != null)
                sControlName = selectionControls.SelectedItem.ToString();
            else
                sControlName = selectionControls.Text;

            // When several controls share the name, only Controls[0] is used.
            List<QTPControl> Controls = FindQTPControlsByName(sControlName, t.QTPControls);
            if (Controls!=null && Controls.Count > 0)
            {
                // A name that was typed with no item selected stops here, so typed names never
                // load columns.
                if (selectionControls.SelectedItem == null || Controls == null || Controls.Count == 0 || Controls[0].DataSourceFileName == null) return;
                GenericDataSource gds = qtpews.OpenDataSource(Controls[0].DataSourceFileName);
                if (gds == null) return;

                // Type is compared exactly and case-sensitively here, unlike
                // cmbSource_SelectionChanged, which upper-cases it.
                if (gds.Type == "ADO")
                {
                    cmbDataControlColumns.Items.Clear();
                    // Parameter1 and Parameter2 go straight to the ADODataSource constructor, and
                    // the column names are then read from its DataTable.
                    ADODataSource adodatasource = new ADODataSource(gds.Parameter1, gds.Parameter2);
                    // Each level is checked in turn, so a null table or column collection gives an
                    // empty column list; the list was already cleared above.
                    if (adodatasource != null)
                        if (adodatasource.DataTable != null)
                            if (adodatasource.DataTable.Columns != null)
                                if (adodatasource.DataTable.Columns.Count > 0)
                                    foreach (System.Data.DataColumn dc in adodatasource.DataTable.Columns)
                                    {
                                        cmbDataControlColumns.Items.Add(dc.ColumnName);
                                    }
                }
                else if (gds.Type == "CSV")
                {
                    cmbDataControlColumns.Items.Clear();
                    // The CSV source gets the file path, whether the first row holds headers, and
                    // the stored header and type settings; its columns are read from ReturnTable.
                    CSVDataSource csvdatasource = new CSVDataSource(gds.Parameter1, gds.HasColumnHeaders, gds.CSVColumnHeader, gds.CSVColumnType);
                    if (csvdatasource != null)
                        if (csvdatasource.ReturnTable != null)
                            if (csvdatasource.ReturnTable.Columns != null)
                                if (csvdatasource.ReturnTable.Columns.Count > 0)
                                    foreach (System.Data.DataColumn dc in csvdatasource.ReturnTable.Columns)
                                    {
                                        cmbDataControlColumns.Items.Add(dc.ColumnName);
                                    }
                }
                else if (gds.Type == "KSDP")
                {
                    //KeyStroke Data Port - Line Item has same fields list as LineItem class.
                    PropertyInfo[] propertyInfos;
                    // Columns for this type come from the public properties of KSDataPortLineItem,
                    // not from a data file.
                    cmbDataControlColumns.Items.Clear();
                    // GetProperties returns public properties in no guaranteed order, so this
                    // column list may not follow declaration order.
                    propertyInfos = typeof(KSDataPortLineItem).GetProperties();
                    foreach (PropertyInfo p in propertyInfos)
                    {
                        cmbDataControlColumns.Items.Add(p.Name);
                    }
                }

            }
        }

        /// <summary>
        /// Stores the path chosen in ImportDataSourceDialog; a null or empty result leaves
        /// tbFolderDataSourceName as it was.
        /// </summary>
        private void BrowseForFolderDataSource_Click(object sender, RoutedEventArgs e)
        {
            string filename = ImportDataSourceDialog();
            if (filename == "")
            {
                return;
            }
            if (filename == null || filename == "")
            {
                return;
            }
            tbFolderDataSourceName.Text = filename;
        }

        /// <summary>
        /// Same as the folder browse, but the path goes to tbCSVDataSourceName.
        /// </summary>
        private void BrowseForCSVDataSource_Click(object sender, RoutedEventArgs e)
        {
            string filename = ImportDataSourceDialog();
            if (filename == "")
            {
                return;
            }
            if (filename == null || filename == "")
            {
                return;
            }
            tbCSVDataSourceName.Text = filename;
        }

        /// <summary>
        /// Same as the folder browse, but the path goes to tbSerialScaleDataSourceName.
        /// </summary>
        private void BrowseForSerialScaleDataSource_Click(object sender, RoutedEventArgs e)
        {
            string filename = ImportDataSourceDialog();
            if (filename == "")
            {
                return;
            }
            if (filename == null || filename == "")
            {
                return;
            }
            tbSerialScaleDataSourceName.Text = filename;
        }

        /// <summary>
        /// Same as the folder browse, but the path goes to tbPokerClockDataSourceName.
        /// </summary>
        private void BrowseForPokerClockDataSource_Click(object sender, RoutedEventArgs e)
        {
            string filename = ImportDataSourceDialog();

            if (filename == null || filename == "")
            {
                return;
            }
            tbPokerClockDataSourceName.Text = filename;
        }

        private void BrowseForTimer_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Fills cmbSourceEvent with the events the selected source can raise and selects the first
        /// one. An item ending in .QTPDS, in any case, is treated as a data source, looked up in
        /// _sourceTemplate.GenericDataSources and given events by its Type. Any other item uses the
        /// events for SelectedControl.Type, with Click for types not listed.
        /// </summary>
        private void cmbSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            string s = cb.SelectedItem.ToString();
            // Clearing happens before either branch, so a data source with no GenericDataSources
            // list, or with an unlisted Type, leaves the event list empty.
            cmbSourceEvent.Items.Clear();

            
            // For example, "Menu.qtpds" has length 10; Substring(4,6) is ".qtpds", which
            // upper-cases to ".QTPDS", so it is a data source. Names shorter than 6 characters
            // skip the Substring and take the control branch.
            if (s.Length >= 6 &&s.Substring(s.Length-6,6).ToUpper() == ".QTPDS")
            {
                
                if (_sourceTemplate.GenericDataSources == null) return;
                // The FileName match is exact and case-sensitive even though the extension test
                // was not. SelectedDataSource is assigned even when no match is found.
                SelectedDataSource = _sourceTemplate.GenericDataSources.Find(gds => gds.FileName == s.ToString());
                
                    if (SelectedDataSource == null)
                    {
                        MessageBox.Show("Error opening DataSource");
                        return;
                    }
                    else
                    {
                        // The macro tree switches to this source's MacroDefs before the Type is
                        // checked, so it switches even for a Type with no event list below.
                        MacroTree.SelectedMacroDefs = SelectedDataSource.MacroDefs;
                        // Type is upper-cased for each comparison, so "ksdp" and "KSDP" match
                        // alike.
                        if (SelectedDataSource.Type.ToUpper() == "KSDP")
                        {
                            cmbSourceEvent.Items.Add("Line Item Changed");
                            cmbSourceEvent.Items.Add("Customer Selected");
                            cmbSourceEvent.Items.Add("Left Customer Entry Box");
                            cmbSourceEvent.Items.Add("Line Item");
                            cmbSourceEvent.Items.Add("Enter Complete Sale Box");
                            cmbSourceEvent.Items.Add("Enter Payment Box");
                            cmbSourceEvent.Items.Add("Payment");
                            cmbSourceEvent.Items.Add("Enter Print Box");
                            cmbSourceEvent.Items.Add("Transaction Saved");
                            cmbSourceEvent.Items.Add("Transaction Cleared");
                            cmbSourceEvent.SelectedIndex = 0;
                            return;
                        }
                        else if (SelectedDataSource.Type.ToUpper() == "KSCD")
                        {
                            cmbSourceEvent.Items.Add("Display Changed");
                            cmbSourceEvent.Items.Add("Keystroke Opened");
                            cmbSourceEvent.Items.Add("Keystroke Closed");
                            cmbSourceEvent.Items.Add("Clerked In");
                            cmbSourceEvent.Items.Add("Clerked Out");
                            cmbSourceEvent.SelectedIndex = 0;
                            return;
                        }
                        else if (SelectedDataSource.Type.ToUpper() == "CALC")
                        {
                            cmbSourceEvent.Items.Add("Result Calculated");
                            cmbSourceEvent.SelectedIndex = 0;
                            return;
                        }
                        else if (SelectedDataSource.Type.ToUpper() == "SCS")
                        {
                            cmbSourceEvent.Items.Add("Weight Changed");
                            cmbSourceEvent.Items.Add("Weight Added");
                            cmbSourceEvent.Items.Add("Weight Removed");
                            cmbSourceEvent.SelectedIndex = 0;
                            return;
                        }
                        else if (SelectedDataSource.Type.ToUpper() == "KSOF")
                        {
                            cmbSourceEvent.Items.Add("Weight Requested");
                            cmbSourceEvent.SelectedIndex = 0;
                            return;
                        }
                        else if (SelectedDataSource.Type.ToUpper() == "PC")
                        {
                            cmbSourceEvent.Items.Add("Level Changed");
                            cmbSourceEvent.Items.Add("Started");
                            cmbSourceEvent.Items.Add("Stopped");
                            cmbSourceEvent.Items.Add("Paused");
                            cmbSourceEvent.Items.Add("Resumed");
                            cmbSourceEvent.Items.Add("Timer Ticked");
                            cmbSourceEvent.SelectedIndex = 0;
                            return;
                        }
                    }
            }
            else
            {
                // In this branch the selected item's text plays no part; only SelectedControl.Type
                // decides the events.
                if (SelectedControl.Type.ToUpper() == "TEMPLATE")
                {
                    cmbSourceEvent.Items.Add("Load");
                    cmbSourceEvent.Items.Add("Close");
                    cmbSourceEvent.Items.Add("Idle");
                    cmbSourceEvent.SelectedIndex = 0;
                    return;

                }
                else if (SelectedControl.Type.ToUpper() == "DATAGRID" ||
                    SelectedControl.Type.ToUpper() == "DATALIST" ||
                    SelectedControl.Type.ToUpper() == "DATAVIEW")
                {
                    cmbSourceEvent.Items.Add("SelectionChanged");
                    cmbSourceEvent.SelectedIndex = 0;
                    return;
                }
                else if (SelectedControl.Type.ToUpper() == "ABROWSER")
                {
                    cmbSourceEvent.Items.Add("DocumentReady");
                    cmbSourceEvent.Items.Add("PageLoaded");
                    cmbSourceEvent.SelectedIndex = 0;
                    return;
                }
                else if (SelectedControl.Type.ToUpper() == "VIDEO")
                {
                    cmbSourceEvent.Items.Add("MediaEnded");
                    cmbSourceEvent.SelectedIndex = 0;
                    return;
                }
                else if (SelectedControl.Type.ToUpper() == "TIMER")
                {
                    cmbSourceEvent.Items.Add("Tick");
                    cmbSourceEvent.SelectedIndex = 0;
                    return;
                }
                else
                {
                    // Any control type not named above, including an empty Type, gets the single
                    // Click event.
                    cmbSourceEvent.Items.Add("Click");
                    cmbSourceEvent.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Unlike the other builders, this one never hands the current tbSource text to
        /// ConvertSourceControl, even in edit mode.
        /// </summary>
        private void lbEditSource_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            dscb.Owner = this;
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            tbSource.Text = "=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]";
        }

        private void lbClearCondition_Click(object sender, RoutedEventArgs e)
        {
            ClearCondition();
        }

        /// <summary>
        /// Resets the condition editor to the "[No Source]" placeholder, the = operator and an
        /// empty value, drops the condition list and collapses the expander. It asks for no
        /// confirmation, unlike bClearCondition_Click.
        /// </summary>
        private void ClearCondition()
        {
            tbSource.Text = "[No Source]";
            cbOpperands.Text = "=";
            tbConditionValue.Text = "";
            lbConditions.ItemsSource = null;
            expCondition.IsExpanded = false;
        }

        /// <summary>
        /// Adds a Filter built from the column, operator and value boxes to the list behind
        /// lbRowFilters. A new list is made when ItemsSource is null or of another type.
        /// ItemsSource is set to null and back because List&lt;T&gt; raises no change
        /// notifications, and assigning the same instance again would not refresh the ListBox.
        /// </summary>
        private void bAddRowFilter_Click(object sender, RoutedEventArgs e)
        {
            List<Filter> filters = null;
            if (lbRowFilters.ItemsSource != null && lbRowFilters.ItemsSource.GetType() == typeof(List<Filter>))
            {
                filters = lbRowFilters.ItemsSource as List<Filter>;
            }
            else
            {
                filters = new List<Filter>();
            }

            Filter filter = new Filter();
            // Text is taken as typed; an empty field or value is not rejected.
            filter.Field = cmbDataControlColumns.Text;
            filter.Opperand = cmbOperators.Text;
            filter.Value = tbValue.Text;
            filters.Add(filter);

            lbRowFilters.ItemsSource = null;
            lbRowFilters.ItemsSource = filters;
        }

        /// <summary>
        /// Removes the selected Filter by reference; List.Remove drops only the first match and
        /// does nothing when there is none. Reassigning the list refreshes the ListBox.
        /// </summary>
        private void bRemoveRowFilter_Click(object sender, RoutedEventArgs e)
        {
            List<Filter> filters = null;
            if (lbRowFilters.ItemsSource != null && lbRowFilters.ItemsSource.GetType() == typeof(List<Filter>))
            {
                filters = lbRowFilters.ItemsSource as List<Filter>;
            }
            if (lbRowFilters.SelectedItem != null && filters != null)
            {
                filters.Remove(lbRowFilters.SelectedItem as Filter);
            }
            lbRowFilters.ItemsSource = null;
            lbRowFilters.ItemsSource = filters;
        }

        /// <summary>
        /// Only a Yes answer clears. Dropping ItemsSource discards the list, so the next add starts
        /// a new one.
        /// </summary>
        private void bClearRowFilters_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult dr = MessageBox.Show("Clear all filters for this action?", "Clear all filters?", MessageBoxButton.YesNo);
            if (dr == MessageBoxResult.Yes)
            {
                lbRowFilters.ItemsSource = null;
            }
        }

        /// <summary>
        /// Same builder flow; the expression goes to tbConditionValue, which bAddCondition_Click
        /// reads as the condition's Value.
        /// </summary>
        private void bShowConditionalSourceControlBuilder_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.dlgSourceControlBuilder dscb = new Dialogs.dlgSourceControlBuilder(_sourceTemplate);
            if (EditMode)
            {
                dscb.ConvertSourceControl(tbConditionValue.Text);
            }
            dscb.Owner = this;
            if (dscb.ShowDialog().GetValueOrDefault() == false) return;

            tbConditionValue.Text = "=[" + dscb.sType + "." + dscb.sControl + "." + dscb.sValue + "." + dscb.sStringFormat + "]";

        }

        /// <summary>
        /// Same pattern as bAddRowFilter_Click, but Field holds the source expression from tbSource
        /// (for example "[No Source]" after ClearCondition), the operator comes from cbOpperands
        /// and Value comes from tbConditionValue.
        /// </summary>
        private void bAddCondition_Click(object sender, RoutedEventArgs e)
        {
            List<Filter> filters = null;
            if (lbConditions.ItemsSource != null && lbConditions.ItemsSource.GetType() == typeof(List<Filter>))
            {
                filters = lbConditions.ItemsSource as List<Filter>;
            }
            else
            {
                filters = new List<Filter>();
            }

            Filter filter = new Filter();
            filter.Field = tbSource.Text;
            filter.Opperand = cbOpperands.Text;
            filter.Value = tbConditionValue.Text;
            filters.Add(filter);

            lbConditions.ItemsSource = null;
            lbConditions.ItemsSource = filters;

        }

        /// <summary>
        /// Removes the selected condition by reference and reassigns the list so the ListBox
        /// redraws.
        /// </summary>
        private void bRemoveCondition_Click(object sender, RoutedEventArgs e)
        {
            List<Filter> filters = null;
            if (lbConditions.ItemsSource != null && lbConditions.ItemsSource.GetType() == typeof(List<Filter>))
            {
                filters = lbConditions.ItemsSource as List<Filter>;
            }
            if (lbConditions.SelectedItem != null && lbConditions != null)
            {
                filters.Remove(lbConditions.SelectedItem as Filter);
            }
            lbConditions.ItemsSource = null;
            lbConditions.ItemsSource = filters;
        }

        /// <summary>
        /// Asks first. Yes drops the whole condition list but, unlike ClearCondition, leaves the
        /// source, operator and value boxes as they are.
        /// </summary>
        private void bClearCondition_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult dr = MessageBox.Show("Clear all conditions for this action?", "Clear all conditions?", MessageBoxButton.YesNo);
            if (dr == MessageBoxResult.Yes)
            {
                lbConditions.ItemsSource = null;
            }
        }


    }
}
