/*
 * Shows the generic data sources of the active workspace's template and lets the user edit one's
 * file, edit its macros, or remove its reference from the template. ActiveWorkSpace must be set
 * after construction, because its setter performs the first bind and BindListBox dereferences the
 * workspace. Each button handler takes the selected GenericDataSource and opens a modal child
 * dialog or a confirmation. It then rebinds the list so changes show. Macro edits and removals
 * mark the template dirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using QwikTouchProControls;
using QwikTouchProControls.DataSources;

namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for dlgManageDataSources.xaml
    /// </summary>
    public partial class dlgManageDataSources : Window
    {
        private QTPEditorWorkSpace _activeWorkSpace;

        public dlgManageDataSources()
        {
            InitializeComponent();
        }
        public QTPEditorWorkSpace ActiveWorkSpace {
            get { return _activeWorkSpace;  }
            set { _activeWorkSpace = value; BindListBox(); }
        }
        private void BindListBox()
        {
            // Clearing ItemsSource first makes the ListBox rebuild its items. Assigning the same
            // collection instance again would not count as a change.
            this.lbCurrentDataSources.ItemsSource = null;
            this.lbCurrentDataSources.ItemsSource = _activeWorkSpace.WorkspaceTemplate.GenericDataSources;
        }

        private void lbCurrentDataSources_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.lbCurrentDataSources.SelectedItem == null) return;
        }

        private void EditDS_Click(object sender, RoutedEventArgs e)
        {
            if (this.lbCurrentDataSources.SelectedItem == null) return;
            GenericDataSource selectedDS = this.lbCurrentDataSources.SelectedItem as GenericDataSource;
            if (selectedDS == null)
            {
                MessageBox.Show("Error with DataSource");
            }

            string filename = selectedDS.FileName;
            // The data source dialog is opened by the source's file name, and the list is rebound
            // after it closes.
            dlgDataSource ds = new dlgDataSource(filename);
            ds.ShowDialog();
            BindListBox();
            e.Handled = true;
        }


        private void EditDSMacros_Click(object sender, RoutedEventArgs e)
        {
            if (this.lbCurrentDataSources.SelectedItem == null) return;
            GenericDataSource selectedDS = this.lbCurrentDataSources.SelectedItem as GenericDataSource;
            if (selectedDS == null)
            {
                MessageBox.Show("Error with DataSource");
            }

            // The macro editor works on a list of controls, so the data source is wrapped in one
            // QTPControl with Type "GenericDataSource" and Name set to its file name.
            List<QTPControl> controlBucket = new List<QTPControl>();
            QTPControl fakeDSControl = new QTPControl();
            fakeDSControl.Type = "GenericDataSource";
            fakeDSControl.Name = selectedDS.FileName;
            // A null macro list is replaced with an empty one. The wrapper then shares the same
            // list instance, so edits made in place land on the data source.
            if (selectedDS.MacroDefs == null) selectedDS.MacroDefs = new List<QTPMacroDef>();
            fakeDSControl.QTPMacroDefs = selectedDS.MacroDefs;
            controlBucket.Add(fakeDSControl);
            dlgMacroEditor macroEditor = new dlgMacroEditor(controlBucket, this._activeWorkSpace.WorkspaceTemplate) {  Owner = this };
           
            macroEditor.ShowDialog();
            BindListBox();
            // Copying the wrapper's list back covers the case where the editor assigned a new list
            // instead of editing the shared one.
            selectedDS.MacroDefs = fakeDSControl.QTPMacroDefs;
            // An undo point is recorded and the template is marked dirty however the editor was
            // closed.
            ActiveWorkSpace.CreateUndoPoint();
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
            
            
            e.Handled = true;
        }

        private void RemoveDataSource_Click(object sender, RoutedEventArgs e)
        {
            if (this.lbCurrentDataSources.SelectedItem == null) return;

            GenericDataSource selectedDS = this.lbCurrentDataSources.SelectedItem as GenericDataSource;
            if (selectedDS == null)
            {
                MessageBox.Show("Error with DataSource");
            }
            string question = "Remove this DataSource from this Template?" + Environment.NewLine +
                              "This will not delete the DataSource, only the reference to it." + Environment.NewLine +
                              "You should remove the DataSource from any controls that use it.";

            if (MessageBox.Show(question, "Are you sure?", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // Only the template's reference is removed; the data source itself is left
                // untouched, as the prompt tells the user.
                _activeWorkSpace.WorkspaceTemplate.GenericDataSources.Remove(selectedDS);
                _activeWorkSpace.WorkspaceTemplate.isDirty = true;
                BindListBox();
            }
            e.Handled = true;
        }
    }
}
