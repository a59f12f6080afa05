/*
 * Applies one formatting or binding value to the selected template controls and their descendants,
 * and moves the active workspace backward and forward through its undo history. Each ribbon click
 * handler first checks for an active workspace and a selection. It then maps the selected
 * on-screen elements to top-level QTPControl entries by matching Id against Tag. Finally it passes
 * that list to a recursive SetAll method, which writes the value to each control and then repeats
 * the walk on its QTChildren. Undo and Redo replace WorkspaceTemplate with a deserialized entry
 * from UndoStack, shift CurrentUndoIndex by one, refresh, and rebind the active document tab's
 * title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using QwikTouchProControls;
using ColorPickerControl;
using DorbeNex.Dialogs;
using System.Windows.Controls.Ribbon;
using Microsoft.Windows;
using System.Drawing.Printing;
using System.Windows.Interop;
using AvalonDock;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
    /// <summary>
    /// Writes a font family to the header, row and alternating-row parts of every DATAGRID in the
    /// tree, choosing the parts from the grid's SelectionMode; controls of other types are only
    /// descended into.
    /// </summary>
    void SetAllDataGridFontFamily(List<QTPControl> Controls, string QTPFontFamily)
        {
            foreach (QTPControl control in Controls)
            {
                // Comparing upper-cased strings makes the type and mode tests case-insensitive, so
                // "DataGrid" and "datagrid" both match.
                if (control.Type.ToUpper() == "DATAGRID")
                {
                    // A grid with no SelectionMode shows a message and returns from this call
                    // only. The rest of this list and its children are skipped, but the caller one
                    // level up continues with its own remaining controls.
                    if (control.SelectionMode == null)
                    {
                        ShowMessage("No Selection Mode");
                        return;
                    }
                    // The three tests overlap on purpose. ALL sets header, row and alternating
                    // row. ALL ROWS sets row and alternating row. HEADER, ROW and ALTERNATING ROW
                    // each set one part. Any other mode changes nothing.
                    if (control.SelectionMode.ToUpper() == "ALL" || control.SelectionMode.ToUpper() == "HEADER")
                    {
                        control.HeaderFontFamily = QTPFontFamily;
                    }
                    if (control.SelectionMode.ToUpper() == "ALL" || control.SelectionMode.ToUpper() == "ALL ROWS" || control.SelectionMode.ToUpper() == "ROW")
                    {
                        control.RowFontFamily = QTPFontFamily;
                    }
                    if (control.SelectionMode.ToUpper() == "ALL" || control.SelectionMode.ToUpper() == "ALL ROWS" || control.SelectionMode.ToUpper() == "ALTERNATING ROW")
                    {
                        control.altRowFontFamily = QTPFontFamily;
                    }
                }
                // Recursion runs for every control whatever its type, so grids nested inside
                // groups or other containers are reached too.
                if (control.QTChildren != null && control.QTChildren.Count > 0)
                {
                    SetAllDataGridFontFamily(control.QTChildren, QTPFontFamily);
                }
            }
            
        }
    
        /// <summary>
        /// Same mode mapping as the font family method, written as an else-if chain; for example
        /// ALL ROWS with FontSize 14 sets RowFontSize and altRowFontSize to 14 and leaves
        /// HeaderFontSize alone.
        /// </summary>
        void SetAllDataGridFontSize(List<QTPControl> Controls, double FontSize)
        {
            foreach (QTPControl control in Controls)
            {
                if (control.Type.ToUpper() == "DATAGRID")
                {
                    if (control.SelectionMode == null)
                    {
                        ShowMessage("No Selection Mode");
                        return;
                    }
                    if (control.SelectionMode.ToUpper() == "ALL")
                    {
                        control.HeaderFontSize = FontSize;
                        control.RowFontSize = FontSize;
                        control.altRowFontSize = FontSize;
                    }
                    else if (control.SelectionMode.ToUpper() == "HEADER")
                    {
                        control.HeaderFontSize = FontSize;
                    }
                    else if (control.SelectionMode.ToUpper() == "ALL ROWS")
                    {
                        control.RowFontSize = FontSize;
                        control.altRowFontSize = FontSize;
                    }
                    else if (control.SelectionMode.ToUpper() == "ROW")
                    {
                        control.RowFontSize = FontSize;
                    }
                    else if (control.SelectionMode.ToUpper() == "ALTERNATING ROW")
                    {
                        control.altRowFontSize = FontSize;
                    }
                }
                if (control.QTChildren != null && control.QTChildren.Count > 0)
                {
                    SetAllDataGridFontSize(control.QTChildren, FontSize);
                }
            }
        }
        
        /// <summary>
        /// Writes "BOLD" when isBold is true and "NORMAL" when it is false or null, to the grid
        /// parts picked by SelectionMode as in the size method.
        /// </summary>
        void SetAllDataGridFontWeight(List<QTPControl> Controls, bool? isBold)
        {
            foreach (QTPControl control in Controls)
            {
                if (control.Type.ToUpper() == "DATAGRID")
                {
                    if (control.SelectionMode == null)
                    {
                        ShowMessage("No Selection Mode");
                        return;
                    }
                    // With mode ALL and isBold null, all three weights become "NORMAL", because
                    // only an exact true selects bold.
                    if (control.SelectionMode.ToUpper() == "ALL")
                    {
                        if (isBold == true)
                        {
                            control.HeaderFontWeight = "BOLD";
                            control.RowFontWeight = "BOLD";
                            control.AltRowFontWeight = "BOLD";

                        }
                        else
                        {
                            control.HeaderFontWeight = "NORMAL";
                            control.RowFontWeight = "NORMAL";
                            control.AltRowFontWeight = "NORMAL";

                        }

                    }
                    else if (control.SelectionMode.ToUpper() == "HEADER")
                    {
                        if (isBold == true)
                        {
                            control.HeaderFontWeight = "BOLD";

                        }
                        else
                        {
                            control.HeaderFontWeight = "NORMAL";

                        }

                    }
                    else if (control.SelectionMode.ToUpper() == "ALL ROWS")
                    {
                        if (isBold == true)
                        {
                            control.RowFontWeight = "BOLD";
                            control.AltRowFontWeight = "BOLD";

                        }
                        else
                        {
                            control.RowFontWeight = "NORMAL";
                            control.AltRowFontWeight = "NORMAL";

                        }

                    }
                    else if (control.SelectionMode.ToUpper() == "ROW")
                    {
                        if (isBold == true)
                        {
                            control.RowFontWeight = "BOLD";

                        }
                        else
                        {
                            control.RowFontWeight = "NORMAL";

                        }

                    }
                    else if (control.SelectionMode.ToUpper() == "ALTERNATING ROW")
                    {
                        if (isBold == true)
                        {
                            control.AltRowFontWeight = "BOLD";

                        }
                        else
                        {
                            control.AltRowFontWeight = "NORMAL";

                        }

                    }


                }
                if (control.QTChildren != null && control.QTChildren.Count > 0)
                {
                    SetAllDataGridFontWeight(control.QTChildren, isBold);
                }
            }
        }

        /// <summary>
        /// Mirrors the weight method for style: isItalic true gives "ITALIC", false or null gives
        /// "NORMAL", on the parts picked by SelectionMode.
        /// </summary>
        void SetAllDataGridFontStyle(List<QTPControl> Controls, bool? isItalic)
        {
            foreach (QTPControl control in Controls)
            {
                if (control.Type.ToUpper() == "DATAGRID")
                {
                    if (control.SelectionMode == null)
                    {
                        ShowMessage("No Selection Mode");
                        return;
                    }
                    if (control.SelectionMode.ToUpper() == "ALL")
                    {
                        if (isItalic == true)
                        {
                            control.HeaderFontStyle = "ITALIC";
                            control.RowFontStyle = "ITALIC";
                            control.AltRowFontStyle = "ITALIC";

                        }
                        else
                        {
                            control.HeaderFontStyle = "NORMAL";
                            control.RowFontStyle = "NORMAL";
                            control.AltRowFontStyle = "NORMAL";

                        }

                    }
                    else if (control.SelectionMode.ToUpper() == "HEADER")
                    {
                        if (isItalic == true)
                        {
                            control.HeaderFontStyle = "ITALIC";

                        }
                        else
                        {
                            control.HeaderFontStyle = "NORMAL";

                        }

                    }
                    else if (control.SelectionMode.ToUpper() == "ALL ROWS")
                    {
                        if (isItalic == true)
                        {
                            control.RowFontStyle = "ITALIC";
                            control.AltRowFontStyle = "ITALIC";

                        }
                        else
                        {
                            control.RowFontStyle = "NORMAL";
                            control.AltRowFontStyle = "NORMAL";

                        }

                    }
                    else if (control.SelectionMode.ToUpper() == "ROW")
                    {
                        if (isItalic == true)
                        {
                            control.RowFontStyle = "ITALIC";

                        }
                        else
                        {
                            control.RowFontStyle = "NORMAL";

                        }

                    }
                    else if (control.SelectionMode.ToUpper() == "ALTERNATING ROW")
                    {
                        if (isItalic == true)
                        {
                            control.AltRowFontStyle = "ITALIC";

                        }
                        else
                        {
                            control.AltRowFontStyle = "NORMAL";

                        }

                    }


                }
                if (control.QTChildren != null && control.QTChildren.Count > 0)
                {
                    SetAllDataGridFontStyle(control.QTChildren, isItalic);
                }
            }
        }
        
        /// <summary>
        /// Gives every control in the tree the same data source file, path and string format, and
        /// sets its displayed text from the path.
        /// </summary>
        void SetAllDataBinding(List<QTPControl> Controls, string DataSourceFileName, string DataSourcePath, string StringFormat)
        {
            foreach (QTPControl control in Controls)
            {
                control.DataSourceFileName = DataSourceFileName;
                control.DataPath = DataSourcePath;
                control.StringFormat = StringFormat;

                // With a path such as "Temp" the text becomes "[Temp]". With a null or empty path
                // the text becomes "--" and all three binding fields are reset to empty strings,
                // whatever file name or format was passed.
                if (DataSourcePath != null && DataSourcePath != "")
                {
                    control.Text = "[" + DataSourcePath + "]";
                }
                else
                {
                    control.Text = "--";
                    control.DataSourceFileName = "";
                    control.DataPath = "";
                    control.StringFormat = "";
                }
                // Children receive the original arguments, not the emptied fields, and take the
                // same branch because the path test does not change.
                if (control.QTChildren != null && control.QTChildren.Count > 0)
                {
                    SetAllDataBinding(control.QTChildren, DataSourceFileName, DataSourcePath, StringFormat);
                }
            }
        }
        
        /// <summary>
        /// Assigns one border value to each control and descendant; the clear handler passes null
        /// through here.
        /// </summary>
        void SetAllBorderColors(List<QTPControl> Controls, QTPGradient QTPBorderColor)
        {
            foreach (QTPControl control in Controls)
            {
                control.BorderColor = QTPBorderColor;
                if (control.QTChildren != null && control.QTChildren.Count > 0)
                {
                    SetAllBorderColors(control.QTChildren, QTPBorderColor);
                }
            }
        }
        
        /// <summary>
        /// Sets FontColor on each control and its descendants, with no type filter.
        /// </summary>
        void SetAllFontColor(List<QTPControl> Controls, QTPGradient QTPFontColor)
        {
            foreach (QTPControl control in Controls)
            {
                control.FontColor = QTPFontColor;
                if (control.QTChildren != null && control.QTChildren.Count > 0)
                {
                    SetAllFontColor(control.QTChildren, QTPFontColor);
                }
            }
        }
        
        /// <summary>
        /// Sets FontStrokeColor on each control and its descendants, with no type filter.
        /// </summary>
        void SetAllFontStrokeColor(List<QTPControl> Controls, QTPGradient QTPFontStrokeColor)
        {
            foreach (QTPControl control in Controls)
            {
                control.FontStrokeColor = QTPFontStrokeColor;
                if (control.QTChildren != null && control.QTChildren.Count > 0)
                {
                    SetAllFontStrokeColor(control.QTChildren, QTPFontStrokeColor);
                }
            }
        }
        
        /// <summary>
        /// Sets the shadow color on every control whose CanModDropShadow is true, GROUP controls
        /// included, unlike the depth and blur methods.
        /// </summary>
        void SetAllDropShadowColors(List<QTPControl> Controls, Color DropShadowColor)
        {
            QTPDropShadow NewDropShadow;

            foreach (QTPControl control in Controls)
            {
                if (control.CanModDropShadow == true)
                {
                    // An existing shadow object is changed in place and assigned back; a control
                    // without one gets a new QTPDropShadow with only the color set here.
                    if (control.DropShadow != null)
                    {
                        NewDropShadow = control.DropShadow;
                    }
                    else
                    {
                        NewDropShadow = new QTPDropShadow();
                    }
                    NewDropShadow.ShadowColor = DropShadowColor;
                    control.DropShadow = NewDropShadow;
                }
                if (control.QTChildren != null && control.QTChildren.Count > 0)
                {
                    SetAllDropShadowColors(control.QTChildren, DropShadowColor);
                }
            }
        }
        
        /// <summary>
        /// Sets the shadow depth on controls whose CanModDropShadow is true and whose type is not
        /// GROUP; a GROUP's children are still visited below.
        /// </summary>
        void SetAllDropShadowDepths(List<QTPControl> Controls, double DropShadowDepth)
        {
            QTPDropShadow NewDropShadow;

            foreach (QTPControl control in Controls)
            {
                // A control needing a shadow but lacking one receives a new QTPDropShadow here, so
                // a depth change can create a shadow where none was shown.
                if (control.CanModDropShadow == true && control.Type.ToUpper() != "GROUP")
                {
                    if (control.DropShadow != null)
                    {
                        NewDropShadow = control.DropShadow;
                    }
                    else
                    {
                        NewDropShadow = new QTPDropShadow();
                    }

                    NewDropShadow.ShadowDepth = DropShadowDepth;
                    control.DropShadow = NewDropShadow;

                }
                if (control.QTChildren != null && control.QTChildren.Count > 0)
                {
                    SetAllDropShadowDepths(control.QTChildren, DropShadowDepth);
                }
            }
        }
        
        /// <summary>
        /// Blur is applied to every control that is not a GROUP and whose CanModDropShadow is true,
        /// as the depth is. A control without a shadow gets a new one here.
        /// </summary>
        void SetAllDropShadowBlurs(List<QTPControl> Controls, double DropShadowBlur)
        {
            // Declared once outside the loop and reassigned on each pass, so no value carries from
            // one control to the next.
            QTPDropShadow NewDropShadow;

            foreach (QTPControl control in Controls)
            {
                if (control.CanModDropShadow == true && control.Type.ToUpper() != "GROUP")
                {
                    if (control.DropShadow != null)
                    {
                        NewDropShadow = control.DropShadow;
                    }
                    else
                    {
                        NewDropShadow = new QTPDropShadow();
                    }

                    NewDropShadow.BlurRadius = DropShadowBlur;
                    control.DropShadow = NewDropShadow;
                }
                if (control.QTChildren != null && control.QTChildren.Count > 0)
                {
                    SetAllDropShadowBlurs(control.QTChildren, DropShadowBlur);
                }
            }
        }
        
        /// <summary>
        /// Sets DropShadow to null on every control and descendant, with no CanModDropShadow or
        /// type check.
        /// </summary>
        void ClearAllDropShadows(List<QTPControl> Controls)
        {
            foreach (QTPControl control in Controls)
            {
                control.DropShadow = null;
                if (control.QTChildren != null && control.QTChildren.Count > 0)
                {
                    ClearAllDropShadows(control.QTChildren);
                }
            }
        }
        
        /// <summary>
        /// Copies one wrapping flag to each control in the tree.
        /// </summary>
        void SetAllTextWrapping(List<QTPControl> Controls, bool TextWrapping)
        {
            foreach (QTPControl qtpc in Controls)
            {
                qtpc.TextWrapping = TextWrapping;
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0)
                {
                    SetAllTextWrapping(qtpc.QTChildren, TextWrapping);
                }
            }
        }
        
        /// <summary>
        /// Copies one caps flag to isCapsLock on each control in the tree.
        /// </summary>
        void SetAllCapsLock(List<QTPControl> Controls, bool CapsLock)
        {
            foreach (QTPControl qtpc in Controls)
            {
                qtpc.isCapsLock = CapsLock;
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0)
                {
                    SetAllCapsLock(qtpc.QTChildren, CapsLock);
                }
            }
        }
        
        /// <summary>
        /// Picks one solid color and applies it as the border of every selected control and its
        /// descendants.
        /// </summary>
        private void bSolidBorderColor_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when GetActiveWorkSpace reports no active workspace; the code below
            // relies on it having set ActiveWorkSpace.
            if (!GetActiveWorkSpace()) return;

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            ColorPickerDialog cpd = new ColorPickerDialog();
            // Seeds the picker with the colors returned by GetCurrentColors.
            cpd.AddCurrentColors(GetCurrentColors());
            List<QTPControl> CurrentControls = ActiveWorkSpace.SelectedQTPControls();

            if (CurrentControls != null && CurrentControls.Count > 0)
            {
                // The dialog starts on the first gradient stop of the control ContainsControl
                // returns for "BORDER", when that control has at least one stop.
                QTPControl CurrentBorder = ActiveWorkSpace.ContainsControl(CurrentControls, "BORDER");
                if (CurrentBorder != null && CurrentBorder.BorderColor != null && CurrentBorder.BorderColor.GradientStops != null && CurrentBorder.BorderColor.GradientStops.Count > 0)
                {
                    cpd.StartingColor = CurrentBorder.BorderColor.GradientStops[0].GradientColor;
                }
            }

            // The dialog result is a nullable bool and its Value is read directly; only a true
            // result applies the color.
            if (cpd.ShowDialog().Value)
            {
                // A solid color is stored as a gradient with a single stop at offset 0.0.
                QTPGradient c = new QTPGradient();
                c.GradientStops = new List<QTPGradientStop>();
                QTPGradientStop QGS = new QTPGradientStop();
                QGS.Offset = 0.0;
                QGS.GradientColor = cpd.SelectedColor;
                c.GradientStops.Add(QGS);
                List<QTPControl> l = new List<QTPControl>();

                // Each selected element is matched to a top-level template control by comparing Id
                // with the element's Tag as strings. Elements with no match are skipped, and Find
                // keeps only the first match.
                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl qtpc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc1 => qtpc1.Id.ToString() == FE.Tag.ToString());

                    if (qtpc != null)
                    {
                        l.Add(qtpc);
                    }

                }
                // The list holds only top-level controls; nested ones are reached by the recursion
                // in SetAllBorderColors.
                SetAllBorderColors(l, c);


            }
            e.Handled = true;

        }
        
        /// <summary>
        /// Lets the user build a gradient in GradientPickerDialog and applies it as the border of
        /// every selected control and its descendants.
        /// </summary>
        private void bGradientBorderColor_Click(object sender, RoutedEventArgs e)
        {
            if (!GetActiveWorkSpace()) return;

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }
            GradientPickerDialog gpd = new GradientPickerDialog(GetCurrentColors());
            List<QTPControl> CurrentControls = ActiveWorkSpace.SelectedQTPControls();

            if (CurrentControls != null && CurrentControls.Count > 0)
            {
                QTPControl CurrentBorder = ActiveWorkSpace.ContainsControl(CurrentControls, "BORDER");
                if (CurrentBorder != null && CurrentBorder.Background != null && CurrentBorder.Background.GradientStops != null && CurrentBorder.Background.GradientStops.Count > 0)
                {
                    // The border is wrapped in a one-control template, serialized and
                    // deserialized. The dialog is given the BorderColor from that result rather
                    // than the object held by the live control.
                    QTPTemplate templatetoSerialize = new QTPTemplate();
                    templatetoSerialize.QTPControls = new List<QTPControl>();
                    templatetoSerialize.QTPControls.Add(CurrentBorder);
                    string tts = ActiveWorkSpace.SerializeQTTemplate(templatetoSerialize);
                    QTPTemplate NewTemplate = (QTPTemplate)ActiveWorkSpace.DeserializeQTTemplate(tts);
                    gpd.SelectedGradient = NewTemplate.QTPControls[0].BorderColor;
                }
            }

            if (gpd.ShowDialog().Value)
            {
                // The gradient returned by the dialog goes straight into SetAllBorderColors.
                QTPGradient c = gpd.SelectedGradient;
                List<QTPControl> l = new List<QTPControl>();

                foreach(FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl qtpc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc1 => qtpc1.Id.ToString() == FE.Tag.ToString());
                    if (qtpc != null)
                    {
                        l.Add(qtpc);
                    }
                    
                }
                SetAllBorderColors(l, c);

            }
            e.Handled = true;

        }
        
        /// <summary>
        /// Applies an image file as the border of the selected controls.
        /// </summary>
        private void bImageBorderColor_Click(object sender, RoutedEventArgs e)
        {
            if (!GetActiveWorkSpace()) return;

            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }
            string FileName = ActiveWorkSpace.ImageDialog();
            // A null or empty file name leaves the borders untouched; the event is still marked
            // handled.
            if (FileName != null && FileName != "")
            {
                QTPGradient c = new QTPGradient();
                // An image border is a QTPGradient whose Type is "IMAGE" and whose ImageSource
                // holds the chosen file name; no gradient stops are added.
                c.Type = "IMAGE";
                c.ImageSource = FileName;
                List<QTPControl> l = new List<QTPControl>();

                foreach(FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl qtpc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc1 => qtpc1.Id.ToString() == FE.Tag.ToString());
                    if (qtpc != null)
                    {
                        l.Add(qtpc);
                    }
                    
                }
                SetAllBorderColors(l, c);

            }
            e.Handled = true;
            return;
        }
        
        /// <summary>
        /// After a confirmation prompt, sets the border of every selected control and its
        /// descendants to null.
        /// </summary>
        private void bClearBorderColor_Click(object sender, RoutedEventArgs e)
        {

            if (!GetActiveWorkSpace()) return;
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            // Choosing Cancel leaves all borders unchanged.
            if (MessageBox.Show("Clear the Border Color for all Selected Controls?", "Confirm",
                System.Windows.MessageBoxButton.OKCancel) == System.Windows.MessageBoxResult.OK)
            {


                List<QTPControl> l = new List<QTPControl>();

                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl qtpc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc1 => qtpc1.Id.ToString() == FE.Tag.ToString());
                    if (qtpc != null)
                    {
                        l.Add(qtpc);
                    }
                    
                }
                SetAllBorderColors(l, null);
            }

            e.Handled = true;

        }


        #region Font Family

        /// <summary>
        /// Builds a binding whose source is the given control and whose path is BindingPath,
        /// updating on each property change. The converter defaults to none.
        /// </summary>
        Binding CreateBinding(QTPControl ControlToBind, string BindingPath, IValueConverter Converter = null)
        {
            Binding QTBinding = new Binding
            {
                Source = ControlToBind,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Path = new PropertyPath(BindingPath),
                Converter = Converter
            };
            return QTBinding;
        }
        
        /// <summary>
        /// Writes QTPFontFamily on each control and descendant, with no type filter, unlike the
        /// DataGrid variant above.
        /// </summary>
        void SetAllFontFamily(List<QTPControl> Controls, string QTPFontFamily)
        {
            foreach (QTPControl QC in Controls)
            {
                QC.QTPFontFamily = QTPFontFamily;

                if (QC.QTChildren != null && QC.QTChildren.Count > 0)
                {
                    SetAllFontFamily(QC.QTChildren, QTPFontFamily);
                }
            }

        }
        
        /// <summary>
        /// Applies the chosen font family to every selected control and descendant, then records an
        /// undo point.
        /// </summary>
        private void cmbFontFamily_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // While FillingRibbon is set, selection changes return at once and are not applied to
            // controls.
            if (FillingRibbon) return;
            if (ActiveWorkSpace == null)
            {
                return;
            }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }
            if (cmbFontFamily.SelectedItem == null)
            {
                return;
            }



            // The family name comes from the sender's selected item, which has been checked as
            // non-null through cmbFontFamily.
            ComboBox cmbSender = sender as ComboBox;
            List<QTPControl> l = new List<QTPControl>();

            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl qtpc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc1 => qtpc1.Id.ToString() == FE.Tag.ToString());
                if (qtpc != null)
                {
                    l.Add(qtpc);
                }
                
            }
            SetAllFontFamily(l, cmbSender.SelectedItem.ToString());
            // The undo point is taken after the change, so the stack entry holds the new font.
            ActiveWorkSpace.CreateUndoPoint();
            e.Handled = true;

        }

        #endregion
        
        /// <summary>
        /// Copies the same text into each control and its descendants.
        /// </summary>
        void SetAllText(List<QTPControl> Controls, string sText)
        {
            foreach (QTPControl QC in Controls)
            {
                QC.Text = sText;

                if (QC.QTChildren != null && QC.QTChildren.Count > 0)
                {
                    SetAllText(QC.QTChildren, sText);
                }
            }

        }
        
        /// <summary>
        /// On every key release in the text box, copies its whole current text into all selected
        /// controls and their descendants.
        /// </summary>
        private void rbText_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (ActiveWorkSpace == null || ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count <= 0)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            TextBox tbxSender = sender as TextBox;
            List<QTPControl> l = new List<QTPControl>();

            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl qtpc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc1 => qtpc1.Id.ToString() == FE.Tag.ToString());
                if (qtpc != null)
                {
                    l.Add(qtpc);
                }


            }
            // Descendants receive the same text as the selected parents.
            SetAllText(l, tbxSender.Text.ToString());
            // One undo point is recorded per key release, so typing a five-letter word adds five
            // entries.
            ActiveWorkSpace.CreateUndoPoint();

        }

        /// <summary>
        /// Steps back one entry in the active workspace's undo history, keeping the template's file
        /// name and the tab title binding.
        /// </summary>
        void Undo()
        {
            if (!GetActiveWorkSpace()) return;
            // The file name is read before the template is replaced so it can be written back onto
            // the loaded one.
            string templatename = ActiveWorkSpace.WorkspaceTemplate.FileName;
            if (ActiveWorkSpace.UndoStack != null)
            {
                // CurrentUndoIndex marks the entry shown now, so index 0 has nothing earlier; with
                // no UndoStack the method returns silently.
                if (ActiveWorkSpace.CurrentUndoIndex <= 0)
                {
                    ShowMessage("Can't Undo");
                    return;
                }

                // The stack entry is serialized and deserialized, and the result becomes
                // WorkspaceTemplate, rather than the stack entry being assigned itself. With index
                // 2 this loads entry 1 and leaves index 1.
                string tts = ActiveWorkSpace.SerializeQTTemplate(ActiveWorkSpace.UndoStack[ActiveWorkSpace.CurrentUndoIndex - 1]);

                ActiveWorkSpace.WorkspaceTemplate = (QTPTemplate)ActiveWorkSpace.DeserializeQTTemplate(tts);
                ActiveWorkSpace.CurrentUndoIndex--;
                // The refresh happens after the new template and index are set.
                ActiveWorkSpace.RefreshTemplate();

                DocumentContent dCurrent = null;
                // Finds the first document tab in TabsPane that reports itself active.
                foreach (DocumentContent dc in TabsPane.Items)
                {
                    if (dc.IsActiveDocument)
                    {
                        dCurrent = dc;
                        break;
                    }
                }
                if (dCurrent != null)
                {
                    Binding aBinding = new Binding();
                    // The saved name is restored on the new template before the binding reads it
                    // as the converter parameter.
                    ActiveWorkSpace.WorkspaceTemplate.FileName = templatename;
                    aBinding.Source = ActiveWorkSpace.WorkspaceTemplate;
                    aBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    // The title is bound to the template's isDirty through
                    // isTemplateDirtyConverter, with the file name as parameter, so the tab title
                    // follows the replaced template object.
                    aBinding.ConverterParameter = ActiveWorkSpace.WorkspaceTemplate.FileName;
                    aBinding.Converter = new isTemplateDirtyConverter();
                    aBinding.Path = new PropertyPath("isDirty");
                    dCurrent.SetBinding(DocumentContent.TitleProperty, aBinding);
                }

            }

        }

        /// <summary>
        /// Steps forward one entry in the undo history, mirroring Undo but rebinding the title
        /// before refreshing the template.
        /// </summary>
        void Redo()
        {
            if (!GetActiveWorkSpace()) return;
            string templatename = ActiveWorkSpace.WorkspaceTemplate.FileName;
            if (ActiveWorkSpace.UndoStack != null)
            {
                // Redo needs an entry after the current one. With three entries and index 2 it
                // refuses; with index 1 it loads entry 2 and the index becomes 2.
                if (ActiveWorkSpace.CurrentUndoIndex >= ActiveWorkSpace.UndoStack.Count - 1)
                {
                    ShowMessage("Can't Redo");
                    return;
                }
                string tts = ActiveWorkSpace.SerializeQTTemplate(ActiveWorkSpace.UndoStack[ActiveWorkSpace.CurrentUndoIndex + 1]);

                // As in Undo, the next entry is passed through serialize and deserialize before
                // becoming WorkspaceTemplate.
                ActiveWorkSpace.WorkspaceTemplate = (QTPTemplate)ActiveWorkSpace.DeserializeQTTemplate(tts);
                ActiveWorkSpace.CurrentUndoIndex++;
                DocumentContent dCurrent = null;
                foreach (DocumentContent dc in TabsPane.Items)
                {
                    if (dc.IsActiveDocument)
                    {
                        dCurrent = dc;
                        break;
                    }
                }
                if (dCurrent != null)
                {
                    Binding aBinding = new Binding();
                    ActiveWorkSpace.WorkspaceTemplate.FileName = templatename;
                    aBinding.Source = ActiveWorkSpace.WorkspaceTemplate;
                    aBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    aBinding.ConverterParameter = ActiveWorkSpace.WorkspaceTemplate.FileName;
                    aBinding.Converter = new isTemplateDirtyConverter();
                    aBinding.Path = new PropertyPath("isDirty");
                    dCurrent.SetBinding(DocumentContent.TitleProperty, aBinding);
                }
                // Here the refresh comes after the title binding, the reverse of the order in
                // Undo.
                ActiveWorkSpace.RefreshTemplate();
            }
        }

        /// <summary>
        /// Enables the undo command only when a workspace exists, it has an UndoStack, and
        /// CurrentUndoIndex is above 0; this matches the check inside Undo.
        /// </summary>
        private void cbUndo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (ActiveWorkSpace == null || ActiveWorkSpace.UndoStack == null | ActiveWorkSpace.CurrentUndoIndex <= 0)
            {
                e.CanExecute = false;
                e.Handled = true;
                return;
            }
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// Runs Undo, then clears the workspace selection, and marks the command handled.
        /// </summary>
        private void cbUndo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Undo();
            ActiveWorkSpace.DeselectAll();
            e.Handled = true;
        }
    }
}
