/*
 * Lets the user pick a date/time format string and previews it live. Five radio buttons map to the
 * standard .NET format strings "t", "T", "d", "D" and "g", and a Custom button uses whatever
 * pattern is typed in tCustomFormat. Every Checked handler, and each key release in the custom
 * box, renders DateTime.Now with the current selection into tPreview. Window_Loaded labels each
 * standard button with a sample of its output and previews any format that was set before loading.
 * The offset, offset type and text type properties pass straight through to their controls, and OK
 * or Cancel sets DialogResult to close the modal dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for dlgDateTimeFormatPicker.xaml
    /// </summary>
    public partial class dlgDateTimeFormatPicker : Window
    {
        public dlgDateTimeFormatPicker()
        {
            InitializeComponent();
        }

        public string SelectedDateTimeFormat
        {
            // The five standard buttons are checked in a fixed order, and the custom text is
            // returned whenever none of them is checked. Example: with Custom checked and
            // "yyyy-MM" typed, this returns "yyyy-MM". With Custom checked and the box empty, it
            // returns "".
            get {
                if (rbShortTime.IsChecked == true) return "t";
                if (rbLongTime.IsChecked == true) return "T";
                if (rbShortDate.IsChecked == true) return "d";
                if (rbLongDate.IsChecked == true) return "D";
                if (rbDateTime.IsChecked == true) return "g";
                if (tCustomFormat.Text != "") return tCustomFormat.Text;
                return "";
            }
            // Matching is exact and case-sensitive, so "G" is not "g" and is treated as a custom
            // pattern. Null or empty falls back to Short Time.
            set {
                if (value == "t") rbShortTime.IsChecked = true;
                else if (value == "T") rbLongTime.IsChecked = true;
                else if (value == "d") rbShortDate.IsChecked = true;
                else if (value == "D") rbLongDate.IsChecked = true;
                else if (value == "g") rbDateTime.IsChecked = true;
                else if (value != "" && value != null)
                {
                    // The text is set before Custom is checked, so its Checked handler previews it.
                    tCustomFormat.Text = value;
                    rbCustom.IsChecked = true;
                }
                else
                    rbShortTime.IsChecked = true;
            }
        }

        public decimal SelectedOffset
        {
            get {
                return OffsetSpinner.Value;
            }
            set {
                OffsetSpinner.Value =  value ;
            }
        }

        public string SelectedOffsetType
        {
            get { return cmbOffsetType.Text; }
            // Null or empty leaves the combo's current text unchanged.
            set { if (value != null && value != "")  cmbOffsetType.Text = value; }
        }
        public string DateTimeTextType
        {
            // Plain Text is reported whenever neither of the other two buttons is checked.
            get {
                if (rbText.IsChecked == true) return "Text";
                else if (rbHeaderText.IsChecked == true) return "HeaderText";
                else return "PlainText"; 
            }
            set {
                // The match ignores case, and anything unrecognised, null included, selects Plain
                // Text.
                if((value ?? "").ToUpper() =="TEXT") rbText.IsChecked = true ;
                else if((value ?? "").ToUpper() =="HEADERTEXT") rbHeaderText.IsChecked = true ;
                else rbPlainText.IsChecked = true ;
             }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each sample is appended to the label's existing content as text, for example "Short
            // Time" followed by the current short time in parentheses.
            rbShortTime.Content = rbShortTime.Content + " (" + DateTime.Now.ToShortTimeString() + ")";
            rbLongTime.Content = rbLongTime.Content + " (" + DateTime.Now.ToLongTimeString() + ")";
            rbShortDate.Content = rbShortDate.Content + " (" + DateTime.Now.ToShortDateString() + ")";
            rbLongDate.Content = rbLongDate.Content + " (" + DateTime.Now.ToLongDateString() + ")";
            // ToString() with no argument uses the general "G" pattern, which includes seconds.
            // The button itself returns "g", which does not.
            rbDateTime.Content = rbDateTime.Content + " (" + DateTime.Now.ToString() + ")"; 

            // If a format was set before loading, this previews it. A custom format that DateTime
            // cannot parse leaves the previous preview on screen.
            try
            {
                tPreview.Text = DateTime.Now.ToString(SelectedDateTimeFormat);
            }
            catch (FormatException) { }
        }

        private void rbShortTime_Checked(object sender, RoutedEventArgs e)
        {
            // The standard patterns always format successfully, so this handler, unlike the custom
            // ones, has no try block.
            tPreview.Text = DateTime.Now.ToString(SelectedDateTimeFormat);
        }

        private void rbLongTime_Checked(object sender, RoutedEventArgs e)
        {
            tPreview.Text = DateTime.Now.ToString(SelectedDateTimeFormat);
        }

        private void rbShortDate_Checked(object sender, RoutedEventArgs e)
        {
            tPreview.Text = DateTime.Now.ToString(SelectedDateTimeFormat);
        }

        private void rbLongDate_Checked(object sender, RoutedEventArgs e)
        {
            tPreview.Text = DateTime.Now.ToString(SelectedDateTimeFormat);
        }

        private void rbDateTime_Checked(object sender, RoutedEventArgs e)
        {
            tPreview.Text = DateTime.Now.ToString(SelectedDateTimeFormat);
        }

        private void tCustomFormat_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // A pattern that is only partly typed may not be valid. Swallowing the exception keeps
            // the last good preview until the text parses again.
            try
            {
                tPreview.Text = DateTime.Now.ToString(SelectedDateTimeFormat);
            }
            catch (Exception ) { }
        }

        private void rbCustom_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                tPreview.Text = DateTime.Now.ToString(SelectedDateTimeFormat);
            }
            catch (Exception) { }
        }

        private void tCustomFormat_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking into the custom box checks Custom, which fires rbCustom_Checked and
            // previews the typed pattern.
            rbCustom.IsChecked = true;
        }
    }
}
