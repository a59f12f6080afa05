#pragma warning disable 1591

namespace DorbeNex {
    
    
    /// <summary>
    /// dlgMacroEditor
    /// </summary>
    public partial class dlgMacroEditor : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.TextBox tbNewVideoSourceFileName;
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            ((dlgMacroEditor)(target)).Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
            return;
            case 2:
            this.cmbSource = ((System.Windows.Controls.ComboBox)(target));
            
            #line 257 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.cmbSource.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbSource_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 3:
            this.cmbSourceEvent = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 4:
            
            #line 322 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.InsertEvent_Click);
            
            #line default
            #line hidden
            return;
            case 5:
            
            #line 345 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.AppendEvent_Click);
            
            #line default
            #line hidden
            return;
            case 6:
            
            #line 360 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.InsertAction_Click);
            
            #line default
            #line hidden
            return;
            case 7:
            
            #line 361 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.AppendAction_Click);
            
            #line default
            #line hidden
            return;
            case 8:
            this.gbTargets = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 9:
            this.tbRemoteServer = ((System.Windows.Controls.TextBox)(target));
            return;
            case 10:
            
            #line 387 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForSource_Click);
            
            #line default
            #line hidden
            return;
            case 11:
            this.tbRemotePort = ((System.Windows.Controls.TextBox)(target));
            return;
            case 12:
            this.cmbTargetControl = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 13:
            this.cmbActions = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 14:
            this.gbParameters = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 15:
            this.spParameters = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 16:
            this.spShowMessage = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 17:
            this.tbMessage = ((System.Windows.Controls.TextBox)(target));
            return;
            case 18:
            this.spShowPrompt = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 19:
            this.tbPrompt = ((System.Windows.Controls.TextBox)(target));
            return;
            case 20:
            this.spShowTemplate = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 21:
            this.tbTemplateFileName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 22:
            
            #line 485 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Browse_Click);
            
            #line default
            #line hidden
            return;
            case 23:
            
            #line 503 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.ShowTemplateSourceControlBuilder_Click);
            
            #line default
            #line hidden
            return;
            case 24:
            this.TemplateAlreadyRunningPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 25:
            this.rbChangeTemplateRunning_DoNothing = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 26:
            this.rbChangeTemplateRunning_CloseTemplate = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 27:
            this.rbChangeTemplateRunning_Open = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 28:
            this.spSendText = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 29:
            this.tbText = ((System.Windows.Controls.TextBox)(target));
            return;
            case 30:
            
            #line 574 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForSendTextSource_Click);
            
            #line default
            #line hidden
            return;
            case 31:
            this.spSendCode = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 32:
            this.kccSendCode = ((KeyCodeChooser)(target));
            return;
            case 33:
            this.spSendControlText = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 34:
            this.spSendControlCode = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 35:
            this.spSendPause = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 36:
            this.tbPause = ((System.Windows.Controls.TextBox)(target));
            return;
            case 37:
            this.spPlaySound = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 38:
            this.tbSound = ((System.Windows.Controls.TextBox)(target));
            return;
            case 39:
            
            #line 822 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForSound_Click);
            
            #line default
            #line hidden
            return;
            case 40:
            this.spVideo = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 41:
            this.cmbVideoSources = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 42:
            this.lbImportVideoControl = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 843 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbImportVideoControl.Click += new System.Windows.RoutedEventHandler(this.lbImportVideoControl_Click);
            
            #line default
            #line hidden
            return;
            case 43:
            this.spVideoSource = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 44:
            this.tbNewVideoSourceFileName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 45:
            
            #line 867 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForVideo_Click);
            
            #line default
            #line hidden
            return;
            case 46:
            
            #line 870 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.importVideoSource_Click);
            
            #line default
            #line hidden
            return;
            case 47:
            this.spTextSource = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 48:
            this.cmbTextControls = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 49:
            this.lbImportTextControl = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 907 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbImportTextControl.Click += new System.Windows.RoutedEventHandler(this.lbImportTextControl_Click);
            
            #line default
            #line hidden
            return;
            case 50:
            this.gbTextControlText = ((System.Windows.Controls.GroupBox)(target));
            return;
            case 51:
            this.tbChangeText = ((System.Windows.Controls.TextBox)(target));
            return;
            case 52:
            
            #line 930 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForTextControlSource_Click);
            
