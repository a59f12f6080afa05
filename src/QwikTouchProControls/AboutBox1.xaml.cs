using System.Windows;

namespace QwikTouchProControls
{
    /// <summary>
    /// The About box. The caller fills description; OK closes it.
    /// </summary>
    public partial class AboutBox1 : Window
    {
        public AboutBox1(Window owner)
        {
            InitializeComponent();
            Owner = owner;
        }
    }
}
