/*
 * Keeps the ribbon's property controls in step with the current selection and manages template
 * tabs: opening, saving, save-as, closing, switching and exiting. Each open template lives in an
 * AvalonDock DocumentContent tab in TabsPane whose Content is a QTPEditorWorkSpace, and the tab
 * title is bound to that template's isDirty flag. Commands that act on "the" template first call
 * GetActiveWorkSpace or GetActiveWorkSpaceQuiet, which set the shared ActiveWorkSpace field from
 * the active tab, so one of them must run before ActiveWorkSpace is read. FillRibbonMenu reads
 * ActiveWorkSpace's selection and stores the per-feature objects it finds in the Has*Control
 * fields. Opened and saved paths are appended to the RecentItems collection in Settings.
 */
using Microsoft.Win32;
using System.Windows.Controls.Ribbon;
using QwikTouchProControls;
using DorbeNex.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Printing;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Shapes;


namespace DorbeNex {
  /// <summary>
  /// Main Window class
  /// </summary>
  public partial class MainWindow : RibbonWindow {
    #region RibbonMenuBinds

    // True while the ribbon is being filled from the selection, so the combo boxes'
    // SelectionChanged handlers act on the user's choice only and change no control.
    private bool FillingRibbon;

    /// <summary>
    /// The try/finally clears FillingRibbon even when filling throws, so one failed fill cannot
    /// leave the combo boxes ignoring every later user choice.
    /// </summary>
    private void BindRibbonMenu() {
      FillingRibbon = true;
      try { FillRibbonMenu(); } finally { FillingRibbon = false; }
    }

    /// <summary>
    /// With no selection, this disables the spinners and combo boxes and clears every Has*Control
    /// field. Otherwise it asks ActiveWorkSpace, once per feature, which object among the selected
    /// QTPControls supports that feature. It stores the answer in the matching field, runs the
    /// matching _CanExecute, and binds the ribbon control to a named property of that object.
    /// </summary>
    private void FillRibbonMenu() {
      // A null and an empty SelectedElements are treated alike. Clearing the fields keeps objects
      // from an earlier selection from staying behind for the ribbon commands.
      if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count == 0) {

        this.ThicknessSpinner.IsEnabled = false;
        this.RadiusSpinner.IsEnabled = false;
        this.ZIndexSpinner.IsEnabled = false;
        this.OpacitySpinner.IsEnabled = false;
        this.RotateSpinner.IsEnabled = false;
        this.DropShadowDepthSpinner.IsEnabled = false;
        this.DropShadowBlurSpinner.IsEnabled = false;
        this.FontStrokeThicknessSpinner.IsEnabled = false;
        this.cmbFontFamily.IsEnabled = false;
        this.rbText.IsEnabled = false;
        this.cmbDataGridFontFamily.IsEnabled = false;        
        this.qtpsDataGridFontSizeSpinner.IsEnabled = false;
        this.qtpsDataGridPadding.IsEnabled = false;
        this.cmbDataGridSelectionMode.IsEnabled = false;
        this.cmbDataGridGridLines.IsEnabled = false;
        this.FontSizeSpinner.IsEnabled = false;
        this.HasFillControl = null;
        this.HasBorderColorControl = null;
        this.HasFontControl = null;
        this.HasFontStrokeColorControl = null;
        this.HasFontStrokeThicknessControl = null;
        this.HasTextControl = null;
        this.HasFontWeightControl = null;
        this.HasFontStyleControl = null;
        this.HasTextAlignmentControl = null;
        this.HasTextWrappingControl = null;
        this.HasImageSourceControl = null;
        this.HasImageStretchControl = null;
        this.HasVideoSourceControl = null;
        this.HasDateTimeFormatControl = null;
        this.HasTemplateViewerControl = null;
        this.HasBrowserControl = null;
        this.HasDataGridControl = null;
        this.HasDataControl = null;
        this.HasUnGroupControl = null;
        this.HasBorderThicknessControl = null;
        this.HasBorderRadiusControl = null;
        this.HasZIndexControl = null;
        this.HasOpacityControl = null;
        this.HasAngleControl = null;
        this.HasDropShadowControl = null;
        this.HasFontFamilyControl = null;
        this.HasFontSizeControl = null;
        // tbProperties is handed the workspace in this branch too, so it still has one after the
        // selection is emptied.
        tbProperties.ActiveWorkSpace = this.ActiveWorkSpace;
        return;
      }
      List<QTPControl> SelectedControls = ActiveWorkSpace.SelectedQTPControls();
      if (SelectedControls == null) System.Windows.MessageBox.Show("How can this be null?");