            #line default
            #line hidden
            return;
            case 53:
            this.chkAppendText = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 54:
            this.spImageSource = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 55:
            this.cmbImageControls = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 56:
            this.lbImportImageControl = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 969 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbImportImageControl.Click += new System.Windows.RoutedEventHandler(this.lbImportImageControl_Click);
            
            #line default
            #line hidden
            return;
            case 57:
            this.tbChangeImageFileName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 58:
            
            #line 991 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.ChangeImageBrowse_Click);
            
            #line default
            #line hidden
            return;
            case 59:
            
            #line 994 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForImageControlSource_Click);
            
            #line default
            #line hidden
            return;
            case 60:
            this.spPrograms = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 61:
            this.cmbPrograms = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 62:
            this.lbNewtProgram = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 1064 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbNewtProgram.Click += new System.Windows.RoutedEventHandler(this.lbNewProgram_Click);
            
            #line default
            #line hidden
            return;
            case 63:
            this.lbBrowseProgram = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 1090 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbBrowseProgram.Click += new System.Windows.RoutedEventHandler(this.lbBrowseProgram_Click);
            
            #line default
            #line hidden
            return;
            case 64:
            this.spMoveProgram = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 65:
            this.cmbProgramWindows = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 66:
            this.lbImportProgramWindow = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 1142 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbImportProgramWindow.Click += new System.Windows.RoutedEventHandler(this.lbImportProgramWindow_Click);
            
            #line default
            #line hidden
            return;
            case 67:
            this.spSetDefaultProgram = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 68:
            this.chkOpenDefaultProgram = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 69:
            this.chkActiveDefaultProgram = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 70:
            this.chkMoveDefaultProgram = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 71:
            this.cmbDefaultProgramWindows = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 72:
            this.lbImportDefaultProgramWindow = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 1238 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbImportDefaultProgramWindow.Click += new System.Windows.RoutedEventHandler(this.lbImportDefaultProgramWindow_Click);
            
            #line default
            #line hidden
            return;
            case 73:
            this.spChangeTemplate = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 74:
            this.cmbTemplateViewers = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 75:
            
            #line 1272 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForTemplateViewer_Click);
            
            #line default
            #line hidden
            return;
            case 76:
            this.lbImportTemplateViewer = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 1292 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbImportTemplateViewer.Click += new System.Windows.RoutedEventHandler(this.lbImportTemplateViewer_Click);
            
            #line default
            #line hidden
            return;
            case 77:
            this.tbChangeTemplateFileName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 78:
            
            #line 1307 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.ChangeTemplateBrowse_Click);
            
            #line default
            #line hidden
            return;
            case 79:
            
            #line 1320 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForTemplateViewerSource_Click);
            
            #line default
            #line hidden
            return;
            case 80:
            this.chkFadeTransitions = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 81:
            this.chkWipeTransitions = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 82:
            this.chkMisc1Transitions = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 83:
            this.chkMisc2Transitions = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 84:
            this.spChangeOpacity = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 85:
            this.cmbControlsToAdjust = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 86:
            this.lbImportControlsToAdjust = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 1384 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbImportControlsToAdjust.Click += new System.Windows.RoutedEventHandler(this.lbImportControlsToAdjust_Click);
            
            #line default
            #line hidden
            return;
            case 87:
            this.tbOpacity = ((System.Windows.Controls.TextBox)(target));
            return;
            case 88:
            
            #line 1400 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForOpacityControlSource_Click);
            
            #line default
            #line hidden
            return;
            case 89:
            this.spPrintControl = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 90:
            this.cmbControlsToPrint = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 91:
            this.lbImportControlsToPrint = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 1439 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbImportControlsToPrint.Click += new System.Windows.RoutedEventHandler(this.lbImportControlsToPrint_Click);
            
            #line default
            #line hidden
            return;
            case 92:
            this.chkFitToPage = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 93:
            this.spWebBrowsers = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 94:
            this.cmbWebBrowsers = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 95:
            this.lbImportWebBrowsers = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 1486 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbImportWebBrowsers.Click += new System.Windows.RoutedEventHandler(this.lbImportWebBrowsers_Click);
            
            #line default
            #line hidden
            return;
            case 96:
            this.spWebBrowserURL = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 97:
            this.tbChangeBrowserURL = ((System.Windows.Controls.TextBox)(target));
            return;
            case 98:
            
