/*
 * Shows a sorted list of control names, either only the frozen ones or only the non-frozen ones,
 * and on OK or double-click turns the chosen names into the matching on-screen elements. The
 * constructor stores the control list, the element collection and the filter, then fills the list
 * box once. OKDialog reads the same stored lists to build ElementsToSelect, which is meant to be
 * read after DialogResult comes back true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;

using QwikTouchProControls;

namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for dlgSelectByName.xaml
    /// </summary>
    public partial class dlgSelectByName : Window
    {
        public List<QTPControl> _allQTPControls { get; set; }
        public UIElementCollection _allElements { get; set; }
        public string _filter { get; set; }
        /// <summary>
        /// Stays null until OKDialog runs, so it holds results only on the OK path.
        /// </summary>
        public List<FrameworkElement> ElementsToSelect;

        public dlgSelectByName(List<QTPControl> AllQTPControls, UIElementCollection AllElements, string Filter)
        {
            InitializeComponent();

            _allQTPControls = AllQTPControls;
            _allElements = AllElements;
            _filter = Filter;
            AddControls();
        }

        private void AddControls()
        {
            if(_allQTPControls == null)
            {
                return;
            }

            List<string> AlphaList = new List<string>();
            foreach (QTPControl C in _allQTPControls)
            {
                // A filter other than exactly "FROZEN", null included, falls to the default branch
                // and lists the non-frozen controls.
                switch (_filter)
                {
                    case "FROZEN":
                        if (C.isFrozen)
                        {
                            AlphaList.Add(C.Name);
                        }
                        break;
                    default:
                        if (C.isFrozen == false)
                        {
                            AlphaList.Add(C.Name);
                        }
                        break;
                }
            }
            // The names are sorted as strings before display, so the list order does not follow
            // the input list.
            AlphaList.Sort();
            foreach (string item in AlphaList)
            {
                ListBoxItem L = null;
                L = new ListBoxItem();
                L.Content = item;
                lbAllControls.Items.Add(L);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            OKDialog();
        }

        private void OKDialog()
        {
            ElementsToSelect = new List<FrameworkElement>();

            foreach (ListBoxItem L in lbAllControls.SelectedItems)
            {
               
                foreach (QTPControl C in _allQTPControls)
                {
                    // Names are matched rather than objects, so every control that shares a
                    // selected name adds its elements.
                    if (C.Name == L.Content.ToString())
                    {
                        foreach (FrameworkElement F in _allElements)
                        {
                            // An element is paired with a control when the string form of its Tag
                            // equals the string form of the control's Id. An element whose exact
                            // type is Rectangle is skipped even when its Tag matches.
                            if (F.Tag != null && F.GetType() != typeof(Rectangle))
                            {
                                if (F.Tag.ToString() == C.Id.ToString())
                                {
                                    ElementsToSelect.Add(F);
                                }
                            }
                        }
                    }
                }
            }
            DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog also closes it, so no Close
            // call is needed here.
            DialogResult = false;
        }

        private void lbAllControls_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OKDialog();
        }
    }
}
