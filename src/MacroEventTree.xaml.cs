/*
 * Shows a list of macro definitions as a tree and lets the user reorder, delete, edit, export and
 * import conditions for their actions. Assigning SelectedMacroDefs rebuilds the tree: one
 * top-level node per definition, headed by its Event string, with its actions as children in list
 * order, and condition and parameter nodes beneath each action. Every button handler finds the
 * definition whose Event equals the selected node's parent header, then uses the action node's
 * position among its siblings as the index into Actions. This works only because AddMacros adds
 * action nodes in the same order as the Actions list. Edit, import and event export store the
 * selection in public members and then raise a bubbling routed event for a host to handle, while
 * ExportSelectionMacroPart writes the chosen object to a file itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for MacroEventTree.xaml
    /// </summary>
    public partial class MacroEventTree : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Each of the three events is raised from this control through RaiseEvent and bubbles, so
        /// a handler can be attached here or on any ancestor element.
        /// </summary>
        public static readonly RoutedEvent EditMacroEvent =
            EventManager.RegisterRoutedEvent("EditMacro", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Button));
        public static readonly RoutedEvent ImportConditionEvent =
            EventManager.RegisterRoutedEvent("ImportCondition", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Button));
        public static readonly RoutedEvent ExportMacroEvent =
            EventManager.RegisterRoutedEvent("ExportMacro", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Button));
        /// <summary>
        /// Set just before EditMacro or ImportCondition is raised, so handlers read the definition,
        /// action and action node that were selected when the button was clicked.
        /// </summary>
        public QwikTouchProControls.QTPMacroDef thisSelectedMacroDef;
        public QwikTouchProControls.QTPMacroAction thisSelectedAction;
        /// <summary>
        /// Assigned only by AddConditions, with the list loaded from the chosen file, before
        /// ImportCondition is raised.
        /// </summary>
        public List<QwikTouchProControls.Filter> thisSelectedConditions;
        public TreeViewItem thisSelectedEvent;
        public TreeViewItem thisSelectedTreeviewAction;
        /// <summary>
        /// Holds the caller's own list reference. Delete, Up and Down change it in place, so the
        /// caller's list sees those edits without another assignment.
        /// </summary>
        private List<QwikTouchProControls.QTPMacroDef> _selectedMacroDefs;

        public MacroEventTree()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler EditMacro
        {
            add { AddHandler(EditMacroEvent, value); }
            remove { RemoveHandler(EditMacroEvent, value); }
        }
        public event RoutedEventHandler ExportMacro
        {
            add { AddHandler(ExportMacroEvent, value); }
            remove { RemoveHandler(ExportMacroEvent, value); }
        }
        public event RoutedEventHandler ImportCondition
        {
            add { AddHandler(ImportConditionEvent, value); }
            remove { RemoveHandler(ImportConditionEvent, value); }
        }
        /// <summary>
        /// Set by ExportEvent_Click to the selected top-level event node. It is null when the
        /// selection is not a top-level node.
        /// </summary>
        public TreeViewItem SelectedNode
        {
            get;
            set;
        }
        /// <summary>
        /// Every assignment rebuilds the whole tree, so assigning the same list again redraws it
        /// after outside changes.
        /// </summary>
        public List<QwikTouchProControls.QTPMacroDef> SelectedMacroDefs
        {
            get
            {
                return _selectedMacroDefs;
            }
            set
            {
                _selectedMacroDefs = value;
                AddMacros();
            }
        }
        public double TreeViewWidth
        {
            set
            {
                tvMacroTree.Width = value;
            }
        }
        public Visibility EditControlsVisible
        {
            set
            {
                bEditMacro.Visibility = value;
            }
        }
        public Visibility ExportControlsVisible
        {
            set
            {
                bExport.Visibility = value;
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// With a null or empty list the tree is cleared and hidden and the placeholder text is
        /// shown. Otherwise the tree is cleared and refilled from scratch. Action nodes are added
        /// in Actions order, and the button handlers depend on that to map node positions back to
        /// list indices.
        /// </summary>
        private void AddMacros()
        {
            if (_selectedMacroDefs == null || _selectedMacroDefs.Count == 0)
            {
                tvMacroTree.Items.Clear();
                tbNoMacros.Visibility = Visibility.Visible;
                tvMacroTree.Visibility = Visibility.Hidden;
                return;
            }
            tbNoMacros.Visibility = Visibility.Hidden;
            tvMacroTree.Visibility = Visibility.Visible;
            tvMacroTree.Items.Clear();
            foreach (QwikTouchProControls.QTPMacroDef md in _selectedMacroDefs)
            {
                TreeViewItem tviMacroDef = new TreeViewItem();
                tviMacroDef.IsExpanded = true;
                tviMacroDef.Header = md.Event;
                foreach (QwikTouchProControls.QTPMacroAction mda in md.Actions)
                {
                    AddAction(tviMacroDef, mda);
                }
                tvMacroTree.Items.Add(tviMacroDef);
            }
        }
        /// <summary>
        /// Builds one action node with an optional "Condition" child and an optional parameter
        /// child. The condition child always comes before the parameter child when both exist.
        /// </summary>
        private void AddAction(TreeViewItem tviMacroDef, QwikTouchProControls.QTPMacroAction QTPAction)
        {
            TreeViewItem tviAction = new TreeViewItem();
            tviAction.IsExpanded = true;
            if (QTPAction.RemoteIP != "" && QTPAction.RemoteIP != "0.0.0.0")
            {
                tviAction.Header = QTPAction.Action + "  (" + QTPAction.RemoteIP + ")";
            }
            else
            {
                tviAction.Header = QTPAction.Action;
            }
            tviMacroDef.Items.Add(tviAction);
            // The filter list takes priority. The string condition is shown only when there are no
            // filters. The condition node is attached inside each branch, so a string condition
            // that fails to parse leaves the action with no condition node.
            if ((QTPAction.Conditions != null && QTPAction.Conditions.Count > 0) || QTPAction.QTPMacroActionCondition != string.Empty)
            {
                TreeViewItem tviConditions = new TreeViewItem();
                tviConditions.Header = "Condition";
                if (QTPAction.Conditions != null && QTPAction.Conditions.Count > 0)
                {
                    string thisCondition = string.Empty;
                    int i = 0;
                    // Joins the filters into one text item, putting ConditionType and a line break
                    // between neighbours but not after the last one. For example, filters A, B and
                    // C with ConditionType "AND" give "A  AND", "B  AND" and "C" on three lines.
                    foreach (QwikTouchProControls.Filter filter in QTPAction.Conditions)
                    {
                        thisCondition += filter.FriendlyName;
                        if (i < QTPAction.Conditions.Count - 1)
                        {
                            thisCondition += "  " + QTPAction.ConditionType + Environment.NewLine;
                        }
                        i++;
                    }
                    // A plain string is added here rather than a TreeViewItem, so the handlers'
                    // foreach over TreeViewItem never reaches this level.
                    tviConditions.Items.Add(thisCondition);
                    tviAction.Items.Add(tviConditions);
                }
                else if (QTPAction.QTPMacroActionCondition != null && QTPAction.QTPMacroActionCondition != string.Empty && QTPAction.QTPMacroActionCondition != "")
                {
                    // A string condition is expected as left;comparison;right. Each part becomes
                    // its own child node. Any other part count, such as "a;b" giving two parts,
                    // shows an error box instead.
                    string[] sMACondition = QTPAction.QTPMacroActionCondition.Split(';');
                    if (sMACondition == null || sMACondition.Length != 3)
                    {
                        MessageBox.Show("Invalid Condition", "Invalid Condition", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        TreeViewItem leftTVI = new TreeViewItem();
                        leftTVI.Header = sMACondition[0];
                        tviConditions.Items.Add(leftTVI);
                        TreeViewItem compTVI = new TreeViewItem();
                        compTVI.Header = sMACondition[1];
                        tviConditions.Items.Add(compTVI);
                        TreeViewItem rightTVI = new TreeViewItem();
                        rightTVI.Header = sMACondition[2];
                        tviConditions.Items.Add(rightTVI);
                        tviAction.Items.Add(tviConditions);
                    }
                }
            }
            if (QTPAction.Parameters.Count > 0)
            {
                AddParameters(tviAction, QTPAction.Parameters);
            }
        }
        /// <summary>
        /// Puts all parameters into one two-column grid that serves as the header of a single child
        /// node. Each parameter is split at its first ';' only, so "Delay;5;ms" shows the name
        /// "Delay" and the value "5;ms". Every entry must contain a ';', because the value part is
        /// read without a length check.
        /// </summary>
        private void AddParameters(TreeViewItem tviAction, List<string> Parameters)
        {
            Grid g = new Grid();
            g.Background = new SolidColorBrush(System.Windows.Media.Colors.LightGray);
            g.ColumnDefinitions.Add(new ColumnDefinition());
            g.ColumnDefinitions.Add(new ColumnDefinition());
            TreeViewItem tviParam = new TreeViewItem();
            // The node is disabled so the user can't select it by clicking.
            tviParam.IsEnabled = false;
            tviParam.Header = g;
            int iRow = 0;
            foreach (string param in Parameters)
            {
                string[] sParams = param.Split(new char[] { ';' }, 2);
                // Adds one grid row per parameter. iRow keeps the name and value text blocks on
                // the same row.
                g.RowDefinitions.Add(new RowDefinition());
                TextBlock tbTitle = new TextBlock();
                tbTitle.Width = 75;
                tbTitle.Background = new SolidColorBrush(System.Windows.Media.Colors.White);
                Grid.SetColumn(tbTitle, 0);
                Grid.SetRow(tbTitle, iRow);
                tbTitle.Text = sParams[0];
                g.Children.Add(tbTitle);
                TextBlock tbValue = new TextBlock();
                Grid.SetColumn(tbValue, 1);
                Grid.SetRow(tbValue, iRow);
                tbValue.Text = sParams[1];
                g.Children.Add(tbValue);
                iRow++;
            }
            tviAction.Items.Add(tviParam);
        }
        /// <summary>
        /// Moves the selected action one place earlier, both in its definition's Actions list and
        /// in the tree.
        /// </summary>
        private void ButtonUp_Click(object sender, RoutedEventArgs e)
        {
            if (tvMacroTree.SelectedItem == null)
            {
                return;
            }
            QwikTouchProControls.QTPMacroDef selectedMacroDef = null;
            QwikTouchProControls.QTPMacroAction selectedMacroAction = null;
            TreeViewItem parentTvi = null;
            TreeViewItem thisTvi = null;
            int i = 0;
            TreeViewItem tviMainEvent = null;
            // Only second-level nodes, which are actions, are checked. If an event, condition or
            // parameter node is selected, tviMainEvent stays null and the method does nothing.
            foreach (TreeViewItem tviEvent in tvMacroTree.Items)
            {
                foreach (TreeViewItem tviAction in tviEvent.Items)
                {
                    if (tviAction.IsSelected)
                    {
                        tviMainEvent = tviEvent;
                    }
                }
            }
            if (tviMainEvent == null)
            {
                return;
            }
            // The definition is matched by comparing its Event string with the node header. If two
            // definitions share an Event, Find returns the first one.
            selectedMacroDef = _selectedMacroDefs.Find(md => md.Event.ToString() == tviMainEvent.Header.ToString());
            if (selectedMacroDef == null)
            {
                MessageBox.Show("How is this MacroDef null?");
                return;
            }
            // i ends as the selected node's position among the event's children, and it is also
            // used as the action's index in Actions.
            foreach (TreeViewItem tviAction in tviMainEvent.Items)
            {
                if (tviAction.IsSelected)
                {
                    if (i < selectedMacroDef.Actions.Count)
                    {
                        thisTvi = tviAction;
                        parentTvi = tviMainEvent;
                        selectedMacroAction = selectedMacroDef.Actions[i];
                        break;
                    }
                }
                i++;
            }
            // i > 0 keeps the first action in place. For example, the action at index 2 is removed
            // and reinserted at 1 in both the list and the tree. It is then reselected, because
            // moving the node drops the selection.
            if (i > 0 && thisTvi != null)
            {
                selectedMacroDef.Actions.Remove(selectedMacroAction);
                selectedMacroDef.Actions.Insert(i - 1, selectedMacroAction);

                parentTvi.Items.Remove(thisTvi);
                parentTvi.Items.Insert(i - 1, thisTvi);
                thisTvi.IsSelected = true;
            }
        }
        /// <summary>
        /// Moves the selected action one place later, finding it the same way as ButtonUp_Click.
        /// </summary>
        private void ButtonDown_Click(object sender, RoutedEventArgs e)
        {
            if (tvMacroTree.SelectedItem == null)
            {
                return;
            }
            QwikTouchProControls.QTPMacroDef selectedMacroDef = null;
            QwikTouchProControls.QTPMacroAction selectedMacroAction = null;
            TreeViewItem parentTvi = null;
            TreeViewItem thisTvi = null;
            int i = 0;
            TreeViewItem tviMainEvent = null;
            foreach (TreeViewItem tviEvent in tvMacroTree.Items)
            {
                foreach (TreeViewItem tviAction in tviEvent.Items)
                {
                    if (tviAction.IsSelected)
                    {
                        tviMainEvent = tviEvent;
                    }
                }
            }
            if (tviMainEvent == null)
            {
                return;
            }
            selectedMacroDef = _selectedMacroDefs.Find(md => md.Event.ToString() == tviMainEvent.Header.ToString());
            if (selectedMacroDef == null)
            {
                MessageBox.Show("How is this MacroDef null?");
                return;
            }
            parentTvi = tviMainEvent;
            foreach (TreeViewItem tviAction in tviMainEvent.Items)
            {
                if (tviAction.IsSelected)
                {
                    if (i < selectedMacroDef.Actions.Count)
                    {
                        thisTvi = tviAction;
                        selectedMacroAction = selectedMacroDef.Actions[i];
                        break;
                    }
                }
                i++;
            }
            // The last action cannot move down. For example, with 3 actions the one at index 1 is
            // removed and reinserted at 2. After the removal the list has 2 items, so inserting at
            // index 2 appends it at the end.
            if (i < selectedMacroDef.Actions.Count - 1 && thisTvi != null)
            {
                selectedMacroDef.Actions.Remove(selectedMacroAction);
                selectedMacroDef.Actions.Insert(i + 1, selectedMacroAction);

                parentTvi.Items.Remove(thisTvi);
                parentTvi.Items.Insert(i + 1, thisTvi);
                thisTvi.IsSelected = true;
            }
        }
        /// <summary>
        /// Removes the selected action from its definition. A definition left with no actions is
        /// removed from the list as well.
        /// </summary>
        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (tvMacroTree.SelectedItem == null)
            {
                return;
            }
            QwikTouchProControls.QTPMacroDef selectedMacroDef = null;
            QwikTouchProControls.QTPMacroAction selectedMacroAction = null;
            int i = 0;
            TreeViewItem tviMainEvent = null;
            foreach (TreeViewItem tviEvent in tvMacroTree.Items)
            {
                foreach (TreeViewItem tviAction in tviEvent.Items)
                {
                    if (tviAction.IsSelected)
                    {
                        tviMainEvent = tviEvent;
                    }
                }
            }
            if (tviMainEvent == null)
            {
                return;
            }
            selectedMacroDef = _selectedMacroDefs.Find(md => md.Event.ToString() == tviMainEvent.Header.ToString());
            if (selectedMacroDef == null)
            {
                MessageBox.Show("How is this MacroDef null?");
                return;
            }

            foreach (TreeViewItem tviAction in tviMainEvent.Items)
            {
                if (tviAction.IsSelected)
                {
                    if (i < selectedMacroDef.Actions.Count)
                    {
                        selectedMacroAction = selectedMacroDef.Actions[i];
                        break;
                    }
                }
                i++;
            }
            selectedMacroDef.Actions.Remove(selectedMacroAction);
            if (selectedMacroDef.Actions.Count == 0)
            {
                _selectedMacroDefs.Remove(selectedMacroDef);
            }
            // The tree is rebuilt instead of patched, so expansion resets and the selection is
            // lost. If the list is now empty, the placeholder is shown.
            AddMacros();
        }
        /// <summary>
        /// Finds the selected action the same way as the move handlers and publishes it for
        /// EditMacro handlers. This handler changes neither the tree nor the list. Any edit is left
        /// to the handler.
        /// </summary>
        private void ButtonEditMacro_Click(object sender, RoutedEventArgs e)
        {
            if (tvMacroTree.SelectedItem == null)
            {
                return;
            }
            QwikTouchProControls.QTPMacroDef selectedMacroDef = null;
            QwikTouchProControls.QTPMacroAction selectedMacroAction = null;
            TreeViewItem selectedTreeviewAction = null;
            int i = 0;
            TreeViewItem tviMainEvent = null;
            foreach (TreeViewItem tviEvent in tvMacroTree.Items)
            {
                foreach (TreeViewItem tviAction in tviEvent.Items)
                {
                    if (tviAction.IsSelected)
                    {
                        tviMainEvent = tviEvent;
                    }
                }
            }
            if (tviMainEvent == null)
            {
                return;
            }
            selectedMacroDef = _selectedMacroDefs.Find(md => md.Event.ToString() == tviMainEvent.Header.ToString());
            if (selectedMacroDef == null)
            {
                MessageBox.Show("Null MacroDef");
                return;
            }
            foreach (TreeViewItem tviAction in tviMainEvent.Items)
            {
                if (tviAction.IsSelected)
                {
                    if (i < selectedMacroDef.Actions.Count)
                    {
                        selectedTreeviewAction = tviAction;
                        selectedMacroAction = selectedMacroDef.Actions[i];
                        break;
                    }
                }
                i++;
            }
            thisSelectedMacroDef = selectedMacroDef;
            thisSelectedTreeviewAction = selectedTreeviewAction;
            thisSelectedAction = selectedMacroAction;
            // The public fields must be set before this call, because the routed event carries no
            // data of its own.
            RaiseEvent(new RoutedEventArgs(EditMacroEvent));
        }
        /// <summary>
        /// Picks what to export from the selected node. A top-level node exports its definition, an
        /// action node exports its action, and a "Condition" node exports its action's filter list.
        /// The file extension and filter then follow the object's type.
        /// </summary>
        private void ExportSelectionMacroPart()
        {
            if (tvMacroTree.SelectedItem == null || _selectedMacroDefs == null)
            {
                return;
            }
            object objectToExport = null;
            TreeViewItem thisTvi = tvMacroTree.SelectedItem as TreeViewItem;
            if (thisTvi == null)
            {
                return;
            }
            // A top-level node's parent is the TreeView itself. The loop has no break, so if
            // several definitions share the header's Event, the last one is exported.
            if (thisTvi.Parent.GetType() != typeof(TreeViewItem))
            {
                foreach (QwikTouchProControls.QTPMacroDef macroDef in _selectedMacroDefs)
                {
                    if (thisTvi.Header != null)
                    {
                        if (macroDef.Event == thisTvi.Header.ToString())
                        {
                            objectToExport = macroDef;
                        }
                    }
                }
            }
            else if (thisTvi.Header != null && thisTvi.Header.ToString() != "Condition")
            {
                // The action is found by comparing node references among the parent event's
                // children, and its position becomes the index into Actions. An action is exported
                // only when the parent header matches a definition.
                int i = 0;
                TreeViewItem thisTreeviewItem = thisTvi;
                if (thisTvi.Parent.GetType() == typeof(TreeViewItem))
                {
                    TreeViewItem thisEvent = thisTreeviewItem.Parent as TreeViewItem;
                    QwikTouchProControls.QTPMacroDef thisMacroDef = _selectedMacroDefs.Find(md => md.Event.ToString() == thisEvent.Header.ToString());
                    if (thisMacroDef != null)
                    {
                        foreach (TreeViewItem actionTvi in thisEvent.Items)
                        {
                            if (actionTvi == thisTreeviewItem)
                            {
                                if (i < thisMacroDef.Actions.Count)
                                {
                                    objectToExport = thisMacroDef.Actions[i];
                                    break;
                                }
                            }
                            i++;
                        }
                    }
                }
            }
            else if (thisTvi.Header != null && thisTvi.Header.ToString() == "Condition" && thisTvi.Parent.GetType() == typeof(TreeViewItem))
            {
                // For a "Condition" node, the parent is the action node and the grandparent is the
                // event node. The action's position under the event selects it, and its filter
                // list is exported. If that list is null, nothing is exported.
                int i = 0;
                TreeViewItem thisTreeviewItem = (thisTvi.Parent as TreeViewItem);
                if (thisTvi.Parent.GetType() == typeof(TreeViewItem))
                {
                    TreeViewItem thisEvent = thisTreeviewItem.Parent as TreeViewItem;
                    QwikTouchProControls.QTPMacroDef thisMacroDef = _selectedMacroDefs.Find(md => md.Event.ToString() == thisEvent.Header.ToString());
                    if (thisMacroDef != null)
                    {
                        foreach (TreeViewItem actionTvi in thisEvent.Items)
                        {
                            if (actionTvi == thisTreeviewItem)
                            {
                                if (i < thisMacroDef.Actions.Count)
                                {
                                    objectToExport = thisMacroDef.Actions[i].Conditions;
                                    break;
                                }
                            }
                            i++;
                        }
                    }
                }
            }
            // Stops without opening a dialog when the selection mapped to nothing, such as a
            // condition part node.
            if (objectToExport == null)
            {
                return;
            }
            SaveFileDialog thisFileDialog = new SaveFileDialog();
            // The exact runtime type chooses the extension: a definition gives .qme, an action
            // gives .qma and a filter list gives .qmc.
            if (objectToExport.GetType() == typeof(QwikTouchProControls.QTPMacroDef))
            {
                thisFileDialog.DefaultExt = ".qme";
                thisFileDialog.Filter = "QwikTouchPro Macro Events (.qme)|*.qme";
            }
            else if (objectToExport.GetType() == typeof(QwikTouchProControls.QTPMacroAction))
            {
                thisFileDialog.DefaultExt = ".qma";
                thisFileDialog.Filter = "QwikTouchPro Macro Actions (.qma)|*.qma";
            }
            else if (objectToExport.GetType() == typeof(List<QwikTouchProControls.Filter>))
            {
                thisFileDialog.DefaultExt = ".qmc";
                thisFileDialog.Filter = "QwikTouchPro Macro Conditions (.qmc)|*.qmc";
            }
            // The configured folder is used as the starting folder only if it exists. Otherwise
            // the dialog's default applies.
            if (Directory.Exists(Properties.Settings.Default.ProgramsFolder))
            {
                thisFileDialog.InitialDirectory = Properties.Settings.Default.ProgramsFolder;
            }
            thisFileDialog.OverwritePrompt = true;
            if (thisFileDialog.ShowDialog() == true)
            {
                // A new workspace is created only to call SaveQTPObject with the chosen path and
                // object.
                QTPEditorWorkSpace thisWorkspace = new QTPEditorWorkSpace("");
                thisWorkspace.SaveQTPObject(thisFileDialog.FileName, objectToExport);
                thisWorkspace = null;
            }
        }
        private void ExportSelected_Click(object sender, RoutedEventArgs e)
        {
            ExportSelectionMacroPart();
        }
        /// <summary>
        /// Only top-level nodes are checked. If an action or deeper node is selected, SelectedNode
        /// stays null but ExportMacro is still raised, so handlers must handle a null node.
        /// </summary>
        private void ExportEvent_Click(object sender, RoutedEventArgs e)
        {
            SelectedNode = null;
            foreach (TreeViewItem tvi in tvMacroTree.Items)
            {
                if (tvi.IsSelected)
                {
                    SelectedNode = tvi;
                }
            }
            RaiseEvent(new RoutedEventArgs(ExportMacroEvent));
        }
        /// <summary>
        /// Lets the user load a condition list from a file and passes it on for the selected
        /// action.
        /// </summary>
        private void ImportConditions_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem thisTreeViewItem = null;
            if (tvMacroTree.SelectedItem == null)
            {
                MessageBox.Show("Please select an action to import the conditions into", "Condition Import Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            TreeViewItem tvi = tvMacroTree.SelectedItem as TreeViewItem;
            // Accepts the selection only if its parent is a node whose parent is the TreeView,
            // which means the selection is an action node. Event nodes and deeper nodes get the
            // same warning as an empty selection.
            if (tvi != null && tvi.Parent != null && tvi.Parent.GetType() == typeof(TreeViewItem))
            {
                TreeViewItem parentTvi = tvi.Parent as TreeViewItem;
                if (parentTvi.Parent != null && parentTvi.Parent.GetType() == typeof(TreeView))
                {
                    thisTreeViewItem = tvi;
                }
            }
            if (thisTreeViewItem == null)
            {
                MessageBox.Show("Please select an action to import the conditions into", "Condition Import Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Any exception from the dialog or the load shows one generic message, and nothing is
            // raised.
            try
            {
                QTPEditorWorkSpace thisWorkspace = new QTPEditorWorkSpace("");
                OpenFileDialog thisFileDialog = new OpenFileDialog();
                thisFileDialog.DefaultExt = ".qmc";
                thisFileDialog.Filter = "QwikTouchPro Macro Conditions (.qmc)|*.qmc";
                thisFileDialog.CheckFileExists = true;
                thisFileDialog.CheckPathExists = true;
                if (Directory.Exists(Properties.Settings.Default.ProgramsFolder))
                {
                    thisFileDialog.InitialDirectory = Properties.Settings.Default.ProgramsFolder;
                }
                if (thisFileDialog.ShowDialog() == true)
                {
                    string fileName = thisFileDialog.FileName;
                    List<QwikTouchProControls.Filter> Conditions = thisWorkspace.OpenQTPMacroConditions(fileName);
                    // A null result from the load gets its own message. A non-null list, even an
                    // empty one, is passed on.
                    if (Conditions != null)
                    {
                        AddConditions(Conditions);
                    }
                    else
                    {
                        MessageBox.Show("Error opening Condition");
                    }
                }
            }
            catch
            {
                MessageBox.Show("Error opening Macro Condition");
            }
        }
        /// <summary>
        /// Repeats the selected-action lookup and publishes the definition, action, action node and
        /// loaded conditions for ImportCondition handlers. Nothing in the tree or the action is
        /// changed here, and applying the conditions is left to the handler.
        /// </summary>
        private void AddConditions(List<QwikTouchProControls.Filter> Conditions)
        {
            if (tvMacroTree.SelectedItem == null)
            {
                return;
            }
            QwikTouchProControls.QTPMacroDef selectedMacroDef = null;
            QwikTouchProControls.QTPMacroAction selectedMacroAction = null;
            TreeViewItem selectedTreeviewAction = null;
            int i = 0;
            TreeViewItem tviMainEvent = null;
            foreach (TreeViewItem tviEvent in tvMacroTree.Items)
            {
                foreach (TreeViewItem tviAction in tviEvent.Items)
                {
                    if (tviAction.IsSelected)
                    {
                        tviMainEvent = tviEvent;
                    }
                }
            }
            if (tviMainEvent == null)
            {
                return;
            }
            selectedMacroDef = _selectedMacroDefs.Find(md => md.Event.ToString() == tviMainEvent.Header.ToString());
            if (selectedMacroDef == null)
            {
                MessageBox.Show("Null MacroDef");
                return;
            }
            foreach (TreeViewItem tviAction in tviMainEvent.Items)
            {
                if (tviAction.IsSelected)
                {
                    if (i < selectedMacroDef.Actions.Count)
                    {
                        selectedTreeviewAction = tviAction;
                        selectedMacroAction = selectedMacroDef.Actions[i];
                        break;
                    }
                }
                i++;
            }
            thisSelectedMacroDef = selectedMacroDef;
            thisSelectedTreeviewAction = selectedTreeviewAction;
            thisSelectedAction = selectedMacroAction;
            thisSelectedConditions = Conditions;
            RaiseEvent(new RoutedEventArgs(ImportConditionEvent));
        }

    }
}