      HasFillControl = ActiveWorkSpace.HasFill(SelectedControls);
      HasBorderColorControl = ActiveWorkSpace.HasBorderColor(SelectedControls);
      HasBorderThicknessControl = ActiveWorkSpace.HasBorderThickness(SelectedControls);
      // Each feature follows the same order: assign the Has field, call its _CanExecute, then bind
      // the spinner to a property name on that same object.
      cbThickness_CanExecute();
      ThicknessSpinner.BindSpinner(HasBorderThicknessControl, "BorderThickness");
      HasBorderRadiusControl = ActiveWorkSpace.HasBorderRadius(SelectedControls);
      cbRadius_CanExecute();
      RadiusSpinner.BindSpinner(HasBorderRadiusControl, "CornerRadius");
      HasZIndexControl = ActiveWorkSpace.HasZIndex(SelectedControls);
      cbZindex_CanExecute();
      ZIndexSpinner.BindSpinner(HasZIndexControl, "ZIndex");
      HasOpacityControl = ActiveWorkSpace.HasOpacityControl(SelectedControls);
      cbOpacity_CanExecute();
      OpacitySpinner.BindSpinner(HasOpacityControl, "Opacity");
      HasAngleControl = ActiveWorkSpace.HasAngleControl(SelectedControls);
      cbAngle_CanExecute();
      RotateSpinner.BindSpinner(HasAngleControl, "Angle");
      // The drag-handle and hit-test toggles reflect only the first selected control, even when
      // several are selected.
      if (SelectedControls.Count > 0) {
        QTPControl firstcontrol = SelectedControls[0];
        tbDragHandle.IsChecked = firstcontrol.isDragHandle;
        tbHitTest.IsChecked = firstcontrol.isQTPHitTest;
      }
      HasDropShadowControl = ActiveWorkSpace.HasDropShadow(SelectedControls);
      cbDropShadow_CanExecute();
      // Both drop-shadow spinners bind to the same object, one to its depth property and one to
      // its blur property.
      DropShadowDepthSpinner.BindSpinner(HasDropShadowControl, "DropShadowDepth");
      DropShadowBlurSpinner.BindSpinner(HasDropShadowControl, "DropShadowBlur");
      HasFontControl = ActiveWorkSpace.HasFontColorControl(SelectedControls);
      HasFontStrokeColorControl = ActiveWorkSpace.HasFontStrokeColorControl(SelectedControls);
      HasFontStrokeThicknessControl = ActiveWorkSpace.HasFontStrokeThicknessControl(SelectedControls);
      cbFontStroke_CanExecute();
      FontStrokeThicknessSpinner.BindSpinner(HasFontStrokeThicknessControl, "FontStrokeThickness");
      HasTextControl = ActiveWorkSpace.HasTextControl(SelectedControls);
      // The data-source dropdown, data field and format box are filled only when the text control
      // has a non-empty DataSourceFileName. In every other case only the format box is blanked.
      if (HasTextControl != null && HasTextControl.DataSourceFileName != null && HasTextControl.DataSourceFileName != "") {
        AddDataSourceToDropDown(HasTextControl.DataSourceFileName); //binds the datasource to the drop down
        // A DataPath containing ".qtpds" is inserted as the first item of cmbDataFields before its
        // Text is set, so it appears as a choice in the list. Any other path is only written into
        // the text.
        if (HasTextControl.DataPath.Contains(".qtpds")) {
          this.cmbDataFields.Items.Insert(0, HasTextControl.DataPath);
          this.cmbDataFields.Text = HasTextControl.DataPath;
        } else {
          this.cmbDataFields.Text = HasTextControl.DataPath;
        }
        tbFormat.Text = HasTextControl.StringFormat;
      } else {
        tbFormat.Text = "";
      }
      rbText.SetBinding(System.Windows.Controls.TextBox.TextProperty, CreateBinding(HasTextControl, "Text", null));
      cbText_CanExecute();
      HasFontWeightControl = ActiveWorkSpace.HasFontWeightControl(SelectedControls);
      tbBold.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(HasFontWeightControl, "FontWeight", new isFontBoldConverter()));
      HasFontStyleControl = ActiveWorkSpace.HasFontStyleControl(SelectedControls);
      tbItalic.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(HasFontStyleControl, "FontStyle", new isFontItalicConverter()));

      HasTextAlignmentControl = ActiveWorkSpace.HasTextAlignmentControl(SelectedControls);
      // Each toggle gets its own Binding and converter instance, because WPF does not allow a
      // Binding to be changed once it is in use. The ConverterParameter names the alignment that
      // toggle stands for: Left, Center or Right on TextAlignment, and Top, Center or Bottom on
      // TextvAlignment.
      System.Windows.Data.Binding TextAlignLeft = CreateBinding(HasTextAlignmentControl, "TextAlignment", new QTPTextAlignConverter());
      TextAlignLeft.ConverterParameter = "Left";
      rbLeft.SetBinding(ToggleButton.IsCheckedProperty, TextAlignLeft);
      System.Windows.Data.Binding TextAlignCenter = CreateBinding(HasTextAlignmentControl, "TextAlignment", new QTPTextAlignConverter());
      TextAlignCenter.ConverterParameter = "Center";
      rbCenter.SetBinding(ToggleButton.IsCheckedProperty, TextAlignCenter);
      System.Windows.Data.Binding TextAlignRight = CreateBinding(HasTextAlignmentControl, "TextAlignment", new QTPTextAlignConverter());
      TextAlignRight.ConverterParameter = "Right";
      rbRight.SetBinding(ToggleButton.IsCheckedProperty, TextAlignRight);
      System.Windows.Data.Binding TextVAlignTop = CreateBinding(HasTextAlignmentControl, "TextvAlignment", new QTPTextAlignConverter());
      TextVAlignTop.ConverterParameter = "Top";
      rbTop.SetBinding(ToggleButton.IsCheckedProperty, TextVAlignTop);
      System.Windows.Data.Binding TextVAlignMid = CreateBinding(HasTextAlignmentControl, "TextvAlignment", new QTPTextAlignConverter());
      TextVAlignMid.ConverterParameter = "Center";
      rbMiddle.SetBinding(ToggleButton.IsCheckedProperty, TextVAlignMid);
      System.Windows.Data.Binding TextVAlignBottom = CreateBinding(HasTextAlignmentControl, "TextvAlignment", new QTPTextAlignConverter());
      TextVAlignBottom.ConverterParameter = "Bottom";
      rbBottom.SetBinding(ToggleButton.IsCheckedProperty, TextVAlignBottom);

      HasTextWrappingControl = ActiveWorkSpace.HasTextWrappingControl(SelectedControls);
      tbTextWrap.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(HasTextWrappingControl, "TextWrapping", null));
      HasTextControl = ActiveWorkSpace.HasTextControl(SelectedControls);
      tbCapsLock.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(HasTextControl, "isCapsLock", null));
      HasFontFamilyControl = ActiveWorkSpace.HasFontFamilyControl(SelectedControls);
      cbFontFamily_CanExecute();
      cmbFontFamily.SetBinding(Selector.SelectedItemProperty, CreateBinding(HasFontFamilyControl, "QTPFontFamily", new QTPFontFamilyConverter()));
      HasFontSizeControl = ActiveWorkSpace.HasFontSizeControl(SelectedControls);
      cbFontSize_CanExecute();
      FontSizeSpinner.BindSpinner(HasFontSizeControl, "FontSize");
      HasImageSourceControl = ActiveWorkSpace.HasImageSourceControl(SelectedControls);
      HasImageStretchControl = ActiveWorkSpace.HasImageStretchControl(SelectedControls);
      rbImageStretch.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(HasImageStretchControl, "ImageStretch", new isImageStretchConverter()));
      HasVideoSourceControl = ActiveWorkSpace.HasVideoSourceControl(SelectedControls);
      HasDateTimeFormatControl = ActiveWorkSpace.HasDateTimeFormatControl(SelectedControls);
      HasTemplateViewerControl = ActiveWorkSpace.HasTemplateViewerControl(SelectedControls);
      HasBrowserControl = ActiveWorkSpace.HasBrowserControl(SelectedControls);
      HasUnGroupControl = ActiveWorkSpace.HasUnGroupCommand(SelectedControls);
      HasDataControl = ActiveWorkSpace.HasDataControl(SelectedControls);
      HasDataGridControl = ActiveWorkSpace.HasDataGridControl(SelectedControls);
      // Every step below concerns the data grid, so a selection without one ends here.
      if (HasDataGridControl == null) return;
      cbHasDataGridNoCommand_CanExecute();

      // These Text assignments would fire the combo boxes' SelectionChanged handlers.
      // FillingRibbon, set by BindRibbonMenu, is what keeps those handlers from acting on them.
      cmbDataGridSelectionMode.Text = HasDataGridControl.SelectionMode;
      cmbDataGridGridLines.Text = HasDataGridControl.GridLines;
      qtpsDataGridPadding.BindSpinner(HasDataGridControl, "Padding");
      // SelectionMode is compared upper-cased, so "All Rows" becomes "ALL ROWS" and binds the Row*
      // properties. "ALL" and "HEADER" bind the four font controls to Header* properties, "ALL
      // ROWS" and "ROW" to Row* properties, and "ALTERNATING ROW" to the altRow/AltRow properties.
      // Any other value leaves the previous bindings in place.
      if (HasDataGridControl.SelectionMode.ToUpper() == "ALL") {
        cmbDataGridFontFamily.SetBinding(Selector.SelectedItemProperty, CreateBinding(HasDataGridControl, "HeaderFontFamily", new QTPFontFamilyConverter()));
        qtpsDataGridFontSizeSpinner.BindSpinner(HasDataGridControl, "HeaderFontSize");
        tbDataGridBold.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(HasDataGridControl, "HeaderFontWeight", new isFontBoldConverter()));
        tbDataGridItalic.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(HasDataGridControl, "HeaderFontStyle", new isFontItalicConverter()));
      } else if (HasDataGridControl.SelectionMode.ToUpper() == "ALL ROWS") {
        cmbDataGridFontFamily.SetBinding(Selector.SelectedItemProperty, CreateBinding(HasDataGridControl, "RowFontFamily", new QTPFontFamilyConverter()));
        qtpsDataGridFontSizeSpinner.BindSpinner(HasDataGridControl, "RowFontSize");
        tbDataGridBold.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(HasDataGridControl, "RowFontWeight", new isFontBoldConverter()));
        tbDataGridItalic.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(HasDataGridControl, "RowFontStyle", new isFontItalicConverter()));
      } else if (HasDataGridControl.SelectionMode.ToUpper() == "HEADER") {
        cmbDataGridFontFamily.SetBinding(Selector.SelectedItemProperty, CreateBinding(HasDataGridControl, "HeaderFontFamily", new QTPFontFamilyConverter()));
        qtpsDataGridFontSizeSpinner.BindSpinner(HasDataGridControl, "HeaderFontSize");
        tbDataGridBold.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(HasDataGridControl, "HeaderFontWeight", new isFontBoldConverter()));
        tbDataGridItalic.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(HasDataGridControl, "HeaderFontStyle", new isFontItalicConverter()));
      } else if (HasDataGridControl.SelectionMode.ToUpper() == "ROW") {
        cmbDataGridFontFamily.SetBinding(Selector.SelectedItemProperty, CreateBinding(HasDataGridControl, "RowFontFamily", new QTPFontFamilyConverter()));
        qtpsDataGridFontSizeSpinner.BindSpinner(HasDataGridControl, "RowFontSize");
        tbDataGridBold.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(HasDataGridControl, "RowFontWeight", new isFontBoldConverter()));
        tbDataGridItalic.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(HasDataGridControl, "RowFontStyle", new isFontItalicConverter()));
      } else if (HasDataGridControl.SelectionMode.ToUpper() == "ALTERNATING ROW") {
        cmbDataGridFontFamily.SetBinding(Selector.SelectedItemProperty, CreateBinding(HasDataGridControl, "altRowFontFamily", new QTPFontFamilyConverter()));
        qtpsDataGridFontSizeSpinner.BindSpinner(HasDataGridControl, "altRowFontSize");
        tbDataGridBold.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(HasDataGridControl, "AltRowFontWeight", new isFontBoldConverter()));
        tbDataGridItalic.SetBinding(ToggleButton.IsCheckedProperty, CreateBinding(HasDataGridControl, "AltRowFontStyle", new isFontItalicConverter()));
      }
    }

    #endregion RibbonMenuBinds

    #region Ribbon Commands

    /// <summary>
    /// For a dirty template, this asks Yes/No/Cancel. Yes saves, and the close is cancelled if
    /// SaveTemplate returns false, for example when the Save As dialog is dismissed. No discards
    /// the changes, tears down the canvas and returns here, before the browser loop below. Cancel
    /// keeps the tab open. Clean templates go straight to the teardown at the end.
    /// </summary>
    private void Tab_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
      AvalonDock.DocumentContent CurrentTab = sender as AvalonDock.DocumentContent;
      QTPEditorWorkSpace CurrentWS = CurrentTab.Content as QTPEditorWorkSpace;
      if (CurrentWS.WorkspaceTemplate.isDirty) {

        System.Windows.MessageBoxResult Res = System.Windows.MessageBox.Show("Save changes to " + TabName(CurrentTab.Title) + " before closing?", "Save Template", MessageBoxButton.YesNoCancel);
        if (Res == MessageBoxResult.Yes) {
          // Saving works on the active workspace, so the closing tab is activated first.
          CurrentTab.Activate();
          if (!SaveTemplate()) {
            e.Cancel = true;
            return;
          }
        } else if (Res == MessageBoxResult.No) {
          // The teardown clears the active content, empties the canvas, lays it out again and
          // forces a garbage collection, so the closed tab's visuals can be released.
          dockManager.ActiveContent = null;
          CurrentWS.MainCanvas.Children.Clear();
          CurrentWS.MainCanvas.UpdateLayout();
          GC.Collect();
          return;
        } else if (Res == MessageBoxResult.Cancel) {
          e.Cancel = true;
          return;
        }
      }
      // Each Awesomium WebControl the workspace lists is disposed before its canvas is cleared.
      // This happens for clean templates and after a successful Yes save.
      if (CurrentWS.ABrowsers != null) {
        foreach (Awesomium.Windows.Controls.WebControl aBrowser in CurrentWS.ABrowsers) {
          aBrowser.Dispose();
        }
      }
      dockManager.ActiveContent = null;
      CurrentWS.MainCanvas.Children.Clear();
      CurrentWS.MainCanvas.UpdateLayout();
      GC.Collect();
    }

    /// <summary>
    /// The dialog allows several files and starts in the configured template folder only if that
    /// folder exists. Each chosen file that still exists is opened in turn. For a missing file the
    /// user can go on with the rest or stop; stopping keeps the files already opened. Any exception
    /// is reported in a message box.
    /// </summary>
    private void OpenTemplate() {
      try {
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.DefaultExt = ".qtt";
        openFileDialog.CheckFileExists = true;
        openFileDialog.Multiselect = true;
        if (Directory.Exists(Settings.Default.TemplateFolder)) {
          openFileDialog.InitialDirectory = Settings.Default.TemplateFolder;
        }
        openFileDialog.Filter = "QwikTouchPro Templates (.qtt)|*.qtt";

        bool? result = openFileDialog.ShowDialog();

        if (result == true) {
          foreach (string FileName in openFileDialog.FileNames) {
            if (File.Exists(FileName)) {
              OpenTemplateByFileName(FileName);
            }
            else{
                MessageBoxResult Res = System.Windows.MessageBox.Show("Cannot find file : " + FileName + System.Environment.NewLine + "Continue loading template?", "Missing File", MessageBoxButton.YesNo);
                if (Res == MessageBoxResult.No){
                return;
                }
            }
          }
        }
      } catch (System.Exception ex) {
        System.Windows.MessageBox.Show("OpenError : " + ex.Message);
      }
    }

    /// <summary>
    /// The duplicate check compares each workspace's stored FileName with the requested path,
    /// upper-cased. For example, "C:\T\a.qtt" matches "c:\t\A.QTT", and the existing tab is
    /// activated in place of a new one. Only tabs whose content is a QTPEditorWorkSpace are
    /// checked.
    /// </summary>
    private void OpenTemplateByFileName(string FileName, bool Recovered = false) {
      foreach (AvalonDock.DocumentContent Tab in TabsPane.Items) {
        if (Tab.Content.GetType() == typeof(QTPEditorWorkSpace)) { //check to see if this title/ template is already open.
          QTPEditorWorkSpace CurrentTab = Tab.Content as QTPEditorWorkSpace;
          string TitleName = CurrentTab.WorkspaceTemplate.FileName.ToUpper();
          if (TitleName == FileName.ToUpper()) {
            System.Windows.MessageBox.Show("There is already an open template by this name, Click OK to see this template.");
            Tab.Activate();
            return;
          }
        }
      }

      //start opening the template
      try {
        QTPEditorWorkSpace newWorkSpace = new QTPEditorWorkSpace(this.StartupFolder);

        // The loaded template's FileName is overwritten with the path that was opened, so later
        // duplicate checks and saves use that path. A recovered autosave keeps the FileName
        // stored in it, so Save goes back to its own file and not to the temp folder.
        newWorkSpace.WorkspaceTemplate = newWorkSpace.OpenTemplate(FileName);
        if (!Recovered) newWorkSpace.WorkspaceTemplate.FileName = FileName;

        AvalonDock.DocumentContent newTab = new AvalonDock.DocumentContent();
        // Wiring Closing here routes every close of this tab, including those from CloseActiveTab
        // and ExitQTP, through Tab_Closing.
        newTab.Closing += new EventHandler<System.ComponentModel.CancelEventArgs>(Tab_Closing);

        // The title is produced by isTemplateDirtyConverter from isDirty, with the file name
        // captured as ConverterParameter at this moment. That is why SaveTemplateAs builds a new
        // binding after a rename.
        System.Windows.Data.Binding fbind = new System.Windows.Data.Binding();
        fbind.Source = newWorkSpace.WorkspaceTemplate;
        fbind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
        fbind.ConverterParameter = newWorkSpace.WorkspaceTemplate.FileName;
        fbind.Converter = new QwikTouchProControls.isTemplateDirtyConverter();
        fbind.Path = new PropertyPath("isDirty");
        newTab.SetBinding(AvalonDock.DocumentContent.TitleProperty, fbind);

        newTab.Content = newWorkSpace;
        TabsPane.Items.Add(newTab);
        newTab.Activate();
        // The starting undo point gives the first edit a state to return to. The template is
        // marked clean only after that, so a freshly opened template starts with no pending
        // changes; a recovered one stays unsaved, so closing asks.
        newWorkSpace.CreateUndoPoint();
        newWorkSpace.WorkspaceTemplate.isDirty = Recovered;
        // SelectedElementChanged is subscribed only after the tab is active and the dirty flag is
        // set.
        newWorkSpace.SelectedElementChanged += new System.Windows.RoutedEventHandler(newWorkSpace_SelectedElementChanged);
        // Recovered templates are left out of the recent-items list.
        if (Recovered) return;
        // RecentItems is created on first use. The path is appended on every successful open, even
        // if it is already listed, and Settings are saved immediately.
        if (Settings.Default.RecentItems == null) {
          Settings.Default.RecentItems = new StringCollection();
        }
        Settings.Default.RecentItems.Add(FileName);
        Settings.Default.Save();
        //Lets put this in a track list
        FillRecentItems();
      } catch (System.Exception ex) {
        ShowMessage("Error Opening Template : " + ex.Message);
      }
    }

    /// <summary>
    /// This returns false when there is no active template. A null, empty or "Untitled…" name goes
    /// to SaveTemplateAs: "Untitled1" has "Untitled" as its first 8 characters, so it opens the
    /// dialog. Other names are written to their stored path and the window title shows that path.
    /// </summary>
    private bool SaveTemplate() {
      if (!GetActiveWorkSpace()) return false;
      if (ActiveWorkSpace.WorkspaceTemplate.FileName == null || ActiveWorkSpace.WorkspaceTemplate.FileName == "" || ActiveWorkSpace.WorkspaceTemplate.FileName.Substring(0, 8) == "Untitled") {
        return SaveTemplateAs();
      }
      // The active workspace is looked up again just before writing.
      if (GetActiveWorkSpace()) {
        ActiveWorkSpace.SaveTemplate(ActiveWorkSpace.WorkspaceTemplate.FileName);
      }
      if (ActiveWorkSpace != null && ActiveWorkSpace.WorkspaceTemplate != null) {
        this.Title = "QwikTouchPro Editor - " + ActiveWorkSpace.WorkspaceTemplate.FileName;
      }
      return true;
    }

    /// <summary>
    /// The result is StartupFolder with "\Templates" appended: "C:\App" becomes "C:\App\Templates".
    /// </summary>
    private string GetTemplateFolder() {
      return this.StartupFolder + "\\Templates";
    }

    /// <summary>
    /// The dialog opens in the configured template folder. If the current FileName exists on disk,
    /// it opens in that file's folder with its name prefilled instead. On OK, this finds the active
    /// template's tab and refuses a name already shown by another, inactive tab. It then renames,
    /// rebinds the title, saves through SaveTemplate and records the path in RecentItems. Returns
    /// true only when the dialog was accepted and no name clash stopped it.
    /// </summary>
    private bool SaveTemplateAs() {
      if (!GetActiveWorkSpace()) return false;
      // Configure save file dialog box
      Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
      saveFileDialog.DefaultExt = ".qtt"; // Default file extension
      if (Directory.Exists(Settings.Default.TemplateFolder)) saveFileDialog.InitialDirectory = Settings.Default.TemplateFolder;
      if (File.Exists(ActiveWorkSpace.WorkspaceTemplate.FileName)) {
        saveFileDialog.FileName = System.IO.Path.GetFileNameWithoutExtension(ActiveWorkSpace.WorkspaceTemplate.FileName);
        saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(ActiveWorkSpace.WorkspaceTemplate.FileName);
      }
      saveFileDialog.OverwritePrompt = true;
      saveFileDialog.Filter = "QwikTouchPro Templates (.qtt)|*.qtt";
      // Show save file dialog box
      bool? result = saveFileDialog.ShowDialog();
      // Process save file dialog box results
      if (result == true) {
        // Save Template
        if (!GetActiveWorkSpace()) return false;
        AvalonDock.DocumentContent ActiveTab = null;
        foreach (AvalonDock.DocumentContent Tab in TabsPane.Items) {
          if (ActiveWorkSpace == null || ActiveWorkSpace.WorkspaceTemplate == null || ActiveWorkSpace.WorkspaceTemplate.FileName == null) return false;
          // Tabs are matched on the file-name part only, upper-cased, so "C:\A\x.qtt" and
          // "D:\B\x.qtt" count as the same name both here and in the clash check below.
          if (TabName(Tab.Title).ToUpper() == System.IO.Path.GetFileName(ActiveWorkSpace.WorkspaceTemplate.FileName.ToUpper())) {
            ActiveTab = Tab;
          }
          if (!Tab.IsActiveDocument && Tab.Title != null && TabName(Tab.Title).ToUpper() == System.IO.Path.GetFileName(saveFileDialog.FileName).ToUpper()) {
            System.Windows.MessageBox.Show("There is already an open template by this name, please choose a new name." + System.Environment.NewLine + "(" + saveFileDialog.FileName + ")");
            return false;
          }
        }
        // The rename must come before the rebinding and before SaveTemplate. The new binding
        // captures this name as its parameter, and SaveTemplate no longer treats a real path as
        // "Untitled" and writes to it.
        ActiveWorkSpace.WorkspaceTemplate.FileName = saveFileDialog.FileName;
        if (ActiveTab != null) {
          System.Windows.Data.Binding fbind = new System.Windows.Data.Binding();
          fbind.Source = ActiveWorkSpace.WorkspaceTemplate;
          fbind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
          fbind.ConverterParameter = ActiveWorkSpace.WorkspaceTemplate.FileName;
          fbind.Converter = new QwikTouchProControls.isTemplateDirtyConverter();
          fbind.Path = new PropertyPath("isDirty");
          ActiveTab.SetBinding(AvalonDock.DocumentContent.TitleProperty, fbind);
        } else {
          ShowMessage("Current Tab was null");
        }
        // SaveTemplate's result is not checked, and true is returned once the rename has been
        // made.
        SaveTemplate();
        if (Settings.Default.RecentItems == null) {
          Settings.Default.RecentItems = new StringCollection();
        }
        Settings.Default.RecentItems.Add(saveFileDialog.FileName);
        Settings.Default.Save();
        FillRecentItems();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Closing the active tab goes through Tab_Closing, so a dirty template still prompts and can
    /// refuse to close.
    /// </summary>
    private void CloseActiveTab() {
      AvalonDock.DocumentContent ActiveTab = null;
      foreach (AvalonDock.DocumentContent Tab in TabsPane.Items) {
        if (Tab.IsActiveDocument) {
          ActiveTab = Tab;
          break;
        }
      }
      if (ActiveTab != null)
        ActiveTab.Close();
    }

    /// <summary>
    /// Moves to the next tab and wraps around. With 3 tabs, index 2 goes to 0 and index 0 goes to
    /// 1. With no selection (index -1) it goes to 0, and with a single tab it stays on 0.
    /// </summary>
    private void ShowNextTab() {
      if (TabsPane.SelectedIndex < TabsPane.Items.Count - 1 && TabsPane.Items.Count != 1) {
        AvalonDock.DocumentContent NextTab = TabsPane.Items[TabsPane.SelectedIndex + 1] as AvalonDock.DocumentContent;
        NextTab.Activate();
      } else {
        AvalonDock.DocumentContent NextTab = TabsPane.Items[0] as AvalonDock.DocumentContent;
        NextTab.Activate();
      }
    }

    /// <summary>
    /// Moves to the previous tab and wraps around. With 3 tabs, index 0 (or -1 with no selection)
    /// goes to index 2 and index 2 goes to 1.
    /// </summary>
    private void ShowPreviousTab() {
      if (TabsPane.SelectedIndex > 0) {
        AvalonDock.DocumentContent PreviousTab = TabsPane.Items[TabsPane.SelectedIndex - 1] as AvalonDock.DocumentContent;
        PreviousTab.Activate();
      } else {
        AvalonDock.DocumentContent PreviousTab = TabsPane.Items[TabsPane.Items.Count - 1] as AvalonDock.DocumentContent;
        PreviousTab.Activate();
      }
    }

    /// <summary>
    /// ActiveWorkSpace is set from the active tab's content, and true is returned, even if that
    /// content is not a QTPEditorWorkSpace, in which case the field becomes null. The method
    /// returns false without a message as soon as it meets an item whose exact type is not
    /// DocumentContent. The message is shown only when TabsPane is null or no tab is active.
    /// ActiveWorkSpace is unchanged whenever false is returned.
    /// </summary>
    private bool GetActiveWorkSpace() {
      if (TabsPane != null) {
        TabsPane.Focus();
        foreach (object Wsp in TabsPane.Items) {
          if (Wsp.GetType() == typeof(AvalonDock.DocumentContent)) {
            AvalonDock.DocumentContent Tab = Wsp as AvalonDock.DocumentContent;
            if (Tab.IsActiveDocument) {
              ActiveWorkSpace = Tab.Content as QTPEditorWorkSpace;
              return true;
            }
          } else {
            return false;
          }
        }
      }
      System.Windows.MessageBox.Show("You must have an Active Template.");
      return false;
    }

    /// <summary>
    /// This follows the same lookup as GetActiveWorkSpace but every item is taken as a
    /// DocumentContent, and no message is shown when none is active.
    /// </summary>
    private bool GetActiveWorkSpaceQuiet() { //used to get ActiveWorkSpace with NO message box if one is not found
      if (TabsPane != null) {
        TabsPane.Focus();
        foreach (AvalonDock.DocumentContent Tab in TabsPane.Items) {
          if (Tab.IsActiveDocument) {
            ActiveWorkSpace = Tab.Content as QTPEditorWorkSpace;
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Tabs are copied to a list first, because each successful close removes its tab from
    /// TabsPane.Items and changing a collection during foreach throws. Each tab is activated and
    /// then closed. The first refusal stops the exit, leaving the tabs already closed closed and
    /// the rest open. The application shuts down only after every tab has closed.
    /// </summary>
    private void ExitQTP() {
      //close all tabs, user may cancel.

      List<AvalonDock.DocumentContent> ClosingTabs = new List<AvalonDock.DocumentContent>();
      for (int i = 0; i <= TabsPane.Items.Count - 1; i++) {
        AvalonDock.DocumentContent Tab = TabsPane.Items[i] as AvalonDock.DocumentContent;
        ClosingTabs.Add(Tab);
      }
      foreach (AvalonDock.DocumentContent Tab in ClosingTabs) {
        Tab.Activate();
        if (!Tab.Close()) {
          return;
        }
      }
      System.Windows.Application.Current.Shutdown();
    }
    #endregion
  }
}
