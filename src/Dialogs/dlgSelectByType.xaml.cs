#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using QwikTouchProControls;

#endregion

namespace DorbeNex.Dialogs
{
    public partial class dlgSelectByType : Window
    {
        #region Public Member Properties

        public List<FrameworkElement> ElementsToSelect;
        public List<QTPControl> _allQTPControls { get; set; }
        public UIElementCollection _allElements { get; set; }

        #endregion

        #region ~ctor

        public dlgSelectByType(List<QTPControl> AllQTPControls, UIElementCollection AllElements)
        {
            InitializeComponent();

            _allQTPControls = AllQTPControls;
            _allElements = AllElements;
            AddControls();
        }

        #endregion

        #region Private Method Implementations
        /// <summary>
        /// This constructs the ListBox from from the QTPControls
        /// </summary>
        private void AddControls()
        {
            // With no control list the box stays empty, and OK then returns an empty
            // ElementsToSelect.
            if (_allQTPControls == null)
            {
                return;
            }

            List<string> types = new List<string>();

            foreach (QTPControl q in _allQTPControls)
            {
                types.Add(q.Type);
            }

            ListBoxItem itm;

            // Remove duplicates and sort alphabetically.
            var distinctTypes = types.Distinct().ToList();
            // Sort uses the current culture's string order, so the listing follows that order
            // rather than the order of controls on the surface.
            distinctTypes.Sort();

            foreach (string t in distinctTypes)
            {
                itm = null;
                itm = new ListBoxItem();
                itm.Content = t;
                this.lbAllControls.Items.Add(itm);
            }
        }
        #endregion

        #region Event Method Implementations

        // Add all the FrameworkElements that were selected from the List
        // Finds the actual FrameworkElement that matches the QTPControl ID
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // A new list is built on each OK, so callers only see elements from the last confirmed
            // selection.
            ElementsToSelect = new List<FrameworkElement>();

            // Get each of the selected ListBoxItems
            foreach (ListBoxItem item in lbAllControls.SelectedItems)
            {
                // Find the QTPControl of the same type as the selected ListBoxItem
                foreach (QTPControl qCon in _allQTPControls)
                {
                    // Content holds the plain type string set in AddControls, so ToString gives
                    // back that string. When several controls share the type, each one's matching
                    // element is added, so one selected type can yield many elements.
                    if (qCon.Type == item.Content.ToString())
                    {
                        // find the FrameworkElement with the same ID (tag)
                        foreach (FrameworkElement fe in _allElements)
                        {
                            // Elements with no Tag are skipped before Tag.ToString is called.
                            // Rectangles are left out even when their Tag carries a control ID, so
                            // only the control element itself gets selected.
                            if (fe.Tag != null && fe.GetType() != typeof(System.Windows.Shapes.Rectangle))
                            {
                                // Tag and Id are matched as strings, so a Tag of 5 and an Id of 5
                                // match whatever their boxed types.
                                if (fe.Tag.ToString() == qCon.Id.ToString())
                                {
                                    // add FrameworkElement to our selected elements list.
                                    ElementsToSelect.Add(fe);
                                }
                            }
                        }
                    }
                }
            }

            // Setting DialogResult already closes a modal dialog. The Close call covers a window
            // shown without ShowDialog.
            DialogResult = true;
            Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion
    }
}
