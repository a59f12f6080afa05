/*
 * Modal prompt that collects one line of text. OK copies the text box into SelectedText and
 * returns true, Cancel returns false, and the box takes keyboard focus once the window has
 * rendered.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorbeNex.Dialogs
{
    public partial class dlgTextPrompt : Window
    {
        #region Constructor/Properties
        private string _selectedText;

        public dlgTextPrompt()
        {
            InitializeComponent();
        }
        
        public string SelectedText 
        { 
            get 
            { 
                return _selectedText; 
            } 
            set 
            { 
                _selectedText = value; 
            } 
        } 

        #endregion

        #region Control Events
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {

            SelectedText = tbText.Text;

            // Setting DialogResult closes a window shown with ShowDialog, so SelectedText is
            // assigned before it.
            DialogResult = true;

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            tbText.Focus();
        } 
        #endregion
    }



}
