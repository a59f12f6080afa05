/*
 * Ribbon command handlers for the main window, split across partial class files. The calculation
 * commands let the user pick a .qtpds data source file and add one entry to cmbDataFields, built
 * from a path plus a suffix that names the calculation kind. The font, opacity, image and video
 * handlers share one path: they map each selected FrameworkElement to its QTPControl model by
 * matching the element's Tag to a top-level control Id in ActiveWorkSpace.WorkspaceTemplate, apply
 * the change, then call ActiveWorkSpace.CreateUndoPoint. The CanExecute handlers enable a command
 * only when the matching Has...Control field is non-null. Recursive helpers push opacity, image
 * source, stretch and video source down through each control's QTChildren.
 */
using System;
using System.Linq;
using QwikTouchProControls;
using System.IO;
using System.IO.Ports;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Drawing;
using System.Windows.Controls.Ribbon;
using System.Windows.Resources;
using WindowsInput;
using System.Net.Sockets;
using AvalonDock;
using Awesomium.Windows.Controls;
using ColorPickerControl;
using System.Management;
using System.Windows.Threading;
using System.Xml.XPath;
using System.Windows.Media.Animation;
using ReachFramework = System.Windows.Xps.Packaging;
using XamlReader = System.Windows.Markup.XamlReader;
using ColorPicker = ColorPickerControl;

namespace DorbeNex
{
    public partial class MainWindow
    {
        #region Calculation Expressions

