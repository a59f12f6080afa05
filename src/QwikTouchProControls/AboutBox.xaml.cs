using System.Windows;

namespace QwikTouchProControls
{
    /// <summary>
    /// The About box. The caller fills description; OK closes it.
    /// </summary>
    public partial class AboutBox : Window
    {
        public AboutBox(Window owner)
        {
            InitializeComponent();
            Owner = owner;
        }
    }
}
