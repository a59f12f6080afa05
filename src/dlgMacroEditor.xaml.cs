/*
 * A WPF dialog for editing the macros of the first control in a selection. The constructor stores
 * the template and the selection, lists the control's name as the only event source, fills the
 * target combo with a fixed set of target kinds, and gives the control's macro definitions to
 * MacroTree. Three pairs of recursive helpers search a control list and all its descendants by
 * type, by macro action target, or by name, comparing case-insensitively through ToUpper. When the
 * window loads, it attaches change handlers to the Text property of the target and action combo
 * boxes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using QwikTouchProControls;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Threading;
using QwikTouchProControls.DataSources;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for dlgMacroEditor.xaml
    /// </summary>
    public partial class dlgMacroEditor : Window
    {
        #region Private Members
        private QTPTemplate _sourceTemplate;
        /// <summary>
        /// Starts as an empty list, but the constructor replaces it with the caller's list, which
        /// may be null.
        /// </summary>
        private List<QTPControl> _selectedControls = new List<QTPControl>();
        private bool EditMode = false;
        /// <summary>
        /// Holds the first element of the selection. It stays null when the selection is null or
        /// empty.
        /// </summary>
        private QTPControl SelectedControl = null;
        private GenericDataSource SelectedDataSource = null;
        private QTPMacroAction SelectedAction = null;
        #endregion Private Members

        #region Constructor
        /// <summary>
        /// If the selection is null or empty, the constructor returns right after
        /// InitializeComponent. The combo boxes then stay empty and MacroTree gets no macro
        /// definitions.
        /// </summary>
        public dlgMacroEditor(List<QTPControl> SelectedControls, QTPTemplate SourceTemplate)
        {
            this.InitializeComponent();
            _sourceTemplate = SourceTemplate;
            _selectedControls = SelectedControls;
            if (_selectedControls == null || _selectedControls.Count == 0)
                return;

            // the regular macro editor must have only one selected control
            SelectedControl = _selectedControls[0];

            FillEventsComboBox();
            FillTargetsComboBox();
            // Runs only after both combo boxes have been filled, so MacroTree is set only when a
            // control was selected.
            MacroTree.SelectedMacroDefs = SelectedControl.QTPMacroDefs;
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// The source combo gets exactly one entry, the selected control's name, and selects it.
        /// Macros edited here therefore always belong to that one control.
        /// </summary>
        private void FillEventsComboBox()
        {
            this.cmbSource.Items.Add(SelectedControl.Name);
            this.cmbSource.SelectedItem = SelectedControl.Name;
        }

        /// <summary>
        /// These fixed strings are the target choices, shown in the order they are added. Changes
        /// to the combo's Text are reported to TargetsSelectedChanged once Window_Loaded has hooked
        /// it up.
        /// </summary>
        private void FillTargetsComboBox()
        {
            this.cmbTargetControl.Items.Add("Active Program");
            this.cmbTargetControl.Items.Add("Programs");
            this.cmbTargetControl.Items.Add("QwikTouchPro");
            this.cmbTargetControl.Items.Add("Text");
            this.cmbTargetControl.Items.Add("Image");
            this.cmbTargetControl.Items.Add("Template Viewer");
            this.cmbTargetControl.Items.Add("Video");
            this.cmbTargetControl.Items.Add("Web Browser");
            this.cmbTargetControl.Items.Add("Timer");
            this.cmbTargetControl.Items.Add("Data Grid");
            this.cmbTargetControl.Items.Add("Data List");
            this.cmbTargetControl.Items.Add("Data View");
            this.cmbTargetControl.Items.Add("Folder Datasource");
            this.cmbTargetControl.Items.Add("CSV Datasource");
            this.cmbTargetControl.Items.Add("Electronic Scale Datasource");
            this.cmbTargetControl.Items.Add("Poker Clock");
        }

        /// <summary>
        /// Returns an empty list for a null source. Otherwise it tests each top-level control, then
        /// adds matches from its QTChildren through AddEachChildByType. The comparison ignores
        /// case, so a type of "text" matches a control whose Type is "Text". A control with a null
        /// Type or a null QTPType throws NullReferenceException at ToUpper.
        /// </summary>
        private List<QTPControl> FindQTPControlsByType(string QTPType, List<QTPControl> SourceControls)
        {
            List<QTPControl> FoundControls = new List<QTPControl>();
            if (SourceControls == null)
                return FoundControls;

            foreach (QTPControl qtpc in SourceControls)
            {
                if (qtpc.Type.ToUpper() == QTPType.ToUpper())
                    FoundControls.Add(qtpc);

                if ((qtpc.QTChildren != null) && (qtpc.QTChildren.Count > 0))
                {
                    List<QTPControl> moreControls = new List<QTPControl>();
                    // AddEachChildByType returns the same list it was given, so the list created
                    // just above is the one that gets filled.
                    moreControls = AddEachChildByType(QTPType, qtpc.QTChildren, moreControls);
                    foreach (QTPControl m in moreControls)
                        FoundControls.Add(m);
                }
            }
            return FoundControls;
        }

        /// <summary>
        /// Recursive walk that appends matches to Results and returns that same list. Each deeper
        /// level collects into a fresh list and then copies it into Results, so the order is
        /// pre-order. For example, A(Text) → B(Text) → C(Text) yields [A, B, C], with each parent
        /// ahead of its descendants.
        /// </summary>
        private List<QTPControl> AddEachChildByType(string QTPType, List<QTPControl> QTPControls, List<QTPControl> Results)
        {
            foreach (QTPControl control in QTPControls)
            {
                if (control.Type.ToUpper() == QTPType.ToUpper())
                    Results.Add(control);

                if ((control.QTChildren != null) && (control.QTChildren.Count > 0))
                {
                    List<QTPControl> moreControls = new List<QTPControl>();
                    moreControls = AddEachChildByType(QTPType, control.QTChildren, moreControls);
                    foreach (QTPControl m in moreControls)
                        Results.Add(m);
                }
            }
            return Results;
        }

        /// <summary>
        /// Matches a control when any action in any of its macro definitions has a Target equal to
        /// MacroTarget, ignoring case. The control is added once for each matching action, so two
        /// actions that both target "Timer" put the same control in the result twice. Null actions
        /// and null Targets are skipped, but MacroTarget itself must not be null.
        /// </summary>
        private List<QTPControl> FindQTPControlsByMacroTarget(string MacroTarget, List<QTPControl> SourceControls)
        {
            List<QTPControl> FoundControls = new List<QTPControl>();
            if (SourceControls == null)
                return FoundControls;

            foreach (QTPControl qtpc in SourceControls)
            {
                if ((qtpc.QTPMacroDefs != null) && (qtpc.QTPMacroDefs.Count > 0))
                {
                    foreach (QTPMacroDef m in qtpc.QTPMacroDefs)
                    {
                        if ((m.Actions != null) && (m.Actions.Count > 0))
                        {
                            foreach (QTPMacroAction action in m.Actions)
                            {
                                if ((action != null) && (action.Target != null) && (action.Target.ToUpper() == MacroTarget.ToUpper()))
                                    FoundControls.Add(qtpc);
                            }
                        }
                    }
                }

                // Descendants are searched whether or not the parent matched, so a nested control
                // can appear after its parent.
                if ((qtpc.QTChildren != null) && (qtpc.QTChildren.Count > 0))
                {
                    List<QTPControl> moreControls = new List<QTPControl>();
                    moreControls = AddEachChildByMacroTarget(MacroTarget, qtpc.QTChildren, moreControls);
                    foreach (QTPControl m in moreControls)
                        FoundControls.Add(m);
                }
            }
            return FoundControls;
        }

        /// <summary>
        /// Applies the same per-action matching and duplicate rules as FindQTPControlsByMacroTarget
        /// to every level below the top. It returns the Results list it was given.
        /// </summary>
        private List<QTPControl> AddEachChildByMacroTarget(string MacroTarget, List<QTPControl> QTPControls, List<QTPControl> Results)
        {
           foreach (QTPControl qtpc in QTPControls)
            {
                if ((qtpc.QTPMacroDefs != null) && (qtpc.QTPMacroDefs.Count > 0))
                {
                    foreach (QTPMacroDef m in qtpc.QTPMacroDefs)
                    {
                        if ((m.Actions != null) && (m.Actions.Count > 0))
                        {
                            foreach (QTPMacroAction action in m.Actions)
                            {
                                if ((action != null) && (action.Target != null) && (action.Target.ToUpper() == MacroTarget.ToUpper()))
                                    Results.Add(qtpc);
                            }
                        }
                    }
                }

                if ((qtpc.QTChildren != null) && (qtpc.QTChildren.Count > 0))
                {
                    List<QTPControl> moreControls = new List<QTPControl>();
                    moreControls = AddEachChildByMacroTarget(MacroTarget, qtpc.QTChildren, moreControls);
                    foreach (QTPControl m in moreControls)
                        Results.Add(m);
                }
            }
            return Results;
        }

        /// <summary>
        /// Returns every control at any depth whose Name equals ControlName, ignoring case. Names
        /// are not assumed unique, so all matches come back in pre-order. A null Name on any
        /// visited control throws.
        /// </summary>
        private List<QTPControl> FindQTPControlsByName(string ControlName, List<QTPControl> SourceControls)
        {
            List<QTPControl> FoundControls = new List<QTPControl>();
            if (SourceControls == null)
                return FoundControls;

            foreach (QTPControl qtpc in SourceControls)
            {
                if (qtpc.Name.ToUpper() == ControlName.ToUpper())
                    FoundControls.Add(qtpc);

                if ((qtpc.QTChildren != null) && (qtpc.QTChildren.Count > 0))
                {
                    List<QTPControl> moreControls = new List<QTPControl>();
                    moreControls = AddEachChildByName(ControlName, qtpc.QTChildren, moreControls);
                    foreach (QTPControl m in moreControls)
                        FoundControls.Add(m);
                }
            }
            return FoundControls;
        }

        /// <summary>
        /// The recursive half of FindQTPControlsByName. Matches are appended to Results, and the
        /// same list is returned.
        /// </summary>
        private List<QTPControl> AddEachChildByName(string ControlName, List<QTPControl> QTPControls, List<QTPControl> Results)
        {
            foreach (QTPControl qtpc in QTPControls)
            {
                if (qtpc.Name.ToUpper() == ControlName.ToUpper())
                    Results.Add(qtpc);

                if ((qtpc.QTChildren != null) && (qtpc.QTChildren.Count > 0))
                {
                    List<QTPControl> moreControls = new List<QTPControl>();
                    moreControls = AddEachChildByName(ControlName, qtpc.QTChildren, moreControls);
                    foreach (QTPControl m in moreControls)
                        Results.Add(m);
                }
            }
            return Results;
        }
        #endregion Methods

        #region Events
        /// <summary>
        /// The handlers are hooked through DependencyPropertyDescriptor.AddValueChanged on
        /// ComboBox.TextProperty rather than SelectionChanged. They fire whenever the Text value
        /// changes, which includes text typed into an editable combo, not only picks from the list.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            System.ComponentModel.DependencyPropertyDescriptor targetDescriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(System.Windows.Controls.ComboBox.TextProperty, typeof(System.Windows.Controls.ComboBox));
            targetDescriptor.AddValueChanged(cmbTargetControl, TargetsSelectedChanged);

            // The same TextProperty descriptor is looked up again, this time to watch cmbActions
            // and report to ActionsSelectedChanged.
            System.ComponentModel.DependencyPropertyDescriptor actionsDescriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(System.Windows.Controls.ComboBox.TextProperty, typeof(System.Windows.Controls.ComboBox));
            actionsDescriptor.AddValueChanged(cmbActions, ActionsSelectedChanged);
        }
        #endregion Events
    }
}
