/*
 * Lets the user build a key combination from modifier check boxes and a combo box of virtual key
 * codes, keeping the choices in the public Modifiers and Keys lists. The Loaded handler fills the
 * combo box, and the click and check handlers edit the lists. Each edit then rewrites the matching
 * text block in the form "(A,B)". Both lists stay null until first used, so every reader checks
 * for null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WindowsInput;
using Microsoft.Win32;
using System.Windows.Threading;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for KeyCodeChooser.xaml
    /// </summary>
    public partial class KeyCodeChooser : UserControl
    {
        public List<string> Modifiers { get { return _modifiers; } set { _modifiers = value; } }
        public List<string> Keys { get { return _keys; } set { _keys = value; } }

        List<string> _modifiers;
        List<string> _keys;

        public KeyCodeChooser()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            cmbKeyCodes.Items.Clear();
            // Only values that VirtualKeyCode names are listed: an unnamed enum value's ToString
            // gives its number, so for example 0x07 prints "7", matches u and is skipped.
            for (uint u = 0; u <= 0xfe; u++)
            {
                VirtualKeyCode k = (VirtualKeyCode)u;
                if (k.ToString() != u.ToString())
                    cmbKeyCodes.Items.Add(k);
            }
        }

        public void AddModifiersLabel()
        {
            if (Modifiers == null)
                return;

            // Each name is followed by a comma, and the Substring below cuts off the last
            // character. "( Shift,Alt," becomes "( Shift,Alt)", and an empty list leaves "( " to
            // become "()".
            tbModifiers.Text = "( ";
            foreach (string s in Modifiers)
                tbModifiers.Text += s + ",";

            tbModifiers.Text = tbModifiers.Text.Substring(0, tbModifiers.Text.Length - 1) + ")";
        }

        public void AddKeysLabel()
        {
            if (Keys == null)
                return;

            tbKeys.Text = "(";
            foreach (string s in this.Keys)
                tbKeys.Text += s + ",";
            tbKeys.Text = tbKeys.Text.Substring(0, tbKeys.Text.Length - 1) + ")";
        }

        private void AddCode_Click(object sender, RoutedEventArgs e)
        {
            // The combo box's text is the chosen key's enum name, so an empty text means no key is
            // selected.
            if (this.cmbKeyCodes.Text == "")
            {
                MessageBox.Show("Please Choose a Keycode");
                return;
            }
            if (this.Keys == null)
                this.Keys = new List<string>();
            // Duplicates are kept and order is preserved, so picking A twice shows "(A,A)".
            this.Keys.Add(this.cmbKeyCodes.Text);
            AddKeysLabel();
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            this.Keys = null;
            this.tbKeys.Text = "()";
            // Keys is now null, so AddKeysLabel returns at once and the "()" set above stays
            // shown.
            AddKeysLabel();
        }

        private void chkShift_Checked(object sender, RoutedEventArgs e)
        {
            if (this.Modifiers == null)
                this.Modifiers = new List<string>();

            // Removing first keeps a single "Shift" even if Checked fires again, and moves it to
            // the end of the list.
            this.Modifiers.Remove("Shift");
            this.Modifiers.Add("Shift");
            //Add the label text
            AddModifiersLabel();
        }

        private void chkShift_Unchecked(object sender, RoutedEventArgs e)
        {
            // Nothing was ever checked, so there is no list and no label to update.
            if (this.Modifiers == null)
                return;
            this.Modifiers.Remove("Shift");
            //Add the label text
            AddModifiersLabel();
        }

        private void chkControl_Checked(object sender, RoutedEventArgs e)
        {
            if (this.Modifiers == null)
                this.Modifiers = new List<string>();

            this.Modifiers.Remove("Control");
            this.Modifiers.Add("Control");
            //Add the label text
            AddModifiersLabel();
        }

        private void chkControl_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.Modifiers == null)
                return;
            this.Modifiers.Remove("Control");
            //Add the label text
            AddModifiersLabel();
        }

        private void chkAlt_Checked(object sender, RoutedEventArgs e)
        {
            if (this.Modifiers == null)
                this.Modifiers = new List<string>();

            this.Modifiers.Remove("Alt");
            this.Modifiers.Add("Alt");
            //Add the label text
            AddModifiersLabel();
        }

        private void chkAlt_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.Modifiers == null)
                return;

            this.Modifiers.Remove("Alt");
            //Add the label text
            AddModifiersLabel();
        }
    }
}
