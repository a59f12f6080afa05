/*
 * Handles ribbon and menu commands of the main editor window for programs, template viewers,
 * printing, copy and paste of controls, template macros, web browser URLs, data sources and data
 * grid settings. Most handlers map the selected canvas elements to template controls by comparing
 * each element's Tag text with a control's Id. They then act on those controls through the active
 * workspace and record an undo point or mark the template dirty. Copy stores the selected controls
 * in MyClipBoard, and paste serializes and deserializes that clipboard so each paste works on
 * fresh copies with new ids and z-order. Data source handlers match template entries to a saved
 * file after mapping paths that begin with \Programs to the configured programs folder, and either
 * refresh the matching entry or offer to add a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Win32;
using Microsoft.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Interop;
using AvalonDock;
using System.ComponentModel;
using System.Windows.Resources;
using System.Xml.Serialization;
using System.IO;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Printing;

using System.IO.Packaging;

using Brushes = System.Windows.Media.Brushes;
using Panel = System.Windows.Controls.Panel;
using TextBox = System.Windows.Controls.TextBox;
using TabItem = System.Windows.Controls.TabItem;
using Button = System.Windows.Controls.Button;
using Application = System.Windows.Forms.Application;
using Image = System.Windows.Controls.Image;
using CheckBox = System.Windows.Controls.CheckBox;
using Path = System.IO.Path;
using QwikTouchProControls;
using QwikTouchProControls.Dialogs;
using DorbeNex.Dialogs;
using DorbeNex.Properties;
using QwikTouchProControls.DataSources;



namespace DorbeNex
{
    public partial class MainWindow : RibbonWindow
    {
        /// <summary>
        /// Lets the user pick an existing .qtp file and opens it modally in the program editor. The
        /// dialog starts in the configured programs folder only when that folder exists. Cancelling
        /// the file dialog does nothing.
        /// </summary>
        private void rbEditProgram_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".qtp";
            openFileDialog.CheckFileExists = true;
            if (System.IO.Directory.Exists(Settings.Default.ProgramsFolder))
            {
                openFileDialog.InitialDirectory = Settings.Default.ProgramsFolder;
            }
            openFileDialog.Filter = "QwikTouchPro Programs (.qtp)|*.qtp";
            if (openFileDialog.ShowDialog() == true)
            {
                string file = openFileDialog.FileName;
                var NewProgram = new dlgProgramEditor(file);
                NewProgram.ShowDialog();
            }
        }

        /// <summary>
        /// Asks the workspace for a template name and sets it as the source of every template
        /// viewer among the selected controls and their nested children. An empty answer from the
        /// dialog cancels the whole command before anything changes.
        /// </summary>
        private void tbTemplateViewerSource_Click(object sender, RoutedEventArgs e)
        {
           string TemplateViewerTemplate= ActiveWorkSpace.TemplateDialog();
           if (TemplateViewerTemplate == "") { return; }
           List<QTPControl> SelectedControls = new List<QTPControl>();
           foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
           {
                // Selected elements carry their control's Id in Tag. Only top-level controls of
                // the template are searched here, so an element whose Tag matches no top-level
                // control is skipped.
                QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPC != null) 
                { 
                    SelectedControls.Add(QTPC);
                }
           }
           UpdateChildrenTemplateSource(SelectedControls, TemplateViewerTemplate);
           ActiveWorkSpace.RefreshTemplate();
           ActiveWorkSpace.CreateUndoPoint();
        }

        /// <summary>
        /// Walks the control tree depth first. Each control whose Type equals TEMPLATEVIEWER,
        /// ignoring case, gets the new source, and any control with QTChildren is recursed into, so
        /// viewers nested at any depth are updated. Controls held in SubChildren are not visited.
        /// </summary>
        private void UpdateChildrenTemplateSource(List<QTPControl> QTPControls, string newTemplateSource)
        {
            foreach (QTPControl qtc in QTPControls)
            {
                if (qtc.Type.ToUpper() == "TEMPLATEVIEWER")
                {
                    qtc.TemplateViewerSource = newTemplateSource;
                }
                if (qtc.QTChildren != null && qtc.QTChildren.Count>0)
                {
                    UpdateChildrenTemplateSource(qtc.QTChildren, newTemplateSource);
                }
            }
        }


        private void tbRefreshTemplate_Click(object sender, RoutedEventArgs e)
        {
            if (!GetActiveWorkSpace()) { return; }
            ActiveWorkSpace.RefreshTemplate();
            
        }

        /// <summary>
        /// Opens a template from the recent list, where the command parameter is the file path. The
        /// app menu is closed first. A null parameter does nothing more, and a missing file only
        /// shows a message.
        /// </summary>
        private void cbRecentTemplates_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AppMenu.IsDropDownOpen = false;
            if (e.Parameter == null) { return; }
            if (!File.Exists(e.Parameter.ToString()))
            {
                ShowMessage("Cannot find Template : " + e.Parameter.ToString());
                e.Handled = true;
                return;
            }
            string TemplateName = e.Parameter.ToString();
            // Each open tab's title is passed through TabName and compared with the path, ignoring
            // case. On a match that tab is activated instead of opening the file again, and the
            // command is left unhandled.
            foreach (var w in TabsPane.Items)
            {
                if (TabName(((DocumentContent)w).Title).ToUpper() == TemplateName.ToUpper())
                {
                    MessageBox.Show("There is already an open template by this name, Click OK to see this template.");
                    ((DocumentContent)w).Activate();
                    return;
                }

            }
            OpenTemplateByFileName(e.Parameter.ToString());
            e.Handled = true;
        }

        /// <summary>
        /// Prints the active workspace's main canvas, fitted to the printable area of the chosen
        /// printer and page settings.
        /// </summary>
        private void RibbonApplicationMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (!GetActiveWorkSpace()) { return; }

            PrintDialog printDialog = new PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);


                // Scale the output to the printable page area
                double scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / ActiveWorkSpace.GetMainCanvas.Width,
                                        capabilities.PageImageableArea.ExtentHeight / ActiveWorkSpace.GetMainCanvas.Height);
                // The smaller of the width and height ratios keeps the whole canvas on one page
                // with its aspect ratio kept, and the extra 0.9 leaves a margin. For example, a
                // 1000 by 500 canvas on an 800 by 1000 area gives min(0.8, 2.0) = 0.8, applied as
                // 0.72.
                ActiveWorkSpace.GetMainCanvas.LayoutTransform = new ScaleTransform(scale * .9, scale * .9);

                // Update the layout of the visual to the printer page size.
                System.Windows.Size size = new System.Windows.Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight);
                // Measure and Arrange force a layout pass so the new transform is in effect when
                // PrintVisual renders the canvas. The arrange rectangle starts at the imageable
                // area's origin.
                ActiveWorkSpace.GetMainCanvas.Measure(size);
                ActiveWorkSpace.GetMainCanvas.Arrange(new Rect(new System.Windows.Point(capabilities.PageImageableArea.OriginWidth, capabilities.PageImageableArea.OriginHeight), size));

                // Print the canvas
                printDialog.PrintVisual(ActiveWorkSpace.GetMainCanvas, ActiveWorkSpace.WorkspaceTemplate.FileName);

                // Remove the transform and scaling from the canvas
                ActiveWorkSpace.GetMainCanvas.LayoutTransform = new ScaleTransform(1, 1);
            }
        }

        /// <summary>
        /// Fills MyClipBoard with the template controls behind the current selection. The list
        /// holds the control objects themselves, and the independent copy is only made at paste
        /// time. LastPasteCount and PasteTop are reset so the first paste is offset by exactly one
        /// control width and not moved down.
        /// </summary>
        public void CopySelectedKeys()
        {
            // A null selection returns early and leaves the previous clipboard as it was.
            if (ActiveWorkSpace.SelectedElements == null) { return; }
            MyClipBoard = new QTPTemplate();
            MyClipBoard.QTPControls = new List<QTPControl>();

            LastPasteCount = 1;
            PasteTop=0;
            QTPControl QTPC;
            foreach (FrameworkElement selectedElement in ActiveWorkSpace.SelectedElements)
            {
                QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == selectedElement.Tag.ToString());
                if (QTPC != null) MyClipBoard.QTPControls.Add(QTPC);
            }
        }

        /// <summary>
        /// Pastes a fresh copy of the clipboard controls, made by serializing MyClipBoard and
        /// deserializing the result, so pasted controls do not share objects with the clipboard.
        /// Each copy gets a new Id, a name built from its type and that Id, the next z-index, and
        /// new ids for its children.
        /// </summary>
        public void PasteSelectedKeys(bool useMousePos)
        {
            if (MyClipBoard == null || MyClipBoard.QTPControls == null || MyClipBoard.QTPControls.Count == 0){
                MessageBox.Show("The Clipboard is Empty");
                return;
            }

            ActiveWorkSpace.DeselectAll();
            string xaml = ActiveWorkSpace.SerializeQTTemplate(MyClipBoard);
            QTPTemplate MyNewControls = (QTPTemplate)ActiveWorkSpace.DeserializeQTTemplate(xaml);

            double canvasXOffset = 0;
            double canvasYOffset = 0;
            bool firstItem = true;
            foreach (QTPControl MyItem in MyNewControls.QTPControls)
            {

                if (MyItem != null)
                {
                    MyItem.Id = ActiveWorkSpace.GetNextID();
                    MyItem.Name = MyItem.Type + MyItem.Id.ToString();
                    // Without the mouse, each control moves right by LastPasteCount times its own
                    // width and down by PasteTop, so successive pastes step across. For example,
                    // with a 50-wide key at Left 100, the first paste after a copy lands at 150
                    // and the next at 200.
                    if (!useMousePos)
                    {
                        MyItem.Left = MyItem.Left + (LastPasteCount * MyItem.Width);
                        MyItem.Top = MyItem.Top + PasteTop;
                    }
                    else
                    {
                        // With the mouse, the first control is placed at the pointer and the
                        // distance it moved is applied to every later control, so the group keeps
                        // its layout. For example, a first key at (100, 40) pasted with the
                        // pointer at (300, 200) gives an offset of (200, 160), and a second key at
                        // (160, 40) lands at (360, 200).
                        if (firstItem)
                        {
                            firstItem = false;
                            canvasXOffset = System.Windows.Input.Mouse.GetPosition(ActiveWorkSpace.MainCanvas).X - MyItem.Left;
                            canvasYOffset = System.Windows.Input.Mouse.GetPosition(ActiveWorkSpace.MainCanvas).Y - MyItem.Top;
                            MyItem.Left = System.Windows.Input.Mouse.GetPosition(ActiveWorkSpace.MainCanvas).X;
                            MyItem.Top = System.Windows.Input.Mouse.GetPosition(ActiveWorkSpace.MainCanvas).Y;

                        }
                        else
                        {
                            MyItem.Left = MyItem.Left + canvasXOffset;
                            MyItem.Top = MyItem.Top + canvasYOffset;

                        } 
                        LastPasteCount+= 1;

                    }
                    MyItem.ZIndex= ActiveWorkSpace.GetNextZIndex();

                    if (MyItem.QTChildren != null && MyItem.QTChildren.Count > 0)
                    {
                        ActiveWorkSpace.UpdateChildIDs(MyItem.QTChildren);
                    }
                    if (MyItem.SubChildren != null && MyItem.SubChildren.Count > 0)
                    {
                        ActiveWorkSpace.UpdateChildIDs(MyItem.SubChildren);
                    }
                    ActiveWorkSpace.AddControl(ActiveWorkSpace.GetMainCanvas, MyItem,true);
                }
            }


            // After a pointer paste the count returns to 1, so a following paste without the mouse
            // starts one width over. Otherwise it grows by one for the next step.
            if (useMousePos)
            {
                LastPasteCount = 1;
 
            }
            else
            {
                LastPasteCount += 1;
            }
        }

        /// <summary>
        /// Pastes one copy of the clipboard for each comma-separated entry typed in the prompt.
        /// That entry becomes the Text of every pasted control and, through UpdateChildTexts, of
        /// its children. Each round re-serializes the clipboard so every copy is independent and
        /// shifts right by one more control width, with Top unchanged. For example, entries A,B
        /// after a fresh copy place A one width over and B two widths over.
        /// </summary>
        public void PasteSelectedKeysSpecial()
        {
            if (MyClipBoard == null || MyClipBoard.QTPControls == null || MyClipBoard.QTPControls.Count == 0)
            {
                MessageBox.Show("The Clipboard is Empty");
                return;
            }

            string DlgText = string.Empty;
            string [] texts;
            dlgTextPrompt Dlg = new dlgTextPrompt();
            if (Dlg.ShowDialog() != true) { return; }
            DlgText = Dlg.SelectedText;

            ActiveWorkSpace.DeselectAll();
            // Split on an empty answer yields one empty entry, so one copy is pasted with empty
            // text. Entries are not trimmed, so "A, B" gives a second text of " B".
            texts = DlgText.Split(',');
            if (texts.Count() <= 0)
            {
                texts = ",".Split(',');
            }
            foreach (string CurrentText in texts)
            {
                string xaml = ActiveWorkSpace.SerializeQTTemplate(MyClipBoard);
                QTPTemplate MyNewControls = (QTPTemplate)ActiveWorkSpace.DeserializeQTTemplate(xaml);
                foreach (QTPControl MyItem in MyNewControls.QTPControls)
                {

                    MyItem.Id = ActiveWorkSpace.GetNextID();
                    MyItem.Name = MyItem.Type + MyItem.Id.ToString();
                    MyItem.Text = CurrentText;
                    if (MyItem.QTChildren != null && MyItem.QTChildren.Count > 0)
                    {
                        ActiveWorkSpace.UpdateChildTexts(MyItem.QTChildren, CurrentText);
                    }

                    MyItem.Left = MyItem.Left + (LastPasteCount * MyItem.Width);
                    MyItem.ZIndex = ActiveWorkSpace.GetNextZIndex();
                    if (MyItem.QTChildren != null && MyItem.QTChildren.Count > 0)
                    {
                        ActiveWorkSpace.UpdateChildIDs(MyItem.QTChildren);
                    }
                    if (MyItem.SubChildren != null && MyItem.SubChildren.Count > 0)
                    {
                        ActiveWorkSpace.UpdateChildIDs(MyItem.SubChildren);
                    }
                    ActiveWorkSpace.AddControl(ActiveWorkSpace.GetMainCanvas, MyItem,true);
                }
                LastPasteCount += 1;
            }

        }
        /// <summary>
        /// After the window first renders, it calls isValid and shows the registration dialog,
        /// owned by this window, when that check fails. After registration, if the second check
        /// returns true, a message is shown and the application is asked to shut down. The handler
        /// then checks for auto-saved work and creates a new template.
        /// </summary>
        private void RibbonWindow_ContentRendered(object sender, EventArgs e)
        {
            this.Focus();
            QTPBorderFunctions QTPBF = new QTPBorderFunctions();
            if (QTPBF.isValid("", LicenseType.DemoVersion) == false)
            {
                dlgRegisterQwikTouchPro Reg = new dlgRegisterQwikTouchPro();
                Reg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                Reg.Owner = this;
                Reg.ShowDialog();
                if (QTPBF.isValid("", LicenseType.Trial) == true)
                {
                    MessageBox.Show("Your Product Key does not support the QwikTouchPro Editor");
                    if (System.Windows.Application.Current != null)
                    {
                        System.Windows.Application.Current.Shutdown();
                    }
                }
            }
            CheckAutoSave();
            CreateNewTemplate();

        }

        /// <summary>
        /// Edits template macros through ShowTemplateMacroDialog and records an undo point
        /// afterward, whatever the dialog's result.
        /// </summary>
        private void tbEditTemplateMacros_Click(object sender, RoutedEventArgs e)
        {
            if (!GetActiveWorkSpace()) { return; }
            if (ActiveWorkSpace != null)
            {
                ShowTemplateMacroDialog();
                ActiveWorkSpace.CreateUndoPoint();
            }
            e.Handled = true;

        }

        /// <summary>
        /// Confirmed deletion replaces the macro list with an empty list rather than null.
        /// Cancelling leaves the event unhandled.
        /// </summary>
        private void tbDeleteTemplateMacros_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Delete the Macros for the Active Template?", "Confirm", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                ActiveWorkSpace.WorkspaceTemplate.QTPMacroDefs = new List<QTPMacroDef>();
                ActiveWorkSpace.CreateUndoPoint();
                e.Handled = true;
            }
        }

        /// <summary>
        /// When the checkbox changes and something is selected, the ribbon is rebound from the
        /// current selection.
        /// </summary>
        private void tbProperties_CanModCheckChanged(object sender, RoutedEventArgs e)
        {
            if (ActiveWorkSpace.SelectedElements != null&& ActiveWorkSpace.SelectedElements.Count > 0)
            {
                BindRibbonMenu();
            }
        }

        /// <summary>
        /// Seeds the dialog with the URL of the first selected element's control, then applies the
        /// chosen URL and URL-source flag to every selected control. The first element's Tag must
        /// match a top-level control, because SelectedElement is used without a null check.
        /// </summary>
        private void rbWebBrowserURL_Click(object sender, RoutedEventArgs e)
        {
            var WebBrowserURLDialog = new dlgWebBrowser();
            QTPControl SelectedElement = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == ActiveWorkSpace.SelectedElements[0].Tag.ToString());
            WebBrowserURLDialog.WebBrowserURL = SelectedElement.WebBrowserURL;
            if (WebBrowserURLDialog.ShowDialog() == true && WebBrowserURLDialog.DialogResult==true)
            {
                List<QTPControl> BrowserControls = new List<QTPControl>();
                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                    if (QTPC != null)
                    {
                       
                            QTPC.isURLSource = WebBrowserURLDialog.isURLSource;
                            QTPC.WebBrowserURL = WebBrowserURLDialog.WebBrowserURL;
                            BrowserControls.Add(QTPC);
                            try
                            {
                                // Each selected element is treated as a Border that wraps an
                                // Awesomium WebControl. Its Source is set to the new URL right
                                // away, so the shown control navigates at once. A failed cast or a
                                // URL the Uri constructor rejects is rethrown to the caller.
                                Border br = (Border)FE;
                                Awesomium.Windows.Controls.WebControl wc = (Awesomium.Windows.Controls.WebControl)br.Child;
                                if (wc != null)
                                {
                                    wc.Source = new Uri(WebBrowserURLDialog.WebBrowserURL);
                                }
                            }
                            catch (Exception)
                            {

                                throw;
                            }
                    }
                }
                ActiveWorkSpace.CreateUndoPoint();
            }

        }

        /// <summary>
        /// Maps a stored path beginning with \Templates, compared case-sensitively, to the same
        /// file name inside the configured template folder, dropping any subfolders. For example,
        /// \Templates\Sub\Menu becomes TemplateFolder\Menu. Other paths are returned unchanged.
        /// </summary>
        private string ConvertTemplateFolder(string FolderName)
        {
            if (FolderName.Length >= 10 && FolderName.Substring(0, 10) == "\\Templates")
            {
                string templateName = System.IO.Path.GetFileName(FolderName);
                return Settings.Default.TemplateFolder + "\\" + templateName;
            }
            else { return FolderName; }
        }

        /// <summary>
        /// Same mapping for paths beginning with \Media, also compared case-sensitively, into the
        /// media folder.
        /// </summary>
        private string ConvertMediaFolder(string FolderName)
        {
            if (FolderName.Length >= 6 && FolderName.Substring(0, 6) == "\\Media")
            {
                string fileName = System.IO.Path.GetFileName(FolderName);
                return Settings.Default.MediaFolder + "\\" + fileName;
            }
            else { return FolderName; }
        }

        /// <summary>
        /// Same mapping for \Programs paths, compared ignoring case. Data source entries are stored
        /// in this form by the handlers below, so this turns them back into full paths for
        /// comparison.
        /// </summary>
        private string ConvertProgramFolder(string FolderName)
        {
            if (FolderName.Length >= 9 && FolderName.Substring(0, 9).ToUpper() == "\\PROGRAMS")
            {
                string fileName = System.IO.Path.GetFileName(FolderName);
                return Settings.Default.ProgramsFolder + "\\" + fileName;
            }
            else { return FolderName; }
        }

        /// <summary>
        /// Creates a data source through the dialog and syncs it with the active template, using
        /// the dialog's _DataSourceFile as the saved file's path.
        /// </summary>
        private void NewDataSource_Click(object sender, RoutedEventArgs e)
        {
            var ListDialog=new dlgDataSource(null);
            ListDialog.Owner = this;

            if (ListDialog.ShowDialog() == true)
            {
                GenericDataSource TemplateGenericDataSource = null;
                if (ActiveWorkSpace != null && ActiveWorkSpace.WorkspaceTemplate != null && ActiveWorkSpace.WorkspaceTemplate.GenericDataSources != null && ActiveWorkSpace.WorkspaceTemplate.GenericDataSources.Count > 0)
                {
                    // Every template entry that points at the same file, compared after path
                    // mapping and ignoring case, gets the saved settings copied in. If copying
                    // fails, the handler stops with a message and leaves the event unhandled.
                    foreach (GenericDataSource gds in ActiveWorkSpace.WorkspaceTemplate.GenericDataSources)
                    {
                        if (ConvertProgramFolder(gds.FileName).ToUpper() == ListDialog._DataSourceFile.ToUpper())
                        {
                            if (!CopyDataSourceSettings(ListDialog._DataSourceFile, gds)) { ShowMessage("Error Updating DataSource"); return; }
                            TemplateGenericDataSource = gds;
                            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
                        }
                    }
                }

                // The add prompt appears whether or not an entry matched, but a new entry is only
                // added when none did.
                if (GetActiveWorkSpaceQuiet())
                {
                    if (MessageBox.Show("Add this DataSource to the Active Template?", "Add to Template", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                        if (ActiveWorkSpace.WorkspaceTemplate.GenericDataSources == null) { ActiveWorkSpace.WorkspaceTemplate.GenericDataSources = new List<GenericDataSource>(); }

                        if (TemplateGenericDataSource == null)
                        {
                            GenericDataSource gds = ActiveWorkSpace.OpenDataSource(ActiveWorkSpace.ConvertProgramFolder(ListDialog._DataSourceFile));
                            if (gds != null)
                            {
                                // A file directly inside the programs folder is stored as
                                // \Programs\name, the form ConvertProgramFolder maps back. Files
                                // elsewhere keep their full path. The new entry starts with an
                                // empty macro list.
                                if (Settings.Default.ProgramsFolder.ToUpper() == Path.GetDirectoryName(gds.FileName).ToUpper()) { gds.FileName = "\\Programs\\" + Path.GetFileName(gds.FileName); }
                                gds.MacroDefs = new List<QTPMacroDef>();
                                ActiveWorkSpace.WorkspaceTemplate.GenericDataSources.Add(gds);
                                ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
                            }
                        }
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Copies what the data-source dialog saved in the file onto the template's copy of that
        /// data source, which keeps its own file name and macros.
        /// </summary>
        private bool CopyDataSourceSettings(string savedFile, GenericDataSource gds)
        {
            // Reads the saved file again. A null result is reported as failure and leaves gds
            // untouched. FileName and MacroDefs are not among the copied fields.
            GenericDataSource saved = ActiveWorkSpace.OpenDataSource(savedFile);
            if (saved == null) return false;
            gds.Type = saved.Type;
            gds.Parameter1 = saved.Parameter1;
            gds.Parameter2 = saved.Parameter2;
            gds.Parameter3 = saved.Parameter3;
            gds.Parameter4 = saved.Parameter4;
            gds.Parameter5 = saved.Parameter5;
            gds.Parameter6 = saved.Parameter6;
            gds.AdditionalParameters = saved.AdditionalParameters;
            gds.HasColumnHeaders = saved.HasColumnHeaders;
            gds.CSVColumnHeader = saved.CSVColumnHeader;
            gds.CSVColumnType = saved.CSVColumnType;
            return true;
        }

        /// <summary>
        /// Picks an existing .qtpds file, lets the dialog edit it, and syncs it with the active
        /// template as NewDataSource_Click does. Unlike that handler, it only offers to add when no
        /// template entry matched, and a failed copy returns without a message.
        /// </summary>
        private void EditDataSource_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".qtpds";
            openFileDialog.CheckFileExists = true;
            if (System.IO.Directory.Exists(Settings.Default.ProgramsFolder))
            {
                openFileDialog.InitialDirectory = Settings.Default.ProgramsFolder;
            }
            openFileDialog.Filter = "QwikTouchPro DataSources (.qtpds)|*.qtpds";
            if (openFileDialog.ShowDialog() == true)
            {
                string file = openFileDialog.FileName;
                var ListDialog = new dlgDataSource(file);
                ListDialog.Owner = this;
                if (ListDialog.ShowDialog() != true) return;

                   GenericDataSource TemplateGenericDataSource=null;
                   if (ActiveWorkSpace != null && ActiveWorkSpace.WorkspaceTemplate != null && ActiveWorkSpace.WorkspaceTemplate.GenericDataSources != null && ActiveWorkSpace.WorkspaceTemplate.GenericDataSources.Count>0)
                   {
                       foreach (GenericDataSource gds in ActiveWorkSpace.WorkspaceTemplate.GenericDataSources)
                       {
                           if (ConvertProgramFolder(gds.FileName).ToUpper()==file.ToUpper())
                           {
                               if (!CopyDataSourceSettings(file, gds)) { return; }
                               TemplateGenericDataSource = gds;
                            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
                           }
                       }
                   }

                   if (TemplateGenericDataSource == null && GetActiveWorkSpaceQuiet())
                   {
                       if (MessageBox.Show("Add this DataSource to the Active Template?", "Add to Template", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                   {
                        if (ActiveWorkSpace.WorkspaceTemplate.GenericDataSources == null) { ActiveWorkSpace.WorkspaceTemplate.GenericDataSources = new List<GenericDataSource>(); }
                        GenericDataSource gds = ActiveWorkSpace.OpenDataSource(ListDialog._DataSourceFile);
                        if (gds != null)
                        {
                            // Stored in the same \Programs form as in NewDataSource_Click, with an
                            // empty macro list.
                            if (Settings.Default.ProgramsFolder.ToUpper() == Path.GetDirectoryName(gds.FileName).ToUpper()) { gds.FileName = "\\Programs\\" + Path.GetFileName(gds.FileName); }
                            gds.MacroDefs = new List<QTPMacroDef>();
                            ActiveWorkSpace.WorkspaceTemplate.GenericDataSources.Add(gds);
                                ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
                        }
                   }
                   }
                }
            e.Handled = true;

        }

        /// <summary>
        /// The dialog edits the data sources through the ActiveWorkSpace it is given, and an OK
        /// result marks the template dirty. A template with no data sources gets a message instead
        /// of the dialog.
        /// </summary>
        private void ManageDataSource_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveWorkSpace == null || ActiveWorkSpace.WorkspaceTemplate == null || ActiveWorkSpace.WorkspaceTemplate.GenericDataSources == null || ActiveWorkSpace.WorkspaceTemplate.GenericDataSources.Count <= 0)
            {
                ShowMessage("This Template does not contain any Datasources.");
                return;
            }
            var MD = new dlgManageDataSources();
            MD.Owner = this;
            MD.ActiveWorkSpace = ActiveWorkSpace;
            if (MD.ShowDialog() == true)
            {
                ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
            }
            e.Handled = true;
        }

        // set the gridlines on all selected controls to the selected value
        private void cmbGridLines_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // While FillingRibbon is true the change is ignored, so selection changes raised in
            // that state are not applied to controls.
            if (FillingRibbon) return;
            if (ActiveWorkSpace == null) { return; }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements"); return;
            }
            if (cmbDataGridGridLines.SelectedItem == null) { return; }
            var sbc = sender as ComboBox;
            var DataGridItems = new List<QTPControl>();
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPC != null)
                {
                    DataGridItems.Add(QTPC);
                }
            }
            // The grid-line value passed on is the text of the chosen ComboBoxItem's Content.
            ComboBoxItem cmbItem = (ComboBoxItem)sbc.SelectedItem;
            SetAllGridLines(DataGridItems, cmbItem.Content.ToString());
            ActiveWorkSpace.CreateUndoPoint();
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
            e.Handled = true;
        }


        // set the padding on all selected controls to the spinner value
        private void DataGridPadding_SpinnerValueChanged(object sender, RoutedEventArgs e)
        {
            // This handler has no FillingRibbon check. Every spinner change with a selection is
            // applied to the controls, recorded as an undo point and marks the template dirty.
            if (ActiveWorkSpace == null)
            {
                return;
            }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements"); return;
            }

            var DataGridItems = new List<QTPControl>();
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPC != null)
                {
                    DataGridItems.Add(QTPC);
                }
            }
            SetAllDataGridPadding(DataGridItems, qtpsDataGridPadding.Value);
            ActiveWorkSpace.CreateUndoPoint();
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
            e.Handled = true;
        }

        private void cmbSelectionMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (FillingRibbon) return;
            if (ActiveWorkSpace == null) { return; }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements"); return;
            }
            var DataGridItems = new List<QTPControl>();
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPC != null)
                {
                    DataGridItems.Add(QTPC);
                }
            }
            // The mode's text comes from the item's Content. The ribbon is rebound last so it
            // shows settings for the new mode.
            ComboBoxItem SelectedItem = (ComboBoxItem)cmbDataGridSelectionMode.SelectedItem;
            SetAllDataGridSelectionMode(DataGridItems, SelectedItem.Content.ToString());
            ActiveWorkSpace.CreateUndoPoint();
            ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
            e.Handled = true;
            BindRibbonMenu();
        }

        private void dgFontFamily_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (FillingRibbon) return;
            if (ActiveWorkSpace == null) { return; }
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements"); return;
            }
            var sbc = sender as ComboBox;
            if (sbc.SelectedItem == null) { return; }
            List<QTPControl> DataGridItems = new List<QTPControl>();
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl QTPC = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPC != null)
                {
                    DataGridItems.Add(QTPC);
                }
            }
            // The selected item's ToString text is used as the font family name. This handler
            // records an undo point but does not set isDirty.
            SetAllDataGridFontFamily(DataGridItems, sbc.SelectedItem.ToString());
            ActiveWorkSpace.CreateUndoPoint();
            e.Handled = true;

        }




    }
}
