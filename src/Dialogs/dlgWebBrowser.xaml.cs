/*
 * Lets the user pick either a URL or HTML as the browser source and edit the URL text, with
 * isURLSource and WebBrowserURL reading and writing the controls directly. Both buttons set
 * DialogResult, which ends the modal ShowDialog and returns true or false to the caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for dlgWebBrowser.xaml
    /// </summary>
    public partial class dlgWebBrowser : Window
    {
        public String URL { get; set; }
        public bool isURLSource
        {
            get { return rbURL.IsChecked.Value; }
            set
            {
                // Both radio buttons are set explicitly, so exactly one of them ends up checked
                // for either value.
                if (value == true)
                {
                    rbURL.IsChecked = true;
                    rbHTML.IsChecked = false;
                }
                else
                {
                    rbURL.IsChecked = false;
                    rbHTML.IsChecked = true;
                }
            }
        }
        public string WebBrowserURL
        {
            get
            {
                return tbURL.Text;
            }
            set
            {
                tbURL.Text = value;
            }
        }
        public dlgWebBrowser()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            btnOK.IsEnabled = false;
            DialogResult = false;
        }
    }
}
