/*
 * Modal dialog whose OK and Cancel handlers do nothing but set DialogResult. Setting it closes a
 * window opened with ShowDialog and passes true or false back to the caller.
 */
using System.Windows;
using System.Windows.Controls;
using QwikTouchProControls;

namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for dlgManageGlobalVariables.xaml
    /// </summary>
    public partial class dlgManageGlobalVariables : Window
    {
        public dlgManageGlobalVariables()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
