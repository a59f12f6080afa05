/*
 * Collects the default settings for a new template in a WPF dialog: view mode, monitor, the
 * primary, modal and topmost flags, size and size locks, alignment, grid columns and rows, and a
 * description. Each property reads or writes its control directly, so values can be set before the
 * dialog is shown and read back after it closes. The view mode decides which option groups are
 * visible, both in its setter and in the selection handler. The two lock checkboxes exclude each
 * other. OK closes with a true result only when columns and rows both parse as numbers.
 */
#region Usings

using System;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace DorbeNex.Dialogs
{
    public partial class dlgNewTemplate : Window
    {
        #region Public Member Properties

        public string Default_WindowMode
        {
            get
            {
                // Returns the Content text of the chosen item, so the strings accepted by the
                // setter must match the item texts in the markup.
                ComboBoxItem selectedItm = cmbDefaultView.SelectedItem as ComboBoxItem;

                return selectedItm.Content.ToString();
            }
            set
            {
                // Maps the text to an index: "Full Screen" is 0, "Window" is 1 and "Actual Size"
                // is 2; any other string falls back to 0. Window shows both groups, Actual Size
                // shows only alignment, and Full Screen hides both.
                switch (value.ToString())
                {
                    case "Full Screen":
                        this.cmbDefaultView.SelectedIndex = 0;
                        this.grpAlignment.Visibility = Visibility.Collapsed;
                        this.grpSize.Visibility = Visibility.Collapsed;
                        break;
                    case "Window":
                        this.cmbDefaultView.SelectedIndex = 1;
                        this.grpAlignment.Visibility = Visibility.Visible;
                        this.grpSize.Visibility = Visibility.Visible;
                        break;
                    case "Actual Size":
                        this.cmbDefaultView.SelectedIndex = 2;
                        this.grpAlignment.Visibility = Visibility.Visible;
                        this.grpSize.Visibility = Visibility.Collapsed;
                        break;
                    default:
                        this.cmbDefaultView.SelectedIndex = 0;
                        this.grpAlignment.Visibility = Visibility.Collapsed;
                        this.grpSize.Visibility = Visibility.Collapsed;
                        break;
                }
            }
        }
        public string Description
        {
            get { return this.tbTemplateDescription.Text; }
            set { this.tbTemplateDescription.Text = value; }
        }
        public int Default_Monitor
        {
            get { return (int)this.MonitorSpinner.Value; }
            set { this.MonitorSpinner.Value = value; }
        }
        public string Default_ReuseMode
        {
            // Read-only and constant: it returns "Open" whatever the controls hold.
            get { return "Open"; }
        }
        public bool Default_IsPrimary
        {
            // IsChecked is a nullable bool, so this cast needs the box to hold true or false
            // rather than the indeterminate state. The same holds for every checkbox property
            // below.
            get { return (bool)isPrimary.IsChecked; }
            set { this.isPrimary.IsChecked = value; }
        }
        public bool Default_IsModal
        {
            get { return (bool)this.isModal.IsChecked; }
            set { this.isModal.IsChecked = value; }
        }
        public bool Default_IsTopMost
        {
            get { return (bool)this.isTopMost.IsChecked; }
            set { this.isTopMost.IsChecked = value; }
        }
        public double Default_Width
        {
            get { return this.WidthSlider.Value; }
            set { this.WidthSlider.Value = value; }
        }
        public double Default_Height
        {
            get { return this.HeightSlider.Value; }
            set { this.HeightSlider.Value = value; }
        }
        public bool Default_LockWidth
        {
            get { return (bool)this.cbLockWidth.IsChecked; }
            set { this.cbLockWidth.IsChecked = value; }
        }
        public bool Default_LockHeight
        {
            get { return (bool)this.cbLockHeight.IsChecked; }
            set { this.cbLockHeight.IsChecked = value; }
        }
        public string Default_HAlign
        {
            get
            {
                ComboBoxItem selectedItm = this.cmbhAlign.SelectedItem as ComboBoxItem;
                return selectedItm.Content.ToString();
            }
            set
            {
                // "Left" is 0, "Center" is 1 and "Right" is 2; any unrecognised text selects
                // Center.
                switch (value.ToString())
                {
                    case "Left":
                        this.cmbhAlign.SelectedIndex = 0;
                        break;
                    case "Center":
                        this.cmbhAlign.SelectedIndex = 1;
                        break;
                    case "Right":
                        this.cmbhAlign.SelectedIndex = 2;
                        break;
                    default:
                        this.cmbhAlign.SelectedIndex = 1;
                        break;
                }
            }
        }
        public string Default_VAlign
        {
            get
            {
                ComboBoxItem selectedItm = this.cmbvAlign.SelectedItem as ComboBoxItem;
                return selectedItm.Content.ToString();
            }
            set
            {
                // "Top" is 0, "Middle" is 1 and "Bottom" is 2; any unrecognised text selects
                // Middle.
                switch (value.ToString())
                {
                    case "Top":
                        this.cmbvAlign.SelectedIndex = 0;
                        break;
                    case "Middle":
                        this.cmbvAlign.SelectedIndex = 1;
                        break;
                    case "Bottom":
                        this.cmbvAlign.SelectedIndex = 2;
                        break;
                    default:
                        this.cmbvAlign.SelectedIndex = 1;
                        break;
                }
            }
        }

        #endregion

        #region ~ctor

        #region Default ~ctor

        public dlgNewTemplate(bool isNew)
        {
            // Only builds the controls, so every default comes from the markup until the caller
            // sets the properties.
            InitializeComponent();
        }

        #endregion

        #endregion

        #region Public Method Implementations

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Screen aMonitor = System.Windows.Forms.Screen.AllScreens[0];
        }

        public double Columns
        {
            get { return Convert.ToDouble(tColumns.Text); }
            set { this.tColumns.Text = value.ToString(); }
        }

        public double Rows
        {
            get { return Convert.ToDouble(tRows.Text); }
            set { this.tRows.Text = value.ToString(); }
        }

        #endregion

        #region " Control Event Handlers "

        #region Button click handlers

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            double parsed;
            // Only success matters here, so one out variable serves both parses. For example,
            // columns "3" with rows "x" shows the message and leaves the dialog open.
            if (!double.TryParse(tColumns.Text, out parsed) || !double.TryParse(tRows.Text, out parsed))
            {
                MessageBox.Show("Columns and rows must be numbers.");
                return;
            }
            // Setting DialogResult closes a modally shown window and returns true from ShowDialog.
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion

        #region " ComboBox "

        private void cmbDefaultView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The event can fire while InitializeComponent is still loading the markup, before the
            // group fields are assigned. This guard skips that early call.
            if (this.grpAlignment == null)
                return;

            ComboBoxItem selectedItm = this.cmbDefaultView.SelectedItem as ComboBoxItem;

            switch (selectedItm.Content.ToString())
            {
                case "Full Screen":
                    this.grpAlignment.Visibility = Visibility.Collapsed;
                    this.grpSize.Visibility = Visibility.Collapsed;
                    break;
                case "Window":
                    this.grpAlignment.Visibility = Visibility.Visible;
                    this.grpSize.Visibility = Visibility.Visible;
                    break;
                case "Actual Size":
                    this.grpAlignment.Visibility = Visibility.Visible;
                    this.grpSize.Visibility = Visibility.Collapsed;
                    break;
                default:
                    // Reached only if an item's text matches none of the three modes.
                    MessageBox.Show("No Mode?");
                    break;
            }
        }

        /// <summary>
        /// Hidden keeps the panel's layout space, so the dialog does not resize. Unchecking the
        /// height lock raises cbLockHeight_Unchecked, which also makes the height panel visible, so
        /// at most one dimension is locked at a time.
        /// </summary>
        private void cbLockWidth_Checked(object sender, RoutedEventArgs e)
        {
            this.spWidth.Visibility = Visibility.Hidden;
            this.spHeight.Visibility = Visibility.Visible;
            this.cbLockHeight.IsChecked = false;
        }
        /// <summary>
        /// Restores only its own panel. The height panel is left as it is, because it was already
        /// made visible when this box was checked.
        /// </summary>
        private void cbLockWidth_Unchecked(object sender, RoutedEventArgs e)
        {
            this.spWidth.Visibility = Visibility.Visible;
        }
        private void cbLockHeight_Checked(object sender, RoutedEventArgs e)
        {
            // Mirror of cbLockWidth_Checked: it hides the height panel, shows the width panel and
            // clears the width lock, so at most one lock stays checked.
            this.spHeight.Visibility = Visibility.Hidden;
            this.spWidth.Visibility = Visibility.Visible;
            this.cbLockWidth.IsChecked = false;
        }
        private void cbLockHeight_Unchecked(object sender, RoutedEventArgs e)
        {
            this.spHeight.Visibility = Visibility.Visible;
        }

        #endregion

        #endregion

    }
}
