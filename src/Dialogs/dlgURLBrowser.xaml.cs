/*
 * Modal dialog that asks for a URL. OK is enabled only while the text box is non-empty; pressing
 * it copies the text to URL and returns true. Cancel returns false and leaves URL unchanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for dlgURLBrowser.xaml
    /// </summary>
    public partial class dlgURLBrowser : Window
    {

        public dlgURLBrowser()
        {
            InitializeComponent();
        }

        public string URL { get; set; }

        private void txtURL_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtURL.Text != "")
                btnOK.IsEnabled = true;
            else
                btnOK.IsEnabled = false;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            btnOK.IsEnabled = false;

            this.DialogResult = true;

            // Assigned before this handler returns, so a caller reading URL after ShowDialog sees
            // it.
            URL = txtURL.Text;

            this.Close();
         
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            btnOK.IsEnabled = false;
            this.DialogResult = false;
        }
    }
}
