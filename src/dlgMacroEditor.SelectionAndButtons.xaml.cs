/*
 * Builds the action choices shown for each kind of macro target and handles the dialog's macro
 * buttons: add, insert-all, append-all, cancel-edit, OK and Cancel. When a target is picked in
 * cmbTargetControl, its text selects a fixed list of action entries that is loaded into
 * cmbActions, and picking an action hands off to RefreshAction. The add buttons pass either
 * SelectedControl or each control in _selectedControls to AddUpdateMacro with an insert flag, then
 * blank the entry fields. Cancelling an edit puts the buttons back into add mode, and OK and
 * Cancel close the dialog through DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for dlgMacroEditor.xaml
    /// </summary>
    public partial class dlgMacroEditor : System.Windows.Window
    {
        /// <summary>
        /// Called when the current selected control is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void TargetsSelectedChanged(object sender, EventArgs args)
        {
            // Clear the Actions
            cmbActions.Items.Clear();
            // check for no selection
            if ((cmbTargetControl.SelectedItem == null))
            {
                // Because cmbActions was already emptied above, leaving here on no selection
                // leaves it with no entries rather than the previous target's actions.
                return;
            }

            // The target is matched on the combo's Text after upper-casing, so "Video", "video"
            // and "VIDEO" all reach the same case, which is why every label below is upper case.
            // The items added are a mix of plain strings, ComboBoxItem objects carrying a tooltip,
            // and Separator objects, so whatever reads cmbActions.SelectedItem can receive any of
            // these three types.
            switch (cmbTargetControl.Text.ToUpper())
            {
                // Application-level actions: closing templates, messages, prompts, opacity,
                // printing, idle macros, pauses and sounds. Entries added as bare strings get no
                // tooltip.
                case "QWIKTOUCHPRO":
                    {
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Close Template", ToolTip = "Close this Template." });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Close Child Templates", ToolTip = "Close all Templates but the Primary." });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Close Template by Name", ToolTip = "Close a Template by ame." });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Close QwikTouchPro", ToolTip = "Close QwikTouchPro." });
                        cmbActions.Items.Add("Show Message");
                        cmbActions.Items.Add("Show Prompt");
                        cmbActions.Items.Add("Show Template");
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Change Opacity", ToolTip = "Change the opacity of any QwikTouchPro Control - 0.0 through 1.0" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Print Control", ToolTip = "Print any QwikTouchPro Control" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Clear Idle Macro", ToolTip = "Clear any Macros set to run when the computer is idle." });
                        cmbActions.Items.Add("Send Pause");
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Play Sound", ToolTip = "Play a sound." });
                        break;
                    }

                // Actions that send input to the current active program; all four are plain
                // strings.
                case "ACTIVE PROGRAM":
                    {
                        cmbActions.Items.Add("Send Text");
                        cmbActions.Items.Add("Send Code");
                        cmbActions.Items.Add("Send ControlText");
                        cmbActions.Items.Add("Send ControlCode");
                        break;
                    }

                // The Separator splits the per-program window actions from the two that set or
                // clear the active program. It is a real item in the list, so it counts toward
                // Items.Count and the item indexes.
                case "PROGRAMS":
                    {
                        cmbActions.Items.Add("Move Program");
                        cmbActions.Items.Add("Open Program");
                        cmbActions.Items.Add("Close Program");
                        cmbActions.Items.Add("Activate Program");
                        cmbActions.Items.Add("Minimize Program");
                        cmbActions.Items.Add("Maximize Program");
                        cmbActions.Items.Add(new Separator());
                        cmbActions.Items.Add("Set Active Program");
                        cmbActions.Items.Add("Clear Active Program");
                        break;
                    }

                // Playback and volume actions. Per their tooltips, "Full" and "Half" are volume
                // levels, not playback modes.
                case "VIDEO":
                    {
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Change Video", ToolTip = "Change the Video Source" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Play", ToolTip = "Play the Video." });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Pause", ToolTip = "Pause the Video." });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Stop Video", ToolTip = "Stop the Video." });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Back", ToolTip = "Skip Back." });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Forward", ToolTip = "Skip Forward." });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "VolumeUp", ToolTip = "Increase the Volume." });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "VolumeDown", ToolTip = "Decrease the Volume." });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Mute", ToolTip = "Mute the Volume." });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Full", ToolTip = "Full Volume" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Half", ToolTip = "Half Volume." });
                        break;
                    }

                // The Text, Image, Template Viewer and Web Browser targets each get a short list.
                // In each entry the Content string is the action name, and the tooltip is only
                // help text.
                case "TEXT":
                    {
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Change Text", ToolTip = "Change the Text" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Delete Last Char", ToolTip = "Delete the last character from the end of the Text Field" });
                        break;
                    }

                case "IMAGE":
                    {
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Change Image", ToolTip = "Change the Image Source" });
                        break;
                    }

                case "TEMPLATE VIEWER":
                    {
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Change Template", ToolTip = "Change the Template Viewer's Source Template" });
                        break;
                    }

                case "WEB BROWSER":
                    {
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Change URL", ToolTip = "Change the Web Browser's URL" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Reload Page", ToolTip = "Reload the Page" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Next Page", ToolTip = "Next Page" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Previous Page", ToolTip = "Previous Page" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Zoom In", ToolTip = "Zoom In" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Zoom Out", ToolTip = "Zoom Out" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Reset Zoom", ToolTip = "Reset Zoom" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Focus Page", ToolTip = "Give focus to the Web Page - Allows for Sending Text to the Web Page" });
                        break;
                    }

                // Timer actions, each a ComboBoxItem with a tooltip.
                case "TIMER":
                    {
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Start Timer", ToolTip = "Start a Timer" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Stop Timer", ToolTip = "Stop a Timer" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Pause Timer", ToolTip = "Pause a Timer" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Delete Timer", ToolTip = "Delete" });
                        break;
                    }

                // The Separator divides the five row-selection actions from the six scroll
                // actions. Like the one in the Programs list, it is counted in the item indexes.
                case "DATA GRID":
                    {
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Select First Row", ToolTip = "Select the first row" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Select Next Row", ToolTip = "Select the next row" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Select Previous Row", ToolTip = "Select previous row" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Select Last Row", ToolTip = "Select the Last Data Grid Item" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Select Row Number", ToolTip = "Select the a row by number" });
                        cmbActions.Items.Add(new Separator());
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Scroll to First Row", ToolTip = "Scroll to the First Data Grid Item" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Scroll to Next Row", ToolTip = "Scroll to the First Data Grid Item" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Scroll to Previous Row", ToolTip = "Scroll to the First Data Grid Item" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Scroll to Last Row", ToolTip = "Scroll to the Last Data Grid Item" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Scroll to Selected Row", ToolTip = "Scroll to the Selected Item" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Scroll to Row Number", ToolTip = "Scroll to a row by number" });
                        break;
                    }
                // "Set Row Filter" is offered for both Data List and Data View with the same
                // Content. The action name alone therefore does not tell which kind of target it
                // came from; the chosen target in cmbTargetControl does.
                case "DATA LIST":
                    {
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Set Row Filter", ToolTip = "Filter the Data List" });
                        break;
                    }
                case "DATA VIEW":
                    {
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Set Row Filter", ToolTip = "Filter the Data View" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Refresh DataView", ToolTip = "Refresh the Data View" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Scroll DataView To First", ToolTip = "Scroll to the first page or item" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Scroll DataView To Next", ToolTip = "Scroll to the next page or item" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Scroll DataView To Previous", ToolTip = "Scroll to the previous page or item" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Scroll DataView To Last", ToolTip = "Scroll to the last page or item" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Select All DataView Rows", ToolTip = "Select All Rows" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Select No DataView Rows", ToolTip = "Deselect All Rows" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Select DataView First", ToolTip = "Select the first item" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Select DataView Next", ToolTip = "Select the next item" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Select DataView Previous", ToolTip = "Select the previous item" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Select DataView Last", ToolTip = "Select the last item" });
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Select DataView Index", ToolTip = "Select an item by index" });
                        break;
                    }

                // The Folder and CSV data sources get parallel lists with distinct names, for
                // example "Select First Item" against "Select First CSV Item". That way the action
                // string alone shows which source type it applies to.
                case "FOLDER DATASOURCE":
                    {
                        cmbActions.Items.Add("Select First Item");
                        cmbActions.Items.Add("Select Previous Item");
                        cmbActions.Items.Add("Select Next Item");
                        cmbActions.Items.Add("Select Last Item");
                        cmbActions.Items.Add("Select Random Item");
                        cmbActions.Items.Add("Refresh DataSource");

                        break;
                    }
                case "CSV DATASOURCE":
                    {
                        cmbActions.Items.Add("Select First CSV Item");
                        cmbActions.Items.Add("Select Previous CSV Item");
                        cmbActions.Items.Add("Select Next CSV Item");
                        cmbActions.Items.Add("Select Last CSV Item");
                        cmbActions.Items.Add("Select Random CSV Item");
                        cmbActions.Items.Add("Refresh CSV DataSource");

                        break;
                    }

                // The electronic scale source offers just one action.
                case "ELECTRONIC SCALE DATASOURCE":
                    {
                        cmbActions.Items.Add("Get Weight");
                        break;
                    }

                // Every entry is a plain string except Reconnect Clients, whose tooltip notes it
                // is meant to run on the master.
                case "POKER CLOCK":
                    {
                        cmbActions.Items.Add("Start Clock");
                        cmbActions.Items.Add("Stop Clock");
                        cmbActions.Items.Add("Reset Clock");
                        cmbActions.Items.Add("Pause Clock");
                        cmbActions.Items.Add("Next Level");
                        cmbActions.Items.Add("Previous Level");
                        cmbActions.Items.Add("Restart Level");
                        cmbActions.Items.Add(new ComboBoxItem() { Content = "Reconnect Clients", ToolTip = "Reconnects any disconnected clients (run on Master)." });
                        break;
                    }

                // Any target text not listed above shows a "Bad Target" box and leaves cmbActions
                // empty. A new target type offered in cmbTargetControl therefore needs a matching
                // upper-case case here.
                default:
                    {
                        MessageBox.Show("Bad Target");
                        break;
                    }
            }
        }

        void AddActionsToDataGrid(Object SourceControl)
        {
            return;
        }

        /// <summary>
        /// Called when the Action is selected from any of the DataGrids. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void ActionsSelectedChanged(object sender, EventArgs args)
        {
            // All refreshing that depends on the chosen action is handed to RefreshAction; this
            // handler does nothing else.
            RefreshAction();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return true. On a window not shown as a dialog, WPF throws
            // InvalidOperationException instead.
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The same closing path as OK, but ShowDialog returns false.
            DialogResult = false;
        }

        private QwikTouchProControls.QTPControl QTPControlFromName(string Name)
        {
            // List.Find walks QTPControls in order and returns the first control whose Name equals
            // the argument by ordinal, case-sensitive comparison. With duplicate names the earlier
            // control wins. With no match, Find returns the element type's default value, which
            // callers must be ready for.
            QwikTouchProControls.QTPControl q = _sourceTemplate.QTPControls.Find(delegate(QwikTouchProControls.QTPControl qtpc)
            {
                return qtpc.Name == Name;
            });

            return q;
        }

        private void AddEditMacro_Click(object sender, RoutedEventArgs e)
        {
            // The handler expects a Button sender with a non-null CommandParameter. The three
            // cases match the parameter text exactly and case-sensitively, so any other value goes
            // straight to the row-filter reset below.
            Button button = sender as Button;
            switch (button.CommandParameter.ToString())
            {
                // Single-control mode: AddUpdateMacro gets SelectedControl with the insert flag
                // false.
                case "Add":
                    {
                        // After each mode the message, prompt, text, condition and row-filter
                        // inputs are cleared, so the next macro starts from blank fields; the
                        // target and action picks are kept.
                        AddUpdateMacro(SelectedControl, false);
                        tbMessage.Text = "";
                        tbPrompt.Text = "";
                        tbText.Text = "";
                        ClearCondition();
                        break;
                    }

                // AddUpdateMacro runs once per entry of _selectedControls with the insert flag
                // set, each time from the starting index captured below. With an empty set nothing
                // is added, but the fields are still cleared.
                case "InsertAll":
                    {
                        // get starting point
                        int startIndex = cmbPrograms.SelectedIndex;
                        foreach (QwikTouchProControls.QTPControl q in _selectedControls)
                        {
                            // Re-applied on every pass because AddUpdateMacro with insert set to
                            // true may move cmbPrograms.SelectedIndex; resetting it to the
                            // starting index makes each selected control get its macro inserted
                            // at the same position instead of drifting.
                            cmbPrograms.SelectedIndex = startIndex;
                            AddUpdateMacro(q, true);
                        }
                        tbMessage.Text = "";
                        tbPrompt.Text = "";
                        tbText.Text = "";
                        ClearCondition();
                        break;
                    }

                // The same loop as InsertAll, but with the insert flag false and no index reset,
                // so cmbPrograms.SelectedIndex is left wherever AddUpdateMacro puts it.
                case "AppendAll":
                    {
                        foreach (QwikTouchProControls.QTPControl q in _selectedControls)
                        {
                            AddUpdateMacro(q, false);
                        }
                        tbMessage.Text = "";
                        tbPrompt.Text = "";
                        tbText.Text = "";
                        ClearCondition();
                        break;
                    }
            }
            // This runs after every mode, and also for an unrecognised CommandParameter, so each
            // click of these buttons unbinds the row-filter list.
            lbRowFilters.ItemsSource = null;
        }

        private void CancelEditMacro_Click(object sender, RoutedEventArgs e)
        {
            // Returns the dialog from edit mode to add mode. The shared add/edit button is
            // relabelled with its add tooltip, Cancel is hidden, and the two bulk buttons are
            // shown again.
            EditMode = false;
            bAddEditMacro.Content = "Add";
            bAddEditMacro.ToolTip = "Add Selected Macro";
            bCancel.Visibility = Visibility.Hidden;
            bInsertAll.Visibility = Visibility.Visible;
            bAppendAll.Visibility = Visibility.Visible;
            // Clearing the target selection raises the combo's selection change. If
            // TargetsSelectedChanged handles that event, it then empties cmbActions and takes its
            // no-selection return.
            cmbTargetControl.SelectedItem = null;
        }
    }
}
