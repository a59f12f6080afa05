/*
 * Loads the macro action selected in MacroTree into the editor and switches the dialog into edit
 * mode. It sets EditMode and SelectedAction, fills the event, target, action and remote fields,
 * and then restores the condition. The condition comes either from the action's Conditions list
 * with its And/Or type, or from a single semicolon-separated condition string. RefreshAction runs
 * last, once every field is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using QwikTouchProControls;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for dlgMacroEditor.xaml
    /// </summary>
    public partial class dlgMacroEditor : Window
    {
        #region Macro Treeview
        /// <summary>
        /// Returns without changing the dialog when no action is selected in the tree.
        /// </summary>
        private void MacroTree_EditMacro(object sender, RoutedEventArgs e)
        {
            // Populate the dialog with the edited macro

            if (MacroTree.thisSelectedAction == null)
                return;

            // The add button becomes Update and the bulk insert and append buttons are hidden
            // while editing.
            EditMode = true;
            bAddEditMacro.Content = "Update";
            bAddEditMacro.ToolTip = "Update Selected Macro";           
            bCancel.Visibility = System.Windows.Visibility.Visible;
            bInsertAll.Visibility = System.Windows.Visibility.Collapsed;
            bAppendAll.Visibility = System.Windows.Visibility.Collapsed;

            // SelectedAction must be set before the target change, whose refresh reads it, and
            // before the remote server, port and condition fields are read from it.
            SelectedAction = MacroTree.thisSelectedAction;

            cmbSourceEvent.SelectedItem = MacroTree.thisSelectedMacroDef.Event;
            cmbTargetControl.SelectedItem = MacroTree.thisSelectedAction.Target;

            cmbActions.Text = MacroTree.thisSelectedAction.Action;
            tbRemoteServer.Text = SelectedAction.RemoteIP;
            tbRemotePort.Text = SelectedAction.RemotePort;

            ClearCondition();
            if (MacroTree != null
                && MacroTree.thisSelectedAction != null
                && MacroTree.thisSelectedAction.Conditions != null
                && MacroTree.thisSelectedAction.Conditions.Count > 0)
            {
                // Populate the Conditions List

                lbConditions.ItemsSource = null;  
                // The list box gets a new list copied from Conditions, and the source is set to
                // null first so it binds again. The single-line condition string is then cleared
                // on SelectedAction, so the list takes its place.
                lbConditions.ItemsSource = new List<QwikTouchProControls.Filter>(SelectedAction.Conditions);
                SelectedAction.QTPMacroActionCondition = string.Empty;

                    // Check the ConditionsType And/Or
                    if(SelectedAction.ConditionType.ToUpper() == "AND")
                            rbConditionAdd.IsChecked = true;
                        else
                            rbConditionOr.IsChecked = true;

                        expCondition.IsExpanded = true;
            }
            else if (MacroTree.thisSelectedAction.QTPMacroActionCondition != null
                && MacroTree.thisSelectedAction.QTPMacroActionCondition != string.Empty
                && MacroTree.thisSelectedAction.QTPMacroActionCondition != "")
            {
                // Populate the Condition line
                string[] conditionParts = MacroTree.thisSelectedAction.QTPMacroActionCondition.Split(';');

                // The string must split into exactly three parts: "Temp;>;20" gives source "Temp",
                // operand ">" and value "20", while "a;b" shows an error.
                if (conditionParts == null || conditionParts.Length != 3)
                {
                    MessageBox.Show("Invalid Condition", "Invalid Condition", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else
                {
                    tbSource.Text = conditionParts[0];
                    cbOpperands.Text = conditionParts[1];
                    tbConditionValue.Text = conditionParts[2];
                    expCondition.IsExpanded = true;
                }
            } 

            // Runs after the target, action and condition fields are all set.
            RefreshAction();

        }
        #endregion
    }
}
