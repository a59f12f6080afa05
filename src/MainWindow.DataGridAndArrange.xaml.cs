/*
 * Editing commands for the selected controls in the active workspace. Almost every handler follows
 * the same path: check that there is a workspace and a selection, map each selected canvas element
 * to its QTPControl in WorkspaceTemplate.QTPControls by comparing the element's Tag with the
 * control's Id, hand that list to a shared helper, then call CreateUndoPoint and usually set
 * isDirty. Data grid fonts, columns and data-list properties work this way, as do thickness and
 * radius dialogs, sizing, freezing and thawing, z-order, pasting macros and nudging. The
 * CanExecute handlers read the same workspace and selection state to decide when their commands
 * are enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Windows.Controls.Ribbon;
using Microsoft.Win32;
using AvalonDock;
using Awesomium.Windows.Controls;
using System.Printing;

// QwikTouchPro Routines

using QwikTouchProControls;
using DorbeNex.Dialogs;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Controls.Ribbon.RibbonWindow
    {

        #region "============== WORKING WITH DATA SOURCES ============="

        // !!!!! NEW

        /// <summary>
        /// Affects the Font Fill for all of the Rows of the Data Grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbDataGridClearFontFill_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            // ---------------------------
            // Get the ActiveTemplate

            if (!GetActiveWorkSpace())
            {
                // When GetActiveWorkSpace returns false, the handler returns without setting
                // e.Handled.
                return;
            }

            // --------------------------
            // Make sure we have some selected

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                // An empty or missing selection gets a message and no change, so no undo point is
                // made.
                ShowMessage("No Selected Elements");
                return;
            }

            // ------------------------------------
            // Clear the Fonts in the Data Grid

            if (MessageBox.Show("Clear the Font Color for all Selected Rows?", "Confirm", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {

                // ---------------------------------
                // Build a List of Selected QTPControls

                List<QTPControl> SelectedControls = new List<QTPControl>();
                // Turns each selected visual element into its model control, because the Set
                // helpers work on QTPControl objects and not on canvas elements.
                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    // Both sides are compared as strings, so the element's Tag must hold the same
                    // text as the control's Id. FirstOrDefault returns null when nothing matches.
                    QTPControl qtpc = (
                        from o in ActiveWorkSpace.WorkspaceTemplate.QTPControls
                        where o.Id.ToString() == FE.Tag.ToString()
                        select o).FirstOrDefault<QTPControl>();
                    if (qtpc != null)
                    {
                        SelectedControls.Add(qtpc);
                    }
                }

                // Passing null as the colour is what clears the font fill. Only the controls
                // matched above are changed.
                SetAllDataGridColors(SelectedControls, null);
                // The undo point is taken after the change so that it holds the new state. It is
                // made only when the user confirmed with OK.
                ActiveWorkSpace.CreateUndoPoint();
            }


            // The command is marked handled whether the user chose OK or Cancel.
            e.Handled = true;
        }


        /// <summary>
        /// Affects the Font Weight for all of the Rows of the Data Grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbDataGridFontWeight_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            // ---------------------------
            // Get the ActiveTemplate

            if (!GetActiveWorkSpace())
            {
                return;
            }

            // --------------------------
            // Make sure we have some selected

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            // ---------------------------------
            // Build a List of Selected QTPControls

            List<QTPControl> SelectedControls = new List<QTPControl>();
            // Same selection-to-model lookup as in the fill handler. Elements with no matching
            // control are skipped.
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                // A null result here means the element has no control in the template, and the
                // element is left out.
                QTPControl qtpc = (
                    from o in ActiveWorkSpace.WorkspaceTemplate.QTPControls
                    where o.Id.ToString() == FE.Tag.ToString()
                    select o).FirstOrDefault<QTPControl>();
                if (qtpc != null)
                {
                    SelectedControls.Add(qtpc);
                }
            }

            // -----------------------------------
            // Perform the Change

            SetAllDataGridFontWeight(SelectedControls, tbDataGridBold.IsChecked);
            // Unlike the fill handler, there is no confirmation prompt. The bold state comes from
            // the tbDataGridBold toggle's IsChecked, which may be null, and the undo point follows
            // at once.
            ActiveWorkSpace.CreateUndoPoint();


            e.Handled = true;
        }


        /// <summary>
        /// Affects the Font Style for all of the Rows of the Data Grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbDataGridFontStyle_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            // ---------------------------
            // Get the ActiveTemplate
            if (!GetActiveWorkSpace())
            {
                return;
            }

            // --------------------------
            // Make sure we have some selected

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            // ---------------------------------
            // Build a List of Selected QTPControls

            List<QTPControl> SelectedControls = new List<QTPControl>();
            // Builds the list of model controls for the italic change in the same way as the
            // weight handler.
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl qtpc = (
                    from o in ActiveWorkSpace.WorkspaceTemplate.QTPControls
                    where o.Id.ToString() == FE.Tag.ToString()
                    select o).FirstOrDefault<QTPControl>();
                if (qtpc != null)
                {
                    SelectedControls.Add(qtpc);
                }
            }

            // -----------------------------------
            // perform the change
            SetAllDataGridFontStyle(SelectedControls, tbDataGridItalic.IsChecked);
            // The italic state comes from tbDataGridItalic.IsChecked and is applied before the
            // undo point is taken.
            ActiveWorkSpace.CreateUndoPoint();


            e.Handled = true;
        }


        // Configure Columns

        private void cbDataGridConfigureColumns_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // This checks the field directly instead of calling GetActiveWorkSpace, so it relies
            // on ActiveWorkSpace having been set earlier.
            if (ActiveWorkSpace == null)
            {
                return;
            }

            // -------------------------------
            // Test for Selected Items

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            // --------------------------
            // Open up the Dialog

            dlgDataGridConfiguration thisDialog = new dlgDataGridConfiguration(HasDataGridControl);
            // With Owner set, the modal dialog stays over this window.
            thisDialog.Owner = this;
            var Result = thisDialog.ShowDialog();
            // ShowDialog returns a nullable bool. Both null and false count as cancel, and nothing
            // is changed.
            if (Result == null || Result == false)
            {
                return;
            }

            // ------------------------
            // Build the List of QTPControls

            List<QTPControl> SelectedControls = new List<QTPControl>();

            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl qtpc = (
                    from o in ActiveWorkSpace.WorkspaceTemplate.QTPControls
                    where o.Id.ToString() == FE.Tag.ToString()
                    select o).FirstOrDefault<QTPControl>();
                // Only controls whose Type is exactly "DataGrid" get the new columns. Other
                // selected controls are ignored, even though the dialog accepted the selection.
                if (qtpc != null && qtpc.Type == "DataGrid")
                {
                    SelectedControls.Add(qtpc);
                }
            }

            // ------------------------
            // pass to the set all function

            SetAllDataGridColumns(SelectedControls, thisDialog.PreviewGrid);

            // ------------------------------------
            // Refresh the Controls

            ActiveWorkSpace.RefreshTemplate();
            // The order is refresh the template, then take the undo point, then set isDirty. The
            // column layout comes from the dialog's PreviewGrid.
            ActiveWorkSpace.CreateUndoPoint();

            // ----------------------
            // Set as Dirty

            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;


            e.Handled = true;
        }



        #endregion

        #region =============== DATA CONTROL-Specific ==============

        // Some Properties are Data Control Specific

        private void cbDataControlProperties_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Same direct null check as the column handler, without GetActiveWorkSpace.
            if (ActiveWorkSpace == null)
            {
                return;
            }

            // --------------------
            // Test for Selected Items

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            // ------------------------
            // Open up the Setup Dialog

            dlgDataListProperties thisDialog = new dlgDataListProperties(ActiveWorkSpace.WorkspaceTemplate);
            //if data control then set other properties
            QTPControl SelectedDataControl = HasDataControl;
            // The dialog gets the control returned by HasDataControl and its Type, so it can show
            // the settings for that kind of data control.
            thisDialog.SelectedDataControl = SelectedDataControl;
            thisDialog.DataControlType = SelectedDataControl.Type;
            // Cancel or close (null or false) returns before any control is touched.
            var Result = thisDialog.ShowDialog();
            if (Result == null || Result == false)
            {
                return;
            }

            // -------------------------
            // Loop through the selected controls
            // and update their properties (if possible)

            List<QTPControl> SelectedControls = new List<QTPControl>();
            // Every matched control is collected here, whatever its type. SetAllDataControls
            // receives the whole list together with all the dialog's scroll, template, filter and
            // condition values.
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl qtpc = (
                    from o in ActiveWorkSpace.WorkspaceTemplate.QTPControls
                    where o.Id.ToString() == FE.Tag.ToString()
                    select o).FirstOrDefault<QTPControl>();
                if (qtpc != null)
                {
                    SelectedControls.Add(qtpc);
                }
            }

            // -------------------
            // Pass off to generic routine
            SetAllDataControls(
                SelectedControls,
                thisDialog.DataSourceFileName,
                thisDialog.ItemsTemplateFileName,
                thisDialog.SelectedItemsTemplateFileName,
                thisDialog.Orientation,
                thisDialog.SelectionMode,
                thisDialog.AutoScroll,
                thisDialog.AutoReverse,
                thisDialog.RepeatForever,
                thisDialog.ScrollDelay,
                thisDialog.ScrollCount,
                thisDialog.ScrollSpeedPerItem,
                thisDialog.PagedScrolling,
                thisDialog.ScrollPageDelay,
                thisDialog.ScrollItemsPerPage,
                thisDialog.DefaultRowFilter,
                thisDialog.Conditions);

            // --------------------------
            // Need to do some work to refresh!

            ActiveWorkSpace.RefreshTemplate();
            // The template is refreshed before the undo point, so the snapshot follows the
            // refresh.
            ActiveWorkSpace.CreateUndoPoint();

            // -------------------------------
            // Set as Dirty

            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;


            e.Handled = true;
        }



        #endregion

        #region "==================== ADVANCED (BUTTON) HANDLERS ==================="

        // Advanced Thickness Button

        private void rbAdvancedThickness_Click(object sender, RoutedEventArgs e)
        {
            // The thickness dialog opens only when there is a workspace with at least one selected
            // element.
            if (!GetActiveWorkSpace() || ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count == 0)
            {
                return;
            }
            // HasBorderThicknessControl supplies the starting value. When it is null, no dialog
            // opens.
            if (HasBorderThicknessControl == null)
            {
                return;
            }

            // The dialog is modal. Values are applied live through ValueChanged while it is open,
            // not after it closes.
            dlgThickness thisDialog = new dlgThickness();

            // EXTRACT INITIAL VALUES FROM THE SELECTED CONTROL

            thisDialog.SetCurrentValues(HasBorderThicknessControl.BorderThickness);

            // WIRE THE "VALUE CHANGED" EVENT

            thisDialog.ValueChanged += new RoutedEventHandler(thisThicknessDialog_ValueChanged);

            // SHOW THE DIALOG
            thisDialog.ShowDialog();
        }


        // Advanced Radius Button

        private void rbAdvancedRadius_Click(object sender, RoutedEventArgs e)
        {
            if (!GetActiveWorkSpace() || ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count == 0)
            {
                return;
            }
            // The radius button also needs HasBorderColorControl to be non-null before it checks
            // for a radius control.
            if (HasBorderColorControl == null)
            {
                return;
            }

            // HasBorderRadiusControl supplies the CornerRadius the dialog starts from.
            if (HasBorderRadiusControl == null)
            {
                return;
            }

            // Like the thickness dialog, each RadiusChanged event applies the value at once
            // through thisRadiusDialog_ValueChanged.
            dlgRadius thisDialog = new dlgRadius();

            // EXTRACT INITIAL VALUES FROM THE SELECTED CONTROL

            thisDialog.SetCurrentValues(HasBorderRadiusControl.CornerRadius);

            // WIRE THE "VALUE CHANGED" EVENT

            thisDialog.RadiusChanged += new RoutedEventHandler(thisRadiusDialog_ValueChanged);

            // SHOW THE DIALOG
            thisDialog.ShowDialog();
        }



        // Advanced Thickness Support

        void thisThicknessDialog_ValueChanged(object sender, RoutedEventArgs e)
        {
            // SET THE VALUE OF THE SELECTED CONTROL(S)

            dlgThickness thisDialog = sender as dlgThickness;
            // Only a dlgThickness sender carries the Value to apply. Any other sender is ignored.
            if (thisDialog == null)
            {
                return;
            }

            List<QTPControl> SelectedControls = new List<QTPControl>();

            // The selection is read again on each change, so the value goes to whatever is
            // selected when the event fires.
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl qtpc = (
                    from o in ActiveWorkSpace.WorkspaceTemplate.QTPControls
                    where o.Id.ToString() == FE.Tag.ToString()
                    select o).FirstOrDefault<QTPControl>();
                if (qtpc != null)
                {
                    SelectedControls.Add(qtpc);
                }
            }

            // UpdateChildrenThickness receives every matched control, not only those that have a
            // border.
            UpdateChildrenThickness(SelectedControls, thisDialog.Value);

            // Each value change from the dialog makes its own undo point and marks the template
            // dirty, so several adjustments in one dialog session give several undo steps.
            ActiveWorkSpace.CreateUndoPoint();
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;

            e.Handled = true;
        }



        // Advanced Radius Support

        void thisRadiusDialog_ValueChanged(object sender, RoutedEventArgs e)
        {
            // SET THE VALUE OF THE SELECTED CONTROL(S)

            dlgRadius thisDialog = sender as dlgRadius;
            // Only a dlgRadius sender carries the Value to apply.
            if (thisDialog == null)
            {
                return;
            }

            List<QTPControl> SelectedControls = new List<QTPControl>();

            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl qtpc = (
                    from o in ActiveWorkSpace.WorkspaceTemplate.QTPControls
                    where o.Id.ToString() == FE.Tag.ToString()
                    select o).FirstOrDefault<QTPControl>();
                if (qtpc != null)
                {
                    SelectedControls.Add(qtpc);
                }
            }

            // The radius goes to all matched controls, and the undo point and isDirty follow, just
            // as for thickness.
            UpdateChildrenRadius(SelectedControls, thisDialog.Value);

            ActiveWorkSpace.CreateUndoPoint();
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;

            e.Handled = true;
        }


        // Timers

        private void rbTimers_Click(object sender, RoutedEventArgs e)
        {
            // The timer editor needs an active workspace because it is given ActiveWorkSpace to
            // edit.
            if (!GetActiveWorkSpace())
            {
                return;
            }

            dlgTimerEditor thisDialog = new dlgTimerEditor();
            thisDialog.ActiveWorkSpace = ActiveWorkSpace;
            var Result = thisDialog.ShowDialog();
            // Only an explicit true result marks the template dirty. No undo point is created for
            // timer edits.
            if (Result != null && Result == true)
            {
                ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
            }

            e.Handled = true;
        }


        // Global Variables

        private void rbGlobalVars_Click(object sender, RoutedEventArgs e)
        {
            // The workspace is only needed here so that isDirty can be set afterwards. The dialog
            // itself is not given the workspace.
            if (!GetActiveWorkSpace())
            {
                return;
            }
            dlgManageGlobalVariables thisDialog = new dlgManageGlobalVariables();
            var Result = thisDialog.ShowDialog();
            // A true result marks the template dirty, and there is no undo point.
            if (Result != null && Result == true)
            {
                ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
            }

            e.Handled = true;
        }

        #endregion


        #region ---------- NEW 1.2.4 Features----------

        /// <summary>
        /// Strips the trailing " *" from a tab caption. For example "Layout *" becomes "Layout",
        /// while "Layout" or "*" is returned unchanged.
        /// </summary>
        private string TabName(string TabNameToCheck)
        {
            // The length check stops Substring from throwing on captions shorter than two
            // characters. The text " *" by itself becomes an empty string.
            if (TabNameToCheck.Length >= 2 && TabNameToCheck.Substring(TabNameToCheck.Length - 2,2) == " *")
            {
                return TabNameToCheck.Substring(0,TabNameToCheck.Length-2);
            }
            else
            {
                return TabNameToCheck;
            }
        }


        #endregion

        #region "------------ SELECTION COMMAND HANDLING -------------"

        /// <summary>
        /// The command parameter picks the selection action. The comparison ignores case, and a
        /// parameter that matches no case does nothing but still marks the command handled.
        /// </summary>
        private void cbSelectionCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Without a parameter, the handler returns without setting e.Handled.
            if (e.Parameter == null)
            {
                return;
            }
            string SelCommand = e.Parameter.ToString();
            switch (SelCommand.ToUpper())
            {
                case "ALL":
                    {
                        ActiveWorkSpace.SelectAll();
                        break;
                    }
                case "NONE":
                    {
                        ActiveWorkSpace.DeselectAll();
                        break;
                    }
                // Inverse selection: remember the current selection, select everything, then
                // deselect what was selected before.
                case "INVERSE":
                    {
                        // Make a Copy
                        List<FrameworkElement> TempFE = new List<FrameworkElement>(ActiveWorkSpace.SelectedElements);
                        // The copy is taken before SelectAll, so it still holds the old selection
                        // while SelectAll and DeselectElement update SelectedElements.
                        ActiveWorkSpace.SelectAll();
                        foreach (FrameworkElement FE in TempFE)
                        {
                            ActiveWorkSpace.DeselectElement(FE);
                        }
                        break;
                    }
                // The by-name dialog gets the template controls and the main canvas children. Null
                // is passed as the third argument, whereas the thaw command passes "FROZEN".
                case "NAME":
                    {
                        // Open up the Top Level Control Selection Dialog

                        dlgSelectByName thisDialog = new dlgSelectByName(
                            ActiveWorkSpace.WorkspaceTemplate.QTPControls,
                            ActiveWorkSpace.GetMainCanvas.Children, null);
                        thisDialog.Title = "Select Controls by Name";
                        var Result = thisDialog.ShowDialog();
                        if (Result != null && Result == true)
                        {
                            ActiveWorkSpace.DeselectAll();
                            // On OK the old selection is cleared first, so the dialog's
                            // ElementsToSelect replaces the selection rather than adding to it.
                            foreach (FrameworkElement FE in thisDialog.ElementsToSelect)
                            {
                                ActiveWorkSpace.SelectElement(FE);
                            }
                        }
                        break;
                    }
                case "TYPE":
                    {
                        // Open up the Top Level Control Selection Dialog

                        dlgSelectByType thisDialog = new dlgSelectByType(
                            ActiveWorkSpace.WorkspaceTemplate.QTPControls,
                            ActiveWorkSpace.GetMainCanvas.Children);
                        thisDialog.Title = "Select Controls by Type";
                        var Result = thisDialog.ShowDialog();
                        // GetValueOrDefault gives false for null, so this is true only when the
                        // dialog returned true. It is the same test as in the NAME case.
                        if (Result.GetValueOrDefault() && (Result.HasValue))
                        {
                            ActiveWorkSpace.DeselectAll();
                            foreach (FrameworkElement FE in thisDialog.ElementsToSelect)
                            {
                                ActiveWorkSpace.SelectElement(FE);
                            }
                        }
                        break;
                    }

            }
            e.Handled = true;
        }

        /// <summary>
        /// Makes the selected controls match the size of the first one. The parameter picks which
        /// dimension.
        /// </summary>
        private void cbSameSize_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A null parameter returns before the selection is read.
            if (e.Parameter == null)
            {
                return;
            }
            // SET THE SIZE OF ALL THE SELECTED ITEMS TO THAT OF THE  FIRST SELECTED ELEMENT

            // GET THE SPECIFIED DIMENSION (WIDTH, HEIGHT, OR BOTH

            string WidthOrHeight = e.Parameter.ToString();

            // GET A LIST OF QTPControls FROM THE SELECTED CONTROLS

            List<QTPControl> SelectedControls = new List<QTPControl>();

            // The order of SelectedElements decides which control is the master, since UpdateSizes
            // uses the first matched entry.
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl qtpc = (
                    from o in ActiveWorkSpace.WorkspaceTemplate.QTPControls
                    where o.Id.ToString() == FE.Tag.ToString()
                    select o).FirstOrDefault<QTPControl>();
                if (qtpc != null)
                {
                    SelectedControls.Add(qtpc);
                }
            }

            // CALL THE UPDATE METHOD

            UpdateSizes(SelectedControls, WidthOrHeight);

            // SET THE UNDO POINT

            ActiveWorkSpace.CreateUndoPoint();

            // SET FLAG

            e.Handled = true;
        }

        /// <summary>
        /// Copies the master's Width and/or Height to every other control in the list. The list
        /// must hold at least one entry, because QTPControls[0] is read first.
        /// </summary>
        private void UpdateSizes(List<QTPControl> QTPControls, string Parameter)
        {
            // GET THE OURIGINAL CONTROL FROM THE QTPCONTROLS LIST

            QTPControl MasterControl = QTPControls[0];

            // CHECK EVERY OTHER CONTROL [IGNORING THE FIRST]

            foreach (QTPControl QC in QTPControls)
            {
                // IF IT's NOT THE SAME AS THE MASTER THEN CHANGE THE SIZE

                if (QC != MasterControl)
                {
                    // The match is exact and case-sensitive ("Width", "Height", "Both"). Any other
                    // text leaves every size unchanged.
                    switch (Parameter)
                    {
                        case "Width":
                            {
                                QC.Width = MasterControl.Width;
                                // OriginalWidth is set along with Width, so the stored original
                                // size matches the new size.
                                QC.OriginalWidth = MasterControl.Width;
                                break;
                            }
                        case "Height":
                            {
                                QC.Height = MasterControl.Height;
                                // QC.Height has just been set to the master's height, so
                                // OriginalHeight also ends up with the master's value.
                                QC.OriginalHeight = QC.Height;
                                break;
                            }
                        case "Both":
                            {
                                QC.Width = MasterControl.Width;
                                QC.OriginalWidth = MasterControl.Width;
                                QC.Height = MasterControl.Height;
                                QC.OriginalHeight = QC.Height;
                                break;
                            }
                    }

                }
            }
        }
        #endregion


        #region "----------- FREEZE COMMANDS ---------------"

        /// <summary>
        /// Enabled only when the workspace exists and SelectedQTPControls returns a non-empty list.
        /// Each branch sets CanExecute explicitly.
        /// </summary>
        private void cbFreeze_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // only allow if there are one or more selected controls

            if (ActiveWorkSpace != null)
            {
                if (ActiveWorkSpace.SelectedQTPControls() != null)
                {
                    if (ActiveWorkSpace.SelectedQTPControls().Count > 0)
                    {
                        e.CanExecute = true;
                    }
                    else
                    {
                        e.CanExecute = false;
                    }
                }
                else
                {
                    e.CanExecute = false;
                }
            }
            else
            {
                e.CanExecute = false;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Freezing dims each selected element and makes it ignore the mouse, then marks its model
        /// control as frozen.
        /// </summary>
        private void cbFreeze_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            // go thru every selected control and freeze it

            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {

                // turn off the hit-test
                FE.IsHitTestVisible = false;
                // reduce the opacity
                FE.Opacity = 0.30;

                // The visual changes above apply even to elements with no matching control. Only
                // matched controls get isFrozen set.
                QTPControl qtpc = (
                    from o in ActiveWorkSpace.WorkspaceTemplate.QTPControls
                    where o.Id.ToString() == FE.Tag.ToString()
                    select o).FirstOrDefault<QTPControl>();
                if (qtpc != null)
                {
                    // The isFrozen flag is what the thaw command checks later before it undoes the
                    // freeze.
                    qtpc.isFrozen = true;
                }

            }

            // restore our selected controls to empty

            ActiveWorkSpace.DeselectAll();

            // call CreateUndoPoint

            ActiveWorkSpace.CreateUndoPoint();

            // set the isDirty flag;

            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;


            e.Handled = true;
        }





        /// <summary>
        /// Thaw is enabled whenever a workspace exists, whether or not anything is frozen or
        /// selected.
        /// </summary>
        private void cbThaw_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool Enabled = false;
            if (ActiveWorkSpace != null)
            {
                Enabled = true;
            }
            else
            {
                Enabled = false;
            }
            e.CanExecute = Enabled;
            e.Handled = true;

        }

        /// <summary>
        /// The selection dialog receives "FROZEN" as its third argument, and the thaw is applied to
        /// the elements it returns.
        /// </summary>
        private void cbThaw_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Open up the "Select By Name" Dialog.

            dlgSelectByName thisDialog = new dlgSelectByName(
                ActiveWorkSpace.WorkspaceTemplate.QTPControls,
                ActiveWorkSpace.GetMainCanvas.Children,
                "FROZEN");
            thisDialog.Title = "Thaw by Name";
            var Result = thisDialog.ShowDialog();
            if (Result != null && Result == true)
            {
                ActiveWorkSpace.DeselectAll();
                // Each thawed element is selected again, so after an OK the selection holds
                // exactly the controls that were thawed.
                foreach (FrameworkElement FE in thisDialog.ElementsToSelect)
                {
                    QTPControl qtpc = (
                        from o in ActiveWorkSpace.WorkspaceTemplate.QTPControls
                        where o.Id.ToString() == FE.Tag.ToString()
                        select o).FirstOrDefault<QTPControl>();
                    // Elements whose control is not frozen are skipped: they are neither changed
                    // nor selected.
                    if (qtpc != null && qtpc.isFrozen == true)
                    {
                        qtpc.isFrozen = false;
                        // Hit testing is turned back on so the element can be clicked and dragged
                        // again.
                        FE.SetValue(UIElement.IsHitTestVisibleProperty, true);
                        // Assigning Opacity directly during freeze replaced any binding with a
                        // local value. Binding it back to the control's Opacity makes the element
                        // follow the model again instead of staying at 0.30.
                        FE.SetBinding(UIElement.OpacityProperty, CreateBinding(qtpc, "Opacity"));
                        ActiveWorkSpace.SelectElement(FE);
                    }
                }

                // Create an Undo Point
                ActiveWorkSpace.CreateUndoPoint();

                // Set the isDirty flag;
                ActiveWorkSpace.WorkspaceTemplate.isDirty = true;

            }

            e.Handled = true;
        }

        #endregion


        #region ------------ NEW 1.5.0 HANDLING -------------

        // advanced border thickness

        private void cbAdvancedBorderThickness_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // enable if (a) there is an active workspace (b) there are one or more selected elements
            // and (c) at least one of the selected controls has a BorderThickness value

            if (ActiveWorkSpace != null)
            {
                // CanExecute is left unset unless every test passes. It starts as false in
                // CanExecuteRoutedEventArgs, so the command is disabled by default.
                if (ActiveWorkSpace.SelectedQTPControls() != null && ActiveWorkSpace.SelectedQTPControls().Count > 0)
                {
                    // HasBorderThickness returns non-null when at least one selected control has a
                    // border thickness.
                    if (ActiveWorkSpace.HasBorderThickness(ActiveWorkSpace.SelectedQTPControls()) != null)
                    {
                        e.CanExecute = true;
                    }
                }
            }
            e.Handled = true;

        }

        // advanced border radius

        private void cbAdvancedBorderRadius_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // enable if (a) there is an active workspace (b) there are one or more selected elements
            // and (c) at least one of the selected controls has a BorderRadius value

            if (ActiveWorkSpace != null)
            {
                // Same three-step test as for thickness, using HasBorderRadius.
                if (ActiveWorkSpace.SelectedQTPControls() != null && ActiveWorkSpace.SelectedQTPControls().Count > 0)
                {
                    if (ActiveWorkSpace.HasBorderRadius(ActiveWorkSpace.SelectedQTPControls()) != null)
                    {
                        e.CanExecute = true;
                    }
                }
            }
            e.Handled = true;
        }

        // Set Z-Index

        private void cbSendToBack_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (ActiveWorkSpace != null)
            {
                // Send to back is enabled only when HasZIndex finds a z-index among the selected
                // controls.
                if (ActiveWorkSpace.SelectedQTPControls() != null && ActiveWorkSpace.SelectedQTPControls().Count > 0 && ActiveWorkSpace.HasZIndex(ActiveWorkSpace.SelectedQTPControls()) != null)
                {
                    e.CanExecute = true;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Sets ZIndex to 0 on each matched control, so several controls sent back all share index
        /// 0.
        /// </summary>
        private void cbSendToBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // NEED TO LOOP THROUGH SELECTED CONTROLS AND SET ZINDEX TO ZERO (IF ZINDEX PROPERTY EXISTS)

            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl qtpc = (
                    from o in ActiveWorkSpace.WorkspaceTemplate.QTPControls
                    where o.Id.ToString() == FE.Tag.ToString()
                    select o).FirstOrDefault<QTPControl>();
                if (qtpc != null)
                {
                    // Any exception from setting ZIndex is swallowed, so controls where the
                    // assignment fails are skipped.
                    try
                    {
                        qtpc.ZIndex = 0;
                    }
                    catch
                    {
                    }
                }
            }

            // SET ISDIRTY

            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;

            // Create Undo Point

            ActiveWorkSpace.CreateUndoPoint();

            e.Handled = true;


        }

        /// <summary>
        /// Bring to front has no CanExecute test in this code. It gives each matched control the
        /// value from GetNextZIndex.
        /// </summary>
        private void cbBringToFront_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl qtpc = (
                    from o in ActiveWorkSpace.WorkspaceTemplate.QTPControls
                    where o.Id.ToString() == FE.Tag.ToString()
                    select o).FirstOrDefault<QTPControl>();
                if (qtpc != null)
                {
                    try
                    {
                        // GetNextZIndex is called once per control, in the order of
                        // SelectedElements. Exceptions are swallowed as in send to back.
                        qtpc.ZIndex = ActiveWorkSpace.GetNextZIndex();
                    }
                    catch
                    {
                    }
                }
            }

            // SET ISDIRTY

            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;

            // Create Undo Point

            ActiveWorkSpace.CreateUndoPoint();

            e.Handled = true;


        }

        #endregion



        // new 1.5.4

        #region ------------ PASTE MACRO'S HANDLING -----------

        private void cbPasteSpecialMacros_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // okay if the following exist:
            // 1. Clipboard (and QTPControls first item)
            // 2. Selected Control(s)
            // 3. Either the first selected control differs from the clipboard control,
            //    or more than one is selected and the clipboard holds Macro's

            if (ActiveWorkSpace != null)
            {
                // Paste of macros needs a template, a non-empty selection and a clipboard holding
                // at least one control.
                if (ActiveWorkSpace.WorkspaceTemplate != null)
                {
                    if (ActiveWorkSpace.SelectedQTPControls() != null && ActiveWorkSpace.SelectedQTPControls().Count > 0)
                    {
                        if (MyClipBoard != null && MyClipBoard.QTPControls != null)
                        {
                            // The clipboard must hold at least one control before index 0 is read
                            // below.
                            if (MyClipBoard.QTPControls.Count > 0)
                            {
                                // more than one target selected - must have macro defs

                                if (MyClipBoard.QTPControls[0] != ActiveWorkSpace.SelectedQTPControls()[0]
                                    || (ActiveWorkSpace.SelectedQTPControls().Count > 1 && MyClipBoard.QTPControls[0].QTPMacroDefs != null))
                                {
                                    // Enabled when the first selected control is not the
                                    // clipboard's first control. It is also enabled when two or
                                    // more controls are selected and the clipboard control has a
                                    // macro list, even if the first selected control is the
                                    // source.
                                    e.CanExecute = true;
                                }
                            }
                        }
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Copies the macros of the first clipboard control to each selected control, and skips the
        /// source itself when it is part of the selection.
        /// </summary>
        private void cbPasteSpecialMacros_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // ------------------------
            // transfer the macro's from the first (only) item in the clipboard to all selected controls

            // If they already have macro's then the user should be asked whether to overwrite the macros (Ok/Cancel)

            QTPControl Source = MyClipBoard.QTPControls[0];
            // A source with no macro list shows a message and returns, and nothing changes.
            if (Source.QTPMacroDefs == null)
            {
                MessageBox.Show("The source control does not contain any macro's");
                return;
            }

            // We Don't want to ask until we can establish that there is at least one control in the targets
            // list that has Macros

            bool AskedAlready = false;

            // Targets are visited in selection order. Targets without macros get the paste with no
            // question asked.
            foreach (var Target in ActiveWorkSpace.SelectedQTPControls())
            {
                // Comparing by reference keeps the source from overwriting its own macros.
                if (Target != MyClipBoard.QTPControls[0])
                {
                    // check only if Macro Defs exist
                    if (Target.QTPMacroDefs != null && Target.QTPMacroDefs.Count > 0)
                    {
                        // ask only once
                        if (!AskedAlready)
                        {
                            // The question is asked only when the first target that already has
                            // macros is reached. After OK, AskedAlready stops it from being asked
                            // again.
                            if (MessageBox.Show("Overwrite the existing macros for ALL selected controls?", "Overwrite Macros?", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                            {
                                AskedAlready = true;
                            }
                            else
                            {
                                // Cancel returns at once, without an undo point. Targets handled
                                // earlier in the loop keep the macros they were given.
                                return;
                            }

                        }
                    }
                    // Source.QTPMacroDefs is not assigned directly. Instead each target gets the
                    // list produced by a serialize and deserialize round trip.
                    string SerializedMacros = ActiveWorkSpace.SerializeQTPMacroDefs(Source.QTPMacroDefs);
                    // The serialize and deserialize pair runs once per target, so every target
                    // receives its own result from DeserializeQTPMacroDefsList.
                    List<QTPMacroDef> MacrosToPaste = (List<QTPMacroDef>)ActiveWorkSpace.DeserializeQTPMacroDefsList(SerializedMacros);
                    Target.QTPMacroDefs = MacrosToPaste;
                }
            }

            // SET UNDO POINT

            ActiveWorkSpace.CreateUndoPoint();
            e.Handled = true;
        }

        // END PASTE MACROS


        // NUDGE controls

        private void cbNudgeLeft_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The nudge runs before the parameter is checked, so the controls move even when no
            // parameter is given. Only e.Handled depends on the parameter.
            NudgeControls("Left");
            // A null parameter returns after the nudge and leaves the command unhandled.
            if (e.Parameter == null)
            {
                return;
            }

            e.Handled = true;

        }

        // END NUDGE controls



        #endregion



    }




}
