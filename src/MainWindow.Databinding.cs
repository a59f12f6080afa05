/*
 * Ribbon handlers in the main window that pick .qtpds data source files, bind the selected
 * controls to a data source and field, and fill data grid backgrounds and text. Each editing
 * handler takes the same path. It stops when there is no active workspace or no selection, and
 * turns each selected element into its template control by comparing the element's Tag with the
 * control's Id as strings. It then passes that list to a shared setter and records an undo point.
 * Both browse handlers decide between a \Programs\ relative name, a copy into the Programs folder,
 * or the file's absolute path. The data grid handlers read the SelectionMode string of
 * HasDataGridControl to choose which part (header, rows or alternating rows) pre-fills the picker
 * dialog.
 */
using QwikTouchProControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using System.Windows.Controls.Ribbon;
using ColorPickerControl;
using QwikTouchProControls.DataSources;
using DorbeNex.Dialogs;

namespace DorbeNex
{
    public partial class MainWindow : RibbonWindow
    {

        #region DataSource Connection

        /// <summary>
        /// Lets the user pick a .qtpds file and adds its name to the data field combo box, then
        /// selects it. The stored name depends on where the file is and what the user answers. A
        /// file already in the Programs folder, or copied there with no clash, is stored as
        /// \Programs\name. A copy that overwrote an existing file is stored with the full Programs
        /// folder path. A file kept where it is gets its full path. Cancelling either prompt
        /// returns before e.Handled is set.
        /// </summary>
        private void BrowseForCalculationDataSource_Click(object sender, RoutedEventArgs e)
        {
            // Creates the CurrentDataSources list when it is still null; this handler does not add
            // anything to it.
            if (CurrentDataSources == null)
                CurrentDataSources = new List<string>();

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".qtpds";
            openFileDialog.CheckFileExists = true;
            // The dialog starts in the Programs folder only when that folder exists; otherwise the
            // dialog uses its own default start folder.
            if (Directory.Exists(Properties.Settings.Default.ProgramsFolder))
                openFileDialog.InitialDirectory = Properties.Settings.Default.ProgramsFolder;
            openFileDialog.Filter = "Calculation DataSources (.qtpds)|*.qtpds";
            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as a cancel.
            if (openFileDialog.ShowDialog() == true)
            {
                String Filename = openFileDialog.FileName;

                try
                {
                    // A name is only processed when it is nine characters or fewer, or when its
                    // first nine characters, upper-cased, are not \PROGRAMS. For example,
                    // C:\Data\a.qtpds begins with C:\Data\a, so it goes on to the folder check. A
                    // name that starts with \Programs skips every branch below and adds nothing.
                    if (Filename.Length <= 9 || Filename.Substring(0, 9).ToUpper() != "\\PROGRAMS")
                    {
                        // Compares the file's folder with the Programs folder setting, ignoring
                        // case. A match means no copy is needed: with ProgramsFolder C:\P and the
                        // file C:\P\a.qtpds, the entry becomes \Programs\a.qtpds. GetDirectoryName
                        // returns no trailing separator, so a setting that ends in one never
                        // matches and leads to the prompt.
                        if (Properties.Settings.Default.ProgramsFolder.ToUpper() == Path.GetDirectoryName(Filename).ToUpper())
                        {
                            cmbDataFields.Items.Add("\\Programs\\" + Path.GetFileName(Filename));
                            cmbDataFields.SelectedItem = "\\Programs\\" + Path.GetFileName(Filename);
                        }
                        else
                        {
                            // Yes copies the file, No keeps its current path, and Cancel or
                            // closing the box leaves the combo box unchanged.
                            MessageBoxResult result = MessageBox.Show(
                                "Would you like to add this DataSource to your Programs folder?" + System.Environment.NewLine + System.Environment.NewLine +
                                "Yes :  Copy this DataSource to your Programs Folder" + System.Environment.NewLine +
                                "No : Refer to this DataSource in it's current location" + System.Environment.NewLine +
                                "Cancel : Choose a new DataSource" + System.Environment.NewLine + System.Environment.NewLine +
                                "Current Location : " + Filename, "Add to DataSource Folder?", MessageBoxButton.YesNoCancel);

                            if (result == MessageBoxResult.Yes)
                            {
                                string fileName = Path.GetFileName(Filename);
                                // Checks for a same-named file in the Programs folder before
                                // copying, so the user can refuse to replace it.
                                if (File.Exists(Properties.Settings.Default.ProgramsFolder + "\\" + fileName))
                                {
                                    MessageBoxResult result2 = MessageBox.Show(Properties.Settings.Default.ProgramsFolder + "\\" + fileName + System.Environment.NewLine + "Already Exists, Overwrite?", "Overwrite", MessageBoxButton.YesNo);
                                    if (result2 == MessageBoxResult.Yes)
                                    {
                                        // Passes true for overwrite because the user has just
                                        // agreed to replace the existing file.
                                        File.Copy(Filename, Properties.Settings.Default.ProgramsFolder + "\\" + fileName, true);
                                        // After an overwrite, the entry holds the full Programs
                                        // folder path rather than the \Programs\ form used by the
                                        // branch below.
                                        cmbDataFields.Items.Add(Properties.Settings.Default.ProgramsFolder + "\\" + fileName);
                                        cmbDataFields.SelectedItem = Properties.Settings.Default.ProgramsFolder + "\\" + fileName;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else
                                {
                                    // No file of that name exists here, so the overwrite flag
                                    // changes nothing; the entry uses the \Programs\ form.
                                    File.Copy(Filename, Properties.Settings.Default.ProgramsFolder + "\\" + fileName, true);
                                    cmbDataFields.Items.Add("\\Programs\\" + Path.GetFileName(Filename));
                                    cmbDataFields.SelectedItem = "\\Programs\\" + Path.GetFileName(Filename);
                                }
                            }
                            else if (result == MessageBoxResult.No)
                            {
                                // The file stays where it is, and the combo box gets its absolute
                                // path.
                                cmbDataFields.Items.Add(Filename);
                                cmbDataFields.SelectedItem = Filename;
                            }
                            else
                            {
                                return;
                            }

                        }
                    }
                }
                catch (Exception t)
                {
                    // Any exception in the comparison or copy is shown with its message, for
                    // example ToUpper on a null ProgramsFolder setting or File.Copy into a missing
                    // folder. The handler then goes on to set e.Handled.
                    MessageBox.Show("Error With Programs Folder : " + t.Message);
                }
            }
                        
            // Reached after a cancelled file dialog, a finished add, or a caught error, but not
            // after a cancelled Yes/No/Cancel or overwrite prompt.
            e.Handled = true;
        }

        /// <summary>
        /// Follows the same selection and copy flow as the calculation browse, with a different
        /// filter label. Each resulting name goes through AddDataSourceToDropDown rather than
        /// straight into a combo box.
        /// </summary>
        private void BrowseForDataSource_Click(object sender, RoutedEventArgs e)
        {
            // Right-aligns the data source combo box every time the button is used, before the
            // dialog opens and whether or not a file is then picked.
            cmbDataSources.HorizontalAlignment = HorizontalAlignment.Right;
            if (CurrentDataSources == null)
                CurrentDataSources = new List<string>();

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".qtpds";
            openFileDialog.CheckFileExists = true;
            if (Directory.Exists(Properties.Settings.Default.ProgramsFolder))
                openFileDialog.InitialDirectory = Properties.Settings.Default.ProgramsFolder;
            openFileDialog.Filter = "QwikTouchPro DataSources (.qtpds)|*.qtpds";
            if (openFileDialog.ShowDialog() == true)
            {
                String Filename = openFileDialog.FileName;

                try
                {
                    // Uses the same \PROGRAMS prefix test as the calculation browse. A name
                    // starting with \Programs adds nothing.
                    if (Filename.Length <= 9 || Filename.Substring(0, 9).ToUpper() != "\\PROGRAMS")
                    {
                        if (Properties.Settings.Default.ProgramsFolder.ToUpper() == Path.GetDirectoryName(Filename).ToUpper())
                        {
                            // The file is already in the Programs folder, so it is added by its
                            // relative \Programs\ name without copying.
                            AddDataSourceToDropDown("\\Programs\\" + Path.GetFileName(Filename));
                        }
                        else
                        {
                            MessageBoxResult result = MessageBox.Show(
                                "Would you like to add this DataSource to your Programs folder?" + System.Environment.NewLine + System.Environment.NewLine +
                                "Yes :  Copy this DataSource to your Programs Folder" + System.Environment.NewLine +
                                "No : Refer to this DataSource in it's current location" + System.Environment.NewLine +
                                "Cancel : Choose a new DataSource" + System.Environment.NewLine + System.Environment.NewLine +
                                "Current Location : " + Filename, "Add to DataSource Folder?", MessageBoxButton.YesNoCancel);

                            if (result == MessageBoxResult.Yes)
                            {
                                string fileName = Path.GetFileName(Filename);
                                if (File.Exists(Properties.Settings.Default.ProgramsFolder + "\\" + fileName))
                                {
                                    MessageBoxResult result2 = MessageBox.Show(Properties.Settings.Default.ProgramsFolder + "\\" + fileName + System.Environment.NewLine + "Already Exists, Overwrite?", "Overwrite", MessageBoxButton.YesNo);
                                    if (result2 == MessageBoxResult.Yes)
                                    {
                                        File.Copy(Filename, Properties.Settings.Default.ProgramsFolder + "\\" + fileName, true);
                                        // After an overwrite, the full Programs folder path is
                                        // what gets added.
                                        AddDataSourceToDropDown(Properties.Settings.Default.ProgramsFolder + "\\" + fileName);
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else
                                {
                                    File.Copy(Filename, Properties.Settings.Default.ProgramsFolder + "\\" + fileName, true);
                                    AddDataSourceToDropDown("\\Programs\\" + Path.GetFileName(Filename));
                                }
                            }
                            else if (result == MessageBoxResult.No)
                            {
                                // The user chose No, so the file is referenced by its absolute
                                // path.
                                AddDataSourceToDropDown(Filename);
                            }
                            else
                            {
                                // Cancel returns here before e.Handled is set.
                                return;
                            }

                        }
                    }
                }
                catch (Exception t)
                {
                    MessageBox.Show("Error With Programs Folder : " + t.Message);
                }

            }
            e.Handled = true;
        }

        /// <summary>
        /// Binds the selected controls to the data source and field chosen in the two combo boxes,
        /// using tbFormat's text as the format. The data source is first opened through the
        /// workspace and recorded once in the template's GenericDataSources list, keyed by file
        /// name. Only then is the binding applied.
        /// </summary>
        private void ApplyDataBinding_Click(object sender, RoutedEventArgs e)
        {
            // With no workspace the handler returns silently and leaves e.Handled unset.
            if (ActiveWorkSpace == null)
                return;

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            // Each selected element carries its control Id in Tag. Elements whose Tag matches no
            // control are skipped, so this list can be shorter than the selection.
            List<QTPControl> controls = new List<QTPControl>();
            foreach(var FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl qtpc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(x => x.Id.ToString() == FE.Tag.ToString());
                if (qtpc != null)
                    controls.Add(qtpc);
            }

            // The control lookup has already run, but with no data source chosen nothing is opened
            // or changed.
            if (cmbDataSources.SelectedItem == null)
                return;

            // A null result from OpenDataSource is reported as a failure and stops the binding.
            GenericDataSource thisDataSource = ActiveWorkSpace.OpenDataSource(cmbDataSources.SelectedItem.ToString());

            if (thisDataSource == null)
            {
                ShowMessage("Error Assigning DataSource");
                return;
            }

            // Sets FileName to the combo box text, so the duplicate check below compares the exact
            // string the user picked.
            thisDataSource.FileName = cmbDataSources.SelectedItem.ToString();

            // The template's data source list is created on the first binding if it does not exist
            // yet.
            if (ActiveWorkSpace.WorkspaceTemplate.GenericDataSources == null)
            {
                ActiveWorkSpace.WorkspaceTemplate.GenericDataSources = new List<GenericDataSource>();
            }
            // Adds the source only when no entry has the same FileName, so binding several times
            // to one file keeps one entry. The comparison is exact and case-sensitive, so
            // \Programs\a.qtpds and a full path to the same file make two entries.
            if (ActiveWorkSpace.WorkspaceTemplate.GenericDataSources.Find(gds => gds.FileName == thisDataSource.FileName) == null)
            {
                ActiveWorkSpace.WorkspaceTemplate.GenericDataSources.Add(thisDataSource);
            }

            // A field must also be chosen. Without one, the data source has still been added to
            // the template, but no binding is set and no undo point is made.
            if (cmbDataSources.SelectedItem != null && cmbDataFields.SelectedItem != null)
            {
                SetAllDataBinding(controls, cmbDataSources.SelectedItem.ToString(), cmbDataFields.SelectedItem.ToString(), tbFormat.Text);
                ActiveWorkSpace.CreateUndoPoint();
            }


            e.Handled = true;
        }

        /// <summary>
        /// Clears bindings by calling the same setter with empty source and field names, while
        /// still passing tbFormat's text. The template's GenericDataSources list is left unchanged.
        /// </summary>
        private void ClearDataBinding_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveWorkSpace == null)
                return;

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            List<QTPControl> controls = new List<QTPControl>();
            foreach (var FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl qtpc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(x => x.Id.ToString() == FE.Tag.ToString());
                if (qtpc != null)
                    controls.Add(qtpc);
            }

            SetAllDataBinding(controls, "", "", tbFormat.Text);
            ActiveWorkSpace.CreateUndoPoint();
            e.Handled = true;
        }

        #endregion


        #region DataGrid

        /// <summary>
        /// Returns true only for a non-null gradient whose stop list is non-null and non-empty.
        /// This guards every read of GradientStops[0] below, including a part that Clear Fill has
        /// set to null.
        /// </summary>
        private static bool HasStops(QTPGradient gradient)
        {
            return gradient != null && gradient.GradientStops != null && gradient.GradientStops.Count > 0;
        }

        /// <summary>
        /// Applies the picked colour as the data grid background through
        /// SetAllDataGridBackGroundColors. The colour is stored as a one-stop gradient, and that
        /// setter decides which part of each grid receives it.
        /// </summary>
        private void cbDataGridSolidFill_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Unlike the binding handlers, these commands call GetActiveWorkSpace first and stop
            // when it returns false.
            if (!GetActiveWorkSpace())
                return;

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            ColorPickerControl.ColorPickerDialog ColorDialog = new ColorPickerControl.ColorPickerDialog();
            // Passes in the colours already in use, from GetCurrentColors, so the dialog can offer
            // them.
            ColorDialog.AddCurrentColors(GetCurrentColors());
            // The starting colour is pre-filled from the header, row or alternating-row background,
            // depending on the mode, when that background has at least one stop.
            if (HasDataGridControl != null)
            {
                // Pre-filling only runs for a control whose Type is exactly "DataGrid". Modes are
                // compared in upper case, so "Row" and "ROW" both pick the row background; a row
                // background holding one red stop starts the dialog on red.
                if (HasDataGridControl.Type == "DataGrid")
                {
                    if ((HasDataGridControl.SelectionMode.ToUpper() == "ALL" || HasDataGridControl.SelectionMode.ToUpper() == "HEADER") && HasStops(HasDataGridControl.HeaderBackground))
                    {
                        ColorDialog.StartingColor = HasDataGridControl.HeaderBackground.GradientStops[0].GradientColor;
                    }
                    else if ((HasDataGridControl.SelectionMode.ToUpper() == "ALL ROWS" || HasDataGridControl.SelectionMode.ToUpper() == "ROW") && HasStops(HasDataGridControl.RowBackground))
                    {
                        ColorDialog.StartingColor = HasDataGridControl.RowBackground.GradientStops[0].GradientColor;
                    }
                    else if (HasDataGridControl.SelectionMode.ToUpper() == "ALTERNATING ROW" && HasStops(HasDataGridControl.AltRowBackground))
                    {
                        ColorDialog.StartingColor = HasDataGridControl.AltRowBackground.GradientStops[0].GradientColor;
                    }
                }
            }

            // Value is false when the dialog is cancelled, and nothing is then changed.
            if (ColorDialog.ShowDialog().Value)
            {
                // A solid fill is a gradient with a single stop at offset 0, which is the same
                // shape the pre-fill reads back through GradientStops[0].
                QTPGradient grad = new QTPGradient();
                grad.GradientStops = new List<QTPGradientStop>();
                QTPGradientStop gs1 = new QTPGradientStop();
                gs1.Offset = 0.0;
                gs1.GradientColor = ColorDialog.SelectedColor;
                grad.GradientStops.Add(gs1);

                // The selected controls are only collected after the colour is confirmed.
                List<QTPControl> controls = new List<QTPControl>();
                foreach (var FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl qtpc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(x => x.Id.ToString() == FE.Tag.ToString());
                    if (qtpc != null)
                        controls.Add(qtpc);
                }


                SetAllDataGridBackGroundColors(controls, grad);
                ActiveWorkSpace.CreateUndoPoint();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Fills data grid backgrounds with a gradient from the picker dialog. The pre-fill gate
        /// checks the control's general Background for stops, but the gradient handed to the dialog
        /// comes from the header, row or alternating-row background that SelectionMode names.
        /// </summary>
        private void cbDataGridGradientFill_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GetActiveWorkSpace())
                return;

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            Dialogs.GradientPickerDialog gpd = new Dialogs.GradientPickerDialog(GetCurrentColors());
            if (HasDataGridControl != null && HasDataGridControl.Background != null && HasDataGridControl.Background.GradientStops != null && HasDataGridControl.Background.GradientStops.Count > 0)
            {
                // Builds a one-control template and passes it through SerializeQTTemplate and
                // DeserializeQTTemplate. The dialog then receives the part from the deserialized
                // result rather than from HasDataGridControl itself.
                QTPTemplate tempT = new QTPTemplate();
                tempT.QTPControls = new List<QTPControl>();
                tempT.QTPControls.Add(HasDataGridControl);
                string serialized = ActiveWorkSpace.SerializeQTTemplate(tempT);
                QTPTemplate dt = (QTPTemplate)ActiveWorkSpace.DeserializeQTTemplate(serialized);

                // If the mode matches none of the three cases, SelectedGradient is not set here
                // and the null check below decides what it starts with.
                if (HasDataGridControl.SelectionMode.ToUpper() == "ALL" || HasDataGridControl.SelectionMode.ToUpper() == "HEADER")
                {
                    gpd.SelectedGradient = dt.QTPControls[0].HeaderBackground;
                }
                else if (HasDataGridControl.SelectionMode.ToUpper() == "ALL ROWS" || HasDataGridControl.SelectionMode.ToUpper() == "ROW")
                {
                    gpd.SelectedGradient = dt.QTPControls[0].RowBackground;
                }
                else if (HasDataGridControl.SelectionMode.ToUpper() == "ALTERNATING ROW")
                {
                    gpd.SelectedGradient = dt.QTPControls[0].AltRowBackground;
                }
                // A part cleared by Clear Fill or Clear Font Fill holds no gradient; the dialog
                // then starts from its own default.
                if (gpd.SelectedGradient == null) gpd.SelectedGradient = new QTPGradient();


            }
            // When the pre-fill block did not run, the dialog opens with whatever SelectedGradient
            // its constructor left.
            if (gpd.ShowDialog().Value)
            {
                // The dialog's gradient is applied as it stands to every control that was found.
                QTPGradient grad = gpd.SelectedGradient;


                List<QTPControl> controls = new List<QTPControl>();
                foreach (var FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl qtpc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(x => x.Id.ToString() == FE.Tag.ToString());
                    if (qtpc != null)
                        controls.Add(qtpc);
                }


                SetAllDataGridBackGroundColors(controls, grad);
                ActiveWorkSpace.CreateUndoPoint();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Uses an image chosen through the workspace's image dialog as the data grid background. A
        /// null or empty result counts as a cancel and nothing changes.
        /// </summary>
        private void cbDataGridImageFill_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GetActiveWorkSpace())
                return;

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            String imageToUse = ActiveWorkSpace.ImageDialog();
            if (imageToUse != null && imageToUse != "")
            {
                QTPGradient grad = new QTPGradient();
                // An image fill is a gradient with Type "IMAGE" and the image set as its source;
                // no stops are added to it.
                grad.Type = "IMAGE";
                grad.ImageSource = imageToUse;

                List<QTPControl> controls = new List<QTPControl>();
                foreach (var FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl qtpc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(x => x.Id.ToString() == FE.Tag.ToString());
                    if (qtpc != null)
                        controls.Add(qtpc);
                }


                SetAllDataGridBackGroundColors(controls, grad);
                ActiveWorkSpace.CreateUndoPoint();
            }

            e.Handled = true;
        }

        /// <summary>
        /// After OK in the confirmation, passes null to the background setter. A null gradient is
        /// how a cleared background is represented.
        /// </summary>
        private void cbDataGridClearFill_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GetActiveWorkSpace())
                return;

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            // Cancel leaves the backgrounds as they are, and e.Handled is still set.
            if (System.Windows.MessageBox.Show("Clear the Background for all Selected Rows?", "Confirm", MessageBoxButton.OKCancel) == System.Windows.MessageBoxResult.OK)
            {
                List<QTPControl> controls = new List<QTPControl>();
                foreach (var FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl qtpc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(x => x.Id.ToString() == FE.Tag.ToString());
                    if (qtpc != null)
                        controls.Add(qtpc);
                }
                SetAllDataGridBackGroundColors(controls, null);
                ActiveWorkSpace.CreateUndoPoint();
            }

