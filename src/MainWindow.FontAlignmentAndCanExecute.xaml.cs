/*
 * Ribbon command and click handlers that change how the controls selected on the canvas look: text
 * alignment, font stroke, drop shadow and background fill. They also contain the CanExecute logic
 * that enables or disables those commands and their spinners. Most edit handlers follow one path.
 * They check the active workspace, then map each selected FrameworkElement to its QTPControl model
 * by comparing the element's Tag with the model Id in the template's QTPControls list. They apply
 * the new value, often by recursing through QTChildren, and then call CreateUndoPoint. The enable
 * checks read the shared Has*Control fields and nothing else.
 */
#region Usings

using ColorPickerControl;
using Microsoft.Win32;
using System.Windows.Controls.Ribbon;
using QwikTouchProControls;
using DorbeNex.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

#endregion Usings

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        #region FlatFiles

        /// <summary>
        /// Redo is allowed only when a later snapshot exists past CurrentUndoIndex. For example,
        /// with three snapshots (indices 0 to 2), index 2 disables Redo and index 1 enables it. An
        /// empty stack gives Count - 1 = -1, so any index of -1 or more disables Redo. A null
        /// workspace or a null stack also disables it.
        /// </summary>
        private void cbRedo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.ActiveWorkSpace == null || this.ActiveWorkSpace.UndoStack == null || this.ActiveWorkSpace.CurrentUndoIndex >= this.ActiveWorkSpace.UndoStack.Count - 1)
            {
                // Handled is set on both branches so the query does not bubble to other CanExecute
                // handlers higher in the tree.
                e.CanExecute = false;
                e.Handled = true;
                return;
            }
            e.CanExecute = true;
            e.Handled = true;
        }

        private void cbRedo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // ActiveWorkSpace is not checked for null here; this handler relies on
            // cbRedo_CanExecute having disabled the command whenever there is no workspace.
            Redo();
            // As after Undo, the selected elements belong to the template that was just replaced.
            ActiveWorkSpace.DeselectAll();
            e.Handled = true;
        }

        #endregion FlatFiles
        #region ToolBar Changes

        /// <summary>
        /// Sets FontWeight on every control in the list and, depth first, on every descendant
        /// reached through QTChildren, so a whole subtree ends up with one weight. Only a true
        /// value gives "BOLD"; false and null (an indeterminate toggle state) both give "NORMAL".
        /// </summary>
        private void SetAllFontWeight(List<QTPControl> Controls, bool? isBold)
        {
            foreach (QTPControl QTPC in Controls)
            {
                if (isBold == true && isBold != null)
                {
                    QTPC.FontWeight = "BOLD";
                }
                else
                {
                    QTPC.FontWeight = "NORMAL";
                }

                // A null or empty QTChildren list ends the recursion for that branch.
                if (QTPC.QTChildren != null && QTPC.QTChildren.Count > 0)
                {
                    SetAllFontWeight(QTPC.QTChildren, isBold);
                }
            }
        }

        /// <summary>
        /// Same walk as SetAllFontWeight, for FontStyle: true gives "ITALIC", while false or null
        /// gives "NORMAL" on each control in the subtree.
        /// </summary>
        private void SetAllFontStyle(List<QTPControl> Controls, bool? isItalic)
        {
            foreach (QTPControl QTPC in Controls)
            {
                if (isItalic == true && isItalic != null)
                {
                    QTPC.FontStyle = "ITALIC";
                }
                else
                {
                    QTPC.FontStyle = "NORMAL";
                }

                if (QTPC.QTChildren != null && QTPC.QTChildren.Count > 0)
                {
                    SetAllFontStyle(QTPC.QTChildren, isItalic);
                }
            }
        }

        #endregion ToolBar Changes
        #region FlatFiles

        /// <summary>
        /// Horizontal left alignment for the selection. The six alignment handlers in this region
        /// differ only in the value they pass and in whether they call the horizontal or the
        /// vertical setter.
        /// </summary>
        private void rbLeft_Click(object sender, RoutedEventArgs e)
        {
            // GetActiveWorkSpace returns false when no workspace is available; the handler then
            // stops without a message of its own.
            if (!GetActiveWorkSpace())
            {
                return;
            }
            // An empty or missing selection is reported to the user, and nothing is changed or
            // recorded for undo.
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            List<QTPControl> SelectedQTPs = new List<QTPControl>();

            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                // Selected canvas elements carry their model's Id in Tag, so comparing string
                // forms finds the matching QTPControl. The search covers only the entries of the
                // template's QTPControls list.
                QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                // Elements with no matching model are skipped rather than treated as an error. The
                // list can therefore be shorter than the selection, or even empty.
                if (QTPC != null)
                {
                    SelectedQTPs.Add(QTPC);
                }
            }

            // The alignment is applied to each selected control and to all of its descendants.
            SetAllFontJustification(SelectedQTPs, "Left");
            // The undo point is taken after the change so the saved snapshot already includes the
            // new alignment. It is created even if no model matched.
            ActiveWorkSpace.CreateUndoPoint();
            e.Handled = true;
        }

        /// <summary>
        /// Same flow as rbLeft_Click, with horizontal alignment "Center".
        /// </summary>
        private void rbCenter_Click(object sender, RoutedEventArgs e)
        {
            if (!GetActiveWorkSpace())
            {
                return;
            }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            List<QTPControl> SelectedQTPs = new List<QTPControl>();

            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPC != null)
                {
                    SelectedQTPs.Add(QTPC);
                }
            }

            SetAllFontJustification(SelectedQTPs, "Center");
            ActiveWorkSpace.CreateUndoPoint();
            e.Handled = true;
        }

        /// <summary>
        /// Same flow as rbLeft_Click, with horizontal alignment "Right".
        /// </summary>
        private void rbRight_Click(object sender, RoutedEventArgs e)
        {
            if (!GetActiveWorkSpace())
            {
                return;
            }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            List<QTPControl> SelectedQTPs = new List<QTPControl>();

            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPC != null)
                {
                    SelectedQTPs.Add(QTPC);
                }
            }

            SetAllFontJustification(SelectedQTPs, "Right");
            ActiveWorkSpace.CreateUndoPoint();
            e.Handled = true;
        }

        /// <summary>
        /// Vertical counterpart: the same lookup as rbLeft_Click, but it sets TextvAlignment to
        /// "Top" through SetAllVerticalFontJustification.
        /// </summary>
        private void rbTop_Click(object sender, RoutedEventArgs e)
        {
            if (!GetActiveWorkSpace())
            {
                return;
            }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            List<QTPControl> SelectedQTPs = new List<QTPControl>();

            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPC != null)
                {
                    SelectedQTPs.Add(QTPC);
                }
            }

            SetAllVerticalFontJustification(SelectedQTPs, "Top");
            ActiveWorkSpace.CreateUndoPoint();
            e.Handled = true;
        }

        /// <summary>
        /// The vertical middle button stores "Center", not "Middle", in TextvAlignment; the stored
        /// value is the same string as the horizontal centre.
        /// </summary>
        private void rbMiddle_Click(object sender, RoutedEventArgs e)
        {
            if (!GetActiveWorkSpace())
            {
                return;
            }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            List<QTPControl> SelectedQTPs = new List<QTPControl>();

            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPC != null)
                {
                    SelectedQTPs.Add(QTPC);
                }
            }

            SetAllVerticalFontJustification(SelectedQTPs, "Center");
            ActiveWorkSpace.CreateUndoPoint();
            e.Handled = true;
        }

        /// <summary>
        /// Vertical alignment "Bottom", otherwise the same as rbTop_Click.
        /// </summary>
        private void rbBottom_Click(object sender, RoutedEventArgs e)
        {
            if (!GetActiveWorkSpace())
            {
                return;
            }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            List<QTPControl> SelectedQTPs = new List<QTPControl>();

            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPC != null)
                {
                    SelectedQTPs.Add(QTPC);
                }
            }

            SetAllVerticalFontJustification(SelectedQTPs, "Bottom");
            ActiveWorkSpace.CreateUndoPoint();
            e.Handled = true;
        }

        /// <summary>
        /// Writes the given string into TextAlignment for each control and recurses into
        /// QTChildren, so children follow their parent's alignment. The string is stored as given,
        /// with no check.
        /// </summary>
        private void SetAllFontJustification(List<QTPControl> Controls, String sJustification)
        {
            foreach (QTPControl QTPC in Controls)
            {
                QTPC.TextAlignment = sJustification;

                if (QTPC.QTChildren != null && QTPC.QTChildren.Count > 0)
                {
                    SetAllFontJustification(QTPC.QTChildren, sJustification);
                }
            }
        }

        /// <summary>
        /// Same recursion as SetAllFontJustification, for the vertical TextvAlignment property.
        /// </summary>
        private void SetAllVerticalFontJustification(List<QTPControl> Controls, String sJustification)
        {
            foreach (QTPControl QTPC in Controls)
            {
                QTPC.TextvAlignment = sJustification;

                if (QTPC.QTChildren != null && QTPC.QTChildren.Count > 0)
                {
                    SetAllVerticalFontJustification(QTPC.QTChildren, sJustification);
                }
            }
        }

        /// <summary>
        /// Runs on every spinner change and applies the spinner's value as the font stroke
        /// thickness to each selected control and its descendants. It then marks the template dirty
        /// and records an undo point, one per change.
        /// </summary>
        private void FontStrokeThicknessSpinner_SpinnerValueChanged(object sender, RoutedEventArgs e)
        {
            // This handler tests ActiveWorkSpace directly instead of calling GetActiveWorkSpace,
            // and shows its own message.
            if (ActiveWorkSpace == null)
            {
                ShowMessage("Requires Active Template");
                return;
            }
            // Only a null selection is rejected. An empty selection passes, changes nothing, but
            // still marks the template dirty and creates an undo point.
            if (ActiveWorkSpace.SelectedElements == null)
            {
                ShowMessage("No selected Controls");
                return;
            }

            // The spinner is taken from the event sender, so the value used is the one from the
            // spinner that raised the change.
            QTPSpinner thisSpinner = sender as QTPSpinner;
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPC != null)
                {
                    // The top-level control is set here, and the children are set through
                    // UpdateChildrenFontStrokeThickness. Together these cover the whole subtree.
                    QTPC.FontStrokeThickness = (double)thisSpinner.Value;
                    if (QTPC.QTChildren != null && QTPC.QTChildren.Count > 0)
                    {
                        UpdateChildrenFontStrokeThickness(QTPC.QTChildren, (double)thisSpinner.Value);
                    }
                }
            }
            // isDirty is set before CreateUndoPoint, which marks the template as modified.
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
            ActiveWorkSpace.CreateUndoPoint();
        }

        /// <summary>
        /// Depth-first recursion that assigns one stroke thickness to every control in the list and
        /// in all of their QTChildren lists.
        /// </summary>
        private void UpdateChildrenFontStrokeThickness(List<QTPControl> QTPControls, double NewValue)
        {
            foreach (QTPControl QTPC in QTPControls)
            {
                QTPC.FontStrokeThickness = NewValue;
                if (QTPC.QTChildren != null && QTPC.QTChildren.Count > 0)
                {
                    UpdateChildrenFontStrokeThickness(QTPC.QTChildren, NewValue);
                }
            }
        }

        /// <summary>
        /// Collects the models for the selection and passes the spinner value, as a double, to
        /// SetAllDropShadowDepths. It records an undo point but does not set isDirty itself.
        /// </summary>
        private void DropShadowDepthSpinner_SpinnerValueChanged(object sender, RoutedEventArgs e)
        {
            if (ActiveWorkSpace == null)
            {
                ShowMessage("Requires Active Template");
                return;
            }
            // As in the stroke handler, a null selection is rejected, while an empty one proceeds
            // and still creates an undo point.
            if (ActiveWorkSpace.SelectedElements == null)
            {
                ShowMessage("No selected Controls");
                return;
            }

            QTPSpinner spinner = sender as QTPSpinner;

            List<QTPControl> QTPControls = new List<QTPControl>();
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPC != null)
                {
                    QTPControls.Add(QTPC);
                }
            }

            // The cast reads the spinner's current value once, so every collected control receives
            // the same depth.
            double depth = (double)spinner.Value;
            SetAllDropShadowDepths(QTPControls, depth);
            ActiveWorkSpace.CreateUndoPoint();
        }

        /// <summary>
        /// Same flow as DropShadowDepthSpinner_SpinnerValueChanged, but the spinner value is sent
        /// to SetAllDropShadowBlurs.
        /// </summary>
        private void DropShadowBlurSpinner_SpinnerValueChanged(object sender, RoutedEventArgs e)
        {
            if (ActiveWorkSpace == null)
            {
                ShowMessage("Requires Active Template");
                return;
            }
            if (ActiveWorkSpace.SelectedElements == null)
            {
                ShowMessage("No selected Controls");
                return;
            }

            QTPSpinner spinner = sender as QTPSpinner;

            List<QTPControl> QTPControls = new List<QTPControl>();
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPC != null)
                {
                    QTPControls.Add(QTPC);
                }
            }

            double blur = (double)spinner.Value;
            SetAllDropShadowBlurs(QTPControls, blur);
            ActiveWorkSpace.CreateUndoPoint();
        }

        #endregion FlatFiles
        #region XAMLFiles



        /// <summary>
        /// The fill command is enabled exactly when HasFillControl is non-null, and the same field
        /// supplies the fill that the Executed handlers below start from.
        /// </summary>
        private void cbFill_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (HasFillControl != null)
            {
                e.CanExecute = true;
                e.Handled = true;
                return;
            }

            e.CanExecute = false;
            e.Handled = true;
            return;
        }

        /// <summary>
        /// Enables the border colour command only while HasBorderColorControl is set.
        /// </summary>
        private void cbBorderColor_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (HasBorderColorControl != null)
            {
                e.CanExecute = true;
                e.Handled = true;
                return;
            }

            e.CanExecute = false;
            e.Handled = true;
            return;
        }

        /// <summary>
        /// Unlike the command CanExecute handlers, this method and the similar parameterless ones
        /// below take no event args. They set IsEnabled on a ribbon control directly, so the
        /// control's state changes only when the method is called.
        /// </summary>
        private void cbThickness_CanExecute()
        {
            if (HasBorderThicknessControl != null)
            {
                ThicknessSpinner.IsEnabled = true;
            }
            else
            {
                ThicknessSpinner.IsEnabled = false;
            }
        }

        /// <summary>
        /// The text button follows HasTextControl.
        /// </summary>
        private void cbText_CanExecute()
        {
            if (HasTextControl != null)
            {
                rbText.IsEnabled = true;
            }
            else
            {
                rbText.IsEnabled = false;
            }
        }

        /// <summary>
        /// The radius spinner follows HasBorderRadiusControl.
        /// </summary>
        private void cbRadius_CanExecute()
        {
            if (HasBorderRadiusControl != null)
            {
                RadiusSpinner.IsEnabled = true;
            }
            else
            {
                RadiusSpinner.IsEnabled = false;
            }
        }

        /// <summary>
        /// The z-index spinner follows HasZIndexControl.
        /// </summary>
        private void cbZindex_CanExecute()
        {
            if (HasZIndexControl != null)
            {
                ZIndexSpinner.IsEnabled = true;
            }
            else
            {
                ZIndexSpinner.IsEnabled = false;
            }
        }

        /// <summary>
        /// The opacity spinner follows HasOpacityControl.
        /// </summary>
        private void cbOpacity_CanExecute()
        {
            if (HasOpacityControl != null)
            {
                OpacitySpinner.IsEnabled = true;
            }
            else
            {
                OpacitySpinner.IsEnabled = false;
            }
        }

        /// <summary>
        /// The rotate spinner is driven by HasAngleControl.
        /// </summary>
        private void cbAngle_CanExecute()
        {
            if (HasAngleControl != null)
            {
                RotateSpinner.IsEnabled = true;
            }
            else
            {
                RotateSpinner.IsEnabled = false;
            }
        }

        /// <summary>
        /// One field controls both drop-shadow spinners, so depth and blur are always enabled or
        /// disabled together.
        /// </summary>
        private void cbDropShadow_CanExecute()
        {
            if (HasDropShadowControl != null)
            {
                DropShadowDepthSpinner.IsEnabled = true;
                DropShadowBlurSpinner.IsEnabled = true;
            }
            else
            {
                DropShadowDepthSpinner.IsEnabled = false;
                DropShadowBlurSpinner.IsEnabled = false;
            }
        }

        /// <summary>
        /// The font stroke spinner follows HasFontStrokeThicknessControl.
        /// </summary>
        private void cbFontStroke_CanExecute()
        {
            if (HasFontStrokeThicknessControl != null)
            {
                FontStrokeThicknessSpinner.IsEnabled = true;
            }
            else
            {
                FontStrokeThicknessSpinner.IsEnabled = false;
            }
        }

        /// <summary>
        /// The font family combo follows HasFontFamilyControl.
        /// </summary>
        private void cbFontFamily_CanExecute()
        {
            if (HasFontFamilyControl != null)
            {
                cmbFontFamily.IsEnabled = true;
            }
            else
            {
                cmbFontFamily.IsEnabled = false;
            }
        }

        /// <summary>
        /// The font size spinner follows HasFontSizeControl.
        /// </summary>
        private void cbFontSize_CanExecute()
        {
            if (HasFontSizeControl != null)
            {
                FontSizeSpinner.IsEnabled = true;
            }
            else
            {
                FontSizeSpinner.IsEnabled = false;
            }
        }

        /// <summary>
        /// A routed-command check that depends only on HasDataControl being non-null.
        /// </summary>
        private void cbHasDataControl_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (HasDataControl != null)
            {
                e.CanExecute = true;
                e.Handled = true;
                return;
            }

            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// The command form of the data grid check. cbHasDataGridNoCommand_CanExecute tests the
        /// same field for the data grid's combos and spinners.
        /// </summary>
        private void cbHasDataGrid_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (HasDataGridControl != null)
            {
                e.CanExecute = true;
                e.Handled = true;
                return;
            }

            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// Enables or disables all five data grid settings as a group from HasDataGridControl, so
        /// they cannot get out of step with one another.
        /// </summary>
        private void cbHasDataGridNoCommand_CanExecute()
        {
            if (HasDataGridControl != null)
            {
                cmbDataGridFontFamily.IsEnabled = true;
                cmbDataGridSelectionMode.IsEnabled = true;
                cmbDataGridGridLines.IsEnabled = true;
                qtpsDataGridFontSizeSpinner.IsEnabled = true;
                qtpsDataGridPadding.IsEnabled = true;
            }
            else
            {
                cmbDataGridFontFamily.IsEnabled = false;
                cmbDataGridSelectionMode.IsEnabled = false;
                cmbDataGridGridLines.IsEnabled = false;
                qtpsDataGridFontSizeSpinner.IsEnabled = false;
                qtpsDataGridPadding.IsEnabled = false;
            }
        }

        #endregion XAMLFiles
        #region Background

        /// <summary>
        /// Asks for a colour and gives every selected control a single-colour background. When a
        /// fill control with gradient stops exists, the dialog starts from the colour of its first
        /// stop.
        /// </summary>
        private void cbSolidFill_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GetActiveWorkSpace())
            {
                return;
            }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            ColorPickerDialog cpd = new ColorPickerDialog();
            // The dialog is seeded with the colours that GetCurrentColors returns.
            cpd.AddCurrentColors(GetCurrentColors());
            // Each link of the chain is checked, so the starting colour is set only when there is
            // at least one stop to read.
            if (HasFillControl != null && HasFillControl.Background != null && HasFillControl.Background.GradientStops != null &&
                HasFillControl.Background.GradientStops.Count > 0)
            {
                cpd.StartingColor = HasFillControl.Background.GradientStops[0].GradientColor;
            }

            // When the dialog is cancelled, nothing is changed and no undo point is made, but the
            // command is still marked handled.
            if (cpd.ShowDialog().Value)
            {
                // A solid fill is stored as a gradient with one stop at offset 0 in the chosen
                // colour, so it goes through the same background path as real gradients.
                QTPGradient NewGradient = new QTPGradient();
                NewGradient.GradientStops = new List<QTPGradientStop>();
                QTPGradientStop solidStop = new QTPGradientStop();
                solidStop.Offset = 0;
                solidStop.GradientColor = cpd.SelectedColor;
                NewGradient.GradientStops.Add(solidStop);

                List<QTPControl> SelectedQTPs = new List<QTPControl>();

                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                    if (QTPC != null)
                    {
                        SelectedQTPs.Add(QTPC);
                    }
                }

                // One NewGradient object is passed for all the selected controls.
                SetAllBackGrounds(SelectedQTPs, NewGradient);
                ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
                ActiveWorkSpace.CreateUndoPoint();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Opens the gradient picker with the current colours and, if there is one, a detached copy
        /// of the fill control's gradient. On OK, it applies the picked gradient to the selection,
        /// marks the template dirty and records an undo point.
        /// </summary>
        private void cbGradientFill_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GetActiveWorkSpace())
            {
                return;
            }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            GradientPickerDialog gpd = new GradientPickerDialog(GetCurrentColors());

            if (HasFillControl != null && HasFillControl.Background != null && HasFillControl.Background.GradientStops != null && HasFillControl.Background.GradientStops.Count > 0)
            {
                /////////////////////////////////////
                //So we need to pass a separate copy of the selected control's background gradient to the gradientpicker dialog
                //otherwise the old gradient will have a reference to the one in the gradientpicker.GradientPreview.GradientStops
                //But that it's a total pain in the butt to deep copy so we are going to serialize it to XML save the XML string to another var
                //deserialize that into a temp QTPTemplate and use that one QTPControl's Background as the starting gradient for the gradient dialog
                ///////////////////////////////////////
                QTPTemplate QTPTempTemplate = new QTPTemplate();
                // The serializer works on templates, so the fill control is wrapped in a throwaway
                // template with that one control in it. The round trip copies the whole control,
                // children included, although only its Background is used.
                QTPTempTemplate.QTPControls = new List<QTPControl>();
                QTPTempTemplate.QTPControls.Add(HasFillControl);
                string outString = ActiveWorkSpace.SerializeQTTemplate(QTPTempTemplate);
                QTPTemplate inTemplate = (QTPTemplate)ActiveWorkSpace.DeserializeQTTemplate(outString);

                // Index 0 is the only control that was put into the temporary template before
                // serializing.
                gpd.SelectedGradient = inTemplate.QTPControls[0].Background;
            }

            if (gpd.ShowDialog().Value)
            {
                // The dialog's SelectedGradient becomes the new background; when no existing fill
                // was found, this is whatever gradient the dialog itself produced.
                QTPGradient FillGradient = gpd.SelectedGradient;

                List<QTPControl> SelectedQTPs = new List<QTPControl>();

                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                    if (QTPC != null)
                    {
                        SelectedQTPs.Add(QTPC);
                    }
                }

                SetAllBackGrounds(SelectedQTPs, FillGradient);
                ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
                ActiveWorkSpace.CreateUndoPoint();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Fills the selection with an image. It builds a gradient object with Type "IMAGE" and the
        /// chosen path in ImageSource, and gives it no gradient stops.
        /// </summary>
        private void cbImageFill_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GetActiveWorkSpace())
            {
                return;
            }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            string ImageFile = ActiveWorkSpace.ImageDialog();

            // A null or empty path means the image dialog gave no file, so nothing is changed and
            // no undo point is taken.
            if (ImageFile != null && ImageFile != "")
            {
                QTPGradient ImageFill = new QTPGradient();
                ImageFill.Type = "IMAGE";
                ImageFill.ImageSource = ImageFile;

                List<QTPControl> SelectedQTPs = new List<QTPControl>();

                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                    if (QTPC != null)
                    {
                        SelectedQTPs.Add(QTPC);
                    }
                }

                SetAllBackGrounds(SelectedQTPs, ImageFill);
                ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
                ActiveWorkSpace.CreateUndoPoint();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Clears the background of the selected controls after an OK/Cancel confirmation; the
        /// prompt tells the user that sub-controls are cleared as well.
        /// </summary>
        private void cbClearFill_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GetActiveWorkSpace())
            {
                return;
            }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            MessageBoxResult mbox = MessageBox.Show("Clear the Background for all Selected Controls and their Sub Controls?", "Confirm", MessageBoxButton.OKCancel);
            if (mbox == MessageBoxResult.OK)
            {
                List<QTPControl> SelectedQTPs = new List<QTPControl>();

                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                    if (QTPC != null)
                    {
                        SelectedQTPs.Add(QTPC);
                    }
                }

                // Passing null to SetAllBackGrounds is how a cleared background is requested.
                SetAllBackGrounds(SelectedQTPs, null);
                ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
                ActiveWorkSpace.CreateUndoPoint();
            }
            // Handled is set whether the user confirmed or cancelled.
            e.Handled = true;
        }

        #endregion Background
    }
}
