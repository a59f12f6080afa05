/*
 * Rebuilds the macro editor's parameter area to match the action text in cmbActions and the target
 * text in cmbTargetControl. It first collapses every panel inside spParameters. It then runs a
 * chain of independent if blocks rather than else-ifs, so one action can make several panels
 * visible; for example, CHANGE URL shows both the browser picker and the URL box. Each run clears
 * and refills the target lists from the QTPControls and QTPTimers of _sourceTemplate. In EditMode,
 * the stored parameters of SelectedAction are written back into the fields; each entry is a
 * "key;value" string whose value is read by splitting on ';'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DorbeNex
{
  public partial class dlgMacroEditor : Window, System.Windows.Markup.IComponentConnector
  {
    /// <summary>
    /// Reads the Text of both combos rather than their selected items, so the result follows
    /// whatever text they hold at the time of the call. Calling it again redoes all the work,
    /// including clearing and refilling every target combo that the current action uses.
    /// </summary>
    private void RefreshAction()
    {
      // Returns with nothing changed while either container is null, so the rest of the method can
      // touch the panels without further checks.
      if (this.spParameters == null || this.gbParameters == null)
        return;
      // The foreach casts every child of spParameters to StackPanel. Collapsing them all first is
      // what stops panels shown for an earlier action from staying visible after the selection
      // changes.
      foreach (System.Windows.Controls.StackPanel child in this.spParameters.Children)
        child.Visibility = System.Windows.Visibility.Collapsed;
      // The group box is shown even when no branch below matches the action, in which case it
      // holds only collapsed panels.
      this.gbParameters.Visibility = System.Windows.Visibility.Visible;
      // list stays empty when no action is selected, it has no parameters, or another action is now
      // chosen, so edit mode restores only the parameters of the action being edited.
      List<string> list = new List<string>();
      // This match against cmbActions.Text is exact and case-sensitive, unlike the upper-cased
      // tests below. A stored action "Show Message" with combo text "SHOW MESSAGE" leaves list
      // empty, and no field is restored.
      if (this.SelectedAction != null && this.SelectedAction.Parameters != null && this.SelectedAction.Action == this.cmbActions.Text)
        list = this.SelectedAction.Parameters;
      // Action names are compared after ToUpper, so "show message" and "Show Message" both select
      // this branch.
      if (this.cmbActions.Text.ToUpper() == "SHOW MESSAGE")
      {
        this.spShowMessage.Visibility = System.Windows.Visibility.Visible;
        // Split with a count of 2 keeps everything after the first ';' as the value, so a message
        // that itself contains semicolons survives. "Message;a;b" yields "a;b", whereas a plain
        // Split would yield only "a".
        if (this.EditMode && list.Count >= 1)
          this.tbMessage.Text = list[0].Split(new char[] { ';' }, 2)[1];
      }
      if (this.cmbActions.Text.ToUpper() == "SHOW PROMPT")
      {
        this.spShowPrompt.Visibility = System.Windows.Visibility.Visible;
        // The already-running panel is not a child of spParameters' visible set by default. Only the
        // show-template branch shows it; the prompt, close and refresh branches hide it.
        this.TemplateAlreadyRunningPanel.Visibility = System.Windows.Visibility.Collapsed;
        if (this.EditMode && list.Count >= 1)
          this.tbPrompt.Text = list[0].Split(new char[] { ';' }, 2)[1];
      }
      if (this.cmbActions.Text.ToUpper() == "SHOW TEMPLATE")
      {
        this.spShowTemplate.Visibility = System.Windows.Visibility.Visible;
        this.TemplateAlreadyRunningPanel.Visibility = System.Windows.Visibility.Visible;
        // A plain Split(';') takes only the text between the first and second ';', so the value is
        // everything after the key up to any further semicolon.
        if (this.EditMode && list.Count > 0)
          this.tbTemplateFileName.Text = list[0].Split(';')[1];
      }
      // Close and refresh by name reuse the show-template panel and its file name box, so all
      // three actions read the template file name from the first stored entry.
      if (this.cmbActions.Text.ToUpper() == "CLOSE TEMPLATE BY NAME")
      {
        this.spShowTemplate.Visibility = System.Windows.Visibility.Visible;
        this.TemplateAlreadyRunningPanel.Visibility = System.Windows.Visibility.Collapsed;
        if (this.EditMode && list.Count > 0)
          this.tbTemplateFileName.Text = list[0].Split(';')[1];
      }
      if (this.cmbActions.Text.ToUpper() == "REFRESH TEMPLATE BY NAME")
      {
        this.spShowTemplate.Visibility = System.Windows.Visibility.Visible;
        this.TemplateAlreadyRunningPanel.Visibility = System.Windows.Visibility.Collapsed;
        if (this.EditMode && list.Count > 0)
          this.tbTemplateFileName.Text = list[0].Split(';')[1];
      }
      if (this.cmbActions.Text.ToUpper() == "SEND TEXT")
      {
        this.spSendText.Visibility = System.Windows.Visibility.Visible;
        // This branch also skips restoring when the first entry is an empty string, leaving tbText
        // as it was.
        if (this.EditMode && list != null && list.Count > 0 && list[0] != "")
          this.tbText.Text = list[0].Split(new char[] { ';' }, 2)[1];
      }
      if (this.cmbActions.Text.ToUpper() == "SEND CODE")
      {
        this.spSendCode.Visibility = System.Windows.Visibility.Visible;
        if (this.EditMode)
        {
          // SEND CODE stores two entries: the first holds the modifiers and the second the keys,
          // each as a comma-separated list after ';'. For example, "Modifiers;Ctrl,Shift" sets
          // Modifiers to the two items "Ctrl" and "Shift".
          if (list.Count >= 1)
          {
            string[] parts = list[0].Split(';');
            if (parts.Length > 0)
            {
              string[] names = parts[1].Split(',');
              List<string> modifiers = new List<string>();
              foreach (string name in names)
                modifiers.Add(name);
              this.kccSendCode.Modifiers = modifiers;
              this.kccSendCode.AddModifiersLabel();
            }
          }
          // The keys entry is optional. With only one stored entry, the modifiers are restored and
          // kccSendCode.Keys is left unchanged.
          if (list.Count >= 2)
          {
            string[] parts = list[1].Split(';');
            if (parts.Length > 0)
            {
              string[] names = parts[1].Split(',');
              List<string> keys = new List<string>();
              foreach (string name in names)
                keys.Add(name);
              this.kccSendCode.Keys = keys;
              this.kccSendCode.AddKeysLabel();
            }
          }
        }
      }
      if (this.cmbActions.Text.ToUpper() == "SEND PAUSE")
      {
        this.spSendPause.Visibility = System.Windows.Visibility.Visible;
        // The pause value is copied as text into tbPause; no number is parsed at this point.
        if (this.EditMode && list.Count >= 1)
          this.tbPause.Text = list[0].Split(';')[1];
      }
      if (this.cmbActions.Text.ToUpper() == "PLAY SOUND")
      {
        this.spPlaySound.Visibility = System.Windows.Visibility.Visible;
        if (this.EditMode && list.Count >= 1)
          this.tbSound.Text = list[0].Split(';')[1];
      }
      // Eleven video commands share one panel that lists the template's Video controls as targets.
      if (this.cmbActions.Text.ToUpper() == "PLAY" || this.cmbActions.Text.ToUpper() == "PAUSE" || this.cmbActions.Text.ToUpper() == "STOP VIDEO" || this.cmbActions.Text.ToUpper() == "BACK" || this.cmbActions.Text.ToUpper() == "FORWARD" || this.cmbActions.Text.ToUpper() == "VOLUMEUP" || this.cmbActions.Text.ToUpper() == "VOLUMEDOWN" || this.cmbActions.Text.ToUpper() == "MUTE" || this.cmbActions.Text.ToUpper() == "HALF" || this.cmbActions.Text.ToUpper() == "FULL" || this.cmbActions.Text.ToUpper() == "CHANGE VIDEO")
      {
        this.spVideo.Visibility = System.Windows.Visibility.Visible;
        // Clearing before refilling keeps repeated calls from piling up duplicate names.
        this.cmbVideoSources.Items.Clear();
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("Video", this._sourceTemplate.QTPControls))
          this.cmbVideoSources.Items.Add(control.Name);
        // Selecting the first item gives a new action a default target; in edit mode the stored
        // target overrides it just below.
        if (this.cmbVideoSources.Items.Count > 0)
          this.cmbVideoSources.SelectedIndex = 0;
        if (this.EditMode && list.Count >= 1)
        {
          // The stored name is appended before Text is set to it, so the name is among the items
          // even when the template no longer holds that control. When the control still exists,
          // its name appears twice in the list.
          this.cmbVideoSources.Items.Add(list[0].Split(';')[1]);
          this.cmbVideoSources.Text = list[0].Split(';')[1];
        }
      }
      // For CHANGE VIDEO the target name has already been restored by the branch above.
      if (this.cmbActions.Text.ToUpper() == "CHANGE VIDEO")
      {
        // The replacement file name is the second entry; the first entry, the video control, was
        // restored by the video branch above.
        this.spVideoSource.Visibility = System.Windows.Visibility.Visible;
        if (this.EditMode)
        {
          if (list.Count >= 2)
            this.tbNewVideoSourceFileName.Text = list[1].Split(';')[1];
        }
      }
      // Both actions target a Text or HeaderText control; only CHANGE TEXT needs the text group
      // box, so DELETE LAST CHAR collapses it.
      if (this.cmbActions.Text.ToUpper() == "CHANGE TEXT" || this.cmbActions.Text.ToUpper() == "DELETE LAST CHAR")
      {
        this.spTextSource.Visibility = System.Windows.Visibility.Visible;
        if (this.cmbActions.Text.ToUpper() == "CHANGE TEXT")
          this.gbTextControlText.Visibility = System.Windows.Visibility.Visible;
        else
          this.gbTextControlText.Visibility = System.Windows.Visibility.Collapsed;
        this.cmbTextControls.Items.Clear();
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("Text", this._sourceTemplate.QTPControls))
          this.cmbTextControls.Items.Add(control.Name);
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("HeaderText", this._sourceTemplate.QTPControls))
          this.cmbTextControls.Items.Add(control.Name);
        if (this.cmbTextControls.Items.Count > 0)
          this.cmbTextControls.SelectedIndex = 0;
        if (this.EditMode)
        {
          if (list.Count >= 1)
          {
            this.cmbTextControls.Items.Add(list[0].Split(';')[1]);
            this.cmbTextControls.Text = list[0].Split(';')[1];
          }
          // The text and append flag are restored only when all three entries exist.
          // Convert.ToBoolean accepts "True" or "False" in any letter case and throws
          // FormatException on other text.
          if (list.Count >= 3)
          {
            // Split with a count of 2 keeps any semicolons inside the replacement text.
            this.tbChangeText.Text = list[1].Split(new char[] { ';' }, 2)[1];
            this.chkAppendText.IsChecked = Convert.ToBoolean(list[2].Split(';')[1]);
          }
        }
      }
      if (this.cmbActions.Text.ToUpper() == "CHANGE IMAGE")
      {
        this.spImageSource.Visibility = System.Windows.Visibility.Visible;
        this.cmbImageControls.Items.Clear();
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("Image", this._sourceTemplate.QTPControls))
          this.cmbImageControls.Items.Add(control.Name);
        if (this.cmbImageControls.Items.Count > 0)
          this.cmbImageControls.SelectedIndex = 0;
        // Both entries are required here; a stored action holding only the control name restores
        // nothing, and the default first image control stays selected.
        if (this.EditMode && list.Count >= 2)
        {
          this.cmbImageControls.Items.Add(list[0].Split(';')[1]);
          this.cmbImageControls.Text = list[0].Split(';')[1];
          this.tbChangeImageFileName.Text = list[1].Split(';')[1];
        }
      }
      if (this.cmbActions.Text.ToUpper() == "CHANGE TEMPLATE")
      {
        this.spChangeTemplate.Visibility = System.Windows.Visibility.Visible;
        this.cmbTemplateViewers.Items.Clear();
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("TEMPLATEVIEWER", this._sourceTemplate.QTPControls))
          this.cmbTemplateViewers.Items.Add(control.Name);
        if (this.cmbTemplateViewers.Items.Count > 0)
          this.cmbTemplateViewers.SelectedIndex = 0;
        // Six entries, in order: viewer name, template file, then the fade, wipe, misc1 and misc2
        // flags. With fewer than six entries, none of them is restored.
        if (this.EditMode && list.Count >= 6)
        {
          this.cmbTemplateViewers.Items.Add(list[0].Split(';')[1]);
          this.cmbTemplateViewers.Text = list[0].Split(';')[1];
          this.tbChangeTemplateFileName.Text = list[1].Split(';')[1];
          this.chkFadeTransitions.IsChecked = Convert.ToBoolean(list[2].Split(';')[1]);
          this.chkWipeTransitions.IsChecked = Convert.ToBoolean(list[3].Split(';')[1]);
          this.chkMisc1Transitions.IsChecked = Convert.ToBoolean(list[4].Split(';')[1]);
          this.chkMisc2Transitions.IsChecked = Convert.ToBoolean(list[5].Split(';')[1]);
        }
      }
      if (this.cmbActions.Text.ToUpper() == "CHANGE OPACITY")
      {
        this.spChangeOpacity.Visibility = System.Windows.Visibility.Visible;
        this.cmbControlsToAdjust.Items.Clear();
        // Every control of the template, whatever its type, is offered for opacity; printing below
        // does the same.
        foreach (QwikTouchProControls.QTPControl control in this._sourceTemplate.QTPControls)
          this.cmbControlsToAdjust.Items.Add(control.Name);
        if (this.cmbControlsToAdjust.Items.Count > 0)
          this.cmbControlsToAdjust.SelectedIndex = 0;
        if (this.EditMode && list.Count >= 1)
        {
          this.cmbControlsToAdjust.Items.Add(list[0].Split(';')[1]);
          this.cmbControlsToAdjust.Text = list[0].Split(';')[1];
          // The opacity value is optional and copied as text; with one entry only the control is
          // restored.
          if (list.Count >= 2)
            this.tbOpacity.Text = list[1].Split(';')[1];
        }
      }
      if (this.cmbActions.Text.ToUpper() == "PRINT CONTROL")
      {
        this.spPrintControl.Visibility = System.Windows.Visibility.Visible;
        this.cmbControlsToPrint.Items.Clear();
        foreach (QwikTouchProControls.QTPControl control in this._sourceTemplate.QTPControls)
          this.cmbControlsToPrint.Items.Add(control.Name);
        if (this.cmbControlsToPrint.Items.Count > 0)
          this.cmbControlsToPrint.SelectedIndex = 0;
        if (this.EditMode && list.Count >= 1)
        {
          this.cmbControlsToPrint.Items.Add(list[0].Split(';')[1]);
          this.cmbControlsToPrint.Text = list[0].Split(';')[1];
        }
      }
      // Ten browser commands share one panel. Both WEBBROWSER and ABROWSER controls are listed,
      // WEBBROWSER ones first.
      if (this.cmbActions.Text.ToUpper() == "RELOAD PAGE" || this.cmbActions.Text.ToUpper() == "CHANGE URL" || this.cmbActions.Text.ToUpper() == "NEXT PAGE" || this.cmbActions.Text.ToUpper() == "PREVIOUS PAGE" || this.cmbActions.Text.ToUpper() == "FOCUS PAGE" || this.cmbActions.Text.ToUpper() == "NAVIGATE TO STRING" || this.cmbActions.Text.ToUpper() == "ZOOM IN" || this.cmbActions.Text.ToUpper() == "ZOOM OUT" || this.cmbActions.Text.ToUpper() == "HOME PAGE" || this.cmbActions.Text.ToUpper() == "RESET ZOOM")
      {
        this.spWebBrowsers.Visibility = System.Windows.Visibility.Visible;
        this.cmbWebBrowsers.Items.Clear();
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("WEBBROWSER", this._sourceTemplate.QTPControls))
          this.cmbWebBrowsers.Items.Add(control.Name);
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("ABROWSER", this._sourceTemplate.QTPControls))
          this.cmbWebBrowsers.Items.Add(control.Name);
        if (this.cmbWebBrowsers.Items.Count > 0)
          this.cmbWebBrowsers.SelectedIndex = 0;
        if (this.EditMode && list.Count >= 1)
        {
          this.cmbWebBrowsers.Items.Add(list[0].Split(';')[1]);
          this.cmbWebBrowsers.Text = list[0].Split(';')[1];
        }
      }
      if (this.cmbActions.Text.ToUpper() == "CHANGE URL")
      {
        // CHANGE URL also ran the browser branch above, which restored list[0]; the URL itself is
        // the second entry.
        this.spWebBrowserURL.Visibility = System.Windows.Visibility.Visible;
        if (this.EditMode && list.Count >= 2)
          this.tbChangeBrowserURL.Text = list[1].Split(';')[1];
      }
      if (this.cmbActions.Text.ToUpper() == "NAVIGATE TO STRING")
      {
        this.spWebBrowserStream.Visibility = System.Windows.Visibility.Visible;
        if (this.EditMode && list.Count >= 2)
          this.tbChangeBrowserString.Text = list[1].Split(new char[] { ';' }, 2)[1];
      }
      // For these seven commands, the program list is not built from control names. It is gathered
      // from the first parameter of macro actions already defined on the controls that
      // FindQTPControlsByMacroTarget returns for "Programs".
      if (this.cmbActions.Text.ToUpper() == "MOVE PROGRAM" || this.cmbActions.Text.ToUpper() == "OPEN PROGRAM" || this.cmbActions.Text.ToUpper() == "CLOSE PROGRAM" || this.cmbActions.Text.ToUpper() == "ACTIVATE PROGRAM" || this.cmbActions.Text.ToUpper() == "MINIMIZE PROGRAM" || this.cmbActions.Text.ToUpper() == "MAXIMIZE PROGRAM" || this.cmbActions.Text.ToUpper() == "SET ACTIVE PROGRAM")
      {
        this.spPrograms.Visibility = System.Windows.Visibility.Visible;
        this.cmbPrograms.Items.Clear();
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByMacroTarget("Programs", this._sourceTemplate.QTPControls))
        {
          foreach (QwikTouchProControls.QTPMacroDef qtpMacroDef in control.QTPMacroDefs)
          {
            foreach (QwikTouchProControls.QTPMacroAction qtpMacroAction in qtpMacroDef.Actions)
            {
              bool alreadyListed = false;
              // Only actions whose first parameter key is PROGRAM, in any letter case, contribute
              // a name. Two actions that both hold "Program;editor.exe" add "editor.exe" once,
              // because each name is first compared against the items already in the combo.
              if (qtpMacroAction.Parameters.Count > 0 && qtpMacroAction.Parameters[0].Split(';')[0].ToUpper() == "PROGRAM")
              {
                foreach (string program in this.cmbPrograms.Items)
                {
                  if (program == qtpMacroAction.Parameters[0].Split(';')[1])
                    alreadyListed = true;
                }
                if (!alreadyListed)
                  this.cmbPrograms.Items.Add(qtpMacroAction.Parameters[0].Split(';')[1]);
              }
            }
          }
        }
        if (this.EditMode && list.Count >= 1)
        {
          this.cmbPrograms.Items.Add(list[0].Split(';')[1]);
          this.cmbPrograms.Text = list[0].Split(';')[1];
          // The full program form has five entries: program name, the open, activate and move
          // default flags, and the default window name at index 4.
          if (list.Count >= 5)
          {
            this.chkOpenDefaultProgram.IsChecked = Convert.ToBoolean(list[1].Split(';')[1]);
            this.chkActiveDefaultProgram.IsChecked = Convert.ToBoolean(list[2].Split(';')[1]);
            this.chkMoveDefaultProgram.IsChecked = Convert.ToBoolean(list[3].Split(';')[1]);
            // For SET ACTIVE PROGRAM, the branch further down clears and refills this same combo
            // and then sets list[4] again.
            this.cmbDefaultProgramWindows.Text = list[4].Split(';')[1];
          }
        }
      }
      if (this.cmbActions.Text.ToUpper() == "MOVE PROGRAM")
      {
        this.spMoveProgram.Visibility = System.Windows.Visibility.Visible;
        this.cmbProgramWindows.Items.Clear();
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("ProgramWindow", this._sourceTemplate.QTPControls))
          this.cmbProgramWindows.Items.Add(control.Name);
        if (this.cmbProgramWindows.Items.Count > 0)
          this.cmbProgramWindows.SelectedIndex = 0;
        // For MOVE PROGRAM, the target window is the second entry, after the program name restored
        // above.
        if (this.EditMode && list.Count >= 2)
        {
          this.cmbProgramWindows.Items.Add(list[1].Split(';')[1]);
          this.cmbProgramWindows.Text = list[1].Split(';')[1];
        }
      }
      if (this.cmbActions.Text.ToUpper() == "SET ACTIVE PROGRAM")
      {
        this.spSetDefaultProgram.Visibility = System.Windows.Visibility.Visible;
        this.cmbDefaultProgramWindows.Items.Clear();
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("ProgramWindow", this._sourceTemplate.QTPControls))
          this.cmbDefaultProgramWindows.Items.Add(control.Name);
        if (this.cmbDefaultProgramWindows.Items.Count > 0)
          this.cmbDefaultProgramWindows.SelectedIndex = 0;
        // The default window is read from index 4, the same slot the programs branch used, so both
        // places agree on the five-entry layout.
        if (this.EditMode && list.Count >= 5)
        {
          this.cmbDefaultProgramWindows.Items.Add(list[4].Split(';')[1]);
          this.cmbDefaultProgramWindows.Text = list[4].Split(';')[1];
        }
      }
      // Twelve grid commands share one panel listing the template's DATAGRID controls.
      if (this.cmbActions.Text.ToUpper() == "SELECT FIRST ROW" || this.cmbActions.Text.ToUpper() == "SELECT NEXT ROW" || this.cmbActions.Text.ToUpper() == "SELECT PREVIOUS ROW" || this.cmbActions.Text.ToUpper() == "SELECT LAST ROW" || this.cmbActions.Text.ToUpper() == "SELECT CURRENT ROW" || this.cmbActions.Text.ToUpper() == "SELECT ROW NUMBER" || this.cmbActions.Text.ToUpper() == "SCROLL TO FIRST ROW" || this.cmbActions.Text.ToUpper() == "SCROLL TO NEXT ROW" || this.cmbActions.Text.ToUpper() == "SCROLL TO PREVIOUS ROW" || this.cmbActions.Text.ToUpper() == "SCROLL TO LAST ROW" || this.cmbActions.Text.ToUpper() == "SCROLL TO SELECTED ROW" || this.cmbActions.Text.ToUpper() == "SCROLL TO ROW NUMBER")
      {
        this.spDataGrid.Visibility = System.Windows.Visibility.Visible;
        this.cmbDataGrids.Items.Clear();
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("DATAGRID", this._sourceTemplate.QTPControls))
          this.cmbDataGrids.Items.Add(control.Name);
        if (this.cmbDataGrids.Items.Count > 0)
          this.cmbDataGrids.SelectedIndex = 0;
        if (this.EditMode && list.Count >= 1)
        {
          this.cmbDataGrids.Items.Add(list[0].Split(';')[1]);
          this.cmbDataGrids.Text = list[0].Split(';')[1];
        }
      }
      if (this.cmbActions.Text.ToUpper() == "SET ROW FILTER")
      {
        this.spSetRowFilter.Visibility = System.Windows.Visibility.Visible;
        this.cmbDataControls.Items.Clear();
        // The template's FileName is written to a hidden text box each time this branch runs.
        this.tbHiddenSourceTemplateName.Text = this._sourceTemplate.FileName;
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("DataGrid", this._sourceTemplate.QTPControls))
          this.cmbDataControls.Items.Add(control.Name);
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("DataList", this._sourceTemplate.QTPControls))
          this.cmbDataControls.Items.Add(control.Name);
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("DataView", this._sourceTemplate.QTPControls))
          this.cmbDataControls.Items.Add(control.Name);
        if (this.cmbDataControls.Items.Count > 0)
          this.cmbDataControls.SelectedIndex = 0;
        if (this.EditMode)
        {
          // There are two stored forms. When SelectedAction carries RowFilters, the filter list
          // and its AND or OR mode are restored, and the four-entry form is not read. list.Count
          // >= 1 already implies SelectedAction is non-null, because list is filled only from it.
          if (list.Count >= 1 && this.SelectedAction.RowFilters != null && this.SelectedAction.RowFilters.Count > 0)
          {
            this.cmbDataControls.Items.Add(list[0].Split(';')[1]);
            this.cmbDataControls.Text = list[0].Split(';')[1];
            // Clearing ItemsSource and assigning a new list built from RowFilters gives the list
            // box its own collection. Adding or removing items there leaves
            // SelectedAction.RowFilters unchanged.
            this.lbRowFilters.ItemsSource = null;
            this.lbRowFilters.ItemsSource = new List<QwikTouchProControls.Filter>(this.SelectedAction.RowFilters);
            // Any RowFilterType other than AND, compared without regard to case, checks rbOr.
            if (this.SelectedAction.RowFilterType.ToUpper() == "AND")
              this.rbAdd.IsChecked = true;
            else
              this.rbOr.IsChecked = true;
          }
          else if (list != null && list.Count >= 4)
          {
            // The single-filter form has four entries: data control, column, operator and value;
            // each combo gets its stored value added as an item before Text is set.
            this.cmbDataControls.Items.Add(list[0].Split(';')[1]);
            this.cmbDataControls.Text = list[0].Split(';')[1];
            this.cmbDataControlColumns.Items.Add(list[1].Split(';')[1]);
            this.cmbDataControlColumns.Text = list[1].Split(';')[1];
            this.cmbOperators.Items.Add(list[2].Split(';')[1]);
            this.cmbOperators.Text = list[2].Split(';')[1];
            this.tbValue.Text = list[3].Split(';')[1];
            this.RefreshDataControlLabel.Visibility = System.Windows.Visibility.Visible;
          }
        }
      }
      // SELECT DATAVIEW INDEX shows its own panel here and also matches the data-view selection
      // branch and the index branch below.
      if (this.cmbActions.Text.ToUpper() == "SELECT DATAVIEW INDEX")
        this.spDataViewByIndex.Visibility = System.Windows.Visibility.Visible;
      // Twelve data-view commands share one panel listing DataList controls first, then DataView
      // controls.
      if (this.cmbActions.Text.ToUpper() == "SELECT ALL DATAVIEW ROWS" || this.cmbActions.Text.ToUpper() == "SELECT NO DATAVIEW ROWS" || this.cmbActions.Text.ToUpper() == "SELECT DATAVIEW FIRST" || this.cmbActions.Text.ToUpper() == "SELECT DATAVIEW PREVIOUS" || this.cmbActions.Text.ToUpper() == "SELECT DATAVIEW NEXT" || this.cmbActions.Text.ToUpper() == "SELECT DATAVIEW LAST" || this.cmbActions.Text.ToUpper() == "SELECT DATAVIEW INDEX" || this.cmbActions.Text.ToUpper() == "SCROLL DATAVIEW TO FIRST" || this.cmbActions.Text.ToUpper() == "SCROLL DATAVIEW TO NEXT" || this.cmbActions.Text.ToUpper() == "SCROLL DATAVIEW TO PREVIOUS" || this.cmbActions.Text.ToUpper() == "SCROLL DATAVIEW TO LAST" || this.cmbActions.Text.ToUpper() == "SCROLL DATAVIEW TO INDEX")
      {
        this.spSelectDataViewRows.Visibility = System.Windows.Visibility.Visible;
        this.cmbDataControlsSelectRows.Items.Clear();
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("DataList", this._sourceTemplate.QTPControls))
          this.cmbDataControlsSelectRows.Items.Add(control.Name);
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("DataView", this._sourceTemplate.QTPControls))
          this.cmbDataControlsSelectRows.Items.Add(control.Name);
        if (this.cmbDataControlsSelectRows.Items.Count > 0)
          this.cmbDataControlsSelectRows.SelectedIndex = 0;
        if (this.EditMode && list != null && list.Count > 0)
        {
          if (list[0].Split(';').Length > 0)
          {
            this.cmbDataControlsSelectRows.Items.Add(list[0].Split(';')[1]);
            this.cmbDataControlsSelectRows.Text = list[0].Split(';')[1];
          }
        }
      }
      // Row-number commands store the row text and spinner value as the second and third entries.
      // Outside edit mode, both are reset so a new action starts blank instead of keeping values
      // typed for an earlier one.
      if (this.cmbActions.Text.ToUpper() == "SELECT ROW NUMBER" || this.cmbActions.Text.ToUpper() == "SCROLL TO ROW NUMBER")
      {
        this.spDataGridByRow.Visibility = System.Windows.Visibility.Visible;
        if (this.EditMode)
        {
          if (list != null && list.Count >= 3)
          {
            this.tbDataGridRowNumber.Text = list[1].Split(';')[1];
            // Convert.ToDecimal parses the stored text using the current culture's number format.
            this.DataGridRowSpinner.Value = Convert.ToDecimal(list[2].Split(';')[1]);
          }
        }
        else
        {
          this.tbDataGridRowNumber.Text = "";
          this.DataGridRowSpinner.Value = 0M;
        }
      }
      // The same three-entry layout as the row-number branch, applied to the data-view index
      // fields.
      if (this.cmbActions.Text.ToUpper() == "SELECT DATAVIEW INDEX")
      {
        if (this.EditMode)
        {
          if (list != null && list.Count >= 3)
          {
            this.tbDataViewIndexNumber.Text = list[1].Split(';')[1];
            this.DataViewIndexSpinner.Value = Convert.ToDecimal(list[2].Split(';')[1]);
          }
        }
        else
        {
          this.tbDataViewIndexNumber.Text = "";
          this.DataViewIndexSpinner.Value = 0M;
        }
      }
      if (this.cmbActions.Text.ToUpper() == "REFRESH DATAVIEW")
      {
        this.spRefreshDataView.Visibility = System.Windows.Visibility.Visible;
        this.cmbDataControlsRDV.Items.Clear();
        // As with SET ROW FILTER, the template's FileName is copied into a hidden text box on
        // every run.
        this.tbHiddenSourceTemplateNameRDV.Text = this._sourceTemplate.FileName;
        foreach (QwikTouchProControls.QTPControl control in this.FindQTPControlsByType("DataView", this._sourceTemplate.QTPControls))
          this.cmbDataControlsRDV.Items.Add(control.Name);
        if (this.cmbDataControlsRDV.Items.Count > 0)
          this.cmbDataControlsRDV.SelectedIndex = 0;
        if (this.EditMode && list.Count >= 1)
        {
          this.cmbDataControlsRDV.Items.Add(list[0].Split(';')[1]);
          this.cmbDataControlsRDV.Text = list[0].Split(';')[1];
        }
      }
      // From here on, the branches test cmbTargetControl rather than cmbActions. These panels
      // depend on the targeted control and can appear alongside an action panel.
      if (this.cmbTargetControl.Text.ToUpper() == "TIMER")
      {
        this.spTimers.Visibility = System.Windows.Visibility.Visible;
        this.cmbTimers.Items.Clear();
        // The timer list is filled only when the template and its timer list exist and are
        // non-empty; otherwise the combo stays empty, and no first item is preselected.
        if (this._sourceTemplate != null && this._sourceTemplate.QTPTimers != null && this._sourceTemplate.QTPTimers.Count > 0)
        {
          foreach (QwikTouchProControls.QTPTimer qtpTimer in this._sourceTemplate.QTPTimers)
            this.cmbTimers.Items.Add(qtpTimer.Name);
        }
        if (this.EditMode && list.Count >= 1)
        {
          this.cmbTimers.Items.Add(list[0].Split(';')[1]);
          this.cmbTimers.Text = list[0].Split(';')[1];
        }
      }
      if (this.cmbTargetControl.Text.ToUpper() == "FOLDER DATASOURCE")
      {
        this.spFolderDataSource.Visibility = System.Windows.Visibility.Visible;
        if (this.EditMode && list != null && list.Count >= 1)
        {
          // The folder name is restored only when the first entry contains exactly one ';' and
          // therefore splits into two parts.
          if (list[0].Split(';').Length == 2)
            this.tbFolderDataSourceName.Text = list[0].Split(';')[1];
        }
      }
      if (this.cmbTargetControl.Text.ToUpper() == "CSV DATASOURCE")
      {
        this.spCSVDataSource.Visibility = System.Windows.Visibility.Visible;
        if (this.EditMode && list.Count >= 1)
          this.tbCSVDataSourceName.Text = list[0].Split(';')[1];
      }
      if (this.cmbTargetControl.Text.ToUpper() == "ELECTRONIC SCALE DATASOURCE")
      {
        this.spSerialScaleDataSource.Visibility = System.Windows.Visibility.Visible;
        if (this.EditMode && list.Count >= 1)
          this.tbSerialScaleDataSourceName.Text = list[0].Split(';')[1];
      }
      // The test is inverted with an early return; because this is the final step, returning here
      // is the same as skipping the poker clock branch.
      if (!(this.cmbTargetControl.Text.ToUpper() == "POKER CLOCK"))
        return;
      this.spPokerClockDataSource.Visibility = System.Windows.Visibility.Visible;
      // Outside edit mode, or with no stored entry, the panel is shown and the name box is left as
      // it is.
      if (!this.EditMode || list.Count < 1)
        return;
      this.tbPokerClockDataSourceName.Text = list[0].Split(';')[1];
    }
  }
}
