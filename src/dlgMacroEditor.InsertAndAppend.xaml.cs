/*
 * The dialog loads saved macro events (.qme) or single macro actions (.qma) from disk and merges
 * them into the macro definitions of the current selection, either before or after the actions
 * already there. Each click handler opens a file dialog, loads the file through a fresh
 * QTPEditorWorkSpace, and passes the result with an Append flag to InsertEvent or AddAction. Those
 * methods find the definition whose Event matches cmbSourceEvent, create one if none exists, and
 * then give the changed list back to MacroTree.SelectedMacroDefs. MacroTree_ImportCondition copies
 * the conditions picked in the tree onto the tree's selected action.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for dlgMacroEditor.xaml
    /// </summary>
    public partial class dlgMacroEditor : Window
    {
        #region Events
        /// <summary>
        /// Loads a .qme file and places its actions ahead of any existing actions for the chosen
        /// event; any exception from the dialog, the load or the merge shows the same message box.
        /// </summary>
        private void InsertEvent_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                QTPEditorWorkSpace wrkSpace = new QTPEditorWorkSpace("");
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.DefaultExt = ".qme";
                dlg.Filter = "QwikTouchPro Macro Events (.qme)|*.qme";
                dlg.CheckFileExists = true;
                dlg.CheckPathExists = true;
                // The starting folder is set only when the configured folder exists, so a missing
                // folder leaves the dialog on its own default location.
                if (Directory.Exists(Properties.Settings.Default.ProgramsFolder))
                    dlg.InitialDirectory = Properties.Settings.Default.ProgramsFolder;
                // ShowDialog returns a nullable bool, so cancelling (false) and null both skip
                // loading.
                if (dlg.ShowDialog() == true)
                {
                    string filename = dlg.FileName;
                    QwikTouchProControls.QTPMacroDef loadme = wrkSpace.OpenQTPMacroDefs(filename);
                    // A null result from OpenQTPMacroDefs gives the same message as an exception.
                    if (loadme != null)
                        InsertEvent(loadme,false);
                    else
                        System.Windows.MessageBox.Show("Error opening Macro Def");
                }
            } catch 
            {System.Windows.MessageBox.Show("Error opening Macro Def");
            }
        }

        /// <summary>
        /// Same flow as the insert handler, but passes Append = true so the loaded actions go after
        /// the existing ones.
        /// </summary>
        private void AppendEvent_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                QTPEditorWorkSpace wrkSpace = new QTPEditorWorkSpace("");
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.DefaultExt = ".qme";
                dlg.Filter = "QwikTouchPro Macro Events (.qme)|*.qme";
                dlg.CheckFileExists = true;
                dlg.CheckPathExists = true;
                if (Directory.Exists(Properties.Settings.Default.ProgramsFolder))
                    dlg.InitialDirectory = Properties.Settings.Default.ProgramsFolder;
                if (dlg.ShowDialog() == true)
                {
                    string filename = dlg.FileName;
                    QwikTouchProControls.QTPMacroDef loadme = wrkSpace.OpenQTPMacroDefs(filename);
                    if (loadme != null)
                        InsertEvent(loadme,true);
                    else
                        System.Windows.MessageBox.Show("Error opening Macro Def");
                }
            } catch(Exception)
            {System.Windows.MessageBox.Show("Error opening Macro Def");
            }
        }

        /// <summary>
        /// The target depends on the selected source name: if it ends in ".QTPDS" in any case (for
        /// example "Main.qtpds"), the definitions of SelectedDataSource are changed. Otherwise
        /// every control in _selectedControls is changed. If neither applies, nothing happens. The
        /// length check keeps Substring from failing on names shorter than six characters.
        /// </summary>
        private void InsertEvent(QwikTouchProControls.QTPMacroDef DefToAdd,bool Append)
        {
            string SelName = cmbSource.SelectedItem.ToString();
            if ((SelName.Length >= 6) && (SelName.Substring(SelName.Length - 6, 6).ToUpper() == ".QTPDS"))
            {
                if (SelectedDataSource == null)
                {
                    System.Windows.MessageBox.Show("Error opening DataSource");
                } else 
                {
                    if (SelectedDataSource.MacroDefs != null) MacroTree.SelectedMacroDefs = SelectedDataSource.MacroDefs;
                    if (SelectedDataSource.MacroDefs == null)  SelectedDataSource.MacroDefs = new List<QwikTouchProControls.QTPMacroDef>(); 

                    DefToAdd.Source = SelectedControl.Name;
                    DefToAdd.Event = cmbSourceEvent.SelectedItem.ToString();
                    // Matching uses only the Event name, not Source, and Find returns the first
                    // match.
                    QwikTouchProControls.QTPMacroDef AddTo = SelectedDataSource.MacroDefs.Find(md => md.Event == cmbSourceEvent.SelectedItem.ToString());
                    if (AddTo == null)
                    {
                        // In the data source branch the loaded object itself is stored, with its
                        // Source and Event overwritten, not a copy.
                        SelectedDataSource.MacroDefs.Add(DefToAdd);
                    } else 
                    {
                        if (Append)
                        {
                            // Appending adds the same action instances, so the loaded definition
                            // and the target share them.
                            foreach (QwikTouchProControls.QTPMacroAction A in DefToAdd.Actions)
                                AddTo.Actions.Add(A);
                        } else 
                        {
                            // Walking backwards while inserting at index 0 keeps the loaded order.
                            // For existing [X] and loaded [A,B], inserting B gives [B,X], then
                            // inserting A gives [A,B,X]. An empty loaded list makes the loop run
                            // zero times.
                            for(int i = DefToAdd.Actions.Count; i > 0 ; i--)
                                AddTo.Actions.Insert(0,DefToAdd.Actions[i-1]);
                        }
                    }
                    // The tree is given the list again after the add, because the list may have
                    // been created just above.
                    if (SelectedDataSource.MacroDefs != null) MacroTree.SelectedMacroDefs = SelectedDataSource.MacroDefs;
                }
            }
            else if ((_selectedControls != null) && (_selectedControls.Count > 0))
            {
                foreach (QwikTouchProControls.QTPControl qc in _selectedControls)
                {
                    if (qc.QTPMacroDefs == null) qc.QTPMacroDefs = new List<QwikTouchProControls.QTPMacroDef>();
                    // Source is rewritten on every pass, so after the loop the loaded definition
                    // carries the last control's name.
                    DefToAdd.Source = qc.Name;
                    DefToAdd.Event = cmbSourceEvent.SelectedItem.ToString();
                    QwikTouchProControls.QTPMacroDef AddTo = qc.QTPMacroDefs.Find(md => md.Event == cmbSourceEvent.SelectedItem.ToString());
                    // When a control has no definition for this event, it gets a new list, but the
                    // action objects in it are the same instances shared across all selected
                    // controls.
                    if (AddTo == null)
                    {
                        // Each control gets its own definition, holding the loaded actions.
                        qc.QTPMacroDefs.Add(new QwikTouchProControls.QTPMacroDef() { Source = DefToAdd.Source, Event = DefToAdd.Event, Actions = new List<QwikTouchProControls.QTPMacroAction>(DefToAdd.Actions) });
                    } else 
                    {
                        if (Append)
                        {
                            // As in the data source branch, the same action objects are added to
                            // each control's existing definition.
                            foreach (QwikTouchProControls.QTPMacroAction A in DefToAdd.Actions)
                                AddTo.Actions.Add(A);
                        } else 
                        {
                            for(int i = DefToAdd.Actions.Count; i > 0 ; i--)
                                AddTo.Actions.Insert(0,DefToAdd.Actions[i-1]);
                        }
                    }
                    if (qc.QTPMacroDefs != null) MacroTree.SelectedMacroDefs = SelectedControl.QTPMacroDefs;
                }
            }
        }
        #endregion

        #region Actions
        /// <summary>
        /// Loads one action from a .qma file and puts it first in the chosen event's action list.
        /// </summary>
        private void InsertAction_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                QTPEditorWorkSpace wrkSpace = new QTPEditorWorkSpace("");
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.DefaultExt = ".qma";
                dlg.Filter = "QwikTouchPro Macro Definitions (.qma)|*.qma";
                dlg.CheckFileExists = true;
                dlg.CheckPathExists = true;
                if (Directory.Exists(Properties.Settings.Default.ProgramsFolder))
                    dlg.InitialDirectory = Properties.Settings.Default.ProgramsFolder;
                if (dlg.ShowDialog() == true)
                {
                    string filename = dlg.FileName;
                    // A null action is reported with its own message, while an exception falls to
                    // the catch below.
                    QwikTouchProControls.QTPMacroAction qma = wrkSpace.OpenQTPMacroActions(filename);
                    if (qma != null)
                        AddAction(qma,false);
                    else
                        System.Windows.MessageBox.Show("Error opening Action");
                }
            } catch (Exception)
            {System.Windows.MessageBox.Show("Error opening Macro Def");
            }
        }

        /// <summary>
        /// Same flow as InsertAction_Click, but with Append = true, so the action goes last.
        /// </summary>
        private void AppendAction_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                QTPEditorWorkSpace wrkSpace = new QTPEditorWorkSpace("");
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.DefaultExt = ".qma";
                dlg.Filter = "QwikTouchPro Macro Definitions (.qma)|*.qma";
                dlg.CheckFileExists = true;
                dlg.CheckPathExists = true;
                if (Directory.Exists(Properties.Settings.Default.ProgramsFolder))
                    dlg.InitialDirectory = Properties.Settings.Default.ProgramsFolder;
                if (dlg.ShowDialog() == true)
                {
                    string filename = dlg.FileName;
                    QwikTouchProControls.QTPMacroAction qma = wrkSpace.OpenQTPMacroActions(filename);
                    if (qma != null)
                        AddAction(qma,true);
                    else
                        System.Windows.MessageBox.Show("Error opening Action");
                }
            } catch
            {System.Windows.MessageBox.Show("Error opening Macro Action");
            }
        }

        /// <summary>
        /// Only the first selected control receives the action, and the method returns quietly when
        /// nothing is selected. Unlike InsertEvent, Source here is set from the cmbSource text
        /// rather than the control's Name.
        /// </summary>
        private void AddAction(QwikTouchProControls.QTPMacroAction Action,bool Append)
        {
            if ((_selectedControls == null) || (_selectedControls.Count == 0)) return;
            QwikTouchProControls.QTPControl qc = _selectedControls[0];
            if (qc.QTPMacroDefs == null) qc.QTPMacroDefs = new List<QwikTouchProControls.QTPMacroDef>();
            // Looks up the definition for the selected event; if none exists, an empty one is
            // created and added before its fields are filled in.
            QwikTouchProControls.QTPMacroDef qmd = qc.QTPMacroDefs.Find(md => md.Event == cmbSourceEvent.SelectedItem.ToString());
            if (qmd == null)
            {
                qmd = new QwikTouchProControls.QTPMacroDef();
                qc.QTPMacroDefs.Add(qmd);
            }
            qmd.Source = cmbSource.SelectedItem.ToString();
            qmd.Event = cmbSourceEvent.SelectedItem.ToString();
            // A newly created definition may have no action list, so one is made before the Add or
            // Insert.
            if (qmd.Actions == null) qmd.Actions = new List<QwikTouchProControls.QTPMacroAction>();
            // Append = true adds the action at the end. Otherwise it goes to index 0, so with
            // existing [X] inserting A gives [A,X].
            if (Append)
                qmd.Actions.Add(Action);
            else
                qmd.Actions.Insert(0,Action);
            if (qc.QTPMacroDefs != null)MacroTree.SelectedMacroDefs = qc.QTPMacroDefs;
        }

        /// <summary>
        /// Copies the tree's selected conditions onto its selected action, giving a default
        /// ConditionType of "And" when none is set, and then refreshes the action's condition text.
        /// </summary>
        private void MacroTree_ImportCondition(object sender, RoutedEventArgs e)
        {
            if (MacroTree != null)
            {
                if ((MacroTree.thisSelectedAction != null) && (MacroTree.thisSelectedConditions != null))
                {
                    if (MacroTree.thisSelectedAction.Conditions == null)
                        MacroTree.thisSelectedAction.Conditions = new List<QwikTouchProControls.Filter>();
                    // Upper-casing does not change an empty string, so this test is true only for
                    // a null or empty ConditionType.
                    if ((MacroTree.thisSelectedAction.ConditionType == null)||(MacroTree.thisSelectedAction.ConditionType.ToUpper() == string.Empty))
                        MacroTree.thisSelectedAction.ConditionType = "And";
                    // Conditions are added without checking for duplicates, so importing the same
                    // filter twice lists it twice.
                    foreach (QwikTouchProControls.Filter f in MacroTree.thisSelectedConditions)
                        MacroTree.thisSelectedAction.Conditions.Add(f);
                    string ConditionString = string.Empty;
                    // The display text is rebuilt from all of the action's conditions, one friendly
                    // name per line.
                    foreach (QwikTouchProControls.Filter f in MacroTree.thisSelectedAction.Conditions)
                        ConditionString = ConditionString + f.FriendlyName + System.Environment.NewLine;
                    MacroTree.thisSelectedAction.QTPMacroActionCondition = ConditionString;
                }
            }
            // The tree is given SelectedControl's definitions whether or not any conditions were
            // imported.
            if (SelectedControl.QTPMacroDefs != null) MacroTree.SelectedMacroDefs = SelectedControl.QTPMacroDefs;
        }
        #endregion
    }
}
