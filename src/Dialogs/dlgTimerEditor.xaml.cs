/*
 * Edits the timers stored on the active workspace's template. The list box shows that list, the
 * inputs fill from the selected timer, and one button either adds a new timer or writes the inputs
 * back into the selected one. ActiveWorkSpace must be set before the dialog is used, because its
 * setter binds the list and every handler reaches the template through it. Macros are edited by
 * wrapping the timer in a temporary control of type Timer and handing that control to the macro
 * editor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using QwikTouchProControls;

namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for dlgTimerEditor.xaml
    /// </summary>
    public partial class dlgTimerEditor : Window
    {
        QTPEditorWorkSpace _activeWorkSpace;

        /// <summary>
        /// Assigning the workspace rebinds the list box at once, so setting this property is what
        /// loads the timers into the dialog.
        /// </summary>
        public QTPEditorWorkSpace ActiveWorkSpace
        {
            get { return _activeWorkSpace; }
            set
            {
                _activeWorkSpace = value;
                BindListBox();
            }
        }
        public dlgTimerEditor()
        {
            InitializeComponent();
            ResetInputBoxes();
        }

        /// <summary>
        /// Reassigning the same List instance alone would not count as a change, so ItemsSource is
        /// cleared first to make the list box re-read it after adds and removes.
        /// </summary>
        void BindListBox()
        {
            lbCurrentTimers.ItemsSource = null;
            lbCurrentTimers.ItemsSource = _activeWorkSpace.WorkspaceTemplate.QTPTimers;
        }

        /// <summary>
        /// Checks run in order: template present, name not empty, interval not all zero. Each
        /// failure shows a message and returns before any timer is touched.
        /// </summary>
        private void btnAddUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (_activeWorkSpace.WorkspaceTemplate == null)
            {
                MessageBox.Show("No Template");
                return;
            }

            if (tbTimerName == null || tbTimerName.Text == "")
            {
                MessageBox.Show("Timer Name is Required");
                return;
            }

            // Example: 0 days, 0 hours, 0 minutes, 0 seconds and 500 ms passes, while all five at
            // 0 is rejected. RepeatCount plays no part in this check.
            if (DaysSpinner.Value == 0 &&
                HoursSpinner.Value == 0 &&
                MinutesSpinner.Value == 0 &&
                SecondsSpinner.Value == 0 &&
                MilliSecondsSpinner.Value == 0)
            {
                MessageBox.Show("Choose an interval higher than 0");
                return;
            }
            QTPTimer thisTimer = null;
            // Add mode, or no selection, builds a new timer. Update mode takes the selected timer
            // object itself, so the assignments below change the entry already in the template's
            // list.
            if(btnAddUpdate.Content.ToString() == "Add" || lbCurrentTimers.SelectedItem == null)
            {
                thisTimer = new QTPTimer();
            }
            else
            {
                thisTimer = lbCurrentTimers.SelectedItem as QTPTimer;
            }

            thisTimer.Name = tbTimerName.Text;
            thisTimer.Days = (int)DaysSpinner.Value;
            thisTimer.Hours = (int)HoursSpinner.Value;
            thisTimer.Minutes = (int)MinutesSpinner.Value;
            thisTimer.Seconds = (int)SecondsSpinner.Value;
            thisTimer.MilliSeconds = (int)MilliSecondsSpinner.Value;
            thisTimer.RepeatCount = (int)RepeatCountSpinner.Value;
            thisTimer.AutoStart = chkStartOnLoad.IsChecked.Value;

            // The template may not have a list yet, so one is created before the name lookup and
            // the add.
            if (_activeWorkSpace.WorkspaceTemplate.QTPTimers == null)
            {
                _activeWorkSpace.WorkspaceTemplate.QTPTimers = new List<QTPTimer>();
            }

            // Only Add mode looks for a duplicate name, and the == comparison is case-sensitive,
            // so "Timer1" and "timer1" can both exist. In Update mode the edited timer is already
            // in the list, so nothing is added.
            if (btnAddUpdate.Content.ToString() == "Add")
            {
                QTPTimer existingTimer = _activeWorkSpace.WorkspaceTemplate.QTPTimers.Find(qtpt => qtpt.Name == thisTimer.Name);
                if (existingTimer != null)
                {
                    MessageBox.Show("There is already a timer by this name, please choose a new name.");
                    return;
                }
                _activeWorkSpace.WorkspaceTemplate.QTPTimers.Add(thisTimer);

            }
            // Rebinding drops the list box selection, which sends the form back to Add mode
            // through lbCurrentTimers_SelectionChanged. The inputs are then cleared.
            BindListBox();
            ResetInputBoxes();
        }

        /// <summary>
        /// Blank new-timer state: empty name, every interval part and the repeat count at 0, and
        /// the start-on-load box checked.
        /// </summary>
        void ResetInputBoxes()
        {
            tbTimerName.Text = "";
            chkStartOnLoad.IsChecked = true;
            DaysSpinner.Value = 0;
            HoursSpinner.Value = 0;
            MinutesSpinner.Value = 0;
            SecondsSpinner.Value = 0;
            MilliSecondsSpinner.Value = 0;
            RepeatCountSpinner.Value = 0;
        }

        /// <summary>
        /// A null selection means Add mode with Macros, Delete and Cancel hidden. A selection
        /// copies the timer's values into the inputs and switches the form to Update mode.
        /// </summary>
        private void lbCurrentTimers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbCurrentTimers.SelectedItem == null)
            {
                ResetInputBoxes();
                btnAddUpdate.Content = "Add";
                btnMacros.Visibility = System.Windows.Visibility.Collapsed;
                btnDelete.Visibility = System.Windows.Visibility.Collapsed;
                btnCancel.Visibility = System.Windows.Visibility.Collapsed;
                grpMain.Header = "New Timer";
                return;
            }

            QTPTimer selectedTimer = lbCurrentTimers.SelectedItem as QTPTimer;
            tbTimerName.Text = selectedTimer.Name;

            RepeatCountSpinner.Value = selectedTimer.RepeatCount;
            chkStartOnLoad.IsChecked = selectedTimer.AutoStart;
            DaysSpinner.Value = selectedTimer.Days;
            HoursSpinner.Value = selectedTimer.Hours;
            MinutesSpinner.Value = selectedTimer.Minutes;
            SecondsSpinner.Value = selectedTimer.Seconds;
            MilliSecondsSpinner.Value = selectedTimer.MilliSeconds;
            grpMain.Header = "Edit Timer";
            btnAddUpdate.Content = "Update";
            btnMacros.Visibility = System.Windows.Visibility.Visible;
            btnDelete.Visibility = System.Windows.Visibility.Visible;
            btnCancel.Visibility = System.Windows.Visibility.Visible;
        }

        private void btnMacros_Click(object sender, RoutedEventArgs e)
        {
            if (lbCurrentTimers.SelectedItem == null)
            {
                return;
            }
            QTPTimer selectedTimer = lbCurrentTimers.SelectedItem as QTPTimer;
            // The macro editor works on a list of QTPControl, so this temporary control carries
            // the timer's name and macro definitions in and back out.
            QTPControl fakeTimerControl = new QTPControl();
            fakeTimerControl.Type = "Timer";
            fakeTimerControl.Name = selectedTimer.Name;
            fakeTimerControl.QTPMacroDefs = selectedTimer.MacroDefs;
            dlgMacroEditor meditor = new dlgMacroEditor(new List<QTPControl> { fakeTimerControl }, ActiveWorkSpace.WorkspaceTemplate);
            meditor.Owner = this;
            meditor.ShowDialog();
            // The result is copied back, an undo point is made and the template is marked changed,
            // whether or not the editor changed anything.
            selectedTimer.MacroDefs = fakeTimerControl.QTPMacroDefs;
            ActiveWorkSpace.CreateUndoPoint();
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the selection leaves Update mode through lbCurrentTimers_SelectionChanged
            // without saving the inputs.
            lbCurrentTimers.SelectedItem = null;
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Delete the Selected Timer?", "Are you sure?", MessageBoxButton.YesNo, MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
            {
                // After confirmation the selected timer is removed from the template's list, and
                // rebinding makes it disappear from the list box.
                _activeWorkSpace.WorkspaceTemplate.QTPTimers.Remove(lbCurrentTimers.SelectedItem as QTPTimer);
                BindListBox();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // True lets the caller mark the template changed.
            DialogResult = true;
        }
    }
}