        /// <summary>
        /// Where the chosen file lies decides what string is stored. A file already in the programs
        /// folder is stored as "\Programs\name". Yes copies the file into the folder. No keeps the
        /// absolute path. Cancel returns. The calculationType suffix ("", ".Calculation" or
        /// ".CalculationWithVariables") is appended to the stored string, so picking
        /// C:\Data\sales.qtpds with ".Calculation" and answering No stores
        /// "C:\Data\sales.qtpds.Calculation".
        /// </summary>
        private void showCalculationDialog(String calculationType)
        {
            // Makes sure the shared list exists before any data source work; this method itself
            // never adds to it.
            if (CurrentDataSources == null)
            {
                CurrentDataSources = new List<string>();
            }

            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.DefaultExt = ".qtpds";
            ofd.CheckFileExists = true;
            // InitialDirectory is set only when the configured folder exists; otherwise the dialog
            // opens in its own default location.
            if (Directory.Exists(Properties.Settings.Default.ProgramsFolder))
            {
                ofd.InitialDirectory = Properties.Settings.Default.ProgramsFolder;
            }
            ofd.Filter = "Calculation DataSources (.qtpds)|*.qtpds";
            // ShowDialog returns a nullable bool, and comparing with true treats both false and
            // null as a cancelled dialog.
            if (ofd.ShowDialog() == true)
            {
                String FileName = ofd.FileName;
                try
                {
                    // The Length > 9 guard keeps Substring(0, 9) from throwing on short names.
                    // Both sides are upper-cased, so the match against the nine-character
                    // "\PROGRAMS" prefix ignores case.
                    if (FileName.Length > 9 && FileName.Substring(0, 9).ToUpper() == "\\PROGRAMS")
                    {
                        // All Good Proceed
                    }
                    else if (Properties.Settings.Default.ProgramsFolder.ToUpper() == Path.GetDirectoryName(FileName).ToUpper())
                    {
                        // All Good Proceed
                        cmbDataFields.Items.Add("\\Programs\\" + Path.GetFileName(FileName) + calculationType);
                        // The added item and SelectedItem use the same string, so selection finds
                        // the new entry by equality. With ProgramsFolder C:\Prog, file
                        // C:\Prog\a.qtpds and suffix "", the entry is "\Programs\a.qtpds".
                        cmbDataFields.SelectedItem = "\\Programs\\" + Path.GetFileName(FileName) + calculationType;
                    }
                    else
                    {
                        // A three-way choice: Yes copies the file into the programs folder, No
                        // references it in place, and Cancel or closing the box abandons the pick.
                        MessageBoxResult mbr = System.Windows.MessageBox.Show(
                            "Would you like to add this DataSource to your Programs folder?" + Environment.NewLine + Environment.NewLine +
                            "Yes :  Copy this DataSource to your Programs Folder" + Environment.NewLine +
                            "No : Refer to this DataSource in it's current location" + Environment.NewLine +
                            "Cancel : Choose a new DataSource" + Environment.NewLine + Environment.NewLine +
                            "Current Location : " + FileName, "Add to DataSource Folder?", MessageBoxButton.YesNoCancel);
                        if (mbr == MessageBoxResult.Yes)
                        {
                            // Only the file name is kept, so the copy always lands directly in
                            // ProgramsFolder under the same name, whatever subfolder it came from.
                            string fileToMove = Path.GetFileName(FileName);
                            // A file with the same name already in the programs folder triggers a
                            // second confirmation before anything is replaced.
                            if (File.Exists(Properties.Settings.Default.ProgramsFolder + "\\" + fileToMove))
                            {
                                // Declining this overwrite prompt returns without copying or
                                // adding any combo entry.
                                MessageBoxResult overwriteFile = MessageBox.Show(Properties.Settings.Default.ProgramsFolder + "\\" + fileToMove + Environment.NewLine + "Already Exists, Overwrite?", "Overwrite", MessageBoxButton.YesNo);
                                if (overwriteFile == System.Windows.MessageBoxResult.Yes)
                                {
                                    // The copy overwrites the existing file. The entry stored here
                                    // is the full destination path plus suffix, while the copy
                                    // into a folder without a prior file stores the "\Programs\"
                                    // form.
                                    File.Copy(FileName, Properties.Settings.Default.ProgramsFolder + "\\" + fileToMove, true);
                                    cmbDataFields.Items.Add(Properties.Settings.Default.ProgramsFolder + "\\" + fileToMove + calculationType);
                                    cmbDataFields.SelectedItem = Properties.Settings.Default.ProgramsFolder + "\\" + fileToMove + calculationType;
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                // No file of that name exists yet, so the overwrite flag has no
                                // effect on this copy.
                                File.Copy(FileName, Properties.Settings.Default.ProgramsFolder + "\\" + fileToMove, true);
                                cmbDataFields.Items.Add("\\Programs\\" + Path.GetFileName(FileName) + calculationType);
                                cmbDataFields.SelectedItem = "\\Programs\\" + Path.GetFileName(FileName) + calculationType;
                            }
                        }
                        else if (mbr == MessageBoxResult.No)
                        {
                            // "No" stores the absolute path chosen in the dialog.
                            cmbDataFields.Items.Add(FileName + calculationType);
                            // The suffix is appended straight onto the absolute path, so the
                            // stored entry keeps the file's full location.
                            cmbDataFields.SelectedItem = FileName + calculationType;
                        }
                        else
                        {
                            // Cancel leaves the combo and the folder untouched.
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the copy, the path helpers or the settings value is shown
                    // as a message; no combo entry is added in that case.
                    MessageBox.Show("Error With Programs Folder : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// An empty suffix, so the stored entry is just the data source path.
        /// </summary>
        private void cbCalculationResult_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            showCalculationDialog("");
            e.Handled = true;
        }

        /// <summary>
        /// Suffix ".Calculation" is appended to the chosen data source entry.
        /// </summary>
        private void cbCalculation_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            showCalculationDialog(".Calculation");
            e.Handled = true;
        }

        /// <summary>
        /// Suffix ".CalculationWithVariables" is appended to the chosen data source entry.
        /// </summary>
        private void cbCalculationWithVariables_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            showCalculationDialog(".CalculationWithVariables");
            e.Handled = true;
        }

        #endregion

        #region Ribbon Tools

        #region Font Ribbon Tools

        /// <summary>
        /// Picks one color and wraps it as a single-stop gradient at offset 0.0, because the stroke
        /// is stored as a QTPGradient. It applies the result to every selected control in one batch
        /// and makes one undo point.
        /// </summary>
        private void cbSolidFontBorder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // When there is no active workspace, the handler returns before setting e.Handled.
            if (!GetActiveWorkSpace()) { return; }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }
            ColorPickerControl.ColorPickerDialog dlg = new ColorPickerControl.ColorPickerDialog();
            // Loads the colors already in use into the picker's palette.
            dlg.AddCurrentColors(GetCurrentColors());
            List<QTPControl> QTPControls = ActiveWorkSpace.SelectedQTPControls();
            if (QTPControls != null && QTPControls.Count > 0)
            {
                // When the selection holds a HEADERTEXT control with a stroke, the color of its
                // first gradient stop seeds the picker.
                QTPControl headerText = ActiveWorkSpace.ContainsControl(QTPControls, "HEADERTEXT");
                if (headerText != null && headerText.FontStrokeColor != null && headerText.FontStrokeColor.GradientStops != null && headerText.FontStrokeColor.GradientStops.Count > 0)
                {
                    dlg.StartingColor = headerText.FontStrokeColor.GradientStops[0].GradientColor;
                }
            }
            // ShowDialog returns a nullable bool, and .Value reads it directly.
            if (dlg.ShowDialog().Value)
            {
                QTPGradient newStrokeColor = new QTPGradient();
                newStrokeColor.GradientStops = new List<QTPGradientStop>();
                QTPGradientStop newGradientStop = new QTPGradientStop();
                newGradientStop.Offset = 0.0;
                newGradientStop.GradientColor = dlg.SelectedColor;
                newStrokeColor.GradientStops.Add(newGradientStop);
                List<QTPControl> SelectedQTPControls = new List<QTPControl>();
                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    // Tags are compared to Ids as strings. Find searches only the top-level
                    // QTPControls list, so a selected element with no matching top-level control
                    // is skipped.
                    QTPControl foundControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find((QTPControl qtpc) => { return qtpc.Id.ToString() == FE.Tag.ToString(); });
                    if (foundControl != null)
                    {
                        SelectedQTPControls.Add(foundControl);
                    }
                }
                // All selected controls change first and one undo point follows, so a single undo
                // reverts the whole batch.
                SetAllFontStrokeColor(SelectedQTPControls, newStrokeColor);
                ActiveWorkSpace.CreateUndoPoint();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Same flow as the solid border, but the user edits a whole gradient in the gradient
        /// picker.
        /// </summary>
        private void cbGradientFontBorder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GetActiveWorkSpace()) { return; }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }
            Dialogs.GradientPickerDialog dlg = new Dialogs.GradientPickerDialog(GetCurrentColors());
            List<QTPControl> QTPControls = ActiveWorkSpace.SelectedQTPControls();
            if (QTPControls != null && QTPControls.Count > 0)
            {
                QTPControl headerText = ActiveWorkSpace.ContainsControl(QTPControls, "HEADERTEXT");
                if (headerText != null && headerText.FontStrokeColor != null && headerText.FontStrokeColor.GradientStops != null && headerText.FontStrokeColor.GradientStops.Count > 0)
                {
                    // The header text's gradient is deep-copied by serializing a one-control
                    // template and deserializing it back. The dialog therefore edits a copy and
                    // does not touch the live control's FontStrokeColor before OK.
                    QTPTemplate cloneHeaderText = new QTPTemplate();
                    cloneHeaderText.QTPControls = new List<QTPControl>();
                    cloneHeaderText.QTPControls.Add(headerText);
                    String headerTextString = ActiveWorkSpace.SerializeQTTemplate(cloneHeaderText);
                    QTPTemplate cloneQTPTemplate = (QTPTemplate)ActiveWorkSpace.DeserializeQTTemplate(headerTextString);
                    dlg.SelectedGradient = cloneQTPTemplate.QTPControls[0].FontStrokeColor;
                }
            }
            if (dlg.ShowDialog().Value)
            {
                // The gradient object returned by the dialog is applied to every selected control.
                QTPGradient selectedGradient = dlg.SelectedGradient;
                List<QTPControl> SelectedQTPControls = new List<QTPControl>();
                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl foundControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find((QTPControl qtpc) => { return qtpc.Id.ToString() == FE.Tag.ToString(); });
                    if (foundControl != null)
                    {
                        SelectedQTPControls.Add(foundControl);
                    }
                }
                SetAllFontStrokeColor(SelectedQTPControls, selectedGradient);
                ActiveWorkSpace.CreateUndoPoint();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Applies an image as the font stroke: the gradient gets Type "IMAGE" and the chosen path
        /// in ImageSource instead of gradient stops.
        /// </summary>
        private void cbImageFontBorder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GetActiveWorkSpace()) { return; }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }
            String ImageSource = ActiveWorkSpace.ImageDialog();
            // A null or empty path from ImageDialog means the pick was cancelled, and nothing
            // changes.
            if (ImageSource != null && ImageSource != "")
            {
                QTPGradient newStrokeColor = new QTPGradient();
                newStrokeColor.Type = "IMAGE";
                newStrokeColor.ImageSource = ImageSource;
                List<QTPControl> SelectedQTPControls = new List<QTPControl>();
                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl foundControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find((QTPControl qtpc) => { return qtpc.Id.ToString() == FE.Tag.ToString(); });
                    if (foundControl != null)
                    {
                        SelectedQTPControls.Add(foundControl);
                    }
                }
                SetAllFontStrokeColor(SelectedQTPControls, newStrokeColor);
                ActiveWorkSpace.CreateUndoPoint();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Clears the stroke by passing a null gradient, but only after the user confirms with OK.
        /// </summary>
        private void cbClearFontBorder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GetActiveWorkSpace()) { return; }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }
            // Cancel skips the change, the undo point and the lookup, but e.Handled is still set.
            if (MessageBox.Show("Clear the Font Stroke Color for all Selected Controls?", "Confirm", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                List<QTPControl> SelectedQTPControls = new List<QTPControl>();
                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl foundControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find((QTPControl qtpc) => { return qtpc.Id.ToString() == FE.Tag.ToString(); });
                    if (foundControl != null)
                    {
                        SelectedQTPControls.Add(foundControl);
                    }
                }
                SetAllFontStrokeColor(SelectedQTPControls, null);
                ActiveWorkSpace.CreateUndoPoint();
            }
            e.Handled = true;
        }

        /// <summary>
        /// The command is enabled while the HasTextControl field is non-null. Handled is set in
        /// both branches so the query does not route further.
        /// </summary>
        private void cbText_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (HasTextControl != null)
            {
                e.CanExecute = true;
                e.Handled = true;
                return;
            }
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// Enabled only while HasFontWeightControl is non-null.
        /// </summary>
        private void cbFontWeight_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (HasFontWeightControl != null)
            {
                e.CanExecute = true;
                e.Handled = true;
                return;
            }
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// Enabled only while HasFontStyleControl is non-null.
        /// </summary>
        private void cbFontStyle_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (HasFontStyleControl != null)
            {
                e.CanExecute = true;
                e.Handled = true;
                return;
            }
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// The bold toggle's nullable IsChecked is passed unchanged to SetAllFontWeight for all
        /// matched controls.
        /// </summary>
        private void cbFontWeight_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GetActiveWorkSpace()) { return; }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }
            List<QTPControl> SelectedQTPControls = new List<QTPControl>();
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl foundControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find((QTPControl qtpc) => { return qtpc.Id.ToString() == FE.Tag.ToString(); });
                if (foundControl != null)
                {
                    SelectedQTPControls.Add(foundControl);
                }
            }
            SetAllFontWeight(SelectedQTPControls, tbBold.IsChecked);
            ActiveWorkSpace.CreateUndoPoint();
            e.Handled = true;
        }

        /// <summary>
        /// The italic toggle's nullable IsChecked is passed unchanged to SetAllFontStyle for all
        /// matched controls.
        /// </summary>
        private void cbFontStyle_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GetActiveWorkSpace()) { return; }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }
            List<QTPControl> SelectedQTPControls = new List<QTPControl>();
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl foundControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find((QTPControl qtpc) => { return qtpc.Id.ToString() == FE.Tag.ToString(); });
                if (foundControl != null)
                {
                    SelectedQTPControls.Add(foundControl);
                }
            }
            SetAllFontStyle(SelectedQTPControls, tbItalic.IsChecked);
            ActiveWorkSpace.CreateUndoPoint();
            e.Handled = true;
        }

        #endregion / Font Ribbon Tools

        /// <summary>
        /// Enabled only while HasTextAlignmentControl is non-null.
        /// </summary>
        private void cbTextAlignment_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (HasTextAlignmentControl != null)
            {
                e.CanExecute = true;
                e.Handled = true;
                return;
            }
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// Enabled only while HasTextWrappingControl is non-null.
        /// </summary>
        private void cbTextWrapping_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (HasTextWrappingControl != null)
            {
                e.CanExecute = true;
                e.Handled = true;
                return;
            }
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// Caps lock uses the same HasTextControl condition as the general text commands.
        /// </summary>
        private void cbCapsLock_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (HasTextControl != null)
            {
                e.CanExecute = true;
                e.Handled = true;
                return;
            }
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// Runs on each spinner value change, so every step of the spinner writes opacity and
        /// creates its own undo point. It checks ActiveWorkSpace directly rather than calling
        /// GetActiveWorkSpace.
        /// </summary>
        private void OpacitySpinner_SpinnerValueChanged(object sender, RoutedEventArgs e)
        {
            if (ActiveWorkSpace == null)
            {
                ShowMessage("Requires Active Template");
                return;
            }
            // Only a null selection is rejected. An empty selection runs the loop zero times but
            // still marks the template dirty and adds an undo point.
            if (ActiveWorkSpace.SelectedElements == null)
            {
                ShowMessage("No selected Controls");
                return;
            }
            QTPSpinner sndr = sender as QTPSpinner;
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl foundControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find((QTPControl qtpc) => { return qtpc.Id.ToString() == FE.Tag.ToString(); });
                if (foundControl != null)
                {
                    // The spinner value is cast to double and written to the matched control, then
                    // copied to all of its descendants.
                    foundControl.Opacity = (double)sndr.Value;
                    if (foundControl.QTChildren != null && foundControl.QTChildren.Count > 0)
                    {
                        UpdateChildrenOpacity(foundControl.QTChildren, (double)sndr.Value);
                    }
                }
            }
            // This is the one handler in the file that sets isDirty directly.
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
            ActiveWorkSpace.CreateUndoPoint();
        }

        /// <summary>
        /// Walks the tree depth-first and sets each node before its children. For control A with
        /// child B and grandchild C, A, B and C all get the new opacity, and the recursion goes as
        /// deep as the nesting.
        /// </summary>
        private void UpdateChildrenOpacity(List<QTPControl> QTPControls, double NewValue)
        {
            foreach (QTPControl Q in QTPControls)
            {
                Q.Opacity = NewValue;
                if (Q.QTChildren != null && Q.QTChildren.Count > 0)
                {
                    UpdateChildrenOpacity(Q.QTChildren, NewValue);
                }
            }
        }

        /// <summary>
        /// Enabled only while HasImageSourceControl is non-null.
        /// </summary>
        private void cbImageSource_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (HasImageSourceControl != null)
            {
                e.CanExecute = true;
                e.Handled = true;
                return;
            }
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// An empty string from ImageDialog means cancel. Otherwise the path is written to each
        /// matched control and all of its descendants.
        /// </summary>
        private void cbImageSource_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            String NewImageSource = ActiveWorkSpace.ImageDialog();
            if (NewImageSource == "")
            {
                return;
            }
            List<QTPControl> QTPControls = new List<QTPControl>();
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl foundControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find((QTPControl qtpc) => { return qtpc.Id.ToString() == FE.Tag.ToString(); });
                if (foundControl != null)
                {
                    QTPControls.Add(foundControl);
                }
            }
            UpdateChildrenImageSource(QTPControls, NewImageSource);
            ActiveWorkSpace.CreateUndoPoint();
        }

        /// <summary>
        /// Sets ImageSource on each control and recurses into QTChildren, so nested controls at
        /// every depth get the same source.
        /// </summary>
        private void UpdateChildrenImageSource(List<QTPControl> QTPControls, String newImageSource)
        {
            foreach (QTPControl Q in QTPControls)
            {
                Q.ImageSource = newImageSource;
                if (Q.QTChildren != null && Q.QTChildren.Count > 0)
                {
                    UpdateChildrenImageSource(Q.QTChildren, newImageSource);
                }
            }
        }

        /// <summary>
        /// Only an OK from the URL browser applies its URL. The URL is stored as ImageSource
        /// exactly as a file path would be.
        /// </summary>
        private void cbImageURL_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Dialogs.dlgURLBrowser urlGetter = new Dialogs.dlgURLBrowser();
            if (urlGetter.ShowDialog() == true)
            {
                List<QTPControl> QTPControls = new List<QTPControl>();
                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl foundControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find((QTPControl qtpc) => { return qtpc.Id.ToString() == FE.Tag.ToString(); });
                    if (foundControl != null)
                    {
                        QTPControls.Add(foundControl);
                    }
                }
                UpdateChildrenImageSource(QTPControls, urlGetter.URL);
                ActiveWorkSpace.CreateUndoPoint();
            }
        }

        /// <summary>
        /// Enabled only while HasImageStretchControl is non-null.
        /// </summary>
        private void cbImageStretch_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (HasImageStretchControl != null)
            {
                e.CanExecute = true;
                e.Handled = true;
                return;
            }
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// A checked radio button gives "FILL". Unchecked or null gives "UNIFORM", which is the
        /// default before the check.
        /// </summary>
        private void cbImageStretch_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            String NewImageStretch = "UNIFORM";
            if (rbImageStretch.IsChecked == true)
            {
                NewImageStretch = "FILL";
            }
            List<QTPControl> QTPControls = new List<QTPControl>();
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl foundControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find((QTPControl qtpc) => { return qtpc.Id.ToString() == FE.Tag.ToString(); });
                if (foundControl != null)
                {
                    QTPControls.Add(foundControl);
                }
            }
            UpdateChildrenImageStretch(QTPControls, NewImageStretch);
            ActiveWorkSpace.CreateUndoPoint();
        }
        
        /// <summary>
        /// Sets ImageStretch recursively through QTChildren, so the chosen stretch reaches every
        /// nested control.
        /// </summary>
        private void UpdateChildrenImageStretch(List<QTPControl> QTPControls, String newStretch)
        {
            foreach (QTPControl Q in QTPControls)
            {
                Q.ImageStretch = newStretch;
                if (Q.QTChildren != null && Q.QTChildren.Count > 0)
                {
                    UpdateChildrenImageStretch(Q.QTChildren, newStretch);
                }
            }
        }

        /// <summary>
        /// Enabled only while HasVideoSourceControl is non-null.
        /// </summary>
        private void cbVideoSource_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (HasVideoSourceControl != null)
            {
                e.CanExecute = true;
                e.Handled = true;
                return;
            }
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// An empty string from VideoDialog means cancel. Otherwise the path goes to each matched
        /// control and its descendants, followed by one undo point.
        /// </summary>
        private void cbVideoSource_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            String NewVideoSource = ActiveWorkSpace.VideoDialog();
            if (NewVideoSource == "")
            {
                return;
            }
            List<QTPControl> QTPControls = new List<QTPControl>();
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl foundControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find((QTPControl qtpc) => { return qtpc.Id.ToString() == FE.Tag.ToString(); });
                if (foundControl != null)
                {
                    QTPControls.Add(foundControl);
                }
            }
            UpdateChildrenVideoSource(QTPControls, NewVideoSource);
            ActiveWorkSpace.CreateUndoPoint();
        }

        /// <summary>
        /// Same flow as the image URL command, but the URL is stored as VideoSource.
        /// </summary>
        private void cbVideoURL_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Dialogs.dlgURLBrowser urlGetter = new Dialogs.dlgURLBrowser();
            if (urlGetter.ShowDialog() == true)
            {
                List<QTPControl> QTPControls = new List<QTPControl>();
                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl foundControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find((QTPControl qtpc) => { return qtpc.Id.ToString() == FE.Tag.ToString(); });
                    if (foundControl != null)
                    {
                        QTPControls.Add(foundControl);
                    }
                }
                UpdateChildrenVideoSource(QTPControls, urlGetter.URL);
                ActiveWorkSpace.CreateUndoPoint();
            }
        }
        
        /// <summary>
        /// Sets VideoSource on each control and recurses into QTChildren, so nested controls at
        /// every depth share the new source.
        /// </summary>
        private void UpdateChildrenVideoSource(List<QTPControl> QTPControls, String newVideoSource)
        {
            foreach (QTPControl Q in QTPControls)
            {
                Q.VideoSource = newVideoSource;
                if (Q.QTChildren != null && Q.QTChildren.Count > 0)
                {
                    UpdateChildrenVideoSource(Q.QTChildren, newVideoSource);
                }
            }
        }

        #endregion // Methods used for Ribbon Tools
        
    }
}
