/*
 * Handles selection, clipboard and file picking for the editor canvas, where each canvas element
 * is tied to a QTPControl in WorkspaceTemplate by matching the element's Tag to the control's Id
 * as strings. Clicks and rubber-band drags feed SelectElement and DeselectElement/DeselectAll,
 * which keep SelectedElements, the shared AdornerLayer (aLayer) and each element's context menu in
 * step, and raise SelectedElementChangedEvent. Copy stores the selected controls in MyClipBoard;
 * paste serializes and deserializes that template to get fresh copies, gives them new ids, z-order
 * and a sideways offset, and adds them to MainCanvas. Delete and hide change both the canvas and
 * the template and set isDirty. The dialog methods return a path for a chosen file, in a
 * "\Programs\" or "\Media\" relative form when the file ends up in the configured folder, and an
 * empty string on cancel or error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using QwikTouchProControls;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Input.StylusPlugIns;
using DorbeNex.Dialogs;
using System.Diagnostics;





namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for QTPEditorWorkSpace.xaml
    /// </summary>
    public partial class QTPEditorWorkSpace : UserControl
    {
        /// <summary>
        /// When the mouse is clicked on the canvas - we want to make sure it's the canvas that's clicked and not the selection thumbs
        /// If we click outside of the selection - we want to deselect any elements that are currently selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainCanvas_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right-click whose source is the canvas itself, not a child element, changes
            // nothing in the selection.
            if (e.Source == MainCanvas) return;  // We Right-clicked the canvas
            
            // make sure that we're not already selected
            if (SelectedElements == null) SelectedElements = new List<FrameworkElement>();
            // The clicked element is found by its Tag below, so an element with a null Tag is
            // still passed on, and SelectElement then returns early without selecting it.
            FrameworkElement SelectedElement = e.Source as FrameworkElement;

            //Check to see if something has been selected already
            FrameworkElement selectedFrameworkElement = SelectedElements.Find(delegate(FrameworkElement thisFE)
            {
                // Tag is typed as object, so == finds an entry only when it holds the same Tag
                // object as the clicked element.
                if (thisFE.Tag == SelectedElement.Tag) return true;
                return false;
            });

            // Control-click on a selected element removes it from the selection, a plain click on
            // it keeps the selection as it is, and a click on an unselected element either adds to
            // the selection (Control) or replaces it (no modifier).
            if (selectedFrameworkElement != null)  // we're already selected
            {
                
                // The check is for Control alone: with Control plus another modifier held, this
                // comparison fails and the item stays selected.
                if (Keyboard.Modifiers == ModifierKeys.Control) // deselect the item if Control is Down
                {
                    // DeselectElement clears the whole selection when this is the only selected
                    // element.
                    DeselectElement(SelectedElement); // give a visual clue that we did deselect an item
                    return;
                }
                // the item is already selected and we are not clicking any
                // modifier keys - do nothing

            }
            else // The object that we've clicked on is not selected yet
            {
                // without Control, deselect all the other elements first
                if (Keyboard.Modifiers != ModifierKeys.Control)
                { DeselectAll(); }
                // Select the Item
                SelectElement(SelectedElement);
            }
        }

        /// <summary>
        /// Ends a drag or a rubber-band selection when the mouse button is released over the
        /// canvas.
        /// </summary>
        private void MainCanvasMouseUp(object sender, MouseButtonEventArgs e)
        {
            // _isDragging is read before StopDragging runs, so an undo point is recorded only when
            // a drag was in progress.
            if (_isDragging) CreateUndoPoint();
            StopDragging();
            //------------------- Rubber Band Calculation
            if (this.MainCanvas.IsMouseCaptured)
            {
                // Mouse capture on the canvas marks a rubber-band drag in progress, so releasing
                // it here ends that drag before the covered items are selected.
                this.MainCanvas.ReleaseMouseCapture();
                this.MainCanvas.Cursor = Cursors.Arrow;

                // Items under the rectangle are added to whatever is already selected; nothing is
                // deselected here.
                SelectItemsUnderRectangle();

                // Collapsing the rectangle after the hit test also makes a later call to
                // SelectItemsUnderRectangle do nothing until it is shown again.
                selectionRectangle.Visibility = Visibility.Collapsed;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Selects every tagged canvas child whose bounds overlap the selection rectangle, even if
        /// only partly.
        /// </summary>
        private void SelectItemsUnderRectangle()
        {
            // Only a rectangle shown by a drag since the mouse went down is tested.
            if (selectionRectangle.Visibility != Visibility.Visible) return;
            // The rectangle's position lives in its RenderTransform offsets rather than in
            // Canvas.Left/Top, so its bounds are built from those offsets plus its Width and
            // Height.
            double top, left, right, bottom;
            Matrix matx = selectionRectangle.RenderTransform.Value;
            top = matx.OffsetY;
            left = selectionRectangle.RenderTransform.Value.OffsetX;
            right = left + selectionRectangle.Width;
            bottom = top + selectionRectangle.Height;
            // Each child is cast to FrameworkElement, so the loop needs every child of MainCanvas
            // to be one.
            foreach (FrameworkElement fe in MainCanvas.Children)
            {
                // Only children with a Tag are linked to a QTPControl; the rest are skipped.
                if (fe.Tag != null)
                {
                    // Each pair of tests reduces to an overlap check: the element's right edge
                    // must pass the rectangle's left and its left edge must be before the
                    // rectangle's right, and the same for top and bottom. Example: rectangle left
                    // 100, width 50 gives right 150; an element at left 80, width 30 has its right
                    // edge at 110, which is greater than 100, and 80 is less than 150, so it
                    // passes horizontally.
                    if (Canvas.GetLeft(fe) > left || (Canvas.GetLeft(fe) + fe.Width) > left)
                        if (Canvas.GetLeft(fe) < right)
                            if (Canvas.GetTop(fe) > top || (Canvas.GetTop(fe) + fe.Height) > top)
                                if (Canvas.GetTop(fe) < bottom)
                                {
                                    // SelectElement appends without checking, so an element that
                                    // is already selected gets a second adorner and a second entry
                                    // in SelectedElements.
                                    SelectElement(fe);
                                }
                }
            }
        }

        #region Methods For Edit Menu
        //------------------------------------------- Copy Paste

        public void CopySelectedKeys()
        {
            // MyClipBoard is left unchanged when nothing has ever been selected.
            if (SelectedElements == null) return;
            // A new clipboard template replaces the previous one on every copy, even when the
            // selection list is empty.
            MyClipBoard = new QTPTemplate();
            MyClipBoard.QTPControls = new List<QTPControl>();
            // Resetting the count makes the first paste of this clipboard offset by one control
            // width from the original controls.
            LastPasteCount = 1;
            // The clipboard holds references to the workspace's own QTPControl objects, not
            // copies, so edits made to those controls before pasting show up in what is pasted.
            QTPControl thisQtp;
            foreach (FrameworkElement selectedElement in SelectedElements)
            {
                // The control is found by comparing its Id with the element's Tag as strings; when
                // no control matches, Find returns null and that null is still added to the
                // clipboard.
                thisQtp = WorkspaceTemplate.QTPControls.Find(delegate(QTPControl qtpc)
                {
                    if (qtpc.Id.ToString() == selectedElement.Tag.ToString()) return true;
                    return false;
                });
                // Each paste copies these entries through a serialize/deserialize round trip, so
                // the workspace's own controls are never added to the canvas a second time.
                MyClipBoard.QTPControls.Add(thisQtp);
            }            
        }

        /// <summary>
        /// Pastes the clipboard controls as new controls, offset to the right, and leaves them
        /// selected.
        /// </summary>
        public void PasteSelectedKeys()
        {
            // A null template, a null list or an empty list all count as an empty clipboard.
            if (MyClipBoard == null || MyClipBoard.QTPControls == null || MyClipBoard.QTPControls.Count == 0)
            {
                MessageBox.Show("The Clipboard is Empty");
                return;
            }
            // The previous selection is cleared first, so that afterwards only the controls added
            // by this paste are selected, through AddControl.
            DeselectAll();
            // The serialize/deserialize round trip produces independent copies of the clipboard
            // controls, so changing their ids and positions leaves MyClipBoard untouched for the
            // next paste.
            string buffer = SerializeQTTemplate(MyClipBoard);
            QTPTemplate ForPasteQTTemplate = (QTPTemplate)DeserializeQTTemplate(buffer);
            foreach (QTPControl qtpc in ForPasteQTTemplate.QTPControls)
            {
                // Each pasted control needs a fresh Id, because the Tag-to-Id lookup used
                // throughout selection and deletion would otherwise find the original control.
                qtpc.Id = GetNextID();  // update the controls id's

                // The name is rebuilt from the type and the new Id, e.g. type "Button" with Id 42
                // gives "Button42".
                qtpc.Name = qtpc.Type + qtpc.Id.ToString();
                // Left is read from the clipboard copy, not from the previous paste, so it grows
                // with the paste count: Left 100 and Width 50 give 150 on the first paste and 200
                // on the second.
                qtpc.Left = qtpc.Left + (LastPasteCount * qtpc.Width);  // offset by one width for every paste
                // A new z-index is taken for each pasted control.
                qtpc.ZIndex = GetNextZIndex();

                // Update the child id numbers
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0)
                {
                    // Nested children also get new ids, so that no id in the pasted tree repeats
                    // one from the original tree.
                    UpdateChildIDs(qtpc.QTChildren);
                }
                if (qtpc.SubChildren != null && qtpc.SubChildren.Count > 0)
                {
                    UpdateChildIDs(qtpc.SubChildren);
                }
                // AddControl is called with true for each pasted control.
                AddControl(MainCanvas, qtpc, true);
            }
                // Bumped once per paste, not once per control, so all controls in one paste share
                // the same offset.
                LastPasteCount++ ;
        }

        /// <summary>
        /// Gives every control in the list, and all their nested QTChildren and SubChildren, new
        /// ids, depth first.
        /// </summary>
        public void UpdateChildIDs(List<QTPControl> SourceList)
        {
            foreach (QTPControl subChild in SourceList)
            {
                // CurrentMaxID is increased here before GetNextID supplies the child's id, so each
                // child moves CurrentMaxID on once more than a top-level control in the paste
                // methods does.
                CurrentMaxID++;
                // The parent's id is assigned before its children's, so a parent always gets an id
                // before any of its descendants.
                subChild.Id = GetNextID();

                // Update any child id numbers
                if (subChild.QTChildren != null)
                {
                    // The recursion stops at lists that are null; an empty list just ends the
                    // loop.
                    UpdateChildIDs(subChild.QTChildren);
                }
                if (subChild.SubChildren != null)
                {
                    UpdateChildIDs(subChild.SubChildren);
                }
            }
        }

        /// <summary>
        /// Sets Text on every control in the list and on all nested QTChildren, depth first;
        /// SubChildren are not visited.
        /// </summary>
        public void UpdateChildTexts(List<QTPControl> SourceList, string newText)
        {
            foreach (QTPControl subChild in SourceList)
            {
                // Every level gets the same text, so a pasted tree ends up with one text
                // throughout its QTChildren.
                subChild.Text = newText;

                // Update any child's Text
                if (subChild.QTChildren != null && subChild.QTChildren.Count > 0)
                {
                    // The count check avoids a recursive call for empty lists, which would change
                    // nothing.
                    UpdateChildTexts(subChild.QTChildren, newText);
                }
            }
        }

        /// <summary>
        /// Pastes the clipboard once for each comma-separated word typed into a prompt, setting
        /// each copy's text to that word.
        /// </summary>
        public void PasteSelectedKeysSpecial()
        {
            if (MyClipBoard == null || MyClipBoard.QTPControls == null || MyClipBoard.QTPControls.Count == 0)
            {
                MessageBox.Show("The Clipboard is Empty");
                return;
            }
            string enteredText = string.Empty;
            dlgTextPrompt dlg = new dlgTextPrompt();         
            // Closing or cancelling the prompt returns before the selection is touched.
            if (dlg.ShowDialog() != true) return;
            enteredText = dlg.SelectedText;
            
            DeselectAll();
            // Each comma-separated part becomes one paste, with spaces kept: "Yes, No" gives "Yes"
            // and " No". Empty text gives one empty word and so one paste with empty text.
            string[] words = enteredText.Split(',');
            if (words.Count()<=0)
            {
                string sepString = ",";
                words = sepString.Split(',');
            }
            // Each word pastes the whole clipboard again, and LastPasteCount goes up once per
            // word, so with three words and a control of width 50 at Left 100 the copies land at
            // 150, 200 and 250.
            foreach (string word in words)
            {
                // Serializing again for each word gives every word its own independent set of
                // copies.
                string buffer = SerializeQTTemplate(MyClipBoard);
                QTPTemplate ForPasteQTTemplate = (QTPTemplate)DeserializeQTTemplate(buffer);
                foreach (QTPControl qtpc in ForPasteQTTemplate.QTPControls)
                {
                    // Top-level and nested ids are renewed the same way as in PasteSelectedKeys.
                    qtpc.Id = GetNextID(); // update the controls id's
                    qtpc.Name = qtpc.Type + qtpc.Id.ToString();
                    // The text is set before the child ids are renewed; the two steps touch
                    // different fields, so their order does not matter.
                    qtpc.Text = word;

                    // Update child.Text values
                    if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0)
                    {
                        // Only QTChildren get the word; SubChildren keep the text from the
                        // clipboard copy.
                        UpdateChildTexts(qtpc.QTChildren, word);
                    }

                    // Left comes from the fresh clipboard copy, so the offset depends only on the
                    // current paste count, as in PasteSelectedKeys.
                    qtpc.Left = qtpc.Left + (LastPasteCount * qtpc.Width);  // offset by one width for every paste
                    qtpc.ZIndex = GetNextZIndex();

                    // Update the child id numbers
                    if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0)
                    {
                        UpdateChildIDs(qtpc.QTChildren);
                    }
                    if (qtpc.SubChildren != null && qtpc.SubChildren.Count > 0)
                    {
                        UpdateChildIDs(qtpc.SubChildren);
                    }
                    // AddControl is called with true for each copy, as in PasteSelectedKeys.
                    AddControl(MainCanvas, qtpc, true);
                }
                // Bumped per word, so several words spread the copies out one width apart.
                LastPasteCount++;
            }
        }

        /// <summary>
        /// Removes each selected element from the canvas, its adorner from the layer and its
        /// control from the template, then disposes the control.
        /// </summary>
        public void DeleteSelectedKeys()
        {
            if (SelectedElements == null) return;
            // An exception stops the loop and is shown in a message box; elements handled before
            // it stay deleted, and the selection list is left as it was.
            try
            {
                foreach (FrameworkElement selectedElement in SelectedElements)
                {
                    // The element is detached from this control's logical tree before it leaves
                    // the canvas.
                    this.RemoveLogicalChild(selectedElement);
                    MainCanvas.Children.Remove(selectedElement);
                    // Only the first adorner on the element is removed, and indexing [0] expects
                    // at least one to be there.
                    aLayer.Remove(aLayer.GetAdorners(selectedElement)[0]);
                    // The control is looked up by the string form of the element's Tag; a missing
                    // control makes the Remove call a no-op and the Dispose call throw.
                    QTPControl qtpc = WorkspaceTemplate.QTPControls.Find(delegate(QTPControl qc)
                    {
                        if (qc.Id.ToString() == selectedElement.Tag.ToString()) return true;
                        return false;
                    });
                    // Removing it from the template drops the control from
                    // WorkspaceTemplate.QTPControls; the dispose that follows runs after that
                    // removal.
                    WorkspaceTemplate.QTPControls.Remove(qtpc);
                    qtpc.Dispose();
                    qtpc = null;
                }
                // The list is emptied and then set to null; other methods here recreate it when
                // they find it null.
                SelectedElements.Clear();
                SelectedElements = null;
                MainCanvas.UpdateLayout();
                // A full collection is forced after the controls are disposed.
                GC.Collect();
                // The template is marked changed only after the whole loop has finished without an
                // exception.
                WorkspaceTemplate.isDirty = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        // Hides the selected controls by setting their opacity to 0
        public void HideSelectedKeys()
        {
            // Nothing happens when no selection list exists.
            if (SelectedElements == null) return;
            try
            {
             // Only the model's Opacity is set to 0; the element stays on the canvas and in the
             // template.
             foreach (FrameworkElement selectedElement in SelectedElements)
                {
                    // The control is found by matching its Id string to the element's Tag string;
                    // a missing control makes the Opacity assignment throw, which the catch below
                    // shows.
                    QTPControl qtpc = WorkspaceTemplate.QTPControls.Find(delegate(QTPControl qc)
                    {
                        if (qc.Id.ToString() == selectedElement.Tag.ToString()) return true;
                        return false;
                    });
                    qtpc.Opacity = 0;
                }
                // DeselectAll removes the adorners and menus, raises the selection-changed event,
                // and leaves a new empty list, which is then cleared and set to null.
                DeselectAll();
                SelectedElements.Clear();
                // The adorners and context menus added by SelectElement are removed before the
                // selection list is dropped.
                SelectedElements = null;
                // The template is marked changed only if every control was found and hidden.
                WorkspaceTemplate.isDirty = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        #endregion

        #region Methods For Selection
        /// <summary>
        /// Replaces the selection with every tagged canvas child that is not a Rectangle.
        /// </summary>
        public void SelectAll()
        {
            DeselectAll();

            // Each child is cast to FrameworkElement, as in SelectItemsUnderRectangle.
            foreach (FrameworkElement fe in MainCanvas.Children)
            {
                // Children of type Rectangle are skipped even when they carry a Tag.
                if (fe.Tag != null && fe.GetType() != typeof(Rectangle))
                {
                    // Frozen controls and elements whose Tag matches no control are left out by
                    // SelectElement itself.
                    SelectElement(fe);
                }
            }
                // The zoom slider value is moved by a tiny amount, which is a real change of value
                // and so reaches anything listening for the slider's value to change.
                zoomSlider.Value = zoomSlider.Value + 0.00001;
        }

        /// <summary>
        /// Adds one element to the selection: draws a resizing adorner around it, builds its
        /// context menu and raises SelectedElementChangedEvent.
        /// </summary>
        public void SelectElement(FrameworkElement elementToSelect)
        {
            
            // The list is created when it is null so that callers can select without checking
            // first.
            if (SelectedElements == null) SelectedElements = new List<FrameworkElement>();
            // An element without a Tag, or a template without controls, is ignored without any
            // message.
            if (WorkspaceTemplate.QTPControls == null || elementToSelect.Tag == null) return;
            // The linked control is found by comparing its Id and the element's Tag as strings.
            QTPControl qtpc = WorkspaceTemplate.QTPControls.Find(delegate(QTPControl ctrl)
                {
                    if (ctrl.Id.ToString() == elementToSelect.Tag.ToString()) return true;
                    return false;
                });
            if (qtpc == null)
            {
                // An element whose Tag matches no control is reported and left unselected.
                ShowMessage("Null Control");
                return;
            }
            // Frozen controls can't be selected, so they get no adorner and no menu.
            if(qtpc.isFrozen) return;
            
            
                    // put an adorner around the element
                aLayer = AdornerLayer.GetAdornerLayer(elementToSelect);
                Style thumbStyle = null;
                // The thumb style is chosen by type, ignoring case: "group" and "TemplateViewer"
                // get their own styles and every other type the default ThumbStyle; all three are
                // resources looked up on TotalGrid.
                if (qtpc.Type.ToUpper() == "GROUP")
                {
                    thumbStyle = (Style)TotalGrid.FindResource("GroupThumbStyle");
                }
                else if (qtpc.Type.ToUpper() == "TEMPLATEVIEWER")
                {
                    thumbStyle = (Style)TotalGrid.FindResource("TemplateViewerThumbStyle");
                }
                else 
                {
                    thumbStyle = (Style)TotalGrid.FindResource("ThumbStyle");
                }
            
                    // The adorner is handed the same SelectedElements list object, not a copy, so
                    // elements added to the selection later are in the list it holds.
                    ResizingAdorner thisAdorner = new ResizingAdorner(elementToSelect,SelectedElements, SnapWidth, SnapHeight, WorkspaceTemplate.QTPControls, this, thumbStyle);
                    // register for mouse events on this adorner
                    thisAdorner.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(thisAdorner_PreviewMouseLeftButtonUp);

            // add the adorner
            aLayer.Add(thisAdorner);
            // The resize-complete handler is attached after the adorner is on the layer; each new
            // adorner gets its own subscription.
            thisAdorner.ReSizeComplete += new RoutedEventHandler(thisAdorner_ReSizeComplete);
            //add this item to the selection
            SelectedElements.Add(elementToSelect);

            // This flag is what DeselectAll checks before it does any work.
            selected = true;

            
            // add contextmenu for this element
            if (elementToSelect != null)
            {
                    // A new context menu replaces any existing one each time the element is
                    // selected.
                    ContextMenu nwcm = new ContextMenu();
                    elementToSelect.ContextMenu = nwcm; 
                
                /*------------------------------------------------------------------------------------------------------------ */
                
                MenuItem mnuCopy = new MenuItem();
                mnuCopy.Name = "mnuCopyKey";
                mnuCopy.Header = "Copy";
                // Each menu item only routes to a command on MainWindow; the command's own handler
                // decides what it acts on.
                mnuCopy.Command = MainWindow.CopyCommand;
                mnuCopy.Icon = MenuIcon16x16("Icons/Copy32x32.png");                
                nwcm.Items.Add(mnuCopy);
                
                /*------------------------------------------------------------------------------------------------------------ */
                MenuItem mnuPaste = new MenuItem();
                mnuPaste.Name = "mnuPasteMacrosKey";
                mnuPaste.Header = "Paste Macros";
                mnuPaste.Command = MainWindow.PasteSpecialMacrosCommand;
                mnuPaste.Icon = MenuIcon16x16("Icons/MacroEditor24x24.png");
                nwcm.Items.Add(mnuPaste);

                /*------------------------------------------------------------------------------------------------------------ */
                MenuItem mnuGroup = new MenuItem();
                mnuGroup.Name = "mnuGroupKey";
                mnuGroup.Header = "Group";
                mnuGroup.Command = MainWindow.GroupCommand;
                nwcm.Items.Add(mnuGroup);

                MenuItem mnuUnGroup = new MenuItem();
                mnuUnGroup.Name = "mnuUnGroupKey";
                mnuUnGroup.Header = "UnGroup";
                mnuUnGroup.Command = MainWindow.UnGroupCommand;
                nwcm.Items.Add(mnuUnGroup);
                
                /*------------------------------------------------------------------------------------------------------------ */
                nwcm.Items.Add(new Separator());
                /*------------------------------------------------------------------------------------------------------------ */

                MenuItem mnuFill = new MenuItem();
                mnuFill.Name = "mnuBackground";
                mnuFill.Header = "Background Color";
                // The "Background Color" item runs no command itself and only holds the four fill
                // sub-items added further down.
                nwcm.Items.Add(mnuFill);                

                                
                MenuItem mnuFillSolidKeyThumb = new MenuItem();
                mnuFillSolidKeyThumb.Name = "mnuSolidBackground";
                mnuFillSolidKeyThumb.Header = "Solid";
                mnuFillSolidKeyThumb.Command = MainWindow.SolidFillCommand;
                mnuFillSolidKeyThumb.Icon = MenuIcon16x16("Icons/SolidBackground32x32.png");
                             
                MenuItem mnuFillGradientKeyThumb = new MenuItem();
                mnuFillGradientKeyThumb.Name = "mnuGradientBackground";
                mnuFillGradientKeyThumb.Header = "Gradient";
                mnuFillGradientKeyThumb.Command = MainWindow.GradientFillCommand;
                mnuFillGradientKeyThumb.Icon = MenuIcon16x16("Icons/GradientBackground32x32.png");

                MenuItem mnuFillImage = new MenuItem();
                mnuFillImage.Name = "mnuImageBackground";
                mnuFillImage.Header = "Image";
                mnuFillImage.Command = MainWindow.ImageFillCommand;
                mnuFillImage.Icon = MenuIcon16x16("Icons/Image32x32.png");

                MenuItem mnuFillClearKeyThumb = new MenuItem();
                mnuFillClearKeyThumb.Name = "mnuClearBackground";
                mnuFillClearKeyThumb.Header = "Clear";
                mnuFillClearKeyThumb.Command = MainWindow.ClearFillCommand;
                mnuFillClearKeyThumb.Icon = MenuIcon16x16("Icons/Cancel32x32.png");

                /*------------------------------------------------------------------------------------------------------------ */
                MenuItem mnuBorder = new MenuItem();
                mnuBorder.Name = "mnuBorder";
                mnuBorder.Header = "Border Color";
                // The "Border Color" item works the same way, holding the four border sub-items
                // added further down.
                nwcm.Items.Add(mnuBorder);


                MenuItem mnuFillSolidBorderThumb = new MenuItem();
                mnuFillSolidBorderThumb.Name = "mnuSolidBackground";
                mnuFillSolidBorderThumb.Header = "Solid";
                mnuFillSolidBorderThumb.Command = MainWindow.SolidBorderCommand;
                mnuFillSolidBorderThumb.Icon = MenuIcon16x16("Icons/SolidBackground32x32.png");

                MenuItem mnuFillGradientBorderThumb = new MenuItem();
                mnuFillGradientBorderThumb.Name = "mnuGradientBackground";
                mnuFillGradientBorderThumb.Header = "Gradient";
                mnuFillGradientBorderThumb.Command = MainWindow.GradientBorderCommand;
                mnuFillGradientBorderThumb.Icon = MenuIcon16x16("Icons/GradientBackground32x32.png");

                MenuItem mnuFillImageBorder = new MenuItem();
                mnuFillImageBorder.Name = "mnuImageBackground";
                mnuFillImageBorder.Header = "Image";
                mnuFillImageBorder.Command = MainWindow.ImageBorderCommand;
                mnuFillImageBorder.Icon = MenuIcon16x16("Icons/Image32x32.png");

                MenuItem mnuFillClearBorderThumb = new MenuItem();
                mnuFillClearBorderThumb.Name = "mnuClearBackground";
                mnuFillClearBorderThumb.Header = "Clear";
                mnuFillClearBorderThumb.Command = MainWindow.ClearBorderCommand;
                mnuFillClearBorderThumb.Icon = MenuIcon16x16("Icons/Cancel32x32.png");

                // The submenus are filled only after all their items are built; the top-level
                // order is already fixed by the Items.Add calls above.
                mnuFill.Items.Add(mnuFillSolidKeyThumb);
                mnuFill.Items.Add(mnuFillGradientKeyThumb);
                mnuFill.Items.Add(mnuFillImage);
                mnuFill.Items.Add(mnuFillClearKeyThumb);

                mnuBorder.Items.Add(mnuFillSolidBorderThumb);
                mnuBorder.Items.Add(mnuFillGradientBorderThumb);
                mnuBorder.Items.Add(mnuFillImageBorder);
                mnuBorder.Items.Add(mnuFillClearBorderThumb);

                /*------------------------------------------------------------------------------------------------------------ */
                nwcm.Items.Add(new Separator());
                /*------------------------------------------------------------------------------------------------------------ */
                MenuItem mnuFreeze = new MenuItem();
                mnuFreeze.Name = "mnuFreezeKey";
                mnuFreeze.Header = "Freeze";
                mnuFreeze.Command = MainWindow.FreezeCommand;
                nwcm.Items.Add(mnuFreeze);

                MenuItem mnuSendToBack = new MenuItem();
                mnuSendToBack.Name = "mnuSendToBack";
                mnuSendToBack.Header = "Send to Back";
                mnuSendToBack.Command = MainWindow.SendToBackCommand;
                mnuSendToBack.Icon = MenuIcon16x16("Icons/SendToBack128x128.png");
                nwcm.Items.Add(mnuSendToBack);
                
                MenuItem mnuBringToFront = new MenuItem();
                mnuBringToFront.Name = "mnuBringToFront";
                mnuBringToFront.Header = "Bring to Front";
                mnuBringToFront.Command = MainWindow.BringToFrontCommand;
                nwcm.Items.Add(mnuBringToFront);

                MenuItem mnuSaveCustomControl = new MenuItem();
                mnuSaveCustomControl.Name = "mnuSaveCustomKey";
                mnuSaveCustomControl.Header = "Custom Control";
                mnuSaveCustomControl.ToolTip = "Save the selectd control as a Custom Control";
                mnuSaveCustomControl.Command = MainWindow.SaveCustomControlCommand;
                mnuSaveCustomControl.Icon = MenuIcon16x16("Icons/SaveCustomControl32x32.png");
                nwcm.Items.Add(mnuSaveCustomControl);

                MenuItem mnuKeyDelete = new MenuItem();
                mnuKeyDelete.Name = "mnuDeleteKey";
                mnuKeyDelete.Header = "Delete";
                mnuKeyDelete.Command = MainWindow.DeleteCommand;
                mnuKeyDelete.Icon = MenuIcon16x16("Icons/Delete32x32.png");
                nwcm.Items.Add(mnuKeyDelete);

                
            
                
                /*------------------------------------------------------------------------------------------------------------ */
                nwcm.Items.Add(new Separator());
                /*------------------------------------------------------------------------------------------------------------ */
                MenuItem mnuMacros = new MenuItem();
                mnuMacros.Name = "mnuMacrosKey";
                mnuMacros.Header = "Macro Editor";
                mnuMacros.Command = MainWindow.MacroEditorCommand;
                mnuMacros.Icon = MenuIcon16x16("Icons/MacroEditor24x24.png");
                nwcm.Items.Add(mnuMacros);

                MenuItem mnuDeleteMacros = new MenuItem();
                mnuDeleteMacros.Name = "mnuDeleteMacrosKey";
                mnuDeleteMacros.Header = "Delete Macros";
                mnuDeleteMacros.Command = MainWindow.DeleteMacrosCommand;
                mnuDeleteMacros.Icon = MenuIcon16x16("Icons/Delete32x32.png");
                nwcm.Items.Add(mnuDeleteMacros);

                // DataGrid and DataView controls get an extra configuration item after a
                // separator; the type check ignores case.
                if (qtpc.Type.ToUpper() == "DATAGRID")
                {
                    /*------------------------------------------------------------------------------------------------------------ */
                    nwcm.Items.Add(new Separator());
                    /*------------------------------------------------------------------------------------------------------------ */
                    MenuItem mnuDataGridConfigureColumns = new MenuItem();
                    mnuDataGridConfigureColumns.Name = "mnuConfigureDatagridKey";
                    mnuDataGridConfigureColumns.Header = "Configure Datagrid";
                    mnuDataGridConfigureColumns.Command = MainWindow.DataGridConfigureColumns;
                    mnuDataGridConfigureColumns.Icon = MenuIcon16x16("Icons/Configure16x16.png");
                    nwcm.Items.Add(mnuDataGridConfigureColumns);
                }
                if (qtpc.Type.ToUpper() == "DATAVIEW")
                {
                    /*------------------------------------------------------------------------------------------------------------ */
                    nwcm.Items.Add(new Separator());
                    /*------------------------------------------------------------------------------------------------------------ */
                    MenuItem mnuConfigureDataView= new MenuItem();
                    mnuConfigureDataView.Name = "mnuConfigureDataviewKey";
                    mnuConfigureDataView.Header = "Configure Dataview";
                    mnuConfigureDataView.Command = MainWindow.DataControlPropertiesCommand;
                    mnuConfigureDataView.Icon = MenuIcon16x16("Icons/DataListDataView32x32.png");
                    nwcm.Items.Add(mnuConfigureDataView);

                }
            }

            //Raise this event if we have Added an Object
            this.RaiseEvent(new RoutedEventArgs(SelectedElementChangedEvent));
        }
        #endregion

        /// <summary>
        /// A finished resize marks the template changed and records an undo point.
        /// </summary>
        void thisAdorner_ReSizeComplete(object sender, RoutedEventArgs e)
        {
            WorkspaceTemplate.isDirty = true;
            CreateUndoPoint();
        }

        // the adorner calls this method after a mouse up event
        void thisAdorner_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A mouse release on the adorner ends the drag in the same way as a release on the
            // canvas.
            StopDragging();         
        }

        /// <summary>
        /// Marking the event handled keeps the layer's size change from travelling further up the
        /// tree.
        /// </summary>
        private void aLayer_SizeChanged(object sender, SizeChangedEventArgs ee)
        {
            ee.Handled = true;
        }

        /// <summary>
        /// Clears the whole selection, removing each element's adorner and context menu, and raises
        /// SelectedElementChangedEvent.
        /// </summary>
        public void DeselectAll()
        {
            // remove the adorners
            if (selected && SelectedElements != null)
            {
                // Entries that are null are skipped, so the adorner lookup only runs on real
                // elements.
                foreach (FrameworkElement selectedElement in SelectedElements)
                {
                    if (selectedElement != null)
                    {
                        // GetAdorners returns null when the element has no adorners, so those
                        // elements are skipped; the rest lose only their first adorner.
                        if (aLayer.GetAdorners(selectedElement) == null) continue;
                        aLayer.Remove(aLayer.GetAdorners(selectedElement)[0]);
                        if (selectedElement.ContextMenu != null)
                        {
                            selectedElement.ContextMenu = null;
                        }
                    }
                }
                
                //remove all items from the selection
                SelectedElements.Clear();
                // The list is dropped and replaced by a new empty one, so callers find an empty
                // list, not null, after this call.
                SelectedElements = null;
                selected = false;

                //Create a Blank Array
                SelectedElements = new List<FrameworkElement>();
                // SelectedQTPControl is cleared together with the list so the two don't fall out
                // of step.
                SelectedQTPControl = null;
                // The event is raised only when a selection existed; when selected is false,
                // nothing at all happens.
                this.RaiseEvent(new RoutedEventArgs(SelectedElementChangedEvent));
            }
        }

        /// <summary>
        /// Removes one element from the selection, or clears the whole selection when it is the
        /// only element.
        /// </summary>
        public void DeselectElement(FrameworkElement selectedElement)
        {
            //if nothing is passed in -- just return
            if (selectedElement == null) return;

            //if there is only one element - then deselect all
            if (SelectedElements.Count == 1) 
            { 
                // With one element left, DeselectAll also resets the selected flag and leaves a
                // new empty list.
                DeselectAll();
                return;
            }

            // The element is expected to have an adorner on aLayer, because indexing [0] needs one
            // to exist.
            aLayer.Remove(aLayer.GetAdorners(selectedElement)[0]);
            if (selectedElement.ContextMenu != null)
            {
                selectedElement.ContextMenu = null;
            }
            // Remove compares by reference, so only this exact element leaves the list.
            SelectedElements.Remove(selectedElement);
            // SelectedQTPControl is cleared even though other elements remain selected.
            SelectedQTPControl = null;
            this.RaiseEvent(new RoutedEventArgs(SelectedElementChangedEvent));
        }

        /// <summary>
        /// 
        /// Returns a File! path that should be added to any source control that's on the control
        /// i.e. <DataSourceFromFile Filename="Commands.qtpds" />
        /// </summary>
        /// <returns></returns>
        public string ImportDataSourceDialog()
        {
   
            //Set up our Dialog Box
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            // Asks for a .qtpds file, which must exist, and starts in the configured Programs
            // folder when that folder exists.
            dlg.DefaultExt = ".qtpds"; // Default file extension
            dlg.CheckFileExists = true;
            if (System.IO.Directory.Exists(DorbeNex.Properties.Settings.Default.ProgramsFolder))
                dlg.InitialDirectory = DorbeNex.Properties.Settings.Default.ProgramsFolder;
            dlg.Filter = "QwikTouchPro DataSources (.qtpds)|*.qtpds"; // Filter files by extension

            //Show our Dialog Box - Get the file.
            Nullable<bool> result = dlg.ShowDialog();
            string FileToReturn = "";
            // Process open file dialog box results
            if (result == true)
            {
                // The chosen file is checked against the Programs folder; only when it lies
                // directly in that folder is no question asked.
                string CurrentQTPWorkspaceFilename = dlg.FileName;
                try
                {
                    //is the Doc inside the programs folder?
                    if (CurrentQTPWorkspaceFilename.Length <= 9 ||
                        (CurrentQTPWorkspaceFilename.Substring(0, 9).ToUpper() != "\\PROGRAMS"))
                    {
                        //Is it in the programs directory, but not relative?
                        if (DorbeNex.Properties.Settings.Default.ProgramsFolder.ToUpper() ==
                            System.IO.Path.GetDirectoryName(CurrentQTPWorkspaceFilename).ToUpper())
                        {
                            // The result is relative, e.g. "C:\Data\Programs\cmds.qtpds" with that
                            // folder configured gives "\Programs\cmds.qtpds".
                            FileToReturn = "\\Programs\\" + System.IO.Path.GetFileName(CurrentQTPWorkspaceFilename);
                        }
                        else //the Doc is not in the Programs Folder
                        {
                            MessageBoxResult ThisAnswer = MessageBox.Show("Would you like to add this DataSource to your Programs folder?" + Environment.NewLine +
                                Environment.NewLine +
                                "Yes :  Copy this DataSource to your Programs Folder" + Environment.NewLine +
                                "No : Refer to this DataSource in it's current location" + Environment.NewLine +
                                "Cancel : Choose a new DataSource" + Environment.NewLine +
                                Environment.NewLine +
                                "Current Location : " + CurrentQTPWorkspaceFilename, "Add to DataSource Folder?", MessageBoxButton.YesNoCancel);

                            // Yes copies the file into the Programs folder and returns the
                            // relative path, No returns the full path as chosen, and Cancel
                            // returns an empty string.
                            if (ThisAnswer == MessageBoxResult.Yes)
                            {
                                string JustFileName = System.IO.Path.GetFileName(CurrentQTPWorkspaceFilename);
                                // An existing file of the same name is overwritten only after a
                                // second confirmation; refusing returns an empty string.
                                if (File.Exists(DorbeNex.Properties.Settings.Default.ProgramsFolder + "\\" + JustFileName))
                                {
                                    MessageBoxResult WantToOverWrite = MessageBox.Show(
                                        DorbeNex.Properties.Settings.Default.ProgramsFolder + "\\" + JustFileName + Environment.NewLine +
                                            "Already Exists, Overwrite?","Overwrite",MessageBoxButton.YesNo);
                                    if (WantToOverWrite == MessageBoxResult.Yes)
                                    {
                                        File.Copy(CurrentQTPWorkspaceFilename, DorbeNex.Properties.Settings.Default.ProgramsFolder + "\\" + JustFileName, true);
                                        FileToReturn = "\\Programs\\" + JustFileName;
                                    }
                                    else //No
                                    {
                                        FileToReturn = "";
                                    }
                                }
                                else
                                {
                                    // The overwrite flag is true here even though the file was
                                    // just found not to exist.
                                    File.Copy(CurrentQTPWorkspaceFilename, DorbeNex.Properties.Settings.Default.ProgramsFolder + "\\" + JustFileName, true);
                                    FileToReturn = "\\Programs\\" + System.IO.Path.GetFileName(CurrentQTPWorkspaceFilename);
                                }
                            }
                            else if (ThisAnswer == MessageBoxResult.No)
                            {
                                // A file kept in place is returned as its absolute path.
                                FileToReturn = CurrentQTPWorkspaceFilename;
                            }
                            else // Cancel
                            {
                                FileToReturn = "";
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A copy or path error is shown, and FileToReturn keeps whatever it held when
                    // the error happened.
                    MessageBox.Show("Error With Programs Folder : " + ex.Message);
                }
            }
            else
            {
                // A cancelled file dialog returns an empty string at once.
                return "";
            }
            return FileToReturn;
        }


        /// <summary>
        /// Lets the user pick an image and returns "\Media\" plus its name when it is in, or is
        /// copied to, the media folder, its full path when kept in place, or an empty string.
        /// </summary>
        public string ImageDialog()
        {
            //Return the FileName
            string FileToReturn = string.Empty;
            // Set up our Dialog Box
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            // Neither the file nor its path has to exist for the dialog to accept it, so a typed
            // name can come back as well.
            dlg.DefaultExt = ".jpg"; // Default file extension
            dlg.Filter = "Image Files|*.jpg;*.gif;*.bmp;*.png;*.jpeg|All Files|*.*"; ; // Filter files by extension
            dlg.CheckFileExists = false;
            dlg.CheckPathExists = false;
            if (System.IO.Directory.Exists(GetMediaFolder()))
                dlg.InitialDirectory = GetMediaFolder();

            //Show our Dialog Box - Get the file.
            Nullable<bool> result = dlg.ShowDialog();
            
            // Process open file dialog box results
            if (result == true)
            {
                // The chosen file's folder and name are split so the folder can be compared with
                // the media folder.
                string CurrentQTPWorkspaceMediaPath = dlg.FileName;
                try 
                { 
                //is the file inside the media folder?
                string thisWorkSpaceDir = System.IO.Path.GetDirectoryName(CurrentQTPWorkspaceMediaPath);
                // The name keeps a leading backslash, so it can be added straight onto the folder
                // path or onto "\Media".
                string thisFileOnly = "\\" + System.IO.Path.GetFileName(CurrentQTPWorkspaceMediaPath);
                string thisMediaFolder = GetMediaFolder();


                    // The media folder is created if missing, so that a copy into it has a target.
                    if (!System.IO.Directory.Exists(thisMediaFolder))
                    {
                        System.IO.Directory.CreateDirectory(thisMediaFolder);
                    }


                    // The comparison ignores case, e.g. "C:\Media" and "c:\media" match, and so do
                    // the relative results.
                    if (thisWorkSpaceDir.ToUpper() == GetMediaFolder().ToUpper())
                    {
                        FileToReturn = "\\Media" + thisFileOnly;
                    }
                    else //the file is not in the media folder
                    {
                        // The message shows MediaFolder from settings, which may differ from the
                        // folder GetMediaFolder returns.
                        MessageBoxResult ThisAnswer = MessageBox.Show("Would you like to add this Image to your Media folder?" + Environment.NewLine +
                            Environment.NewLine +
                            "Yes :  Copy this Image to your Media Folder" + Environment.NewLine +
                            "No : Use this Image in it's current location" + Environment.NewLine +
                            "Cancel : Choose a new Image" + Environment.NewLine +
                            Environment.NewLine +
                            "Current Location : " + CurrentQTPWorkspaceMediaPath + Environment.NewLine +
                            "Current Media Folder : " + DorbeNex.Properties.Settings.Default.MediaFolder, "Add to Media Folder?", MessageBoxButton.YesNoCancel);
                        // Yes copies without overwriting, so an existing file of the same name
                        // throws and leads to the catch block, which returns an empty string.
                        if (ThisAnswer == MessageBoxResult.Yes)
                        {
                            System.IO.File.Copy(CurrentQTPWorkspaceMediaPath, thisMediaFolder + thisFileOnly);
                            FileToReturn = "\\Media" + thisFileOnly;
                        }
                        else if (ThisAnswer == MessageBoxResult.No)
                        {
                            // No returns the full path of the file where it is; Cancel leaves
                            // FileToReturn empty.
                            FileToReturn = CurrentQTPWorkspaceMediaPath;
                        }
                    }
                  return FileToReturn;  
                }
                catch (Exception ex)
                { 
                    // Any error during the folder check or the copy is shown, and an empty string
                    // is returned.
                    ShowMessage(ex.Message);
                    return string.Empty; 
                }
            }
            else
            {
                //Cancelled
                return string.Empty;
            }
            
            

        }

        /// <summary>
        /// Works the same way as ImageDialog, but for video files and with its own prompt text.
        /// </summary>
        public string VideoDialog()
        {
            //Return the FileName            
            string FileToReturn = string.Empty;
            // Set up our Dialog Box
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            // Neither the file nor its path has to exist for the dialog to accept it, and it
            // starts in the media folder when that folder exists.
            dlg.DefaultExt = ".avi"; // Default file extension
            dlg.Filter = "Video Files|*.3gp;*.mpeg;*.mp4;*.avi;*.mov;*.mpg|All Files|*.*"; // Filter files by extension
            dlg.CheckFileExists = false;
            dlg.CheckPathExists = false;
            if (System.IO.Directory.Exists(GetMediaFolder()))
                dlg.InitialDirectory = GetMediaFolder();

            //Show our Dialog Box - Get the file.
            Nullable<bool> result = dlg.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                // The path is split into its folder and "\" plus its file name.
                string CurrentQTPWorkspaceMediaPath = dlg.FileName;
                try
                {
                    //is the file inside the media folder?
                    string thisWorkSpaceDir = System.IO.Path.GetDirectoryName(CurrentQTPWorkspaceMediaPath);
                    string thisFileOnly = "\\" + System.IO.Path.GetFileName(CurrentQTPWorkspaceMediaPath);
                    string thisMediaFolder = GetMediaFolder();
                    // The media folder is created if missing before any copy into it.
                    if (!System.IO.Directory.Exists(thisMediaFolder))
                    {
                        System.IO.Directory.CreateDirectory(thisMediaFolder);
                    }
                    
                    // A file already in the media folder, in any letter case, is returned as
                    // "\Media\name" without a prompt.
                    if (thisWorkSpaceDir.ToUpper() == GetMediaFolder().ToUpper())
                    {
                        FileToReturn = "\\Media" + thisFileOnly;
                    }
                    else //the file is not in the media folder
                    {
                        MessageBoxResult ThisAnswer = MessageBox.Show("Would you like to add this Video to your Media folder?" + Environment.NewLine +
                            Environment.NewLine +
                            "Yes :  Copy this Video to your Media Folder" + Environment.NewLine +
                            "No : Use this Video in it's current location" + Environment.NewLine +
                            "Cancel : Choose a new Video" + Environment.NewLine +
                            Environment.NewLine +
                            "Current Location : " + CurrentQTPWorkspaceMediaPath, "Add to Media Folder?", MessageBoxButton.YesNoCancel);
                        // Yes copies without overwriting, so a name that already exists ends in
                        // the catch block with an empty result.
                        if (ThisAnswer == MessageBoxResult.Yes)
                        {
                            System.IO.File.Copy(CurrentQTPWorkspaceMediaPath, thisMediaFolder + thisFileOnly);
                            FileToReturn = "\\Media" + thisFileOnly;
                        }
                        else if (ThisAnswer == MessageBoxResult.No)
                        {
                            // No returns the full original path; Cancel leaves the empty string.
                            FileToReturn = CurrentQTPWorkspaceMediaPath;
                        }
                    }
                    return FileToReturn;
                }
                catch (Exception ex)
                {
                    // Errors are shown through ShowMessage and give an empty result, the same
                    // value as a cancelled dialog.
                    ShowMessage(ex.Message);
                    return string.Empty;
                }
            }
            else
            {
                //Cancelled
                return string.Empty;
            }
        }
    }

}