            #line 1523 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForURL_Click);
            
            #line default
            #line hidden
            return;
            case 99:
            this.spWebBrowserStream = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 100:
            this.tbChangeBrowserString = ((System.Windows.Controls.TextBox)(target));
            return;
            case 101:
            
            #line 1545 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForString_Click);
            
            #line default
            #line hidden
            return;
            case 102:
            this.spDataGrid = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 103:
            this.cmbDataGrids = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 104:
            this.lbImportDataGrid = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 1611 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbImportDataGrid.Click += new System.Windows.RoutedEventHandler(this.lbImportDataGrid_Click);
            
            #line default
            #line hidden
            return;
            case 105:
            this.spDataGridByRow = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 106:
            this.tbDataGridRowNumber = ((System.Windows.Controls.TextBox)(target));
            return;
            case 107:
            
            #line 1633 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForDataGridRowSource_Click);
            
            #line default
            #line hidden
            return;
            case 108:
            this.DataGridRowSpinner = ((QTPSpinner)(target));
            return;
            case 109:
            this.spSetRowFilter = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 110:
            this.tbHiddenSourceTemplateName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 111:
            this.cmbDataControls = ((System.Windows.Controls.ComboBox)(target));
            
            #line 1696 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.cmbDataControls.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbDataControls_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 112:
            this.lbImportDataControl = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 1703 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbImportDataControl.Click += new System.Windows.RoutedEventHandler(this.lbImportDataControl_Click);
            
            #line default
            #line hidden
            return;
            case 113:
            this.cmbDataControlColumns = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 114:
            this.cmbOperators = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 115:
            this.tbValue = ((System.Windows.Controls.TextBox)(target));
            return;
            case 116:
            
            #line 1772 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.ShowRowFilterValueControlBuilder_Click);
            
            #line default
            #line hidden
            return;
            case 117:
            this.rbAdd = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 118:
            this.rbOr = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 119:
            this.bAddRowFilter = ((System.Windows.Controls.Button)(target));
            
            #line 1798 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.bAddRowFilter.Click += new System.Windows.RoutedEventHandler(this.bAddRowFilter_Click);
            
            #line default
            #line hidden
            return;
            case 120:
            this.lbRowFilters = ((System.Windows.Controls.ListBox)(target));
            return;
            case 121:
            this.bRemoveRowFilter = ((System.Windows.Controls.Button)(target));
            
            #line 1814 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.bRemoveRowFilter.Click += new System.Windows.RoutedEventHandler(this.bRemoveRowFilter_Click);
            
            #line default
            #line hidden
            return;
            case 122:
            this.bClearRowFilters = ((System.Windows.Controls.Button)(target));
            
            #line 1821 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.bClearRowFilters.Click += new System.Windows.RoutedEventHandler(this.bClearRowFilters_Click);
            
            #line default
            #line hidden
            return;
            case 123:
            this.RefreshDataControlLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 124:
            this.spRefreshDataView = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 125:
            this.tbHiddenSourceTemplateNameRDV = ((System.Windows.Controls.TextBox)(target));
            return;
            case 126:
            this.cmbDataControlsRDV = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 127:
            this.lbImportDataControlRDV = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 1893 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbImportDataControlRDV.Click += new System.Windows.RoutedEventHandler(this.lbImportDataControlRDV_Click);
            
            #line default
            #line hidden
            return;
            case 128:
            this.spSelectDataViewRows = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 129:
            this.cmbDataControlsSelectRows = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 130:
            this.lbImportDataControlSelectRows = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 1935 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbImportDataControlSelectRows.Click += new System.Windows.RoutedEventHandler(this.lbImportDataControlSelectRows_Click);
            
            #line default
            #line hidden
            return;
            case 131:
            this.spDataViewByIndex = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 132:
            this.tbDataViewIndexNumber = ((System.Windows.Controls.TextBox)(target));
            return;
            case 133:
            
            #line 1957 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForDataViewIndexSource_Click);
            
            #line default
            #line hidden
            return;
            case 134:
            this.DataViewIndexSpinner = ((QTPSpinner)(target));
            return;
            case 135:
            this.spFolderDataSource = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 136:
            this.tbFolderDataSourceName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 137:
            
            #line 2007 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForFolderDataSource_Click);
            
            #line default
            #line hidden
            return;
            case 138:
            this.spCSVDataSource = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 139:
            this.tbCSVDataSourceName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 140:
            
