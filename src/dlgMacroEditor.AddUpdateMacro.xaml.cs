/*
 * Turns the macro editor dialog's current inputs into a stored macro action. AddUpdateMacro first
 * checks the chosen event, target and action, and the fields each action or target needs, stopping
 * with a message box at the first gap. It then picks the definition list of either a data source
 * file or the selected control, finds or creates the definition for the chosen event, and rebuilds
 * the action's parameters as "Key;Value" strings, first from the action inputs and then from the
 * target inputs. Data source targets are opened and registered on _sourceTemplate, conditions are
 * copied from the conditions list box, and the macro tree is pointed at the updated definitions.
 * It reads and changes the shared fields EditMode, SelectedAction, SelectedDataSource,
 * _sourceTemplate and MacroTree, and a run that reaches its end puts the dialog back into add
 * mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using QwikTouchProControls;
using System.Timers;
using DorbeNex.Dialogs;
using QwikTouchProControls.DataSources;
using AvalonDock;
using NCalc;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for dlgMacroEditor.xaml
    /// </summary>
    public partial class dlgMacroEditor : Window
    {


        /// <summary>
        /// Validates the dialog, then finds or creates the macro definition for the chosen source
        /// and event, and fills one action with its parameters and conditions. With isInsert the
        /// new action goes to the front of the list, otherwise to the end; in edit mode the
        /// selected action is rewritten where it already sits, unless its event was changed.
        /// </summary>
        private void AddUpdateMacro(QTPControl thisSelectedControl, bool isInsert)
        {
            #region UserInput Validation

            // The three base checks come first, and each one returns before anything is changed,
            // so an empty event, target or action leaves every macro definition as it was.
            if (cmbSourceEvent.Text == String.Empty)
            {
                MessageBox.Show("Choose an Event");
                return;
            }

            if (cmbTargetControl.Text == String.Empty)
            {
                MessageBox.Show("Choose a Target");
                return;
            }

            if (cmbActions.Text == String.Empty)
            {
                MessageBox.Show("Choose an Action");
                return;
            }
            // Each case here tests only the inputs that its action reads later, when parameters
            // are built. Actions with no case, such as Send Text or Show Message, pass without any
            // check.
            switch (cmbActions.Text)
            {
                // The three template actions share one file name box. Both an empty box and the
                // text "Browse for Template" count as no choice.
                case ("Show Template"):
                case("Close Template by Name"):
                case ("Refresh Template by Name"):
                    if (tbTemplateFileName.Text == String.Empty || tbTemplateFileName.Text == "Browse for Template")
                    {
                        MessageBox.Show("Choose a valid template");
                        return;
                    }
                    break;
                case "Send Code":
                    // A null key list and an empty one are both rejected. Only Keys is tested, so
                    // modifiers on their own do not pass.
                    if (kccSendCode.Keys == null || kccSendCode.Keys.Count == 0)
                    {
                        MessageBox.Show("Add some Key Codes");
                        return;
                    }
                    break;
                case "Send Pause":
                    // Only emptiness is tested here. The pause text is stored later exactly as
                    // typed, with no numeric check.
                    if (tbPause.Text == null || tbPause.Text == String.Empty)
                    {
                        MessageBox.Show("Enter a Pause Duration");
                        return;
                    }
                    break;
                case "Play Sound":
                    if (tbSound.Text == null || tbSound.Text == String.Empty)
                    {
                        MessageBox.Show("Select a sound file to play.");
                        return;
                    }
                    break;
                case "Video":
                    if (cmbVideoSources.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Video Control");
                        return;
                    }
                    break;
                case "Change Video":
                    if (cmbVideoSources.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Video Control");
                        return;
                    }
                    // Change Video needs both a video control and a new source file. They are
                    // checked in that order, so when both are missing the control message is the
                    // one shown.
                    if (tbNewVideoSourceFileName.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Video Source");
                        return;
                    }
                    break;
                case "Change Text":
                    if (cmbTextControls.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Text Control");
                        return;
                    }
                    break;
                case "Change Image":
                    if (cmbImageControls.Text == string.Empty)
                    {
                        MessageBox.Show("Choose a valid Image Control");
                        return;
                    }
                    if (tbChangeImageFileName.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Image Source");
                        return;
                    }
                    break;
                case "Change Template":
                    if (cmbTemplateViewers.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Template Viewer");
                        return;
                    }
                    if (tbChangeTemplateFileName.Text == String.Empty || tbChangeTemplateFileName.Text == "Browse for Template")
                    {
                        MessageBox.Show("Choose a valid template");
                        return;
                    }
                    break;
                case "Move Program":
                    // Both a selected item and non-empty text are required, so text typed into the
                    // combo box without a matching selection is rejected.
                    if (cmbProgramWindows.SelectedItem == null || cmbProgramWindows.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Program Window");
                        return;
                    }
                    break;
                case "Set Active Program":
                    // The window choice is required only when the move option is checked. With it
                    // unchecked, an empty window combo passes and is stored later as an empty
                    // value.
                    if (chkMoveDefaultProgram.IsChecked == true)
                    {
                        if (cmbDefaultProgramWindows.SelectedItem == null || cmbDefaultProgramWindows.Text == String.Empty)
                        {
                            MessageBox.Show("Choose a valid Program Window");
                            return;
                        }
                    }
                    break;
                case "Print Control":
                    if (cmbControlsToPrint.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Control to Print");
                        return;
                    }
                    break;
                case "Change Opacity":
                    if (cmbControlsToAdjust.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Control to Change");
                        return;
                    }
                    break;
                case "Reload Page":
                    // Each browser action with a case here needs only a browser control. Zoom In,
                    // Zoom Out, Reset Zoom and Home Page have no case, so they pass unchecked even
                    // though they later store the browser name.
                    if (cmbWebBrowsers.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Web Browser Control");
                        return;
                    }
                    break;
                case "Change URL":
                    if (cmbWebBrowsers.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Web Browser Control");
                        return;
                    }
                    // Change URL also needs URL text, but only emptiness is tested, not the form
                    // of the address.
                    if (tbChangeBrowserURL.Text == String.Empty)
                    {
                        MessageBox.Show("Enter a valid URL");
                        return;
                    }
                    break;
                case "Navigate to String":
                    if (cmbWebBrowsers.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Web Browser Control");
                        return;
                    }
                    break;
                case "Next Page":
                    if (cmbWebBrowsers.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Web Browser Control");
                        return;
                    }
                    break;
                case "Previous Page":
                    if (cmbWebBrowsers.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Web Browser Control");
                        return;
                    }
                    break;
                case "Focus Page":
                    if (cmbWebBrowsers.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Web Browser Control");
                        return;
                    }
                    break;
                case "Select Row Number":
                case "Scroll to Row Number":
                    if (tbDataGridRowNumber.Text == String.Empty)
                    {
                        MessageBox.Show("Enter a Row Number");
                        return;
                    }
                    // A row number that begins with "=[" is taken as an expression and skips the
                    // numeric check; anything else must parse as a double. So "12" and "=[Row]"
                    // pass, and "1a" is rejected. The Length test comes first, which keeps
                    // Substring from failing on one-character text; such text goes straight to the
                    // parse.
                    if (tbDataGridRowNumber.Text.Length < 2 || tbDataGridRowNumber.Text.Substring(0, 2) != @"=[")
                    {
                        double parsedNumber = 0;
                        bool validindex = Double.TryParse(tbDataGridRowNumber.Text, out parsedNumber);
                        if (!validindex)
                        {
                            MessageBox.Show("Enter a valid Row Number");
                            return;
                        }
                    }
                    break;
                case "Scroll DataView To First":
                case "Scroll DataView To Next":
                case "Scroll DataView To Previous":
                case "Scroll DataView To Last":
                case "Scroll DataView To Index":
                case "Select All DataView Rows":
                case "Select No DataView Rows":
                case "Select DataView First":
                case "Select DataView Next":
                case "Select DataView Previous":
                case "Select DataView Last":
                    // These data view actions need only a selected data view. The same check is
                    // run again when the parameters are built.
                    if (cmbDataControlsSelectRows.SelectedItem == null)
                    {
                        MessageBox.Show("Select a Dataview");
                        return;
                    }
                    break;
                case "Select DataView Index":
                    if (cmbDataControlsSelectRows.SelectedItem == null)
                    {
                        MessageBox.Show("Select a Dataview");
                        return;
                    }
                    if (tbDataViewIndexNumber.Text == String.Empty)
                    {
                        MessageBox.Show("Enter an Index Number");
                        return;
                    }
                    // The numeric test here runs only for entries of two or more characters that
                    // don't start with "=[", and those must parse as a double. A single character
                    // such as "7" or "x" is accepted without parsing.
                    if (tbDataViewIndexNumber.Text.Length >= 2)
                    {
                        if (tbDataViewIndexNumber.Text.Substring(0, 2) != @"=[")
                        {
                            double parsedNumber = 0;
                            bool validindex = Double.TryParse(tbDataViewIndexNumber.Text, out parsedNumber);
                            if (!validindex)
                            {
                                MessageBox.Show("Enter a valid Index Number");
                                return;
                            }
                        }
                    }
                    break;
                case "Set Row Filter":
                    // The list box must hold at least one item. The filters actually stored come
                    // later from its ItemsSource, which is checked for being empty again at that
                    // point.
                    if (lbRowFilters.Items == null || lbRowFilters.Items.Count == 0)
                    {
                        MessageBox.Show("Add some filters first");
                        return;
                    }
                    if (cmbDataControls.SelectedItem == null)
                    {
                        MessageBox.Show("Choose a valid Data Control");
                        return;
                    }
                    break;
                case "Refresh DataView":
                    if (cmbDataControlsRDV.SelectedItem == null)
                    {
                        MessageBox.Show("Choose a valid Data View");
                        return;
                    }
                    break;

            }

            // A second round of checks is keyed on the target name rather than the action. The
            // Programs case can also copy a file and rewrite the combo text before the method goes
            // on.
            switch (cmbTargetControl.Text)
            {
                case "Folder Datasource":
                    if (tbFolderDataSourceName.Text == String.Empty)
                    {
                        MessageBox.Show("Please Browse to a Valid Folder DataSource");
                        return;
                    }
                    break;
                case "Programs":
                    // Clearing the active program needs no program, so this case skips every
                    // program check.
                    if (cmbActions.Text == "Clear Active Program") break;
                    if (cmbPrograms.SelectedItem == null || cmbPrograms.Text == String.Empty)
                    {
                        MessageBox.Show("Choose a valid Program");
                        return;
                    }
                    try
                    {
                        // A path that already starts with "\PROGRAMS" (in any case, and longer
                        // than nine characters) is taken as relative to the programs folder and is
                        // left unchanged.
                        if (cmbPrograms.Text.Length > 9 && cmbPrograms.Text.Substring(0, 9).ToUpper() == @"\PROGRAMS")
                        {
                           //cool no action required
                        }
                        else
                        {
                            // A program that sits directly in the configured programs folder is
                            // rewritten to the relative form; for example, Calc.exe in that folder
                            // becomes "\Programs\Calc.exe". The whole directory text is compared
                            // in upper case, so a file in a subfolder does not match.
                            if (Properties.Settings.Default.ProgramsFolder.ToUpper() == System.IO.Path.GetDirectoryName(cmbPrograms.Text).ToUpper())
                            {
                                cmbPrograms.Text = @"\Programs\" + System.IO.Path.GetFileName(cmbPrograms.Text);
                                //the current file must be in the global programs folder
                            }
                            else
                            {
                                // For a program stored elsewhere: Yes copies it into the programs
                                // folder and switches to the relative form, No keeps the full path
                                // as typed, and Cancel or closing the box returns without saving.
                                MessageBoxResult dlgresult = MessageBox.Show("Would you like to add this Program to your Programs folder?" + Environment.NewLine + Environment.NewLine +
                                    "Yes :  Copy this Program to your Programs Folder" + Environment.NewLine +
                                    "No : Refer to this Program in it's current location" + Environment.NewLine +
                                    "Cancel : Choose a new Program" + Environment.NewLine + Environment.NewLine +
                                    "Current Location : " + cmbPrograms.Text, "Add to Programs Folder?", MessageBoxButton.YesNoCancel);
                                if (dlgresult == MessageBoxResult.Yes)
                                {
                                    string fileName = System.IO.Path.GetFileName(cmbPrograms.Text);
                                    // If a file of the same name already exists, a second
                                    // confirmation is asked for. Declining it resets the combo to
                                    // its first item and returns, so nothing is copied or saved.
                                    if (File.Exists(Properties.Settings.Default.ProgramsFolder + "\\" + fileName))
                                    {
                                        MessageBoxResult dlgresult2 = MessageBox.Show(Properties.Settings.Default.ProgramsFolder + "\\" + fileName + Environment.NewLine + "Already Exists, Overwrite?", "Overwrite", MessageBoxButton.YesNo);
                                        if (dlgresult2 != MessageBoxResult.Yes)
                                        {
                                            if (cmbPrograms.Items != null && cmbPrograms.Items.Count > 0)
                                            {
                                                cmbPrograms.SelectedIndex = 0;
                                            }
                                            return;
                                        }
                                    }
                                    // The copy overwrites any existing target (third argument
                                    // true). It is reached only after the user agreed to
                                    // overwrite, or when no file of that name existed.
                                    File.Copy(cmbPrograms.Text, Properties.Settings.Default.ProgramsFolder + "\\" + fileName, true);
                                    cmbPrograms.Text = @"\Programs\" + System.IO.Path.GetFileName(cmbPrograms.Text);
                                }
                                else if (dlgresult == MessageBoxResult.No)
                                {
                                    //action taken no action required
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception in this block, such as a failed copy, is shown but does
                        // not stop the save. The method carries on with whatever text the combo
                        // box holds at that point.
                        MessageBox.Show("Error With Programs Folder : " + ex.Message);
                    }
                    break;
                case "CSV Datasource":
                    if (tbCSVDataSourceName.Text == String.Empty)
                    {
                        MessageBox.Show("Please Browse to a Valid CSV DataSource");
                        return;
                    }
                    break;
                case "Electronic Scale Datasource":
                    if (tbSerialScaleDataSourceName.Text == String.Empty)
                    {
                        MessageBox.Show("Please Browse to a Valid Electronic Scale Data Source");
                        return;
                    }
                    break;
                case "Poker Clock":
                    if (tbPokerClockDataSourceName.Text == String.Empty)
                    {
                        MessageBox.Show("Please Browse to a Valid Poker Clock Data Source");
                        return;
                    }
                    break;
                case "Timer":
                    if (cmbTimers.Text == String.Empty)
                    {
                        MessageBox.Show("Please Choose a Timer");
                        return;
                    }
                    break;
            }

            #endregion

            //find the existing MacroDef
            QTPMacroDef thisMacroDef = null;

            // A source whose text ends in ".QTPDS" (any case), such as "Orders.qtpds", names a
            // data source file; any other source is treated as the selected control. The same test
            // is repeated near the end to choose the list for the macro tree.
            if (cmbSource.SelectedItem.ToString().Length >= 6 && cmbSource.SelectedItem.ToString().Substring(cmbSource.SelectedItem.ToString().Length - 6, 6).ToUpper() == @".QTPDS") //DataSource File
            {
                // Creating the list here lets the lookup run, but an empty list just created finds
                // nothing, so it leads to the error below.
                if (_sourceTemplate.GenericDataSources == null)
                    _sourceTemplate.GenericDataSources = new List<GenericDataSource>();
                // The match uses the exact FileName text. The result is kept in the
                // SelectedDataSource field, which the end of this method reads again.
                SelectedDataSource = _sourceTemplate.GenericDataSources.Find(gds => gds.FileName == cmbSource.SelectedItem.ToString());
                if (SelectedDataSource == null)
                {
                    MessageBox.Show("Error opening DataSource");
                    return;
                }
                // One definition is kept per event. An existing definition for this event is
                // reused; a missing list is created so that the new definition can be added to it.
                if (SelectedDataSource.MacroDefs != null)
                    thisMacroDef = SelectedDataSource.MacroDefs.Find(md => md.Event == cmbSourceEvent.Text);
                else
                    SelectedDataSource.MacroDefs = new List<QTPMacroDef>();

                // The new definition is added before any action exists, so it stays in the list
                // even if a later check returns.
                if (thisMacroDef == null)
                {
                    thisMacroDef = new QTPMacroDef();
                    thisMacroDef.Source = cmbSource.SelectedItem.ToString();
                    thisMacroDef.Event = cmbSourceEvent.Text;
                    SelectedDataSource.MacroDefs.Add(thisMacroDef);
                }

            }
            else //its a control
            {
                // For a control, the same find-or-create steps run on the control's own list, with
                // the control's Name used as the definition's Source.
                if (thisSelectedControl.QTPMacroDefs != null)
                    thisMacroDef = thisSelectedControl.QTPMacroDefs.Find(md => md.Event == cmbSourceEvent.Text);
                else
                    thisSelectedControl.QTPMacroDefs = new List<QTPMacroDef>();

                if (thisMacroDef == null)
                {
                    thisMacroDef = new QTPMacroDef();
                    thisMacroDef.Source = thisSelectedControl.Name;
                    thisMacroDef.Event = cmbSourceEvent.Text;
                    thisSelectedControl.QTPMacroDefs.Add(thisMacroDef);
                }
            }

            //find any existing Action
            if (thisMacroDef.Actions == null) thisMacroDef.Actions = new List<QTPMacroAction>();
            QTPMacroAction thisAction = null;
            // In edit mode the selected action object itself is changed, so the new values take
            // effect wherever that object is already listed. Otherwise a fresh action is built.
            if (EditMode) thisAction = SelectedAction;
            if (thisAction == null) thisAction = new QTPMacroAction();

            // From here on the action is changed in place. Any later return leaves these new
            // values on an edited action.
            thisAction.Action = cmbActions.Text;
            thisAction.Target = cmbTargetControl.Text;

            thisAction.RemoteIP = tbRemoteServer.Text;
            thisAction.RemotePort = tbRemotePort.Text;

            // Parameters are rebuilt from scratch each time, so no entry from an earlier edit
            // remains. The action switch adds its entries first, and the target switch then
            // appends its own.
            thisAction.Parameters = new List<string>();



            switch (cmbActions.Text)
            {
                case ("Show Message"):
                    // Messages and prompts store their text as typed. It may be empty, because no
                    // validation case covers these actions.
                    thisAction.Parameters.Add("Message;" + tbMessage.Text);
                    break;
                case ("Show Prompt"):
                    thisAction.Parameters.Add("Prompt;" + tbPrompt.Text);
                    break;
                case ("Show Template"):
                    thisAction.Parameters.Add("Template;" + tbTemplateFileName.Text);

                    // The customization dialog is optional. If the user answers No or cancels it,
                    // only the Template and If Running entries are stored.
                    MessageBoxResult dlgResult = MessageBox.Show("Would you like to Customize how this Template is Displayed?", "Customize Template", MessageBoxButton.YesNo);
                    if (dlgResult == MessageBoxResult.Yes)
                    {
                        dlgNewTemplate dlgNT = new dlgNewTemplate(false);
                        dlgNT.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        dlgNT.Owner = this;
                        bool? rslt = dlgNT.ShowDialog();
                        if (rslt == true)
                        {
                            // The eleven display settings are read from the dialog's Default_
                            // properties and stored in this fixed order.
                            thisAction.Parameters.Add("MonitorNum;" + dlgNT.Default_Monitor);
                            thisAction.Parameters.Add("WindowMode;" + dlgNT.Default_WindowMode);
                            thisAction.Parameters.Add("WindowWidth;" + dlgNT.Default_Width);
                            thisAction.Parameters.Add("WindowHeight;" + dlgNT.Default_Height);
                            thisAction.Parameters.Add("hAlign;" + dlgNT.Default_HAlign);
                            thisAction.Parameters.Add("vAlign;" + dlgNT.Default_VAlign);
                            thisAction.Parameters.Add("isPrimary;" + dlgNT.Default_IsPrimary);
                            thisAction.Parameters.Add("isDialog;" + dlgNT.Default_IsModal);
                            thisAction.Parameters.Add("LockHRatio;" + dlgNT.Default_LockWidth);
                            thisAction.Parameters.Add("LockVRatio;" + dlgNT.Default_LockHeight);
                            thisAction.Parameters.Add("isTopMost;" + dlgNT.Default_IsTopMost);
                        }
                    }
                    // Exactly one If Running entry is added: Do Nothing, Close, or Open when
                    // neither of the first two buttons is checked.
                    if (rbChangeTemplateRunning_DoNothing.IsChecked == true) thisAction.Parameters.Add("If Running;Do Nothing");
                    else if (rbChangeTemplateRunning_CloseTemplate.IsChecked == true) thisAction.Parameters.Add("If Running;Close");
                    else thisAction.Parameters.Add("If Running;Open");
                    break;

                case ("Close Template by Name"):
                    // Both name-based template actions store the template file name under the key
                    // "Prompt".
                    thisAction.Parameters.Add("Prompt;" + tbTemplateFileName.Text);
                    break;
                case ("Refresh Template by Name"):
                    thisAction.Parameters.Add("Prompt;" + tbTemplateFileName.Text);
                    break;

                case ("Send Text"):
                    thisAction.Parameters.Add("Text;" + tbText.Text);
                    break;
                case ("Send Code"):
                    // Modifiers and key codes are each joined with commas, and the trailing comma
                    // is cut off. For example, modifiers Ctrl and Shift with key A give
                    // "Modifiers;Ctrl,Shift" and "Codes;A". With no modifiers the entry is still
                    // added, as "Modifiers;" with an empty value.
                    string modifierPiece = string.Empty;
                    if (kccSendCode.Modifiers != null && kccSendCode.Modifiers.Count > 0)
                    {
                        foreach (string modifier in kccSendCode.Modifiers)
                        {
                            modifierPiece += modifier + ",";
                        }
                        modifierPiece = modifierPiece.Substring(0, modifierPiece.Length - 1);
                    }

                    string keyPiece = string.Empty;
                    if (kccSendCode.Keys != null && kccSendCode.Keys.Count > 0)
                    {
                        foreach (var key in kccSendCode.Keys)
                        {
                            keyPiece += key + ",";
                        }
                        // This Substring runs only after at least one key was appended, so the
                        // string always ends with a comma at this point.
                        keyPiece = keyPiece.Substring(0, keyPiece.Length - 1);
                    }

                    thisAction.Parameters.Add("Modifiers;" + modifierPiece);
                    thisAction.Parameters.Add("Codes;" + keyPiece);
                    break;
                case ("Print Control"):
                    thisAction.Parameters.Add("Control;" + cmbControlsToPrint.Text);
                    break;
                case ("Change Opacity"):
                    thisAction.Parameters.Add("Control;" + cmbControlsToAdjust.Text);
                    // Opacity is stored as the text typed, with no range or number check.
                    thisAction.Parameters.Add("Opacity;" + tbOpacity.Text);
                    break;
                case ("Send Pause"):
                    thisAction.Parameters.Add("Pause;" + tbPause.Text);
                    break;

                case ("Play Sound"):
                    // The sound path is stored as typed; validation only made sure it is not
                    // empty.
                    thisAction.Parameters.Add("Sound;" + tbSound.Text);
                    break;
                case ("Reload Page"):
                    thisAction.Parameters.Add("Browser;" + cmbWebBrowsers.Text);
                    break;
                case ("Change URL"):
                    thisAction.Parameters.Add("Browser;" + cmbWebBrowsers.Text);
                    thisAction.Parameters.Add("URL;" + tbChangeBrowserURL.Text);
                    break;
                case ("Navigate to String"):
                    thisAction.Parameters.Add("Browser;" + cmbWebBrowsers.Text);
                    thisAction.Parameters.Add("String;" + tbChangeBrowserString.Text);
                    break;
                case ("Next Page"):
                    thisAction.Parameters.Add("Browser;" + cmbWebBrowsers.Text);
                    break;
                case ("Previous Page"):
                    thisAction.Parameters.Add("Browser;" + cmbWebBrowsers.Text);
                    break;
                case ("Focus Page"):
                    thisAction.Parameters.Add("Browser;" + cmbWebBrowsers.Text);
                    break;
                // These four browser actions store only the browser name.
                case ("Zoom In"):
                case ("Zoom Out"):
                case ("Reset Zoom"):
                case ("Home Page"):
                    thisAction.Parameters.Add("Browser;" + cmbWebBrowsers.Text);
                    break;
                case ("Set Row Filter"):
                    // SelectedItem was checked for null during validation, which keeps this
                    // ToString from failing.
                    thisAction.Parameters.Add("Target;" + cmbDataControls.SelectedItem.ToString());
                    // Filters are only stored when the list box is bound to a List<Filter>. Filter
                    // names are joined one per line for display, and a copy of the list is kept as
                    // RowFilters.
                    if (lbRowFilters.ItemsSource != null && lbRowFilters.ItemsSource.GetType() == typeof(List<Filter>))
                    {
                        List<Filter> filters = lbRowFilters.ItemsSource as List<Filter>;
                        // Returning here leaves any newly created macro definition in its list. In
                        // edit mode it also leaves the selected action with its new Action and
                        // Target and a partly rebuilt Parameters list.
                        if (filters.Count == 0)
                        {
                            MessageBox.Show("Add some filters first");
                            return;
                        }
                        if (rbAdd.IsChecked == true)
                        {
                            // The And/Or choice is stored twice: as a "Type" parameter and in
                            // RowFilterType.
                            thisAction.Parameters.Add("Type;And");
                            thisAction.RowFilterType = "And";
                        }
                        else
                        {
                            thisAction.Parameters.Add("Type;Or");
                            thisAction.RowFilterType = "Or";
                        }
                        string filterstring = string.Empty;
                        foreach (Filter f in filters)
                        {
                            // Filters named "Price > 5" and "Qty < 3" give the text "Price > 5"
                            // and "Qty < 3", each followed by a line break, including after the
                            // last one.
                            filterstring += f.FriendlyName + Environment.NewLine;
                        }
                        thisAction.Parameters.Add("Filters;" + filterstring);
                        // A new list holding the same Filter objects is stored, so adding or
                        // removing items in the list box source later does not change it.
                        thisAction.RowFilters = new List<Filter>(filters);
                    }
                    break;
                case ("Refresh DataView"):
                    // Refresh DataView uses its own combo, cmbDataControlsRDV, which validation
                    // checked for a selection.
                    thisAction.Parameters.Add("Target;" + cmbDataControlsRDV.SelectedItem.ToString());
                    break;
                case ("Scroll DataView To First"):
                case ("Scroll DataView To Next"):
                case ("Scroll DataView To Previous"):
                case ("Scroll DataView To Last"):
                case ("Scroll DataView To Index"):
                case ("Select All DataView Rows"):
                case ("Select No DataView Rows"):
                case ("Select DataView First"):
                case ("Select DataView Next"):
                case ("Select DataView Previous"):
                case ("Select DataView Last"):
                case ("Select DataView Index"):
                    //dataview must be selected
                    if (cmbDataControlsSelectRows.SelectedItem == null)
                    {
                        MessageBox.Show("Select a Dataview");
                        return;
                    }
                    thisAction.Parameters.Add("Target;" + cmbDataControlsSelectRows.SelectedItem.ToString());

                    // Only the index action adds Index and Offset. The offset is the spinner's
                    // Value converted to text.
                    if (cmbActions.Text == "Select DataView Index")
                    {
                        thisAction.Parameters.Add("Index;" + tbDataViewIndexNumber.Text);
                        thisAction.Parameters.Add("Offset;" + DataViewIndexSpinner.Value);
                    }
                    break;
                case ("Start Timer"):
                    // The four timer actions share one Timer entry plus an Action verb, for
                    // example "Timer;" with the timer name and then "Action;Stop".
                    thisAction.Parameters.Add("Timer;" + cmbTimers.Text);
                    thisAction.Parameters.Add("Action;Start");
                    break;
                case ("Stop Timer"):
                    thisAction.Parameters.Add("Timer;" + cmbTimers.Text);
                    thisAction.Parameters.Add("Action;Stop");
                    break;
                case ("Pause Timer"):
                    thisAction.Parameters.Add("Timer;" + cmbTimers.Text);
                    thisAction.Parameters.Add("Action;Pause");
                    break;
                case ("Delete Timer"):
                    thisAction.Parameters.Add("Timer;" + cmbTimers.Text);
                    thisAction.Parameters.Add("Action;Delete");
                    break;


            }

            // Target-based parameters are appended after the action-based ones, with the target
            // compared in upper case. For example, target "Text" with action "Change Text" yields
            // "Control;", "Text;" and "Append;" entries.
            switch (cmbTargetControl.Text.ToUpper())
            {
                case ("VIDEO"):
                    // Only Change Video adds a Source entry; every other video action stores just
                    // the control.
                    if (thisAction.Action == "Change Video")
                    {
                        //add the new source
                        thisAction.Parameters.Add("Control;" + cmbVideoSources.Text);
                        thisAction.Parameters.Add("Source;" + tbNewVideoSourceFileName.Text);
                    }
                    else
                    {
                        thisAction.Parameters.Add("Control;" + cmbVideoSources.Text);
                    }
                    break;

                case ("TEXT"):
                    thisAction.Parameters.Add("Control;" + cmbTextControls.Text);
                    if (cmbActions.Text.ToUpper() == "CHANGE TEXT")
                    {
                        thisAction.Parameters.Add("Text;" + tbChangeText.Text);
                        // IsChecked is a nullable bool, so a box with no value stores an empty
                        // string after "Append;"; otherwise the value is "True" or "False".
                        thisAction.Parameters.Add("Append;" + chkAppendText.IsChecked.ToString());
                    }

                    break;
                case ("IMAGE"):
                    //set the target to the image control
                    thisAction.Parameters.Add("Control;" + cmbImageControls.Text);
                    thisAction.Parameters.Add("Source;" + tbChangeImageFileName.Text);
                    break;

                case ("TEMPLATE VIEWER"):
                    thisAction.Parameters.Add("Viewer;" + cmbTemplateViewers.Text);
                    thisAction.Parameters.Add("Template;" + tbChangeTemplateFileName.Text);

                    // Each transition box is stored as "True", "False", or an empty value when
                    // IsChecked has no value.
                    thisAction.Parameters.Add("Fade;" + chkFadeTransitions.IsChecked.ToString());
                    thisAction.Parameters.Add("Wipe;" + chkWipeTransitions.IsChecked.ToString());
                    thisAction.Parameters.Add("Misc1;" + chkMisc1Transitions.IsChecked.ToString());
                    thisAction.Parameters.Add("Misc2;" + chkMisc2Transitions.IsChecked.ToString());
                    break;

                case ("DATA GRID"):
                    thisAction.Parameters.Add("DataGrid;" + cmbDataGrids.Text);
                    // Row and Offset are added only for the two row actions; other data grid
                    // actions store just the grid name taken from cmbDataGrids.
                    if (cmbActions.Text == "Select Row Number" || cmbActions.Text == "Scroll to Row Number")
                    {
                        thisAction.Parameters.Add("Row;" + tbDataGridRowNumber.Text);
                        thisAction.Parameters.Add("Offset;" + DataGridRowSpinner.Value);
                    }
                    break;

                case ("PROGRAMS"):
                    // Move Program stores the program and its window, Clear Active Program stores
                    // nothing, and Set Active Program stores five entries. Its Window entry is
                    // added even when Move is unchecked.
                    if (thisAction.Action == "Move Program")
                    {
                        thisAction.Parameters.Add("Program;" + cmbPrograms.Text);
                        thisAction.Parameters.Add("Program Window;" + cmbProgramWindows.Text);
                    }
                    else if (thisAction.Action == "Clear Active Program")
                    {
                        //no action required for this one      
                    }
                    else if (thisAction.Action == "Set Active Program")
                    {
                        thisAction.Parameters.Add("Program;" + cmbPrograms.Text);
                        thisAction.Parameters.Add("Open;" + chkOpenDefaultProgram.IsChecked.ToString());
                        thisAction.Parameters.Add("Activate;" + chkActiveDefaultProgram.IsChecked.ToString());
                        thisAction.Parameters.Add("Move;" + chkMoveDefaultProgram.IsChecked.ToString());
                        thisAction.Parameters.Add("Window;" + cmbDefaultProgramWindows.Text);
                    }
                    else
                    {
                        // Any other program action stores only the program path, which the
                        // validation step may already have turned into the \Programs\ form.
                        thisAction.Parameters.Add("Program;" + cmbPrograms.Text);
                    }

                    break;


                case ("FOLDER DATASOURCE"):
                    thisAction.Parameters.Add("DataSource;" + tbFolderDataSourceName.Text);
                    // Without a source template the save stops here: the data source is not
                    // registered, and the mode and button reset below is skipped.
                    if (_sourceTemplate == null) return;
                   
                    if (_sourceTemplate.GenericDataSources == null)
                        _sourceTemplate.GenericDataSources = new List<GenericDataSource>();

                    //make sure this one is not already in the list

                    QTPEditorWorkSpace workspace = new QTPEditorWorkSpace(String.Empty);
                    // The data source file is opened through a new workspace created with an empty
                    // string. If opening gives null, the method returns after the DataSource
                    // parameter was already set.
                    GenericDataSource thisGDS = workspace.OpenDataSource(tbFolderDataSourceName.Text);
                    if (thisGDS == null) return;

                    if (_sourceTemplate.GenericDataSources != null)
                    {
                        // Registration is keyed on FileName, so one file is added to the template
                        // only once, however many actions refer to it.
                        QwikTouchProControls.DataSources.GenericDataSource dstest = _sourceTemplate.GenericDataSources.Find(gds => gds.FileName == thisGDS.FileName);
                        if (dstest == null)
                        {
                            _sourceTemplate.GenericDataSources.Add(thisGDS);
                        }
                    }
                    break;
                    
                case ("CSV DATASOURCE"):
                    thisAction.Parameters.Add("DataSource;" + tbCSVDataSourceName.Text);
                    // The CSV, scale and poker clock cases follow the folder case: open the file,
                    // then add it to the template's data sources if no entry has the same
                    // FileName.
                    QTPEditorWorkSpace workspace2 = new QTPEditorWorkSpace(String.Empty);
                    GenericDataSource thisGDSCSV = workspace2.OpenDataSource(tbCSVDataSourceName.Text);

                    if (_sourceTemplate.GenericDataSources == null)
                        _sourceTemplate.GenericDataSources = new List<GenericDataSource>();
                    if (_sourceTemplate.GenericDataSources != null)
                    {
                        QwikTouchProControls.DataSources.GenericDataSource dstest = _sourceTemplate.GenericDataSources.Find(gds => gds.FileName == thisGDSCSV.FileName);
                        if (dstest == null)
                        {
                            _sourceTemplate.GenericDataSources.Add(thisGDSCSV);
                        }
                    }

                    break;
                case ("ELECTRONIC SCALE DATASOURCE"):
                    thisAction.Parameters.Add("DataSource;" + tbSerialScaleDataSourceName.Text);
                    QTPEditorWorkSpace workspace3 = new QTPEditorWorkSpace(String.Empty);
                    GenericDataSource thisGDSSCS = workspace3.OpenDataSource(tbSerialScaleDataSourceName.Text);

                    if (_sourceTemplate.GenericDataSources == null)
                        _sourceTemplate.GenericDataSources = new List<GenericDataSource>();
                    if (_sourceTemplate.GenericDataSources != null)
                    {
                        QwikTouchProControls.DataSources.GenericDataSource dstest = _sourceTemplate.GenericDataSources.Find(gds => gds.FileName == thisGDSSCS.FileName);
                        if (dstest == null)
                        {
                            _sourceTemplate.GenericDataSources.Add(thisGDSSCS);
                        }
                    }

                    break;
                case ("POKER CLOCK"):
                    thisAction.Parameters.Add("DataSource;" + tbPokerClockDataSourceName.Text);
                    QTPEditorWorkSpace workspace4 = new QTPEditorWorkSpace(String.Empty);
                    GenericDataSource thisGDSPC = workspace4.OpenDataSource(tbPokerClockDataSourceName.Text);

                    if (_sourceTemplate.GenericDataSources == null)
                        _sourceTemplate.GenericDataSources = new List<GenericDataSource>();
                    if (_sourceTemplate.GenericDataSources != null)
                    {
                        QwikTouchProControls.DataSources.GenericDataSource dstest = _sourceTemplate.GenericDataSources.Find(gds => gds.FileName == thisGDSPC.FileName);
                        if (dstest == null)
                        {
                            _sourceTemplate.GenericDataSources.Add(thisGDSPC);
                        }
                    }

                    break;
            }

            // An action is added only when this definition does not hold it yet: a new action, or
            // an edited one whose event was changed, which then leaves the definition it came from.
            if (!thisMacroDef.Actions.Contains(thisAction))
            {
                // Removing the action from MacroTree.thisSelectedMacroDef takes an edited action
                // out of the definition it was shown under, before it joins the definition for its
                // new event.
                if (EditMode) MacroTree.thisSelectedMacroDef.Actions.Remove(thisAction);
                // With isInsert the action goes to the front of the list, ahead of the existing
                // actions; otherwise it goes to the end.
                if (isInsert)
                {
                    thisMacroDef.Actions.Insert(0, thisAction);
                }
                else
                {
                    thisMacroDef.Actions.Add(thisAction);
                }
            }

            // The condition text is built in two passes: first from the list box items, one
            // FriendlyName per line; then, if the box is bound to a List<Filter>, that text is
            // replaced using the bound list with the And/Or word after each name.
            if (lbConditions.Items != null && lbConditions.Items.Count > 0)
            {
                string conditions = String.Empty;

                foreach (Filter f in lbConditions.Items)
                {
                    conditions += f.FriendlyName + Environment.NewLine;
                }
                thisAction.QTPMacroActionCondition = conditions;
            }
            else
            {
                // With no items, the condition text is set to empty, so an edited action loses its
                // old condition text.
                thisAction.QTPMacroActionCondition = String.Empty;
            }
            if (lbConditions.ItemsSource != null && lbConditions.ItemsSource.GetType() == typeof(List<Filter>))
            {
                List<Filter> filters = lbConditions.ItemsSource as List<Filter>;
                if (rbConditionAdd.IsChecked == true)
                    thisAction.ConditionType = "And";
                else
                    thisAction.ConditionType = "Or";

                string conditionstring = string.Empty;
                foreach (Filter f in filters)
                {
                    // For example, "Price > 5" and "Qty < 3" with And checked give "Price > 5 And"
                    // and "Qty < 3 And", each followed by a line break.
                    conditionstring += f.FriendlyName + " " + thisAction.ConditionType + Environment.NewLine;
                }
                thisAction.QTPMacroActionCondition = conditionstring;
                // A new list of the same Filter objects is stored, separate from the list box
                // source.
                thisAction.Conditions = new List<Filter>(filters);
            }
            else
            {
                // Without a bound list, Conditions is cleared, while any text from the first pass
                // stays in QTPMacroActionCondition.
                thisAction.Conditions = null;
            }


            // The source test from the start is repeated to choose which definition list the macro
            // tree should show.
            if (cmbSource.SelectedItem.ToString().Length >= 6 && cmbSource.SelectedItem.ToString().Substring(cmbSource.SelectedItem.ToString().Length - 6, 6).ToUpper() == @".QTPDS")
            {
                // Returning here would skip the reset below, leaving the dialog in its current
                // mode.
                if (SelectedDataSource == null)
                {
                    MessageBox.Show("Error opening DataSource");
                    return;
                }
                if (SelectedDataSource.MacroDefs != null)
                    MacroTree.SelectedMacroDefs = SelectedDataSource.MacroDefs;
            }
            else
            {
                // For a control the tree is given SelectedControl.QTPMacroDefs, while the null
                // test reads thisSelectedControl.
                if (thisSelectedControl.QTPMacroDefs != null)
                    MacroTree.SelectedMacroDefs = SelectedControl.QTPMacroDefs;
            }
            // These steps return the dialog to add mode. They run only when nothing above returned
            // early, so a save that stops partway keeps the edit mode and its buttons.
            EditMode = false;
            bAddEditMacro.Content = "Add";
            bAddEditMacro.ToolTip = "Add Selected Macro";
            bCancel.Visibility = Visibility.Hidden;
            bInsertAll.Visibility = Visibility.Visible;
            bAppendAll.Visibility = Visibility.Visible;
        }
    }
}
