/*
 * Builds the main window in code. InitializeComponent hooks the window's load, key, closing and
 * content-rendered events, registers the routed command bindings and the arrow and Tab key
 * gestures, then builds the ribbon and the docking area and stacks them in a DockPanel, with the
 * ribbon docked on top and the docking manager filling the rest. Most ribbon controls get a routed
 * command through Join. That command bubbles up to the window's CommandBindings, whose CanExecute
 * handlers decide when each control is enabled. CreateRibbon, which ends by calling JoinRibbon,
 * and CreateDockManager must both run before the root panel is filled, because it reads the fields
 * they assign.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using Microsoft.Win32;
using QwikTouchProControls;
using System.Windows.Controls.Ribbon;
using System.Xml.Serialization;
using System.Windows.Automation;
using System.Windows.Interop;

namespace DorbeNex
{
    /// <summary>
    /// This is the main window of the program
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        /// <summary>
        /// Each of these fields is assigned once in InitializeCommandBindings. It refers to the
        /// same CommandBinding object that sits in the window's CommandBindings collection, so
        /// changing handlers through a field changes the live binding.
        /// </summary>
        internal CommandBinding cbNewTemplate;
        internal CommandBinding cbOpenTemplate;
        internal CommandBinding cbSaveTemplate;
        internal CommandBinding cbSaveTemplateAs;
        internal CommandBinding cbCloseActiveTemplate;
        internal CommandBinding cbAbout;
        internal CommandBinding cbActiveTemplateProperties;
        internal CommandBinding cbNextTab;
        internal CommandBinding cbPreviousTemplate;
        internal CommandBinding cbRecentTemplates;
        internal CommandBinding cbCopy;
        internal CommandBinding cbPaste;
        internal CommandBinding cbPasteSpecial;
        internal CommandBinding cbPasteSpecialMacros;
        internal CommandBinding cbDelete;
        internal CommandBinding cbUndo;
        internal CommandBinding cbRedo;
        internal CommandBinding cbPreviewTemplate;
        internal CommandBinding cbRefreshTemplate;
        internal CommandBinding cbTemplateSolidBackground;
        internal CommandBinding cbTemplateGradientBackground;
        internal CommandBinding cbTemplateImageBackground;
        internal CommandBinding cbTemplateClearBackground;
        internal CommandBinding cbEditTemplateMacros;
        internal CommandBinding cbDeleteTemplateMacros;
        internal CommandBinding cbDragHandle;
        internal CommandBinding cbHitTest;
        internal CommandBinding cbAlignHorizontal;
        internal CommandBinding cbAlignVertical;
        internal CommandBinding cbSameSize;
        internal CommandBinding cbFreeze;
        internal CommandBinding cbThaw;
        internal CommandBinding cbNudgeLeft;
        internal CommandBinding cbNudgeRight;
        internal CommandBinding cbNudgeUp;
        internal CommandBinding cbNudgeDown;
        internal CommandBinding cbTweakLeft;
        internal CommandBinding cbTweakRight;
        internal CommandBinding cbTweakUp;
        internal CommandBinding cbTweakDown;
        internal CommandBinding cbSendToBack;
        internal CommandBinding cbBringToFront;
        internal CommandBinding cbSelectionCommand;
        internal CommandBinding cbSolidFill;
        internal CommandBinding cbGradientFill;
        internal CommandBinding cbImageFill;
        internal CommandBinding cbClearFill;
        internal CommandBinding cbGradientBorder;
        internal CommandBinding cbImageBorder;
        internal CommandBinding cbClearBorder;
        internal CommandBinding cbAdvancedBorderThickness;
        internal CommandBinding cbAdvancedBorderRadius;
        internal CommandBinding cbGroup;
        internal CommandBinding cbUnGroup;
        internal CommandBinding cbDropShadowColor;
        internal CommandBinding cbDropShadowClear;
        internal CommandBinding cbSolidFontFill;
        internal CommandBinding cbGradientFontFill;
        internal CommandBinding cbImageFontFill;
        internal CommandBinding cbClearFontFill;
        internal CommandBinding cbCalculationResult;
        internal CommandBinding cbCalculationCalculation;
        internal CommandBinding cbCalculationCalculationWithVariables;
        internal CommandBinding cbSolidFontBorder;
        internal CommandBinding cbGradientFontBorder;
        internal CommandBinding cbImageFontBorder;
        internal CommandBinding cbClearFontBorder;
        internal CommandBinding cbText;
        internal CommandBinding cbFontWeight;
        internal CommandBinding cbFontStyle;
        internal CommandBinding cbTextAlignment;
        internal CommandBinding cbTextWrapping;
        internal CommandBinding cbCapsLock;
        internal CommandBinding cbImageSource;
        internal CommandBinding cbImageURL;
        internal CommandBinding cbImageStretch;
        internal CommandBinding cbVideoSource;
        internal CommandBinding cbVideoURL;
        internal CommandBinding cbDateTimeFormat;
        internal CommandBinding cbTemplateViewerSource;
        internal CommandBinding cbTemplateViewerRefresh;
        internal CommandBinding cbBrowserURL;
        internal CommandBinding cbSaveCustomControl;
        internal CommandBinding cbMacroEditor;
        internal CommandBinding cbDeleteMacros;
        internal CommandBinding cbDataGridSolidFill;
        internal CommandBinding cbDataGridGradientFill;
        internal CommandBinding cbDataGridImageFill;
        internal CommandBinding cbDataGridClearFill;
        internal CommandBinding cbDataGridSolidFontFill;
        internal CommandBinding cbDataGridGradientFontFill;
        internal CommandBinding cbDataGridImageFontFill;
        internal CommandBinding cbDataGridClearFontFill;
        internal CommandBinding cbDataGridFontWeight;
        internal CommandBinding cbDataGridFontStyle;
        internal CommandBinding cbDataGridConfigureColumns;
        internal CommandBinding cbDataControlProperties;

        /// <summary>
        /// Application menu parts. CreateRibbon creates them and joins their commands and headers
        /// while it fills the menu, so JoinRibbon does not touch them.
        /// </summary>
        internal RibbonApplicationMenu AppMenu;
        internal RibbonApplicationMenuItem mNew;
        internal RibbonApplicationMenuItem mOpen;
        internal RibbonApplicationMenuItem mSave;
        internal RibbonApplicationMenuItem mSaveAs;
        internal RibbonApplicationMenuItem mTemplateProperties;
        internal RibbonApplicationMenuItem mClose;
        internal RibbonApplicationMenuItem mAbout;
        /// <summary>
        /// RecentItemsGrid becomes the application menu's auxiliary pane and holds only
        /// spRecentItems, which CreateRibbon leaves empty.
        /// </summary>
        internal Grid RecentItemsGrid;
        internal StackPanel spRecentItems;

        /// <summary>
        /// Controls on the Edit tab. A split button raises its own command when its button part is
        /// clicked and lists the alternative commands as menu items in its drop-down. CreateRibbon
        /// creates these controls, and JoinRibbon later gives them commands, labels and spinner
        /// settings.
        /// </summary>
        internal RibbonButton rbCopy;
        internal RibbonSplitButton rbPaste;
        internal RibbonMenuItem rbPasteSpecial;
        internal RibbonMenuItem rbPasteSpecialMacros;
        internal RibbonButton rbUndo;
        internal RibbonButton rbRedo;
        internal RibbonGroup RibbonGroupBorder;
        internal RibbonSplitButton bSolidFill;
        internal RibbonMenuItem bGradientFill;
        internal RibbonMenuItem bImageFill;
        internal RibbonMenuItem bClearFill;
        internal RibbonSplitButton bSolidBorderColor;
        internal RibbonMenuItem bGradientBorderColor;
        internal RibbonMenuItem bImageBorderColor;
        internal RibbonMenuItem bClearBorderColor;
        /// <summary>
        /// The QTPSpinner fields get their handler, label, range and step from SetSpinner in
        /// JoinRibbon, not where they are created.
        /// </summary>
        internal QTPSpinner ThicknessSpinner;
        internal RibbonButton rbAdvancedBorderThickness;
        internal QTPSpinner RadiusSpinner;
        internal RibbonButton rbAdvancedBorderRadius;
        internal RibbonSplitButton bFontFill;
        internal RibbonMenuItem bFontGradientFill;
        internal RibbonMenuItem bFontImageFill;
        internal RibbonMenuItem bFontClearFill;
        internal ComboBox cmbFontFamily;
        internal QTPSpinner FontSizeSpinner;
        internal QTPSpinner FontStrokeThicknessSpinner;
        internal RibbonSplitButton bFontStroke;
        internal RibbonMenuItem bFontGradientStroke;
        internal RibbonMenuItem bFontImageStroke;
        internal RibbonMenuItem bFontClearStroke;
        /// <summary>
        /// rbText is a plain TextBox with no command and acts only through its PreviewKeyUp
        /// handler.
        /// </summary>
        internal TextBox rbText;
        internal RibbonToggleButton tbBold;
        internal RibbonToggleButton tbItalic;
        internal RibbonRadioButton rbLeft;
        internal RibbonRadioButton rbCenter;
        internal RibbonRadioButton rbRight;
        internal RibbonRadioButton rbTop;
        internal RibbonRadioButton rbMiddle;
        internal RibbonRadioButton rbBottom;
        internal RibbonToggleButton tbTextWrap;
        internal RibbonToggleButton tbCapsLock;

        /// <summary>
        /// Controls on the Template tab. The fit and zoom buttons get Click handlers and no
        /// command, so no CanExecute handler disables them.
        /// </summary>
        internal RibbonButton bPreviewTemplate;
        internal RibbonGroup rgTemplateBackground;
        internal RibbonButton bSolidTemplateFill;
        internal RibbonButton bGradientTemplateFill;
        internal RibbonButton bImageTemplateFill;
        internal RibbonButton bClearTemplateBackground;
        internal RibbonGroup View;
        internal RibbonButton tbRefreshTemplate;
        internal RibbonButton bFitActual;
        internal RibbonButton bFitWidth;
        internal RibbonButton bFitHeight;
        internal RibbonButton bFitToPage;
        internal RibbonButton bZoomIn;
        internal RibbonButton bZoomOut;
        internal RibbonButton tbEditTemplateMacros;
        internal RibbonButton tbDeleteTemplateMacros;

        /// <summary>
        /// Controls on the Controls tab. The Freeze, Thaw, Send to Back, Bring to Front, Same Size
        /// and Select controls are built as locals in CreateRibbon and have no fields.
        /// </summary>
        internal RibbonButton rbGroup;
        internal RibbonButton rbUnGroup;
        internal RibbonToggleButton tbDragHandle;
        internal RibbonToggleButton tbHitTest;
        internal RibbonButton bMacroEditor;
        internal RibbonButton rbDeleteMacros;
        internal RibbonButton bDropShadowColor;
        internal QTPSpinner DropShadowDepthSpinner;
        internal QTPSpinner DropShadowBlurSpinner;
        internal RibbonButton bDropShadowClear;
        internal RibbonSplitButton rbImageSource;
        internal RibbonMenuItem rbImageURL;
        internal RibbonToggleButton rbImageStretch;
        internal RibbonSplitButton rbVideoSource;
        internal RibbonMenuItem rbVideoURL;
        internal RibbonButton rbDateTimeFormat;
        internal RibbonButton tbTemplateViewerSource;
        internal RibbonButton tbRefreshTemplateViewer;
        internal RibbonButton rbWebBrowserURL;
        internal RibbonButton rbSaveCustomControl;
        internal RibbonButton rbDelete;
        internal QTPSpinner ZIndexSpinner;
        internal QTPSpinner OpacitySpinner;
        internal QTPSpinner RotateSpinner;
        /// <summary>
        /// bAlignCenters ends up with five drop-down entries: Lefts and Rights from these two
        /// fields, followed by Tops, Middles and Bottoms, which are added without fields.
        /// </summary>
        internal RibbonSplitButton bAlignCenters;
        internal RibbonMenuItem bAlignLefts;
        internal RibbonMenuItem bAlignRights;

        /// <summary>
        /// Controls on the Data tab. cmbDataGridConfigureColumns is a RibbonButton joined to
        /// DataGridConfigureColumns in JoinRibbon.
        /// </summary>
        internal RibbonButton rbNewProgram;
        internal RibbonButton rbEditProgram;
        internal RibbonButton rbTimers;
        internal ComboBox cmbDataSources;
        internal ComboBox cmbDataFields;
        /// <summary>
        /// bCalculationType raises CalculationResultCommand itself. Its two menu items raise the
        /// plain calculation command and the with-variables command.
        /// </summary>
        internal RibbonSplitButton bCalculationType;
        internal RibbonMenuItem bCalculationCalculation;
        internal RibbonMenuItem bCalculationVariables;
        internal TextBox tbFormat;
        internal ComboBox cmbDataGridSelectionMode;
        internal ComboBox cmbDataGridGridLines;
        internal RibbonButton cmbDataGridConfigureColumns;
        internal ComboBox cmbDataGridFontFamily;
        internal QTPSpinner qtpsDataGridFontSizeSpinner;
        internal RibbonToggleButton tbDataGridBold;
        internal RibbonToggleButton tbDataGridItalic;
        internal QTPSpinner qtpsDataGridPadding;

        /// <summary>
        /// Docking area, filled by CreateDockManager. ToolBox holds the toolbox items and then
        /// tbProperties. TabsPane is the document pane, and its SelectionChanged handler is hooked
        /// when it is created.
        /// </summary>
        internal AvalonDock.DockingManager dockManager;
        internal StackPanel ToolBox;
        internal AvalonDock.DocumentPane TabsPane;
        internal ToolBoxPropertyItem tbProperties;

        /// <summary>
        /// Builds the window layout and wires up its commands and events
        /// </summary>
        public void InitializeComponent()
        {
            Loaded += Window_Loaded;
            KeyDown += Window_KeyDown;
            Closing += RibbonWindow_Closing;
            ContentRendered += RibbonWindow_ContentRendered;

            InitializeCommandBindings();
            // Nudge moves, tweak resizes (Shift), Ctrl+Tab steps through the templates.
            AddKeyBinding(NudgeLeftCommand, Key.Left, ModifierKeys.None);
            AddKeyBinding(NudgeRightCommand, Key.Right, ModifierKeys.None);
            AddKeyBinding(NudgeUpCommand, Key.Up, ModifierKeys.None);
            AddKeyBinding(NudgeDownCommand, Key.Down, ModifierKeys.None);
            AddKeyBinding(TweakLeftCommand, Key.Left, ModifierKeys.Shift);
            AddKeyBinding(TweakRightCommand, Key.Right, ModifierKeys.Shift);
            AddKeyBinding(TweakUpCommand, Key.Up, ModifierKeys.Shift);
            AddKeyBinding(TweakDownCommand, Key.Down, ModifierKeys.Shift);
            AddKeyBinding(NextTabCommand, Key.Tab, ModifierKeys.Control);
            AddKeyBinding(PreviousTabCommand, Key.Tab, ModifierKeys.Control | ModifierKeys.Shift);

            Ribbon ribbon = CreateRibbon();
            CreateDockManager();

            DockPanel root = new DockPanel();
            DockPanel.SetDock(ribbon, Dock.Top);
            root.Children.Add(ribbon);
            root.Children.Add(dockManager);
            Content = root;
        }

        /// <summary>
        /// Creates a binding for one routed command, attaches whichever handlers are non-null and
        /// adds it to the window. Commands raised by any control inside the window therefore reach
        /// it while bubbling. If CanExecute is null but Executed is set, WPF treats the command as
        /// available whenever the route reaches this binding. If Executed is null, the binding only
        /// answers whether the command is enabled.
        /// </summary>
        private CommandBinding AddCommandBinding(RoutedUICommand command, CanExecuteRoutedEventHandler canExecute, ExecutedRoutedEventHandler executed)
        {
            CommandBinding binding = new CommandBinding(command);
            if (canExecute != null)
                binding.CanExecute += canExecute;
            if (executed != null)
                binding.Executed += executed;
            CommandBindings.Add(binding);
            // Returned so the caller can keep it in a cb field. The binding is already live in
            // CommandBindings whether or not the result is kept.
            return binding;
        }

        /// <summary>
        /// Registers a keyboard gesture on the window. KeyGesture compares the modifier keys
        /// exactly, so Left with no modifiers and Left with Shift are separate gestures, and
        /// Shift+Left raises only the tweak command.
        /// </summary>
        private void AddKeyBinding(RoutedUICommand command, Key key, ModifierKeys modifiers)
        {
            InputBindings.Add(new KeyBinding(command, key, modifiers));
        }

        /// <summary>
        /// Gives a ribbon control its command, its label and, where the handler reads one, its
        /// command parameter.
        /// </summary>
        private static T Join<T>(T control, ICommand command, string label, object parameter = null) where T : Control
        {
            // A split button is an ItemsControl, so it cannot also be a ButtonBase and needs its
            // own branch. It carries Command, CommandParameter and Label on itself.
            if (control is RibbonSplitButton)
            {
                RibbonSplitButton split = control as RibbonSplitButton;
                split.Command = command;
                // Every branch writes CommandParameter, so a Join call made without a parameter
                // replaces any earlier parameter with null.
                split.CommandParameter = parameter;
                split.Label = label;
            }
            else if (control is MenuItem)
            {
                // Any MenuItem, including RibbonMenuItem and RibbonApplicationMenuItem, shows its
                // text through Header, so the label goes there. For example, Join(bAlignLefts,
                // AlignVerticalCommand, "Align Lefts", "Lefts") takes this branch and sets Header
                // to "Align Lefts" and the parameter to "Lefts".
                MenuItem item = control as MenuItem;
                item.Command = command;
                item.CommandParameter = parameter;
                item.Header = label;
            }
            else
            {
                // Anything else is cast to ButtonBase. Label is a separate property on each ribbon
                // button class, hence the three type tests. A ButtonBase that is none of those
                // three gets its command and parameter but no label from this method.
                ButtonBase button = control as ButtonBase;
                button.Command = command;
                button.CommandParameter = parameter;
                if (control is RibbonButton) (control as RibbonButton).Label = label;
                else if (control is RibbonToggleButton) (control as RibbonToggleButton).Label = label;
                else if (control is RibbonRadioButton) (control as RibbonRadioButton).Label = label;
            }
            // Returns the same control, so a call can sit inside AddItems or inside another Join,
            // as the data grid fill buttons do.
            return control;
        }

        /// <summary>
        /// Attaches a ribbon spinner to its handler with a label and a range that fit its property.
        /// </summary>
        private static void SetSpinner(QTPSpinner spinner, RoutedEventHandler handler, string label, decimal min, decimal max, decimal increment, int decimalPlaces)
        {
            // The handler is added with +=, so calling this twice on one spinner attaches the
            // handler twice.
            spinner.SpinnerValueChanged += handler;
            spinner.LabelText = label;
            // Range, step and decimal places are handed to the spinner as given. For example,
            // Opacity runs from 0 to 1 in steps of 0.05 with two decimal places, which gives the
            // 21 values from 0.00 to 1.00.
            spinner.MinValue = min;
            spinner.MaxValue = max;
            spinner.Increment = increment;
            spinner.DecimalPlaces = decimalPlaces;
        }

        /// <summary>
        /// Adds each item to the parent's Items in argument order, which is also the on-screen
        /// order, and returns the parent so construction calls can be nested. With no items, the
        /// parent comes back unchanged.
        /// </summary>
        private static T AddItems<T>(T parent, params object[] items) where T : ItemsControl
        {
            foreach (object item in items)
                parent.Items.Add(item);
            return parent;
        }

        /// <summary>
        /// Registers every command binding on the window. Several commands share one CanExecute
        /// handler, so they enable and disable together. cbCloseActiveTemplate_CanExecute gates ten
        /// commands: close, template properties, preview, refresh, the four template backgrounds
        /// and both template macro commands. Changing a shared handler changes every command listed
        /// against it.
        /// </summary>
        private void InitializeCommandBindings()
        {
            // New, Open, Save, Save As, About and Recent Templates pass no CanExecute handler, so
            // they are available whenever the command route reaches the window.
            cbNewTemplate = AddCommandBinding(NewTemplateCommand, null, cbNewTemplate_Executed);
            cbOpenTemplate = AddCommandBinding(OpenTemplateCommand, null, cbOpenTemplate_Executed);
            cbSaveTemplate = AddCommandBinding(SaveTemplateCommand, null, cbSaveTemplate_Executed);
            cbSaveTemplateAs = AddCommandBinding(SaveTemplateAsCommand, null, cbSaveTemplateAs_Executed);
            cbCloseActiveTemplate = AddCommandBinding(CloseActiveTemplateCommand, cbCloseActiveTemplate_CanExecute, cbCloseActiveTemplate_Executed);
            cbAbout = AddCommandBinding(AboutCommand, null, cbAbout_Executed);
            cbActiveTemplateProperties = AddCommandBinding(ActiveTemplatePropertiesCommand, cbCloseActiveTemplate_CanExecute, cbActiveTemplateProperties_Executed);
            // Next and previous template share cbNextTab_CanExecute. These are the commands raised
            // by the Ctrl+Tab and Ctrl+Shift+Tab gestures.
            cbNextTab = AddCommandBinding(NextTabCommand, cbNextTab_CanExecute, cbNextTab_Executed);
            cbPreviousTemplate = AddCommandBinding(PreviousTabCommand, cbNextTab_CanExecute, cbPreviousTemplate_Executed);
            cbRecentTemplates = AddCommandBinding(RecentTemplatesCommand, null, cbRecentTemplates_Executed);
            // Paste and Paste Special share cbPaste_CanExecute, while Paste Macros has its own
            // CanExecute handler.
            cbCopy = AddCommandBinding(CopyCommand, cbCopy_CanExecute, cbCopy_Executed);
            cbPaste = AddCommandBinding(PasteCommand, cbPaste_CanExecute, cbPaste_Executed);
            cbPasteSpecial = AddCommandBinding(PasteSpecialCommand, cbPaste_CanExecute, cbPasteSpecial_Executed);
            cbPasteSpecialMacros = AddCommandBinding(PasteSpecialMacrosCommand, cbPasteSpecialMacros_CanExecute, cbPasteSpecialMacros_Executed);
            cbDelete = AddCommandBinding(DeleteCommand, cbDelete_CanExecute, cbDelete_Executed);
            cbUndo = AddCommandBinding(MyUndoCommand, cbUndo_CanExecute, cbUndo_Executed);
            cbRedo = AddCommandBinding(MyRedoCommand, cbRedo_CanExecute, cbRedo_Executed);
            cbPreviewTemplate = AddCommandBinding(PreviewTemplateCommand, cbCloseActiveTemplate_CanExecute, cbPreviewTemplate_Executed);
            // Refresh runs tbRefreshTemplate_Click, the same handler used by the Template Viewer
            // refresh binding further down. The two commands differ only in which CanExecute
            // handler enables them.
            cbRefreshTemplate = AddCommandBinding(RefreshTemplateCommand, cbCloseActiveTemplate_CanExecute, tbRefreshTemplate_Click);
            cbTemplateSolidBackground = AddCommandBinding(TemplateSolidBackgroundCommand, cbCloseActiveTemplate_CanExecute, bSolidTemplateFill_Click);
            cbTemplateGradientBackground = AddCommandBinding(TemplateGradientBackgroundCommand, cbCloseActiveTemplate_CanExecute, bGradientTemplateFill_Click);
            cbTemplateImageBackground = AddCommandBinding(TemplateImageBackgroundCommand, cbCloseActiveTemplate_CanExecute, bImageTemplateFill_Click);
            cbTemplateClearBackground = AddCommandBinding(TemplateClearBackgroundCommand, cbCloseActiveTemplate_CanExecute, bClearTemplateBackground_Click);
            cbEditTemplateMacros = AddCommandBinding(EditTemplateMacrosCommand, cbCloseActiveTemplate_CanExecute, tbEditTemplateMacros_Click);
            cbDeleteTemplateMacros = AddCommandBinding(DeleteTemplateMacrosCommand, cbCloseActiveTemplate_CanExecute, tbDeleteTemplateMacros_Click);
            // Drag handle and hit test reuse cbCopy_CanExecute, so they are enabled under the same
            // condition as Copy.
            cbDragHandle = AddCommandBinding(DragHandleCommand, cbCopy_CanExecute, cbDragHandle_Executed);
            cbHitTest = AddCommandBinding(HitTestCommand, cbCopy_CanExecute, cbHitTest_Executed);
            // Align horizontal, align vertical and same size share cbAlignHorizontal_CanExecute.
            // The menu items that raise each command differ only in their CommandParameter
            // strings, such as "Tops", "Lefts" or "Width".
            cbAlignHorizontal = AddCommandBinding(AlignHorizontalCommand, cbAlignHorizontal_CanExecute, cbAlignHorizontal_Executed);
            cbAlignVertical = AddCommandBinding(AlignVerticalCommand, cbAlignHorizontal_CanExecute, cbAlignVertical_Executed);
            cbSameSize = AddCommandBinding(SameSizeCommand, cbAlignHorizontal_CanExecute, cbSameSize_Executed);
            cbFreeze = AddCommandBinding(FreezeCommand, cbFreeze_CanExecute, cbFreeze_Executed);
            cbThaw = AddCommandBinding(ThawCommand, cbThaw_CanExecute, cbThaw_Executed);
            // The four nudge and four tweak commands all use cbNudge_CanExecute. The arrow-key
            // gestures raise them, and no control built in CreateRibbon is joined to them.
            cbNudgeLeft = AddCommandBinding(NudgeLeftCommand, cbNudge_CanExecute, cbNudgeLeft_Executed);
            cbNudgeRight = AddCommandBinding(NudgeRightCommand, cbNudge_CanExecute, cbNudgeRight_Executed);
            cbNudgeUp = AddCommandBinding(NudgeUpCommand, cbNudge_CanExecute, cbNudgeUp_Executed);
            cbNudgeDown = AddCommandBinding(NudgeDownCommand, cbNudge_CanExecute, cbNudgeDown_Executed);
            cbTweakLeft = AddCommandBinding(TweakLeftCommand, cbNudge_CanExecute, cbTweakLeft_Executed);
            cbTweakRight = AddCommandBinding(TweakRightCommand, cbNudge_CanExecute, cbTweakRight_Executed);
            cbTweakUp = AddCommandBinding(TweakUpCommand, cbNudge_CanExecute, cbTweakUp_Executed);
            cbTweakDown = AddCommandBinding(TweakDownCommand, cbNudge_CanExecute, cbTweakDown_Executed);
            cbSendToBack = AddCommandBinding(SendToBackCommand, cbSendToBack_CanExecute, cbSendToBack_Executed);
            cbBringToFront = AddCommandBinding(BringToFrontCommand, cbSendToBack_CanExecute, cbBringToFront_Executed);
            // The Select menu items raise this command with the parameters ALL, NONE, INVERSE,
            // NAME or TYPE.
            cbSelectionCommand = AddCommandBinding(SelectionCommand, cbSelection_CanExecute, cbSelectionCommand_Executed);
            // Each fill family (shape fill, border, font fill and font stroke) uses one CanExecute
            // handler for its solid, gradient, image and clear commands. So a split button and all
            // its menu items enable together.
            cbSolidFill = AddCommandBinding(SolidFillCommand, cbFill_CanExecute, cbSolidFill_Executed);
            cbGradientFill = AddCommandBinding(GradientFillCommand, cbFill_CanExecute, cbGradientFill_Executed);
            cbImageFill = AddCommandBinding(ImageFillCommand, cbFill_CanExecute, cbImageFill_Executed);
            cbClearFill = AddCommandBinding(ClearFillCommand, cbFill_CanExecute, cbClearFill_Executed);
            // The solid border binding is not stored in a field. It is still registered and live
            // through CommandBindings.
            AddCommandBinding(SolidBorderCommand, cbBorderColor_CanExecute, cbSolidBorder_Executed);
            cbGradientBorder = AddCommandBinding(GradientBorderCommand, cbBorderColor_CanExecute, cbGradientBorder_Executed);
            cbImageBorder = AddCommandBinding(ImageBorderCommand, cbBorderColor_CanExecute, cbImageBorder_Executed);
            cbClearBorder = AddCommandBinding(ClearBorderCommand, cbBorderColor_CanExecute, cbClearBorder_Executed);
            // Handlers named for clicks serve here as Executed handlers, so they run through the
            // command route and only while CanExecute allows.
            cbAdvancedBorderThickness = AddCommandBinding(AdvancedBorderThicknessCommand, cbAdvancedBorderThickness_CanExecute, rbAdvancedThickness_Click);
            cbAdvancedBorderRadius = AddCommandBinding(AdvancedBorderRadiusCommand, cbAdvancedBorderRadius_CanExecute, rbAdvancedRadius_Click);
            cbGroup = AddCommandBinding(GroupCommand, cbGroup_CanExecute, cbGroup_Executed);
            cbUnGroup = AddCommandBinding(UnGroupCommand, cbUnGroup_CanExecute, cbUnGroup_Executed);
            cbDropShadowColor = AddCommandBinding(DropShadowColorCommand, cbDropShadowColor_CanExecute, cbDropShadowColor_Executed);
            cbDropShadowClear = AddCommandBinding(DropShadowClearCommand, cbDropShadowColor_CanExecute, cbDropShadowClear_Executed);
            cbSolidFontFill = AddCommandBinding(SolidFontFillCommand, cbFontFill_CanExecute, cbSolidFontFill_Executed);
            cbGradientFontFill = AddCommandBinding(GradientFontFillCommand, cbFontFill_CanExecute, cbGradientFontFill_Executed);
            cbImageFontFill = AddCommandBinding(ImageFontFillCommand, cbFontFill_CanExecute, cbImageFontFill_Executed);
            cbClearFontFill = AddCommandBinding(ClearFontFillCommand, cbFontFill_CanExecute, cbClearFontFill_Executed);
            // All three calculation commands share cbCalculation_CanExecute.
            cbCalculationResult = AddCommandBinding(CalculationResultCommand, cbCalculation_CanExecute, cbCalculationResult_Executed);
            cbCalculationCalculation = AddCommandBinding(CalculationCommand, cbCalculation_CanExecute, cbCalculation_Executed);
            cbCalculationCalculationWithVariables = AddCommandBinding(CalculationWithVariablesCommand, cbCalculation_CanExecute, cbCalculationWithVariables_Executed);
            cbSolidFontBorder = AddCommandBinding(SolidFontBorderCommand, cbFontStrokeColor_CanExecute, cbSolidFontBorder_Executed);
            cbGradientFontBorder = AddCommandBinding(GradientFontBorderCommand, cbFontStrokeColor_CanExecute, cbGradientFontBorder_Executed);
            cbImageFontBorder = AddCommandBinding(ImageFontBorderCommand, cbFontStrokeColor_CanExecute, cbImageFontBorder_Executed);
            cbClearFontBorder = AddCommandBinding(ClearFontBorderCommand, cbFontStrokeColor_CanExecute, cbClearFontBorder_Executed);
            cbText = AddCommandBinding(TextCommand, cbText_CanExecute, null);
            cbFontWeight = AddCommandBinding(FontWeightCommand, cbFontWeight_CanExecute, cbFontWeight_Executed);
            cbFontStyle = AddCommandBinding(FontStyleCommand, cbFontStyle_CanExecute, cbFontStyle_Executed);
            cbTextAlignment = AddCommandBinding(TextAlignmentCommand, cbTextAlignment_CanExecute, null);
            cbTextWrapping = AddCommandBinding(TextWrappingCommand, cbTextWrapping_CanExecute, null);
            cbCapsLock = AddCommandBinding(CapsLockCommand, cbCapsLock_CanExecute, null);
            // Image source and image URL share one CanExecute handler, as do video source and
            // video URL, so each split button and its URL item enable together.
            cbImageSource = AddCommandBinding(ImageSourceCommand, cbImageSource_CanExecute, cbImageSource_Executed);
            cbImageURL = AddCommandBinding(ImageURLCommand, cbImageSource_CanExecute, cbImageURL_Executed);
            cbImageStretch = AddCommandBinding(ImageStretchCommand, cbImageStretch_CanExecute, cbImageStretch_Executed);
            cbVideoSource = AddCommandBinding(VideoSourceCommand, cbVideoSource_CanExecute, cbVideoSource_Executed);
            cbVideoURL = AddCommandBinding(VideoURLCommand, cbVideoSource_CanExecute, cbVideoURL_Executed);
            cbDateTimeFormat = AddCommandBinding(DateTimeFormatCommand, cbDateTimeFormat_CanExecute, cbDateTimeFormat_Executed);
            cbTemplateViewerSource = AddCommandBinding(TemplateViewerSourceCommand, cbTemplateViewerSource_CanExecute, tbTemplateViewerSource_Click);
            cbTemplateViewerRefresh = AddCommandBinding(TemplateViewerRefreshCommand, cbTemplateViewerSource_CanExecute, tbRefreshTemplate_Click);
            cbBrowserURL = AddCommandBinding(BrowserURLCommand, cbBrowserURL_CanExecute, rbWebBrowserURL_Click);
            cbSaveCustomControl = AddCommandBinding(SaveCustomControlCommand, cbSaveCustomControl_CanExecute, cbSaveCustomControl_Executed);
            // Macro editor and delete macros share cbMacros_CanExecute. The template macro
            // commands use the template gate instead.
            cbMacroEditor = AddCommandBinding(MacroEditorCommand, cbMacros_CanExecute, cbMacroEditor_Executed);
            cbDeleteMacros = AddCommandBinding(DeleteMacrosCommand, cbMacros_CanExecute, cbDeleteMacros_Executed);
            // The eleven data grid commands share cbHasDataGrid_CanExecute. The data list/view
            // properties command uses cbHasDataControl_CanExecute instead.
            cbDataGridSolidFill = AddCommandBinding(DataGridSolidFillCommand, cbHasDataGrid_CanExecute, cbDataGridSolidFill_Executed);
            cbDataGridGradientFill = AddCommandBinding(DataGridGradientFillCommand, cbHasDataGrid_CanExecute, cbDataGridGradientFill_Executed);
            cbDataGridImageFill = AddCommandBinding(DataGridImageFillCommand, cbHasDataGrid_CanExecute, cbDataGridImageFill_Executed);
            cbDataGridClearFill = AddCommandBinding(DataGridClearFillCommand, cbHasDataGrid_CanExecute, cbDataGridClearFill_Executed);
            cbDataGridSolidFontFill = AddCommandBinding(DataGridSolidFontFillCommand, cbHasDataGrid_CanExecute, cbDataGridSolidFontFill_Executed);
            cbDataGridGradientFontFill = AddCommandBinding(DataGridGradientFontFillCommand, cbHasDataGrid_CanExecute, cbDataGridGradientFontFill_Executed);
            cbDataGridImageFontFill = AddCommandBinding(DataGridImageFontFillCommand, cbHasDataGrid_CanExecute, cbDataGridImageFontFill_Executed);
            cbDataGridClearFontFill = AddCommandBinding(DataGridClearFontFillCommand, cbHasDataGrid_CanExecute, cbDataGridClearFontFill_Executed);
            cbDataGridFontWeight = AddCommandBinding(DataGridFontWeightCommand, cbHasDataGrid_CanExecute, cbDataGridFontWeight_Executed);
            cbDataGridFontStyle = AddCommandBinding(DataGridFontStyleCommand, cbHasDataGrid_CanExecute, cbDataGridFontStyle_Executed);
            cbDataGridConfigureColumns = AddCommandBinding(DataGridConfigureColumns, cbHasDataGrid_CanExecute, cbDataGridConfigureColumns_Executed);
            cbDataControlProperties = AddCommandBinding(DataControlPropertiesCommand, cbHasDataControl_CanExecute, cbDataControlProperties_Executed);
        }

        /// <summary>
        /// Builds the ribbon: the application menu and the Edit, Template, Controls and Data tabs,
        /// assigning the control fields as it goes. Unnamed local controls are joined to their
        /// commands on the spot, and the field controls are joined at the end by JoinRibbon. Group
        /// and tab order follows the AddItems argument order.
        /// </summary>
        private Ribbon CreateRibbon()
        {
            Ribbon ribbon = new Ribbon();

            // Application menu
            AppMenu = new RibbonApplicationMenu();
            mNew = new RibbonApplicationMenuItem();
            mOpen = new RibbonApplicationMenuItem();
            mSave = new RibbonApplicationMenuItem();
            mSaveAs = new RibbonApplicationMenuItem();
            // Print has no command. It runs RibbonApplicationMenuItem_Click directly, so no
            // CanExecute handler affects it.
            RibbonApplicationMenuItem printMenuItem = new RibbonApplicationMenuItem();
            printMenuItem.Click += RibbonApplicationMenuItem_Click;
            mTemplateProperties = new RibbonApplicationMenuItem();
            mClose = new RibbonApplicationMenuItem();
            mAbout = new RibbonApplicationMenuItem();
            printMenuItem.Header = "Print";
            // The eight menu entries appear in this order. Each Join returns its item after
            // setting the command and header, so the whole list is built in one call.
            AddItems(AppMenu, Join(mNew, NewTemplateCommand, "New"), Join(mOpen, OpenTemplateCommand, "Open"), Join(mSave, SaveTemplateCommand, "Save"),
                Join(mSaveAs, SaveTemplateAsCommand, "Save As"), printMenuItem, Join(mTemplateProperties, ActiveTemplatePropertiesCommand, "Template Properties"),
                Join(mClose, CloseActiveTemplateCommand, "Close"), Join(mAbout, AboutCommand, "About"));

            RecentItemsGrid = new Grid();
            spRecentItems = new StackPanel();
            RecentItemsGrid.Children.Add(spRecentItems);
            AppMenu.AuxiliaryPaneContent = RecentItemsGrid;

            // Properties and Exit in the menu footer use Click handlers, not commands.
            RibbonButton propertiesButton = new RibbonButton();
            propertiesButton.Label = "Properties";
            propertiesButton.Click += mProperties_Click;
            RibbonButton exitButton = new RibbonButton();
            exitButton.Label = "Exit";
            exitButton.Click += mExit_Click;
            // The footer is a right-aligned horizontal row that holds the two buttons.
            StackPanel footer = new StackPanel();
            footer.Orientation = Orientation.Horizontal;
            footer.HorizontalAlignment = HorizontalAlignment.Right;
            footer.Children.Add(propertiesButton);
            footer.Children.Add(exitButton);
            AppMenu.FooterPaneContent = footer;
            ribbon.ApplicationMenu = AppMenu;

            // Editing
            rbCopy = new RibbonButton();
            rbPasteSpecial = new RibbonMenuItem();
            rbPasteSpecialMacros = new RibbonMenuItem();
            // Paste is a split button. Clicking it raises PasteCommand, which is set in
            // JoinRibbon, and its drop-down holds Paste Special and Paste Macros.
            rbPaste = AddItems(new RibbonSplitButton(), rbPasteSpecial, rbPasteSpecialMacros);
            rbUndo = new RibbonButton();
            rbRedo = new RibbonButton();
            RibbonGroup clipboardGroup = AddItems(new RibbonGroup(), rbCopy, rbPaste, rbUndo, rbRedo);

            bGradientFill = new RibbonMenuItem();
            bImageFill = new RibbonMenuItem();
            bClearFill = new RibbonMenuItem();
            // The same pattern repeats for fill, border colour, font fill and font stroke: the
            // button raises the solid command, and the drop-down holds gradient, image and clear.
            bSolidFill = AddItems(new RibbonSplitButton(), bGradientFill, bImageFill, bClearFill);
            bGradientBorderColor = new RibbonMenuItem();
            bImageBorderColor = new RibbonMenuItem();
            bClearBorderColor = new RibbonMenuItem();
            bSolidBorderColor = AddItems(new RibbonSplitButton(), bGradientBorderColor, bImageBorderColor, bClearBorderColor);
            ThicknessSpinner = new QTPSpinner();
            rbAdvancedBorderThickness = new RibbonButton();
            RadiusSpinner = new QTPSpinner();
            rbAdvancedBorderRadius = new RibbonButton();
            // Fill and border share RibbonGroupBorder together with the thickness and radius
            // spinners and their advanced buttons.
            RibbonGroupBorder = AddItems(new RibbonGroup(), bSolidFill, bSolidBorderColor, ThicknessSpinner, rbAdvancedBorderThickness, RadiusSpinner, rbAdvancedBorderRadius);

            bFontGradientFill = new RibbonMenuItem();
            bFontImageFill = new RibbonMenuItem();
            bFontClearFill = new RibbonMenuItem();
            bFontFill = AddItems(new RibbonSplitButton(), bFontGradientFill, bFontImageFill, bFontClearFill);
            cmbFontFamily = new ComboBox();
            // Font family changes act through SelectionChanged, not a command. The combo's items
            // are supplied in JoinRibbon.
            cmbFontFamily.SelectionChanged += cmbFontFamily_SelectionChanged;
            FontSizeSpinner = new QTPSpinner();
            FontStrokeThicknessSpinner = new QTPSpinner();
            bFontGradientStroke = new RibbonMenuItem();
            bFontImageStroke = new RibbonMenuItem();
            bFontClearStroke = new RibbonMenuItem();
            bFontStroke = AddItems(new RibbonSplitButton(), bFontGradientStroke, bFontImageStroke, bFontClearStroke);
            rbText = new TextBox();
            // PreviewKeyUp is a tunnelling event, so this handler sees each key release before the
            // TextBox's own bubbling handlers do.
            rbText.PreviewKeyUp += rbText_PreviewKeyUp;
            tbBold = new RibbonToggleButton();
            tbItalic = new RibbonToggleButton();
            rbLeft = new RibbonRadioButton();
            rbLeft.Click += rbLeft_Click;
            rbCenter = new RibbonRadioButton();
            rbCenter.Click += rbCenter_Click;
            rbRight = new RibbonRadioButton();
            rbRight.Click += rbRight_Click;
            rbTop = new RibbonRadioButton();
            rbTop.Click += rbTop_Click;
            rbMiddle = new RibbonRadioButton();
            rbMiddle.Click += rbMiddle_Click;
            rbBottom = new RibbonRadioButton();
            rbBottom.Click += rbBottom_Click;
            tbTextWrap = new RibbonToggleButton();
            tbTextWrap.Click += tbTextWrap_Click;
            tbCapsLock = new RibbonToggleButton();
            tbCapsLock.Click += tbCapsLock_Click;
            // The two group names keep the horizontal choice (Left, Center, Right) independent of
            // the vertical choice (Top, Middle, Bottom), so selecting Top does not clear Left.
            foreach (RibbonRadioButton button in new[] { rbLeft, rbCenter, rbRight }) button.GroupName = "TextAlignment";
            foreach (RibbonRadioButton button in new[] { rbTop, rbMiddle, rbBottom }) button.GroupName = "TextVAlignment";
            RibbonGroup fontGroup = AddItems(new RibbonGroup(), bFontFill, cmbFontFamily, FontSizeSpinner, FontStrokeThicknessSpinner, bFontStroke,
                rbText, tbBold, tbItalic, rbLeft, rbCenter, rbRight, rbTop, rbMiddle, rbBottom, tbTextWrap, tbCapsLock);

            // The Edit tab holds three groups in this order: clipboard and undo, fill and border,
            // and font.
            RibbonTab editTab = AddItems(new RibbonTab(), clipboardGroup, RibbonGroupBorder, fontGroup);
            editTab.Header = "Edit";

            // Template
            bPreviewTemplate = new RibbonButton();
            // The preview button gets its command in JoinRibbon and shares the template gate with
            // the other template commands.
            RibbonGroup previewGroup = AddItems(new RibbonGroup(), bPreviewTemplate);

            bSolidTemplateFill = new RibbonButton();
            bGradientTemplateFill = new RibbonButton();
            bImageTemplateFill = new RibbonButton();
            bClearTemplateBackground = new RibbonButton();
            rgTemplateBackground = AddItems(new RibbonGroup(), bSolidTemplateFill, bGradientTemplateFill, bImageTemplateFill, bClearTemplateBackground);

            // Refresh is joined to RefreshTemplateCommand in JoinRibbon. The fit and zoom buttons
            // call their Click handlers directly and receive only labels there.
            tbRefreshTemplate = new RibbonButton();
            bFitActual = new RibbonButton();
            bFitActual.Click += bFitActual_Click;
            bFitWidth = new RibbonButton();
            bFitWidth.Click += bFitWidth_Click;
            bFitHeight = new RibbonButton();
            bFitHeight.Click += bFitHeight_Click;
            bFitToPage = new RibbonButton();
            bFitToPage.Click += bFitToPage_Click;
            bZoomIn = new RibbonButton();
            bZoomIn.Click += bZoomIn_Click;
            bZoomOut = new RibbonButton();
            bZoomOut.Click += bZoomOut_Click;
            View = AddItems(new RibbonGroup(), tbRefreshTemplate, bFitActual, bFitWidth, bFitHeight, bFitToPage, bZoomIn, bZoomOut);

            tbEditTemplateMacros = new RibbonButton();
            tbDeleteTemplateMacros = new RibbonButton();
            RibbonGroup templateMacrosGroup = AddItems(new RibbonGroup(), tbEditTemplateMacros, tbDeleteTemplateMacros);

            // The Template tab's group order is preview, background, view, then template macros.
            RibbonTab templateTab = AddItems(new RibbonTab(), previewGroup, rgTemplateBackground, View, templateMacrosGroup);
            templateTab.Header = "Template";

            // Controls
            rbGroup = new RibbonButton();
            rbUnGroup = new RibbonButton();
            tbDragHandle = new RibbonToggleButton();
            tbHitTest = new RibbonToggleButton();
            // Freeze and Thaw are built and joined here without fields. Their enabled state comes
            // from cbFreeze_CanExecute and cbThaw_CanExecute.
            RibbonGroup arrangeGroup = AddItems(new RibbonGroup(), rbGroup, rbUnGroup, tbDragHandle, tbHitTest,
                Join(new RibbonButton(), FreezeCommand, "Freeze"), Join(new RibbonButton(), ThawCommand, "Thaw"));

            bMacroEditor = new RibbonButton();
            rbDeleteMacros = new RibbonButton();
            RibbonGroup macrosGroup = AddItems(new RibbonGroup(), bMacroEditor, rbDeleteMacros);

            bDropShadowColor = new RibbonButton();
            DropShadowDepthSpinner = new QTPSpinner();
            DropShadowBlurSpinner = new QTPSpinner();
            bDropShadowClear = new RibbonButton();
            RibbonGroup dropShadowGroup = AddItems(new RibbonGroup(), bDropShadowColor, DropShadowDepthSpinner, DropShadowBlurSpinner, bDropShadowClear);

            rbImageURL = new RibbonMenuItem();
            // Image source and video source are split buttons with a single URL entry each.
            rbImageSource = AddItems(new RibbonSplitButton(), rbImageURL);
            rbImageStretch = new RibbonToggleButton();
            rbVideoURL = new RibbonMenuItem();
            rbVideoSource = AddItems(new RibbonSplitButton(), rbVideoURL);
            rbDateTimeFormat = new RibbonButton();
            tbTemplateViewerSource = new RibbonButton();
            tbRefreshTemplateViewer = new RibbonButton();
            rbWebBrowserURL = new RibbonButton();
            rbSaveCustomControl = new RibbonButton();
            // Source-related controls for image, video, date/time, template viewer, web browser
            // and custom control share one group.
            RibbonGroup sourceGroup = AddItems(new RibbonGroup(), rbImageSource, rbImageStretch, rbVideoSource, rbDateTimeFormat,
                tbTemplateViewerSource, tbRefreshTemplateViewer, rbWebBrowserURL, rbSaveCustomControl);

            rbDelete = new RibbonButton();
            ZIndexSpinner = new QTPSpinner();
            OpacitySpinner = new QTPSpinner();
            RotateSpinner = new QTPSpinner();
            bAlignLefts = new RibbonMenuItem();
            bAlignRights = new RibbonMenuItem();
            // The first AddItems gives the drop-down Align Lefts and Align Rights. The second
            // appends Tops, Middles and Bottoms, which raise AlignHorizontalCommand, while the
            // split button and the first two items raise AlignVerticalCommand. Items that share a
            // command differ only in their parameter string.
            bAlignCenters = AddItems(new RibbonSplitButton(), bAlignLefts, bAlignRights);
            AddItems(bAlignCenters, Join(new RibbonMenuItem(), AlignHorizontalCommand, "Align Tops", "Tops"), Join(new RibbonMenuItem(), AlignHorizontalCommand, "Align Middles", "Middles"),
                Join(new RibbonMenuItem(), AlignHorizontalCommand, "Align Bottoms", "Bottoms"));
            // Same Size is a plain menu button with no command of its own. Its three items raise
            // SameSizeCommand with the parameter Width, Height or Both.
            RibbonMenuButton sameSizeButton = AddItems(new RibbonMenuButton(), Join(new RibbonMenuItem(), SameSizeCommand, "Same Width", "Width"),
                Join(new RibbonMenuItem(), SameSizeCommand, "Same Height", "Height"), Join(new RibbonMenuItem(), SameSizeCommand, "Same Size", "Both"));
            sameSizeButton.Label = "Same Size";
            // Select is also a plain menu button. Each of its five items raises SelectionCommand
            // with an upper-case parameter.
            RibbonMenuButton selectButton = AddItems(new RibbonMenuButton(), Join(new RibbonMenuItem(), SelectionCommand, "All", "ALL"),
                Join(new RibbonMenuItem(), SelectionCommand, "None", "NONE"), Join(new RibbonMenuItem(), SelectionCommand, "Inverse", "INVERSE"),
                Join(new RibbonMenuItem(), SelectionCommand, "By Name", "NAME"), Join(new RibbonMenuItem(), SelectionCommand, "By Type", "TYPE"));
            selectButton.Label = "Select";
            // Send to Back and Bring to Front are built here as locals, after the spinners and the
            // align, same-size and select menus.
            RibbonGroup layoutGroup = AddItems(new RibbonGroup(), rbDelete, ZIndexSpinner, OpacitySpinner, RotateSpinner, bAlignCenters, sameSizeButton, selectButton,
                Join(new RibbonButton(), SendToBackCommand, "Send to Back"), Join(new RibbonButton(), BringToFrontCommand, "Bring to Front"));

            // The Controls tab's group order is arrange, macros, drop shadow, source, then layout.
            RibbonTab controlTab = AddItems(new RibbonTab(), arrangeGroup, macrosGroup, dropShadowGroup, sourceGroup, layoutGroup);
            controlTab.Header = "Controls";

            // Data
            RibbonButton newDataSourceButton = new RibbonButton();
            newDataSourceButton.Label = "New Data Source";
            newDataSourceButton.Click += NewDataSource_Click;
            RibbonButton editDataSourceButton = new RibbonButton();
            editDataSourceButton.Label = "Edit Data Source";
            editDataSourceButton.Click += EditDataSource_Click;
            RibbonButton manageDataSourceButton = new RibbonButton();
            manageDataSourceButton.Label = "Manage Data Sources";
            manageDataSourceButton.Click += ManageDataSource_Click;
            RibbonGroup dataSourceGroup = AddItems(new RibbonGroup(), newDataSourceButton, editDataSourceButton, manageDataSourceButton);

            // The program buttons get Click handlers here and their labels in JoinRibbon.
            rbNewProgram = new RibbonButton();
            rbNewProgram.Click += rbNewProgram_Click;
            rbEditProgram = new RibbonButton();
            rbEditProgram.Click += rbEditProgram_Click;
            rbTimers = new RibbonButton();
            rbTimers.Click += rbTimers_Click;
            RibbonButton globalVariablesButton = new RibbonButton();
            globalVariablesButton.Label = "Global Variables";
            globalVariablesButton.Click += rbGlobalVars_Click;
            RibbonGroup programGroup = AddItems(new RibbonGroup(), rbNewProgram, rbEditProgram, rbTimers, globalVariablesButton);

            // The data binding group holds the source list, Browse, the field list, the
            // calculation type, the format box, and Apply and Clear. Only cmbDataSources, Browse,
            // Apply and Clear get handlers here.
            cmbDataSources = new ComboBox();
            cmbDataSources.SelectionChanged += cmbDataSources_SelectionChanged;
            RibbonButton browseDataSourceButton = new RibbonButton();
            browseDataSourceButton.Label = "Browse";
            browseDataSourceButton.Click += BrowseForDataSource_Click;
            cmbDataFields = new ComboBox();
            bCalculationCalculation = new RibbonMenuItem();
            bCalculationVariables = new RibbonMenuItem();
            bCalculationType = AddItems(new RibbonSplitButton(), bCalculationCalculation, bCalculationVariables);
            tbFormat = new TextBox();
            RibbonButton applyDataBindingButton = new RibbonButton();
            applyDataBindingButton.Label = "Apply";
            applyDataBindingButton.Click += ApplyDataBinding_Click;
            RibbonButton clearDataBindingButton = new RibbonButton();
            clearDataBindingButton.Label = "Clear";
            clearDataBindingButton.Click += ClearDataBinding_Click;
            RibbonGroup dataBindingGroup = AddItems(new RibbonGroup(), cmbDataSources, browseDataSourceButton, cmbDataFields, bCalculationType,
                tbFormat, applyDataBindingButton, clearDataBindingButton);

            // The selection mode and grid lines combos get their handlers here and their fixed
            // item lists in JoinRibbon.
            cmbDataGridSelectionMode = new ComboBox();
            cmbDataGridSelectionMode.SelectionChanged += cmbSelectionMode_SelectionChanged;
            cmbDataGridGridLines = new ComboBox();
            cmbDataGridGridLines.SelectionChanged += cmbGridLines_SelectionChanged;
            cmbDataGridConfigureColumns = new RibbonButton();
            cmbDataGridFontFamily = new ComboBox();
            cmbDataGridFontFamily.SelectionChanged += dgFontFamily_SelectionChanged;
            qtpsDataGridFontSizeSpinner = new QTPSpinner();
            tbDataGridBold = new RibbonToggleButton();
            tbDataGridItalic = new RibbonToggleButton();
            qtpsDataGridPadding = new QTPSpinner();
            // Built inside out: AddItems fills a new split button with the gradient, image and
            // clear data grid fill items, then the outer Join gives the split button itself
            // DataGridSolidFillCommand and the label Grid Fill. The font fill button below follows
            // the same shape, and both are kept only as locals.
            RibbonSplitButton dataGridFillButton = Join(AddItems(new RibbonSplitButton(), Join(new RibbonMenuItem(), DataGridGradientFillCommand, "Gradient Fill"),
                Join(new RibbonMenuItem(), DataGridImageFillCommand, "Image Fill"), Join(new RibbonMenuItem(), DataGridClearFillCommand, "Clear Fill")), DataGridSolidFillCommand, "Grid Fill");
            RibbonSplitButton dataGridFontFillButton = Join(AddItems(new RibbonSplitButton(), Join(new RibbonMenuItem(), DataGridGradientFontFillCommand, "Gradient Font Fill"),
                Join(new RibbonMenuItem(), DataGridImageFontFillCommand, "Image Font Fill"), Join(new RibbonMenuItem(), DataGridClearFontFillCommand, "Clear Font Fill")), DataGridSolidFontFillCommand, "Grid Font Fill");
            RibbonGroup dataGridGroup = AddItems(new RibbonGroup(), cmbDataGridSelectionMode, cmbDataGridGridLines, cmbDataGridConfigureColumns,
                cmbDataGridFontFamily, qtpsDataGridFontSizeSpinner, tbDataGridBold, tbDataGridItalic, qtpsDataGridPadding, dataGridFillButton, dataGridFontFillButton,
                Join(new RibbonButton(), DataControlPropertiesCommand, "Data List/View Properties"));

            RibbonTab dataTab = AddItems(new RibbonTab(), dataSourceGroup, programGroup, dataBindingGroup, dataGridGroup);
            dataTab.Header = "Data";

            // The ribbon shows its tabs in the order Edit, Template, Controls, Data.
            AddItems(ribbon, editTab, templateTab, controlTab, dataTab);
            // JoinRibbon reads the control fields, so it must run after all of them have been
            // created above. Called earlier, it would meet null fields.
            JoinRibbon();
            return ribbon;
        }

        /// <summary>
        /// Gives the ribbon's controls their commands, labels, spinner handlers and combo items.
        /// </summary>
        private void JoinRibbon()
        {
            // Each command joined here is also bound in InitializeCommandBindings, so each
            // control's enabled state follows that binding's CanExecute handler.
            Join(rbCopy, CopyCommand, "Copy");
            Join(rbPaste, PasteCommand, "Paste");
            Join(rbPasteSpecial, PasteSpecialCommand, "Paste Special");
            Join(rbPasteSpecialMacros, PasteSpecialMacrosCommand, "Paste Macros");
            Join(rbUndo, MyUndoCommand, "Undo");
            Join(rbRedo, MyRedoCommand, "Redo");
            // For each fill-type split button, the button gets the solid command and its menu
            // items get the gradient, image and clear commands.
            Join(bSolidFill, SolidFillCommand, "Fill");
            Join(bGradientFill, GradientFillCommand, "Gradient Fill");
            Join(bImageFill, ImageFillCommand, "Image Fill");
            Join(bClearFill, ClearFillCommand, "Clear Fill");
            Join(bSolidBorderColor, SolidBorderCommand, "Border");
            Join(bGradientBorderColor, GradientBorderCommand, "Gradient Border");
            Join(bImageBorderColor, ImageBorderCommand, "Image Border");
            Join(bClearBorderColor, ClearBorderCommand, "Clear Border");
            Join(rbAdvancedBorderThickness, AdvancedBorderThicknessCommand, "Thickness...");
            Join(rbAdvancedBorderRadius, AdvancedBorderRadiusCommand, "Radius...");
            Join(bFontFill, SolidFontFillCommand, "Font Fill");
            Join(bFontGradientFill, GradientFontFillCommand, "Gradient Font Fill");
            Join(bFontImageFill, ImageFontFillCommand, "Image Font Fill");
            Join(bFontClearFill, ClearFontFillCommand, "Clear Font Fill");
            Join(bFontStroke, SolidFontBorderCommand, "Font Stroke");
            Join(bFontGradientStroke, GradientFontBorderCommand, "Gradient Font Stroke");
            Join(bFontImageStroke, ImageFontBorderCommand, "Image Font Stroke");
            Join(bFontClearStroke, ClearFontBorderCommand, "Clear Font Stroke");
            Join(tbBold, FontWeightCommand, "Bold");
            Join(tbItalic, FontStyleCommand, "Italic");
            // These commands only supply the enabled state; the Click handlers make the change.
            Join(rbLeft, TextAlignmentCommand, "Left");
            Join(rbCenter, TextAlignmentCommand, "Center");
            Join(rbRight, TextAlignmentCommand, "Right");
            Join(rbTop, TextAlignmentCommand, "Top");
            Join(rbMiddle, TextAlignmentCommand, "Middle");
            Join(rbBottom, TextAlignmentCommand, "Bottom");
            Join(tbTextWrap, TextWrappingCommand, "Wrap");
            Join(tbCapsLock, CapsLockCommand, "Caps Lock");
            Join(bPreviewTemplate, PreviewTemplateCommand, "Preview");
            Join(bSolidTemplateFill, TemplateSolidBackgroundCommand, "Solid Background");
            Join(bGradientTemplateFill, TemplateGradientBackgroundCommand, "Gradient Background");
            Join(bImageTemplateFill, TemplateImageBackgroundCommand, "Image Background");
            Join(bClearTemplateBackground, TemplateClearBackgroundCommand, "Clear Background");
            Join(tbRefreshTemplate, RefreshTemplateCommand, "Refresh");
            // These buttons have Click handlers and no command, so only their labels are set.
            bFitActual.Label = "Actual Size";
            bFitWidth.Label = "Fit Width";
            bFitHeight.Label = "Fit Height";
            bFitToPage.Label = "Fit Page";
            bZoomIn.Label = "Zoom In";
            bZoomOut.Label = "Zoom Out";
            Join(tbEditTemplateMacros, EditTemplateMacrosCommand, "Template Macros");
            Join(tbDeleteTemplateMacros, DeleteTemplateMacrosCommand, "Delete Template Macros");
            Join(rbGroup, GroupCommand, "Group");
            Join(rbUnGroup, UnGroupCommand, "Ungroup");
            Join(tbDragHandle, DragHandleCommand, "Drag Handle");
            Join(tbHitTest, HitTestCommand, "Hit Test");
            Join(bMacroEditor, MacroEditorCommand, "Macros");
            Join(rbDeleteMacros, DeleteMacrosCommand, "Delete Macros");
            Join(bDropShadowColor, DropShadowColorCommand, "Drop Shadow");
            Join(bDropShadowClear, DropShadowClearCommand, "Clear Shadow");
            Join(rbImageSource, ImageSourceCommand, "Image Source");
            Join(rbImageURL, ImageURLCommand, "Image URL");
            Join(rbImageStretch, ImageStretchCommand, "Stretch");
            Join(rbVideoSource, VideoSourceCommand, "Video Source");
            Join(rbVideoURL, VideoURLCommand, "Video URL");
            Join(rbDateTimeFormat, DateTimeFormatCommand, "Date/Time Format");
            Join(tbTemplateViewerSource, TemplateViewerSourceCommand, "Viewer Source");
            Join(tbRefreshTemplateViewer, TemplateViewerRefreshCommand, "Refresh Viewer");
            Join(rbWebBrowserURL, BrowserURLCommand, "Browser URL");
            Join(rbSaveCustomControl, SaveCustomControlCommand, "Save Custom Control");
            Join(rbDelete, DeleteCommand, "Delete");
            // The split button and its first two items share AlignVerticalCommand and differ by
            // the parameters Centers, Lefts and Rights. The Tops, Middles and Bottoms items were
            // joined in CreateRibbon.
            Join(bAlignCenters, AlignVerticalCommand, "Align Centers", "Centers");
            Join(bAlignLefts, AlignVerticalCommand, "Align Lefts", "Lefts");
            Join(bAlignRights, AlignVerticalCommand, "Align Rights", "Rights");
            // The split button's own click raises CalculationResultCommand, and its two items
            // raise the other calculation commands.
            Join(bCalculationType, CalculationResultCommand, "Calculation");
            Join(bCalculationCalculation, CalculationCommand, "Calculation");
            Join(bCalculationVariables, CalculationWithVariablesCommand, "With Variables");
            Join(cmbDataGridConfigureColumns, DataGridConfigureColumns, "Columns");
            Join(tbDataGridBold, DataGridFontWeightCommand, "Bold");
            Join(tbDataGridItalic, DataGridFontStyleCommand, "Italic");
            // Program buttons use Click handlers, so only labels are set here.
            rbNewProgram.Label = "New Program";
            rbEditProgram.Label = "Edit Program";
            rbTimers.Label = "Timers";

            // Each call sets the handler, label, minimum, maximum, step and decimal places. Rotate
            // runs from -360 to 360 in whole degrees. Font stroke runs from 0 to 50 in steps of
            // 0.5 with one decimal place, which gives 101 values. Z-Index allows 0 to 100000.
            SetSpinner(ThicknessSpinner, ThicknessSpinner_SpinnerValueChanged, "Thickness", 0, 100, 1, 0);
            SetSpinner(RadiusSpinner, RadiusSpinner_SpinnerValueChanged, "Radius", 0, 500, 1, 0);
            SetSpinner(FontSizeSpinner, FontSizeSpinner_SpinnerValueChanged, "Font Size", 1, 500, 1, 0);
            SetSpinner(ZIndexSpinner, ZIndex_SpinnerValueChanged, "Z-Index", 0, 100000, 1, 0);
            SetSpinner(FontStrokeThicknessSpinner, FontStrokeThicknessSpinner_SpinnerValueChanged, "Stroke", 0, 50, 0.5m, 1);
            SetSpinner(DropShadowDepthSpinner, DropShadowDepthSpinner_SpinnerValueChanged, "Depth", 0, 100, 1, 0);
            SetSpinner(DropShadowBlurSpinner, DropShadowBlurSpinner_SpinnerValueChanged, "Blur", 0, 100, 1, 0);
            SetSpinner(OpacitySpinner, OpacitySpinner_SpinnerValueChanged, "Opacity", 0, 1, 0.05m, 2);
            SetSpinner(RotateSpinner, RotateSpinner_SpinnerValueChanged, "Rotate", -360, 360, 1, 0);
            SetSpinner(qtpsDataGridFontSizeSpinner, DataGridFontSize_SpinnerValueChanged, "Font Size", 1, 500, 1, 0);
            SetSpinner(qtpsDataGridPadding, DataGridPadding_SpinnerValueChanged, "Padding", 0, 100, 1, 0);

            // Both font combos list FontFamily objects rather than strings, so SelectedItem is a
            // FontFamily.
            cmbFontFamily.ItemsSource = Fonts.SystemFontFamilies;
            cmbDataGridFontFamily.ItemsSource = Fonts.SystemFontFamilies;
            // Each entry is a ComboBoxItem whose Content is the text shown, so SelectedItem is the
            // ComboBoxItem, not the string. Selection mode gets five entries and grid lines gets
            // four.
            foreach (string mode in new[] { "All", "Header", "All Rows", "Row", "Alternating Row" })
                cmbDataGridSelectionMode.Items.Add(new ComboBoxItem { Content = mode });
            foreach (string lines in new[] { "All", "Horizontal", "Vertical", "None" })
                cmbDataGridGridLines.Items.Add(new ComboBoxItem { Content = lines });
        }

        /// <summary>
        /// Builds the docking area: a toolbox filled from a fixed table of control types plus a
        /// property item, and the document pane TabsPane. The two sit side by side in a
        /// ResizingPanel that becomes the docking manager's content.
        /// </summary>
        private void CreateDockManager()
        {
            dockManager = new AvalonDock.DockingManager();

            ToolBox = new StackPanel();
            // Preview handlers on the panel see mouse presses and moves over any toolbox item
            // before the item itself does.
            ToolBox.PreviewMouseLeftButtonDown += ToolBox_PreviewMouseLeftButtonDown;
            ToolBox.PreviewMouseMove += ToolBox_PreviewMouseMove;
            // One item per control type that AddNewQTPControlToTemplate builds: type, name, icon.
            string[,] toolboxTypes = {
                { "BORDER", "Border", "ToolBox_Border" }, { "TEXT", "Text", "ToolBox_PlainText" }, { "HEADERTEXT", "Header Text", "ToolBox_Text" },
                { "PLAINTEXT", "Plain Text", "ToolBox_PlainText" }, { "IMAGE", "Image", "Toolbox_Image" }, { "VIDEO", "Video", "Toolbox_Video" },
                { "DATETIME", "Date / Time", "Toolbox_DateTime" }, { "CUSTOMCONTROL", "Custom Control", "Group32x32" },
                { "PROGRAMWINDOW", "Program Window", "Toolbox_ProgramWindow" }, { "EXCLUDEWINDOW", "Exclude Window", "Toolbox_ExcludeWindow" },
                { "TEMPLATEVIEWER", "Template Viewer", "Toolbox_SubTemplate32x32" }, { "WEBBROWSER", "Web Browser", "InternetExplorer32x32" },
                { "ABROWSER", "Browser", "InternetExplorer32x32" }, { "VLCPLAYER", "VLC Player", "VLCPlayer32x32" },
                { "DataGrid", "Data Grid", "DataGrid32x32" }, { "DataList", "Data List", "DataList32x32" }, { "DataView", "Data View", "DataView32x32" } };
            // GetLength(0) is the row count, 17, so one ToolboxItem is made per row. Adding a row
            // to the table adds a toolbox entry with no other change here.
            for (int i = 0; i < toolboxTypes.GetLength(0); i++)
            {
                ToolboxItem item = new ToolboxItem();
                // Column 0 goes into StackPanelTag exactly as written, including its case, and
                // column 1 is the visible description.
                item.StackPanelTag = toolboxTypes[i, 0];
                item.Description = toolboxTypes[i, 1];
                // Column 2 names an icon file in the application's Icons resources. For example,
                // the first row yields ToolBox_Border.png.
                item.ImageURL = "pack://application:,,,/Icons/" + toolboxTypes[i, 2] + ".png";
                // All toolbox items share one double-click handler.
                item.MouseDoubleClick += ToolboxItem_MouseDoubleClick;
                ToolBox.Children.Add(item);
            }
            // The property item is added after the loop, so it is the last child of ToolBox, below
            // every control type.
            tbProperties = new ToolBoxPropertyItem();
            tbProperties.CanModCheckChanged += tbProperties_CanModCheckChanged;
            ToolBox.Children.Add(tbProperties);

            // The toolbox is wrapped in a DockableContent inside a DockablePane so that the
            // docking manager can host it.
            AvalonDock.DockableContent toolBoxContent = new AvalonDock.DockableContent();
            toolBoxContent.Content = ToolBox;
            AvalonDock.DockablePane toolBoxPane = new AvalonDock.DockablePane();
            toolBoxPane.Items.Add(toolBoxContent);

            // TabsPane's SelectionChanged handler runs when the selected document changes.
            TabsPane = new AvalonDock.DocumentPane();
            TabsPane.SelectionChanged += TabsPane_SelectionChanged;

            // The toolbox pane is added before TabsPane, so it comes first in the ResizingPanel.
            AvalonDock.ResizingPanel panel = new AvalonDock.ResizingPanel();
            panel.Children.Add(toolBoxPane);
            panel.Children.Add(TabsPane);
            dockManager.Content = panel;
        }
    }
}