            #line 2029 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForCSVDataSource_Click);
            
            #line default
            #line hidden
            return;
            case 141:
            this.spTimers = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 142:
            this.cmbTimers = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 143:
            this.lbImportTimers = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 2070 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbImportTimers.Click += new System.Windows.RoutedEventHandler(this.lbImportTimers_Click);
            
            #line default
            #line hidden
            return;
            case 144:
            this.spSerialScaleDataSource = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 145:
            this.tbSerialScaleDataSourceName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 146:
            
            #line 2120 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForSerialScaleDataSource_Click);
            
            #line default
            #line hidden
            return;
            case 147:
            this.spPokerClockDataSource = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 148:
            this.tbPokerClockDataSourceName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 149:
            
            #line 2155 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.BrowseForPokerClockDataSource_Click);
            
            #line default
            #line hidden
            return;
            case 150:
            this.expCondition = ((System.Windows.Controls.Expander)(target));
            return;
            case 151:
            this.tbSource = ((System.Windows.Controls.TextBox)(target));
            return;
            case 152:
            this.lbEditSource = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 2190 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.lbEditSource.Click += new System.Windows.RoutedEventHandler(this.lbEditSource_Click);
            
            #line default
            #line hidden
            return;
            case 153:
            this.cbOpperands = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 154:
            this.tbConditionValue = ((System.Windows.Controls.TextBox)(target));
            return;
            case 155:
            this.bShowConditionalSourceControlBuilder = ((System.Windows.Controls.Button)(target));
            
            #line 2223 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.bShowConditionalSourceControlBuilder.Click += new System.Windows.RoutedEventHandler(this.bShowConditionalSourceControlBuilder_Click);
            
            #line default
            #line hidden
            return;
            case 156:
            this.rbConditionAdd = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 157:
            this.rbConditionOr = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 158:
            this.bAddCondition = ((System.Windows.Controls.Button)(target));
            
            #line 2248 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.bAddCondition.Click += new System.Windows.RoutedEventHandler(this.bAddCondition_Click);
            
            #line default
            #line hidden
            return;
            case 159:
            this.lbConditions = ((System.Windows.Controls.ListBox)(target));
            return;
            case 160:
            this.bRemoveCondition = ((System.Windows.Controls.Button)(target));
            
            #line 2264 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.bRemoveCondition.Click += new System.Windows.RoutedEventHandler(this.bRemoveCondition_Click);
            
            #line default
            #line hidden
            return;
            case 161:
            this.bClearCondition = ((System.Windows.Controls.Button)(target));
            
            #line 2272 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.bClearCondition.Click += new System.Windows.RoutedEventHandler(this.bClearCondition_Click);
            
            #line default
            #line hidden
            return;
            case 162:
            this.bAddEditMacro = ((System.Windows.Controls.Button)(target));
            
            #line 2300 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.bAddEditMacro.Click += new System.Windows.RoutedEventHandler(this.AddEditMacro_Click);
            
            #line default
            #line hidden
            return;
            case 163:
            this.bInsertAll = ((System.Windows.Controls.Button)(target));
            
            #line 2304 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.bInsertAll.Click += new System.Windows.RoutedEventHandler(this.AddEditMacro_Click);
            
            #line default
            #line hidden
            return;
            case 164:
            this.bAppendAll = ((System.Windows.Controls.Button)(target));
            
            #line 2307 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.bAppendAll.Click += new System.Windows.RoutedEventHandler(this.AddEditMacro_Click);
            
            #line default
            #line hidden
            return;
            case 165:
            this.bCancel = ((System.Windows.Controls.Button)(target));
            
            #line 2311 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.bCancel.Click += new System.Windows.RoutedEventHandler(this.CancelEditMacro_Click);
            
            #line default
            #line hidden
            return;
            case 166:
            this.MacroTree = ((MacroEventTree)(target));
            return;
            case 167:
            this.btnOK = ((System.Windows.Controls.Button)(target));
            
            #line 2323 "..\..\Edit Boxes\dlgMacroEditor.xaml"
            this.btnOK.Click += new System.Windows.RoutedEventHandler(this.btnOK_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
        
        public class QTPMacroActionForDataGrid {
            public string Action { get; set; }
            public string Parameters { get; set; }
        }
    }
}

#pragma warning restore 1591
