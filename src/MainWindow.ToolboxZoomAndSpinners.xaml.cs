/*
 * Handles the main window's toolbox drag and double-click, zoom buttons and keyboard zoom
 * shortcuts, template background fills, shutdown, and the right-hand spinners that push one value
 * onto the selected controls. Most handlers first ask GetActiveWorkSpace and then work on
 * ActiveWorkSpace.WorkspaceTemplate, and each edit ends with CreateUndoPoint so the change can be
 * undone. The toolbox mouse-down and mouse-move handlers share isToolBoxItemDragging and
 * ToolBoxDragStartPoint to decide when a press becomes a drag. GetCurrentColors walks the template
 * background and the control tree to build a distinct colour list that seeds the colour and
 * gradient pickers. The private Set* helpers walk the QTChildren tree recursively and apply a
 * value to the controls whose Type string matches.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using QwikTouchProControls;
using System.IO;
using Microsoft.Win32;
using System.Xml.Serialization;
using ColorPickerControl;
using System.ComponentModel;
using AvalonDock;
using Awesomium.Windows.Controls;
using DorbeNex.Dialogs;


namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Controls.Ribbon.RibbonWindow
    {
        #region "Events"

        /// <summary>
        /// Records where a left press begins so PreviewMouseMove can measure how far the mouse has
        /// travelled; while isToolBoxItemDragging is true the stored start point is left untouched.
        /// </summary>
        private void ToolBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isToolBoxItemDragging)
                return;

            // Passing null makes the point relative to the window, the same reference
            // PreviewMouseMove uses, so subtracting the two points gives a real distance.
            ToolBoxDragStartPoint = e.GetPosition(null);
        }


        /// <summary>
        /// Turns a pressed-and-moved toolbox item into a drag-drop operation. The exact type
        /// comparison means only events whose original source is a StackPanel itself count, not a
        /// subclass of it.
        /// </summary>
        private void ToolBox_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            //only process stack panels
            if (e.OriginalSource.GetType() != typeof(StackPanel))
                return;

            // Set before the drag starts and cleared after DoDragDrop returns, so the mouse-down
            // handler does not reset the start point while this handler is running.
            isToolBoxItemDragging = true;
            System.Windows.Point mousePos = e.GetPosition(null);
            // Start minus current position: for a start of (100,50) and a current point of (92,51)
            // the diff is (8,-1). Only the horizontal part is tested, so moving straight up or
            // down never starts a drag.
            Vector diff = ToolBoxDragStartPoint - mousePos;

            if (e.LeftButton == MouseButtonState.Pressed && Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance)
            {

                // A drag needs an open template to drop onto, so nothing starts without an active
                // workspace.
                if (!GetActiveWorkSpace())
                    return;

                try
                {

                    StackPanel draggedSP = (StackPanel)e.OriginalSource;
                    // The panel object itself is the payload, stored under the custom format name
                    // "myFormat"; a drop target must ask for that same name to get it back.
                    DataObject dragData = new DataObject("myFormat", draggedSP);
                    // DoDragDrop blocks until the item is dropped or the drag is cancelled; any
                    // exception raised during the drag is swallowed by the empty catch.
                    DragDrop.DoDragDrop(ToolBox, dragData, DragDropEffects.Move);
                }
                catch (Exception)
                {

                }
            }
            isToolBoxItemDragging = false;
        }

        /// <summary>
        /// When the selected document tab changes, refreshes the selection-dependent UI and puts
        /// the active template's file name in the window title.
        /// </summary>
        private void TabsPane_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

            //selected tab change event

            if (TabsPane.Items.Count > 0)
            {
                // Skipped when no tabs remain, for example after the last document is closed.
                SelectedElementChanged();
            }

            if (ActiveWorkSpace != null && ActiveWorkSpace.WorkspaceTemplate != null)
            {
                // Only runs when both the workspace and its template exist; otherwise the previous
                // title stays.
                this.Title = "QwikTouchPro Editor - " + ActiveWorkSpace.WorkspaceTemplate.FileName;
            }

        }

        /// <summary>
        /// The six zoom buttons share this pattern: each one acts only when GetActiveWorkSpace
        /// reports true and then hands the work to the matching zoom method on ActiveWorkSpace.
        /// </summary>
        private void bFitToPage_Click(object sender, RoutedEventArgs e)
        {
            if (GetActiveWorkSpace())
            {
                ActiveWorkSpace.ZoomToPage();
            }

        }

        private void bFitWidth_Click(object sender, RoutedEventArgs e)
        {
            if (GetActiveWorkSpace())
            {
                ActiveWorkSpace.ZoomToWidth();
            }
        }

        private void bFitHeight_Click(object sender, RoutedEventArgs e)
        {
            if (GetActiveWorkSpace())
            {
                ActiveWorkSpace.ZoomToHeight();
            }
        }

        private void bFitActual_Click(object sender, RoutedEventArgs e)
        {
            if (GetActiveWorkSpace())
            {
                ActiveWorkSpace.ZoomToActual();
            }
        }

        private void bZoomIn_Click(object sender, RoutedEventArgs e)
        {
            if (GetActiveWorkSpace())
            {
                ActiveWorkSpace.ZoomIn();
            }
        }

        private void bZoomOut_Click(object sender, RoutedEventArgs e)
        {
            if (GetActiveWorkSpace())
            {
                ActiveWorkSpace.ZoomOut();
            }
        }

        /// <summary>
        /// Shows a plain message box with an OK button; the spinner handlers and the shutdown
        /// cleanup use it to report problems.
        /// </summary>
        private void ShowMessage(string Message)
        {
            System.Windows.MessageBox.Show(Message);
        }

        /// <summary>
        /// Keyboard zoom: Ctrl with the numeric keypad plus zooms in, Ctrl with keypad minus zooms
        /// out, and Ctrl with keypad 0 fits the page. Key.Add, Key.Subtract and Key.NumPad0 are
        /// keypad keys, so the main-keyboard plus and minus do not trigger these.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Quick exit when no template is open, before any modifier checks.
            if (ActiveWorkSpace == null)
                return;

            // Modifiers is compared with ==, so Ctrl+Shift+Add does not match; only Ctrl on its
            // own does.
            if (e.Key == Key.Add && Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (!GetActiveWorkSpace())
                    return;

                ActiveWorkSpace.ZoomIn();
                // Marking the event handled stops it from routing on to other handlers.
                e.Handled = true;
            }

            if (e.Key == Key.Subtract && Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (!GetActiveWorkSpace())
                    return;

                ActiveWorkSpace.ZoomOut();
                e.Handled = true;
            }

            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.NumPad0)
            {
                if (!GetActiveWorkSpace())
                    return;

                ActiveWorkSpace.ZoomToPage();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Gathers every distinct colour used by the active template, taken from the background's
        /// gradient stops and then from each control tree, for the pickers' current-colours list.
        /// Returns null without an active workspace and an empty list when the template uses no
        /// colours.
        /// </summary>
        private List<System.Windows.Media.Color> GetCurrentColors()
        {

            if (!GetActiveWorkSpace())
                return null;

            List<System.Windows.Media.Color> MyReturnColors = new List<System.Windows.Media.Color>();

            if (ActiveWorkSpace.WorkspaceTemplate.Background != null)
            {
                QTPGradient TemplateBackGround = ActiveWorkSpace.WorkspaceTemplate.Background;
                if (TemplateBackGround != null && TemplateBackGround.GradientStops != null && TemplateBackGround.GradientStops.Count > 0)
                {
                    AddColorToList(MyReturnColors, TemplateBackGround);
                }
            }

            // Only the top-level controls are listed here; GetChildrenColors reaches nested
            // controls through recursion.
            if (ActiveWorkSpace.WorkspaceTemplate.QTPControls != null && ActiveWorkSpace.WorkspaceTemplate.QTPControls.Count > 0)
            {

                foreach (QTPControl tempControl in ActiveWorkSpace.WorkspaceTemplate.QTPControls)
                {
                    GetChildrenColors(MyReturnColors, tempControl);
                }
            }

            return MyReturnColors;

        }

        /// <summary>
        /// Adds the stop colours of ten gradient properties of one control, then recurses
        /// depth-first into QTChildren, so a parent's colours come before those of its children.
        /// </summary>
        private void GetChildrenColors(List<System.Windows.Media.Color> returnColors, QTPControl thisControl)
        {

            QTPGradient tempGrad = thisControl.FontColor;
            AddColorToList(returnColors, tempGrad);

            tempGrad = thisControl.FontStrokeColor;
            AddColorToList(returnColors, tempGrad);

            tempGrad = thisControl.Background;
            AddColorToList(returnColors, tempGrad);

            tempGrad = thisControl.BorderColor;
            AddColorToList(returnColors, tempGrad);

            tempGrad = thisControl.HeaderBackground;
            AddColorToList(returnColors, tempGrad);

            tempGrad = thisControl.HeaderColor;
            AddColorToList(returnColors, tempGrad);

            tempGrad = thisControl.RowBackground;
            AddColorToList(returnColors, tempGrad);

            tempGrad = thisControl.RowColor;
            AddColorToList(returnColors, tempGrad);

            tempGrad = thisControl.AltRowBackground;
            AddColorToList(returnColors, tempGrad);

            tempGrad = thisControl.AltRowColor;
            AddColorToList(returnColors, tempGrad);


            if (thisControl.QTChildren != null && thisControl.QTChildren.Count > 0)
            {
                foreach (QTPControl theseChildren in thisControl.QTChildren)
                {
                    GetChildrenColors(returnColors, theseChildren);
                }
            }
        }

        /// <summary>
        /// Appends each gradient stop colour that is not already in the list, so the result keeps
        /// first-seen order without duplicates. A null gradient, null stops or no stops add
        /// nothing.
        /// </summary>
        private void AddColorToList(List<System.Windows.Media.Color> returnColors, QTPGradient tempGrad)
        {


            if (tempGrad != null && tempGrad.GradientStops != null && tempGrad.GradientStops.Count > 0)
            {

                foreach (QTPGradientStop tempStop in tempGrad.GradientStops)
                {
                    // The first colour goes straight into an empty list; after that each stop is
                    // checked against every listed colour.
                    if (returnColors != null && returnColors.Count == 0)
                    {
                        returnColors.Add(tempStop.GradientColor);
                    }
                    else
                    {
                        bool alreadyListed = false;
                        // Linear scan: for a list [Red] and stops Red then Blue, Red is found and
                        // skipped and Blue is appended, giving [Red, Blue].
                        foreach (System.Windows.Media.Color tempColor in returnColors)
                        {
                            // Color equality compares channel values, so the same RGB with a
                            // different alpha counts as a separate colour.
                            if (tempColor == tempStop.GradientColor)
                            {
                                alreadyListed = true;
                            }
                        }

                        if (!alreadyListed)
                        {
                            returnColors.Add(tempStop.GradientColor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets a solid template background: opens the colour picker seeded with the template's
        /// colours and the current first background stop, and on OK replaces the background with a
        /// one-stop gradient.
        /// </summary>
        private void bSolidTemplateFill_Click(object sender, RoutedEventArgs e)
        {


            if (GetActiveWorkSpace())
            {
                ColorPickerDialog tempCP = new ColorPickerDialog();
                tempCP.AddCurrentColors(GetCurrentColors());

                try
                {
                    // Fails when the background is null or has no stops; the empty catch lets the
                    // picker open with its own default colour.
                    tempCP.StartingColor = ActiveWorkSpace.WorkspaceTemplate.Background.GradientStops[0].GradientColor;
                }
                catch (Exception)
                {

                }

                // ShowDialog returns a nullable bool; only an explicit OK (true) applies the
                // colour.
                if (tempCP.ShowDialog().Value == true)
                {
                    // The workspace is checked again because the dialog was modal and the active
                    // workspace may have changed while it was open.
                    if (GetActiveWorkSpace())
                    {

                        // A single stop at offset 0 is how a solid colour is stored in this
                        // gradient model; the gradient handler's white default uses the same
                        // shape.
                        QTPGradient tempGrad = new QTPGradient();
                        tempGrad.GradientStops = new List<QTPGradientStop>();

                        QTPGradientStop tempGradStop = new QTPGradientStop();

                        tempGradStop.Offset = 0;
                        tempGradStop.GradientColor = tempCP.SelectedColor;

                        tempGrad.GradientStops.Add(tempGradStop);
                        ActiveWorkSpace.WorkspaceTemplate.Background = tempGrad;

                        // The undo point is taken after the assignment so the snapshot holds the
                        // new background.
                        ActiveWorkSpace.CreateUndoPoint();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the gradient picker on the current background, or on a plain white one, and on OK
        /// makes the picked gradient the template background.
        /// </summary>
        private void bGradientTemplateFill_Click(object sender, RoutedEventArgs e)
        {
            //***********************
            //let user pick gradient
            //***********************
            if (!GetActiveWorkSpace())
                return;

            // The dialog is seeded with the template's distinct colours, as the solid fill dialog
            // is.
            GradientPickerDialog tempGP = new GradientPickerDialog(GetCurrentColors());

            // Any failure while preparing the starting gradient is swallowed, and the dialog opens
            // with whatever SelectedGradient it already had.
            try
            {
                // With no background yet, the picker starts from one white stop at offset 0.
                if (ActiveWorkSpace.WorkspaceTemplate.Background == null)
                {
                    QTPGradient tempGrad = new QTPGradient();
                    tempGrad.GradientStops = new List<QTPGradientStop>();

                    QTPGradientStop tempGradStop = new QTPGradientStop();

                    tempGradStop.Offset = 0;
                    tempGradStop.GradientColor = System.Windows.Media.Colors.White;

                    tempGrad.GradientStops.Add(tempGradStop);

                    tempGP.SelectedGradient = tempGrad;
                }
                else
                {
                    // The dialog edits the gradient it is given while it is open, so it gets a
                    // copy, read back from a serialized temporary template; Cancel then leaves the
                    // background as it was.
                    QTPTemplate copyTemplate = new QTPTemplate();
                    copyTemplate.Background = ActiveWorkSpace.WorkspaceTemplate.Background;
                    tempGP.SelectedGradient = ((QTPTemplate)ActiveWorkSpace.DeserializeQTTemplate(ActiveWorkSpace.SerializeQTTemplate(copyTemplate))).Background;
                }

            }
            catch (Exception)
            {
            }

            // On OK the dialog's gradient object becomes the template background directly,
            // followed by an undo point; Cancel changes nothing.
            if (tempGP.ShowDialog().Value == true)
            {
                ActiveWorkSpace.WorkspaceTemplate.Background = tempGP.SelectedGradient;
                ActiveWorkSpace.CreateUndoPoint();
            }

        }

        /// <summary>
        /// Sets an image background: the path from ActiveWorkSpace.ImageDialog is stored in a
        /// gradient whose Type is "IMAGE". No stops are created, so colour gathering finds none in
        /// this background.
        /// </summary>
        private void bImageTemplateFill_Click(object sender, RoutedEventArgs e)
        {

            //let the user pick an image
            if (GetActiveWorkSpace())
            {
                string imagePath = ActiveWorkSpace.ImageDialog();
                // A null or empty path, as when the dialog is cancelled, leaves the background
                // unchanged and creates no undo point.
                if (imagePath != null && imagePath != "")
                {
                    QTPGradient tempGrad = new QTPGradient();
                    tempGrad.Type = "IMAGE";

                    tempGrad.ImageSource = imagePath;

                    ActiveWorkSpace.WorkspaceTemplate.Background = tempGrad;
                    ActiveWorkSpace.CreateUndoPoint();
                }
            }

        }

        /// <summary>
        /// Removes the template background after an OK/Cancel confirmation; a null background is
        /// skipped by colour gathering and makes the solid-fill picker fall back to its default.
        /// </summary>
        private void bClearTemplateBackground_Click(object sender, RoutedEventArgs e)
        {
            if (GetActiveWorkSpace())
            {
                if (System.Windows.MessageBox.Show("Clear the Background for this Template?", "Confirm", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    ActiveWorkSpace.WorkspaceTemplate.Background = null;
                    ActiveWorkSpace.CreateUndoPoint();
                }
            }
        }

        /// <summary>
        /// On shutdown, closes each open document in turn and then deletes the autosave template
        /// files in the temp folder.
        /// </summary>
        private void RibbonWindow_Closing(object sender, CancelEventArgs e)
        {
            //close each open document before shutting down
            try
            {
                // The tabs are copied into a separate list first, so the loop is not affected if
                // closing a document changes TabsPane.Items.
                List<DocumentContent> tempDC = new List<DocumentContent>();
                for (int i = 0; i <= TabsPane.Items.Count - 1; i++)
                {
                    DocumentContent tempC = TabsPane.Items[i] as DocumentContent;
                    tempDC.Add(tempC);
                }


                foreach (DocumentContent DC in tempDC)
                {
                    // Each document is activated and then closed; the first Close that returns
                    // false cancels shutdown and stops the loop, so later documents stay open.
                    DC.Activate();
                    if (DC.Close() == false)
                    {
                        e.Cancel = true;
                        break;
                    }
                }

                tempDC = null;

                //let's get rid of the AutoSave Templates that we've artifically opened.
                string[] autoSaveFiles = Directory.GetFiles(System.IO.Path.GetTempPath(), "~*.qtt");
                // Deletes every file in the user's temp folder that matches "~*.qtt". A failed
                // delete is reported and the loop moves on to the next file.
                foreach (string autoSaveFile in autoSaveFiles)
                {
                    if (File.Exists(autoSaveFile))
                    {
                        try
                        {
                            File.Delete(autoSaveFile);
                        }
                        catch (System.Exception x)
                        {
                            this.ShowMessage("Error deleting AutoSave Template." + Environment.NewLine + x.Message);
                        }
                    }

                }
            }
            catch (Exception qq)
            {
                // Any other failure is only reported; unless a document already cancelled, the
                // window still closes.
                System.Windows.MessageBox.Show("Closing : " + qq.Message);
            }
        }

        /// <summary>
        /// Double-clicking a toolbox item adds its control to the active template at position
        /// (10,10), with no drag needed.
        /// </summary>
        private void ToolboxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            //add object to top corner.
            if (!GetActiveWorkSpace())
                return;

            //DoubleClick on Toolbox Item
            ToolboxItem TB = sender as ToolboxItem;
            // StackPanelTag identifies the kind of control to create; the window passes itself as
            // the last argument.
            ActiveWorkSpace.AddNewQTPControlToTemplate(TB.StackPanelTag, 10, 10, this);
        }

        #endregion

        #region "Right Hand Events"

        /// <summary>
        /// Applies the spinner value as a uniform border thickness to each selected control and all
        /// of its descendants, then marks the template dirty and records an undo point.
        /// </summary>
        private void ThicknessSpinner_SpinnerValueChanged(object sender, RoutedEventArgs e)
        {
            if (ActiveWorkSpace == null)
            {
                ShowMessage("Requires Active Template");
                return;
            }

            // Only a null selection is rejected; an empty selection passes through, changes
            // nothing, and still marks the template dirty.
            if (ActiveWorkSpace.SelectedElements == null)
            {
                ShowMessage("No selected Controls");
                return;
            }

            QTPSpinner TS = sender as QTPSpinner;

            //update the changes
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                // Selected UI elements are matched to template controls by comparing the control
                // Id as a string with the element Tag as a string. List.Find searches only the
                // top-level QTPControls, so a selected element whose control sits deeper in the
                // tree is not matched and is skipped.
                QTPControl TargetControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (TargetControl != null)
                {
                    // new Thickness(v) sets all four sides to the same value; a spinner value of 2
                    // gives 2,2,2,2.
                    TargetControl.BorderThickness = new Thickness((double)TS.Value);
                    if (TargetControl.QTChildren != null && TargetControl.QTChildren.Count > 0)
                        UpdateChildrenThickness(TargetControl.QTChildren, new Thickness((double)TS.Value));
                }
            }
            // Runs after the loop however many controls matched, so one spinner change gives
            // exactly one undo point.
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
            ActiveWorkSpace.CreateUndoPoint();
        }

        /// <summary>
        /// Depth-first: sets the thickness on each control and then on its whole subtree.
        /// </summary>
        private void UpdateChildrenThickness(List<QTPControl> QTPControls, Thickness NewValue)
        {
            foreach (QTPControl c in QTPControls)
            {
                c.BorderThickness = NewValue;
                if (c.QTChildren != null && c.QTChildren.Count > 0)
                    UpdateChildrenThickness(c.QTChildren, NewValue);
            }
        }

        /// <summary>
        /// Applies the radius spinner's value as an equal corner radius to each matched selected
        /// control and its descendants. The value is read from this.RadiusSpinner rather than from
        /// the sender.
        /// </summary>
        private void RadiusSpinner_SpinnerValueChanged(object sender, RoutedEventArgs e)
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

            //update the changes
            foreach (System.Windows.FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl TargetControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (TargetControl != null)
                {
                    // All four corners get the same value, the same result the single-argument
                    // CornerRadius constructor gives the children.
                    TargetControl.CornerRadius = new CornerRadius((double)this.RadiusSpinner.Value, (double)this.RadiusSpinner.Value, (double)this.RadiusSpinner.Value, (double)this.RadiusSpinner.Value);
                    if (TargetControl.QTChildren != null && TargetControl.QTChildren.Count > 0)
                        UpdateChildrenRadius(TargetControl.QTChildren, new CornerRadius((double)this.RadiusSpinner.Value));
                }
            }
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
            ActiveWorkSpace.CreateUndoPoint();

        }

        /// <summary>
        /// Recursively gives every descendant the same corner radius.
        /// </summary>
        private void UpdateChildrenRadius(List<QTPControl> QTPControls, CornerRadius NewValue)
        {

            foreach (QTPControl c in QTPControls)
            {
                c.CornerRadius = NewValue;
                if (c.QTChildren != null && c.QTChildren.Count > 0)
                    UpdateChildrenRadius(c.QTChildren, NewValue);
            }
        }

        /// <summary>
        /// Sets the font size of each matched selected control and its descendants, then marks the
        /// template dirty and records an undo point.
        /// </summary>
        private void FontSizeSpinner_SpinnerValueChanged(object sender, RoutedEventArgs e)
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

            QTPSpinner TS = sender as QTPSpinner;

            //update the changes
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl TargetControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (TargetControl != null)
                {
                    TargetControl.FontSize = (double)TS.Value;
                    if (TargetControl.QTChildren != null && TargetControl.QTChildren.Count > 0)
                        UpdateChildrenFontSize(TargetControl.QTChildren, (double)TS.Value);
                }
            }
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
            ActiveWorkSpace.CreateUndoPoint();


        }

        /// <summary>
        /// Recursively gives every descendant the same font size.
        /// </summary>
        private void UpdateChildrenFontSize(List<QTPControl> QTPControls, double NewValue)
        {

            foreach (QTPControl c in QTPControls)
            {
                c.FontSize = NewValue;
                if (c.QTChildren != null && c.QTChildren.Count > 0)
                    UpdateChildrenFontSize(c.QTChildren, NewValue);
            }
        }

        /// <summary>
        /// Sets ZIndex on each matched selected control; this handler changes only the matched
        /// top-level control and not its children.
        /// </summary>
        private void ZIndex_SpinnerValueChanged(object sender, RoutedEventArgs e)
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

            QTPSpinner TS = sender as QTPSpinner;

            //update the changes
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl TargetControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (TargetControl != null)
                {
                    try
                    {
                        // The cast truncates toward zero, so 3.7 becomes 3; any exception here is
                        // swallowed and the loop goes on.
                        TargetControl.ZIndex = (int)TS.Value;
                    }
                    catch { }
                }
            }
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
            ActiveWorkSpace.CreateUndoPoint();
        }

        /// <summary>
        /// Recursively sets every descendant's ZIndex to the value truncated to an int.
        /// </summary>
        private void UpdateChildrenZIndex(List<QTPControl> QTPControls, double NewValue)
        {

            foreach (QTPControl c in QTPControls)
            {
                c.ZIndex = (int)NewValue;
                if (c.QTChildren != null && c.QTChildren.Count > 0)
                    UpdateChildrenZIndex(c.QTChildren, NewValue);
            }
        }

        /// <summary>
        /// Sets the margin value on each matched selected control and its descendants, then marks
        /// the template dirty and records an undo point.
        /// </summary>
        private void Margin_SpinnerValueChanged(object sender, RoutedEventArgs e)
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

            QTPSpinner TS = sender as QTPSpinner;

            //update the changes
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl TargetControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (TargetControl != null)
                {
                    TargetControl.Margin = (double)TS.Value;
                    if (TargetControl.QTChildren != null && TargetControl.QTChildren.Count > 0)
                        UpdateChildrenMargin(TargetControl.QTChildren, (double)TS.Value);
                }
            }
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
            ActiveWorkSpace.CreateUndoPoint();
        }

        /// <summary>
        /// Recursively pushes the margin value down the child tree.
        /// </summary>
        private void UpdateChildrenMargin(List<QTPControl> QTPControls, double NewValue)
        {

            foreach (QTPControl c in QTPControls)
            {
                c.Margin = (int)NewValue;
                if (c.QTChildren != null && c.QTChildren.Count > 0)
                    UpdateChildrenMargin(c.QTChildren, NewValue);
            }
        }

        #endregion

        #region "Private Functions"


        /// <summary>
        /// Looks up the top-level template control whose Id string equals the element's Tag string,
        /// or returns null if none matches; nested controls are not searched.
        /// </summary>
        private QTPControl ControlToModify(System.Windows.FrameworkElement targetControl)
        {
            //return Control
            QTPControl CtrlRtn = null;

            CtrlRtn = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == targetControl.Tag.ToString());
            return CtrlRtn;

        }

        /// <summary>
        /// Assigns the same background gradient to every control in the list and, recursively, to
        /// all their descendants.
        /// </summary>
        private void SetAllBackGrounds(List<QTPControl> Controls, QTPGradient QTPBackGround)
        {
            foreach (QTPControl c in Controls)
            {
                c.Background = QTPBackGround;
                if (c.QTChildren != null && c.QTChildren.Count > 0)
                {
                    SetAllBackGrounds(c.QTChildren, QTPBackGround);
                }
            }
        }

        /// <summary>
        /// Sets DataGrid background parts according to each grid's SelectionMode, compared
        /// case-insensitively. ALL sets header, row and alternating row; HEADER sets only the
        /// header; ALL ROWS sets row and alternating row; ROW sets row; ALTERNATING ROW sets
        /// alternating row. Other controls are passed over, but their children are still searched.
        /// </summary>
        private void SetAllDataGridBackGroundColors(List<QTPControl> Controls, QTPGradient QTPBackGround)
        {

            foreach (QTPControl c in Controls)
            {
                if (c.Type.ToUpper() == "DATAGRID")
                {
                    // The return leaves only the current call: the remaining controls at this
                    // level are skipped, while callers higher up in the recursion carry on with
                    // their own siblings.
                    if (c.SelectionMode == null)
                    {
                        ShowMessage("No Selection Mode");
                        return;
                    }

                    if (c.SelectionMode.ToUpper() == "ALL" || c.SelectionMode.ToUpper() == "HEADER")
                        c.HeaderBackground = QTPBackGround;

                    if (c.SelectionMode.ToUpper() == "ALL" || c.SelectionMode.ToUpper() == "ALL ROWS" || c.SelectionMode.ToUpper() == "ROW")
                        c.RowBackground = QTPBackGround;

                    if (c.SelectionMode.ToUpper() == "ALL" || c.SelectionMode.ToUpper() == "ALL ROWS" || c.SelectionMode.ToUpper() == "ALTERNATING ROW")
                        c.AltRowBackground = QTPBackGround;
                }
                if (c.QTChildren != null && c.QTChildren.Count > 0)
                {
                    SetAllDataGridBackGroundColors(c.QTChildren, QTPBackGround);
                }

            }
        }

        /// <summary>
        /// Same SelectionMode mapping as the background version, applied to the header, row and
        /// alternating row foreground gradients instead.
        /// </summary>
        private void SetAllDataGridColors(List<QTPControl> Controls, QTPGradient QTPColor)
        {
            foreach (QTPControl c in Controls)
            {
                if (c.Type.ToUpper() == "DATAGRID")
                {
                    if (c.SelectionMode == null)
                    {
                        ShowMessage("No Selection Mode");
                        return;
                    }

                    if (c.SelectionMode.ToUpper() == "ALL" || c.SelectionMode.ToUpper() == "HEADER")
                        c.HeaderColor = QTPColor;

                    if (c.SelectionMode.ToUpper() == "ALL" || c.SelectionMode.ToUpper() == "ALL ROWS" || c.SelectionMode.ToUpper() == "ROW")
                        c.RowColor = QTPColor;

                    if (c.SelectionMode.ToUpper() == "ALL" || c.SelectionMode.ToUpper() == "ALL ROWS" || c.SelectionMode.ToUpper() == "ALTERNATING ROW")
                        c.AltRowColor = QTPColor;
                }
                if (c.QTChildren != null && c.QTChildren.Count > 0)
                {
                    SetAllDataGridColors(c.QTChildren, QTPColor);
                }

            }
        }

        /// <summary>
        /// Sets the GridLines string on every DATAGRID control in the tree, at any depth.
        /// </summary>
        private void SetAllGridLines(List<QTPControl> Controls, string GridLines)
        {
            foreach (QTPControl c in Controls)
            {
                if (c.Type.ToUpper() == "DATAGRID")
                {
                    c.GridLines = GridLines;
                }
                if (c.QTChildren != null && c.QTChildren.Count > 0)
                {
                    SetAllGridLines(c.QTChildren, GridLines);
                }

            }
        }

        /// <summary>
        /// Copies one set of data-list settings onto every DATALIST or DATAVIEW control in the
        /// tree, at any depth. Each matched control receives the same Conditions list object, so
        /// later in-place edits to that list are seen by all of them.
        /// </summary>
        private void SetAllDataControls(List<QTPControl> Controls, string DataSourceFileName, string ItemsTemplateFileName, string SelectedItemsTemplateFileName, string Orientation, string thisSelectionMode, bool AutoScroll, bool AutoReverse, bool RepeatForever, decimal ScrollDelay, decimal ScrollCount, bool ScrollSpeedPerItem, bool PagedScrolling, decimal ScrollPageDelay, decimal ScrollItemsPerPage, string DefaultRowFilter, List<string> Conditions)
        {
            foreach (QTPControl c in Controls)
            {
                if (c.Type.ToUpper() == "DATALIST" || c.Type.ToUpper() == "DATAVIEW")
                {
                    c.DataSourceFileName = DataSourceFileName;
                    c.ItemsTemplateFileName = ItemsTemplateFileName;
                    c.SelectedItemsTemplateFileName = SelectedItemsTemplateFileName;
                    c.Orientation = Orientation;
                    c.SelectionMode = thisSelectionMode;
                    c.AutoScroll = AutoScroll;
                    c.AutoReverse = AutoReverse;
                    c.RepeatForever = RepeatForever;
                    c.ScrollDelay = ScrollDelay;
                    c.ScrollCount = ScrollCount;
                    c.ScrollSpeedPerItem = ScrollSpeedPerItem;
                    c.PagedScrolling = PagedScrolling;
                    // The ScrollPageDelay argument is stored in the ScrollPauseDelay property.
                    c.ScrollPauseDelay = ScrollPageDelay;
                    c.DataListConditions = Conditions;
                    c.DefaultRowFilter = DefaultRowFilter;
                }
                if (c.QTChildren != null && c.QTChildren.Count > 0)
                {
                    SetAllDataControls(c.QTChildren, DataSourceFileName, ItemsTemplateFileName, SelectedItemsTemplateFileName, Orientation, thisSelectionMode, AutoScroll, AutoReverse, RepeatForever, ScrollDelay, ScrollCount, ScrollSpeedPerItem, PagedScrolling, ScrollPageDelay, ScrollItemsPerPage, DefaultRowFilter, Conditions);
                }

            }
        }

        /// <summary>
        /// Copies column headers, cells, data source, auto-scroll and auto-select options, click
        /// sound, padding and the three font sizes from PreviewControl onto every DATAGRID in the
        /// tree.
        /// </summary>
        private void SetAllDataGridColumns(List<QTPControl> Controls, QTPControl PreviewControl)
        {
            foreach (QTPControl c in Controls)
            {
                if (c.Type.ToUpper() == "DATAGRID")
                {
                    c.QTPDataGridHeaders = PreviewControl.QTPDataGridHeaders;
                    c.QTPDataGridCells = PreviewControl.QTPDataGridCells;
                    c.DataSourceFileName = PreviewControl.DataSourceFileName;
                    c.DataSourceFileName = PreviewControl.DataSourceFileName;
                    c.AutoScrollToLastRow = PreviewControl.AutoScrollToLastRow;
                    c.AutoSelectLastRow = PreviewControl.AutoSelectLastRow;
                    //Click Sound
                    c.PlayClickSound = PreviewControl.PlayClickSound;
                    c.Padding = PreviewControl.Padding;
                    c.HeaderFontSize = PreviewControl.HeaderFontSize;
                    c.RowFontSize = PreviewControl.RowFontSize;
                    c.altRowFontSize = PreviewControl.altRowFontSize;

                }
                if (c.QTChildren != null && c.QTChildren.Count > 0)
                {
                    SetAllDataGridColumns(c.QTChildren, PreviewControl);
                }

            }
        }

        /// <summary>
        /// Sets padding on every DATAGRID in the tree; the decimal is converted to double, so 2.5m
        /// becomes 2.5.
        /// </summary>
        private void SetAllDataGridPadding(List<QTPControl> Controls, decimal Padding)
        {
            foreach (QTPControl c in Controls)
            {
                if (c.Type.ToUpper() == "DATAGRID")
                {
                    c.Padding = Convert.ToDouble(Padding);
                }
                if (c.QTChildren != null && c.QTChildren.Count > 0)
                {
                    SetAllDataGridPadding(c.QTChildren, Padding);
                }

            }

        }

        /// <summary>
        /// Sets the same SelectionMode string on every DATAGRID in the tree; the colour helpers
        /// above read this value to decide which parts they change.
        /// </summary>
        private void SetAllDataGridSelectionMode(List<QTPControl> Controls, string Mode)
        {
            foreach (QTPControl c in Controls)
            {
                if (c.Type.ToUpper() == "DATAGRID")
                {
                    c.SelectionMode = Mode;
                }
                if (c.QTChildren != null && c.QTChildren.Count > 0)
                {
                    SetAllDataGridSelectionMode(c.QTChildren, Mode);
                }

            }
        }

        #endregion
    }
}
