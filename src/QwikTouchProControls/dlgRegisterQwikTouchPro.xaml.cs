using System.Windows;

namespace QwikTouchProControls.Dialogs
{
    /// <summary>
    /// Shown when the licence check refuses: it only tells the user the editor runs as the demo.
    /// No key can be entered here.
    /// </summary>
    public partial class dlgRegisterQwikTouchPro : Window
    {
        public dlgRegisterQwikTouchPro()
        {
            InitializeComponent();
        }
    }
}