            e.Handled = true;
        }


        /// <summary>
        /// Sets a one-stop colour as the data grid text colour through SetAllDataGridColors. The
        /// starting colour is chosen in two stages. First it comes from the grid part picked by
        /// SelectionMode, then a text control in the selection overrides it when
        /// ContainsTextControl returns one whose font colour has stops.
        /// </summary>
        private void cbDataGridSolidFontFill_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GetActiveWorkSpace())
                return;

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count <= 0)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            ColorPickerControl.ColorPickerDialog ColorDialog = new ColorPickerControl.ColorPickerDialog();
            ColorDialog.AddCurrentColors(GetCurrentColors());
            // Pre-filling reads the colour of the mode's part when it has stops.
            if (HasDataGridControl != null)
            {
                // Unlike the background version, this block does not check Type, so any non-null
                // HasDataGridControl is read.
                if ((HasDataGridControl.SelectionMode.ToUpper() == "ALL" || HasDataGridControl.SelectionMode.ToUpper() == "HEADER") && HasStops(HasDataGridControl.HeaderColor))
                {
                    ColorDialog.StartingColor = HasDataGridControl.HeaderColor.GradientStops[0].GradientColor;
                }
                else if ((HasDataGridControl.SelectionMode.ToUpper() == "ALL ROWS" || HasDataGridControl.SelectionMode.ToUpper() == "ROW") && HasStops(HasDataGridControl.RowColor))
                {
                    ColorDialog.StartingColor = HasDataGridControl.RowColor.GradientStops[0].GradientColor;
                }
                else if (HasDataGridControl.SelectionMode.ToUpper() == "ALTERNATING ROW" && HasStops(HasDataGridControl.AltRowColor))
                {
                    ColorDialog.StartingColor = HasDataGridControl.AltRowColor.GradientStops[0].GradientColor;
                }
            }
            // The text control's colour is read after the grid part, so it wins when both exist.
            // For example, a blue header colour and a green text control in the selection start
            // the dialog on green.
            List<QTPControl> selectedControls = ActiveWorkSpace.SelectedQTPControls();
            if (selectedControls != null && selectedControls.Count > 0)
            {
                QTPControl tempControl = ActiveWorkSpace.ContainsTextControl(selectedControls);
                if (tempControl != null && tempControl.FontColor != null && tempControl.FontColor.GradientStops != null && tempControl.FontColor.GradientStops.Count > 0)
                {
                    ColorDialog.StartingColor = tempControl.FontColor.GradientStops[0].GradientColor;
                }
            }


            if (ColorDialog.ShowDialog().Value)
            {
                // The chosen colour is stored in the same one-stop shape as the solid background.
                QTPGradient grad = new QTPGradient();
                grad.GradientStops = new List<QTPGradientStop>();
                QTPGradientStop gs1 = new QTPGradientStop();
                gs1.Offset = 0.0;
                gs1.GradientColor = ColorDialog.SelectedColor;
                grad.GradientStops.Add(gs1);

                List<QTPControl> controls = new List<QTPControl>();
                foreach (var FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl qtpc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(x => x.Id.ToString() == FE.Tag.ToString());
                    if (qtpc != null)
                        controls.Add(qtpc);
                }


                // Text colours go through SetAllDataGridColors rather than the background setter.
                SetAllDataGridColors(controls, grad);
                ActiveWorkSpace.CreateUndoPoint();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Applies a gradient from the picker as the data grid text colour. The pre-fill copies the
        /// header, row or alternating-row colour from the deserialized result, with no stop check
        /// first, so a part with an empty stop list reaches the dialog as it is.
        /// </summary>
        private void cbDataGridGradientFontFill_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GetActiveWorkSpace())
                return;

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            Dialogs.GradientPickerDialog gpd = new Dialogs.GradientPickerDialog(GetCurrentColors());
            // Pre-filling needs a selection that holds a data grid, since the value copied in
            // comes from HasDataGridControl.
            List<QTPControl> selectedControls = ActiveWorkSpace.SelectedQTPControls();
            // Pre-filling needs a non-empty selection from SelectedQTPControls as well as a data
            // grid control.
            if (selectedControls != null && selectedControls.Count > 0 && HasDataGridControl != null)
            {
                QTPTemplate tempT = new QTPTemplate();
                tempT.QTPControls = new List<QTPControl>();
                tempT.QTPControls.Add(HasDataGridControl);
                string serialized = ActiveWorkSpace.SerializeQTTemplate(tempT);
                QTPTemplate dt = (QTPTemplate)ActiveWorkSpace.DeserializeQTTemplate(serialized);

                if (HasDataGridControl.SelectionMode.ToUpper() == "ALL" || HasDataGridControl.SelectionMode.ToUpper() == "HEADER")
                {
                    gpd.SelectedGradient = dt.QTPControls[0].HeaderColor;
                }
                else if (HasDataGridControl.SelectionMode.ToUpper() == "ALL ROWS" || HasDataGridControl.SelectionMode.ToUpper() == "ROW")
                {
                    gpd.SelectedGradient = dt.QTPControls[0].RowColor;
                }
                else if (HasDataGridControl.SelectionMode.ToUpper() == "ALTERNATING ROW")
                {
                    gpd.SelectedGradient = dt.QTPControls[0].AltRowColor;
                }
                // A part cleared by Clear Fill or Clear Font Fill holds no gradient; the dialog
                // then starts from its own default.
                if (gpd.SelectedGradient == null) gpd.SelectedGradient = new QTPGradient();
            }

            // Without a pre-fill, the dialog starts from its own default gradient.
            if (gpd.ShowDialog().Value)
            {
                QTPGradient grad = gpd.SelectedGradient;


                List<QTPControl> controls = new List<QTPControl>();
                foreach (var FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl qtpc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(x => x.Id.ToString() == FE.Tag.ToString());
                    if (qtpc != null)
                        controls.Add(qtpc);
                }


                SetAllDataGridColors(controls, grad);
                ActiveWorkSpace.CreateUndoPoint();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Uses a picked image as the data grid text fill. It is built like the image background
        /// but passed to SetAllDataGridColors.
        /// </summary>
        private void cbDataGridImageFontFill_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GetActiveWorkSpace())
                return;

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            String imageToUse = ActiveWorkSpace.ImageDialog();
            if (imageToUse != null && imageToUse != "")
            {
                QTPGradient grad = new QTPGradient();
                grad.Type = "IMAGE";
                grad.ImageSource = imageToUse;

                List<QTPControl> controls = new List<QTPControl>();
                foreach (var FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl qtpc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(x => x.Id.ToString() == FE.Tag.ToString());
                    if (qtpc != null)
                        controls.Add(qtpc);
                }


                // The image gradient is applied to every control that was found, and an undo point
                // follows.
                SetAllDataGridColors(controls, grad);
                ActiveWorkSpace.CreateUndoPoint();
            }

            e.Handled = true;
        }
        #endregion

    }



}
