/*
 * Main ribbon window of a template editor. On load it finds the program folder, fills in default
 * folder settings and rebuilds the recent-items menu from saved settings. It can create a new
 * template in its own document tab, with the tab title bound to the template's dirty state. It
 * offers to recover autosaved templates and refreshes the property panel and ribbon when the
 * selection changes. Window_Loaded must run first, because StartupFolder stays empty until then
 * and the default folders and new workspaces are built from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using QwikTouchProControls;
using System.IO;
using Microsoft.Win32;
using System.Windows.Input;
using DorbeNex.Dialogs;
using System.Windows.Data;
using System.Reflection;
using Awesomium.Windows.Controls;
using AvalonDock;
using System.Data.OleDb;



namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        private List<string> CurrentDataSources = new List<string>();

        private Boolean isToolBoxItemDragging = false;

        private Point ToolBoxDragStartPoint = new Point();

        public QTPTemplate MyClipBoard { get; set; }



        DateTime BetaExpiration = Convert.ToDateTime("6/1/2016");

        /// <summary>
        /// Empty until Window_Loaded sets it to the directory of the running assembly.
        /// </summary>
        string StartupFolder = string.Empty;

        /// <summary>
        /// Used by SelectedElementChanged only after GetActiveWorkSpace returns true.
        /// </summary>
        QTPEditorWorkSpace ActiveWorkSpace;

        int LastPasteCount;

        double PasteTop;

        private QTPControl HasFillControl;
        private QTPControl HasBorderColorControl;
        private QTPControl HasBorderThicknessControl;
        private QTPControl HasBorderRadiusControl;
        private QTPControl HasZIndexControl;
        private QTPControl HasOpacityControl;
        private QTPControl HasAngleControl;
        private QTPControl HasUnGroupControl;
        private QTPControl HasDropShadowControl;
        private QTPControl HasFontControl;
        private QTPControl HasFontStrokeColorControl;
        private QTPControl HasFontStrokeThicknessControl;
        private QTPControl HasFontFamilyControl;
        private QTPControl HasFontSizeControl;
        private QTPControl HasTextControl;
        private QTPControl HasFontWeightControl;
        private QTPControl HasFontStyleControl;
        private QTPControl HasTextAlignmentControl;
        private QTPControl HasTextWrappingControl;
        private QTPControl HasImageSourceControl;
        private QTPControl HasImageStretchControl;
        private QTPControl HasVideoSourceControl;
        private QTPControl HasDateTimeFormatControl;
        private QTPControl HasTemplateViewerControl;
        private QTPControl HasBrowserControl;
        private QTPControl HasDataControl;
        private QTPControl HasDataGridControl;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // This must come before PrepareDefaultFolders, because the default Media, Templates
            // and Programs paths are built from this folder.
            StartupFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            PrepareDefaultFolders();

            FillRecentItems();
        }

        private void FillRecentItems()
        {
            // When the saved list is null or empty, nothing changes: the menu panel is not cleared
            // and the settings are not rewritten.
            if (Properties.Settings.Default.RecentItems != null && Properties.Settings.Default.RecentItems.Count > 0)
            {
                var NewRecentItems = new System.Collections.Generic.List<string>();
                spRecentItems.Children.Clear();

                int MyCount = 1;

                // Walks the saved list from last to first, so the last stored path gets label
                // "1)".
                for (int i = Properties.Settings.Default.RecentItems.Count - 1 ; i >= 0; i--)
                {
                    bool Exists = false;
                    // A path is skipped if a button already added has the same path, compared
                    // without regard to case, so only the occurrence nearest the end of the list
                    // is kept.
                    foreach (RibbonButton CurItem in spRecentItems.Children)
                    {
                        if (CurItem.CommandParameter != null && CurItem.CommandParameter.ToString().ToUpper() == Properties.Settings.Default.RecentItems[i].ToString().ToUpper())
                        {
                            Exists = true;
                            break;
                        }
                    }

                    if (!Exists)
                    {
                        var MyButton = new RibbonButton();
                        MyButton.CommandParameter = Properties.Settings.Default.RecentItems[i];
                        MyButton.Label = MyCount.ToString() + ") " + Path.GetFileName(Properties.Settings.Default.RecentItems[i]);
                        MyButton.ToolTip = Properties.Settings.Default.RecentItems[i];
                        MyButton.HorizontalAlignment = HorizontalAlignment.Left;
                        MyButton.HorizontalContentAlignment = HorizontalAlignment.Left;
                        MyButton.Command = RecentTemplatesCommand;
                        NewRecentItems.Add(Properties.Settings.Default.RecentItems[i].ToString());
                        spRecentItems.Children.Add(MyButton);

                        MyCount++;
                    }

                    // Stops after the fifteenth button is added, because MyCount then reaches 16,
                    // so any older entries are dropped from the menu.
                    if (MyCount > 15)
                        break;
                }

                // Writes the kept paths back in reverse of the order they were collected, which
                // restores the original oldest-first order. For example, stored [a, b, A] gives
                // buttons "1) A" and "2) b", collects [A, b] and saves [b, A]. Settings are saved
                // once per item added.
                Properties.Settings.Default.RecentItems.Clear();
                for (int i = NewRecentItems.Count - 1; i >= 0; i--)
                {
                    Properties.Settings.Default.RecentItems.Add(NewRecentItems[i]);
                    Properties.Settings.Default.Save();
                }
            }
        }

        private void PrepareDefaultFolders()
        {
            // Copies settings forward from a previous install once, then clears the flag and saves
            // it so the copy doesn't run again.
            if (Properties.Settings.Default.UpgradeRequired == true)
            {
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.UpgradeRequired = false;
                Properties.Settings.Default.Save();
            }
            // A default is set only when the setting is null or empty. An existing setting that
            // points to a missing folder is left alone and not created.
            if (Properties.Settings.Default.MediaFolder == null || Properties.Settings.Default.MediaFolder == "")
            {
                Properties.Settings.Default.MediaFolder = StartupFolder + "\\Media" ;
                Properties.Settings.Default.Save();

                // After the assignment above, this test comes down to whether the directory is
                // missing. If creation fails, a message is shown, but the path stays saved in
                // settings.
                if (Properties.Settings.Default.MediaFolder != null && Properties.Settings.Default.MediaFolder != "" && !Directory.Exists(Properties.Settings.Default.MediaFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(Properties.Settings.Default.MediaFolder);
                    }
                    catch (Exception Ex) { MessageBox.Show("Error Creating Default Media Folder" + Ex.Message); }
                }
            }

            // Same pattern as the media folder, using the Templates subfolder.
            if (Properties.Settings.Default.TemplateFolder == null || Properties.Settings.Default.TemplateFolder == "")
            {
                Properties.Settings.Default.TemplateFolder = StartupFolder + "\\Templates";
                Properties.Settings.Default.Save();

                if (Properties.Settings.Default.TemplateFolder != null && Properties.Settings.Default.TemplateFolder != "" && !Directory.Exists(Properties.Settings.Default.TemplateFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(Properties.Settings.Default.TemplateFolder);
                    }
                    catch (Exception Ex) { MessageBox.Show("Error Creating Default Templates Folder" + Ex.Message); }
                }
            }
            // Same pattern again, using the Programs subfolder.
            if (Properties.Settings.Default.ProgramsFolder == null || Properties.Settings.Default.ProgramsFolder == "")
            {
                Properties.Settings.Default.ProgramsFolder = StartupFolder + "\\Programs";
                Properties.Settings.Default.Save();

                if (Properties.Settings.Default.ProgramsFolder != null && Properties.Settings.Default.ProgramsFolder != "" && !Directory.Exists(Properties.Settings.Default.ProgramsFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(Properties.Settings.Default.ProgramsFolder);
                    }
                    catch (Exception Ex) { MessageBox.Show("Error Creating Default Programs Folder" + Ex.Message); }
                }
            }
        }

        private void mExit_Click(object sender, RoutedEventArgs e)
        {
            ExitQTP();
        }

        private void mProperties_Click(object sender, RoutedEventArgs e)
        {
            // The dialog receives the program folder and runs modally.
            Dialogs.dlgQwikTouchProProperties dlg = new Dialogs.dlgQwikTouchProProperties(StartupFolder);
            dlg.ShowDialog();
        }
        
        /// <summary>
        /// Autosave files sit in the user's temp folder and start with a tilde; each one found is
        /// offered for recovery once and then deleted whether or not it was recovered.
        /// </summary>
        private void CheckAutoSave()
        {
            // Searches only the top level of the temp folder.
            string[] Files = Directory.GetFiles(Path.GetTempPath(), "~*.qtt");
            foreach (string CurFile in Files)
            {
                // Checked again because a file listed above may be gone by the time the loop
                // reaches it.
                if (File.Exists(CurFile))
                {
                    MessageBoxResult QResult = MessageBox.Show("An AutoSaved Template was found, would you like to recover it?" + Environment.NewLine + Path.GetFileName(CurFile), "Recover Template", MessageBoxButton.YesNo);
                    if (QResult == MessageBoxResult.Yes)
                    {
                        OpenTemplateByFileName(CurFile, true);
                    }
                        
                    try
                    {
                        // Runs after a Yes or a No, so each autosave is offered only once.
                        File.Delete(CurFile);
                    }
                    catch (Exception Ex)
                    {
                        ShowMessage("Error deleting AutoSave Template." + Environment.NewLine + Ex.Message);
                    }
                }
            }
        }

        private void CreateNewTemplate()
        {
            QTPTemplate NewTemplate = new QTPTemplate();
            Dialogs.dlgNewTemplate dlg = new Dialogs.dlgNewTemplate(true);


            dlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            dlg.Owner = this;
            // The dialog is seeded from the first screen in AllScreens, with one cell per 100
            // pixels of working area. Integer division truncates, so a 1920×1040 area gives 19
            // columns and 10 rows.
            var screen = System.Windows.Forms.Screen.AllScreens[0];
            dlg.Columns = screen.WorkingArea.Width / 100;
            dlg.Rows = screen.WorkingArea.Height / 100;

            // A cancelled or closed dialog returns before any workspace or tab is created.
            if (dlg.ShowDialog() != true)
            {
                return;
            }

            NewTemplate.Columns = dlg.Columns;
            NewTemplate.Rows = dlg.Rows;
            NewTemplate.Description = dlg.Description;
            NewTemplate.Default_WindowMode = dlg.Default_WindowMode;
            NewTemplate.Default_Monitor = dlg.Default_Monitor;
            NewTemplate.Default_IsPrimary = dlg.Default_IsPrimary;
            NewTemplate.Default_IsModal = dlg.Default_IsModal;
            NewTemplate.Default_IsTopMost = dlg.Default_IsTopMost;
            NewTemplate.Default_Width = dlg.Default_Width;
            NewTemplate.Default_Height = dlg.Default_Height;
            NewTemplate.Default_LockHeight = dlg.Default_LockHeight;
            NewTemplate.Default_LockWidth = dlg.Default_LockWidth; ;
            NewTemplate.Default_HAlign = dlg.Default_HAlign;
            NewTemplate.Default_VAlign = dlg.Default_VAlign;
            NewTemplate.Default_ReuseMode = dlg.Default_ReuseMode;

            QTPEditorWorkSpace NewWorkSpace = new QTPEditorWorkSpace(StartupFolder);
            NewWorkSpace.WorkspaceTemplate = NewTemplate;
            // Marked dirty so the tab title shows the template as unsaved from the start.
            NewTemplate.isDirty = true;


            DocumentContent NewTab = new DocumentContent();

            NewTab.Closing += new EventHandler<CancelEventArgs>(Tab_Closing);

            string NewName = string.Empty;
            // Takes the lowest UntitledTemplateN, with N from 1 to 999, whose name no open tab
            // uses. Tab titles go through TabName before a case-insensitive compare, so the
            // title's decoration doesn't count.
            for (int i = 1; i <= 999; i++)
            {
                bool Exists = false;
                string NextName = "UntitledTemplate" + i.ToString();
                foreach (DocumentContent Tab in TabsPane.Items)
                {
                    if (TabName(Tab.Title).ToUpper() == NextName.ToUpper())
                    {
                        Exists = true;
                    }
                }

                if (!Exists)
                {
                    NewName = NextName;
                    break;
                }
            }

            // Reached only when all 999 names are taken; the current UTC file time is then used as
            // the name.
            if (NewName == string.Empty)
                NewName = DateTime.Now.ToFileTimeUtc().ToString();

            Binding MyHeader = new Binding();
            NewWorkSpace.WorkspaceTemplate.FileName = NewName;
            MyHeader.Source = NewWorkSpace.WorkspaceTemplate;
            MyHeader.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            // The parameter is a fixed value, so the converter keeps using this name even if
            // FileName changes later.
            MyHeader.ConverterParameter = NewWorkSpace.WorkspaceTemplate.FileName;
            MyHeader.Converter = new isTemplateDirtyConverter();
            // The title follows isDirty, and the converter combines it with the name. The
            // PropertyChanged trigger updates the title as soon as the flag changes.
            MyHeader.Path = new PropertyPath("isDirty");
            NewTab.SetBinding(DocumentContent.TitleProperty, MyHeader);
            NewTab.Content = NewWorkSpace;
            TabsPane.Items.Add(NewTab);
            NewTab.Activate();
            // Selection changes in this workspace go to the window so the ribbon and property
            // panel can follow them.
            NewWorkSpace.SelectedElementChanged += new RoutedEventHandler(newWorkSpace_SelectedElementChanged);
            // The first undo point records the template's state before any edits.
            NewWorkSpace.CreateUndoPoint();
        }

        private void newWorkSpace_SelectedElementChanged(object sender, RoutedEventArgs e)
        {
            SelectedElementChanged();
            // Marked handled so the routed event stops here once the window has reacted.
            e.Handled = true;
        }

        private void SelectedElementChanged()
        {
            // Makes commands check again whether they can run, even when no workspace is active.
            CommandManager.InvalidateRequerySuggested();
            // With no active workspace, the property panel and ribbon keep whatever they showed
            // before.
            if (!GetActiveWorkSpace())
                return;

            ActiveWorkSpace.Focus();

            // The property panel is pointed at the workspace before BindRibbonMenu runs.
            tbProperties.ActiveWorkSpace = ActiveWorkSpace;
            BindRibbonMenu();
        }
    }

}
