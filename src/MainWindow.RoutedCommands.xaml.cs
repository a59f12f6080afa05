/*
 * Declares the window's routed UI commands as public static RoutedUICommand fields. Each field is
 * built from three arguments: a display Text, a Name, and Window as the owner type. The commands
 * carry no behaviour of their own. Executing one raises routed Executed and CanExecute events from
 * the command target up the element tree, and whatever CommandBinding matches that instance
 * decides what happens. None of the constructors passes an InputGestureCollection, so no command
 * brings a keyboard shortcut with it. All the fields are static, so every MainWindow instance
 * shares the same command objects.
 */
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Win32;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Controls.Ribbon.RibbonWindow
    {
        // Command surface
        public static RoutedUICommand NewTemplateCommand = new RoutedUICommand("NewTemplate", "NewTemplateCommand", typeof(Window));
        /// <summary>
        /// The owner type only identifies the command to WPF; it does not decide where the command
        /// is handled. Giving Window rather than MainWindow changes nothing about routing, which
        /// follows the element tree from the target.
        /// </summary>
        public static RoutedUICommand OpenTemplateCommand = new RoutedUICommand("OpenTemplate", "OpenTemplateCommand", typeof(Window));
        /// <summary>
        /// Save and Save As are separate instances, so a CommandBinding registered for one never
        /// handles the other, even if both end up running the same code.
        /// </summary>
        public static RoutedUICommand SaveTemplateCommand = new RoutedUICommand("SaveTemplate", "SaveTemplateCommand", typeof(Window));
        public static RoutedUICommand SaveTemplateAsCommand = new RoutedUICommand("SaveTemplateAs", "SaveTemplateAsCommand", typeof(Window));
        /// <summary>
        /// A command's Text is what a MenuItem shows as its header when no Header is set. That is
        /// why each Text here is a short readable label and not the field name.
        /// </summary>
        public static RoutedUICommand AboutCommand = new RoutedUICommand("About", "AboutCommand", typeof(Window));
        public static RoutedUICommand CloseActiveTemplateCommand = new RoutedUICommand("CloseActiveTemplate", "CloseActiveTemplateCommand", typeof(Window));
        public static RoutedUICommand ActiveTemplatePropertiesCommand = new RoutedUICommand("ActiveTemplateProperties", "ActiveTemplatePropertiesCommand", typeof(Window));
        /// <summary>
        /// Distinct command objects are told apart by reference, not by Name, so two commands with
        /// similar names never interfere in a CommandBinding lookup.
        /// </summary>
        public static RoutedUICommand NextTabCommand = new RoutedUICommand("NextTab", "NextTabCommand", typeof(Window));
        public static RoutedUICommand PreviousTabCommand = new RoutedUICommand("PreviousTab", "PreviousTabCommand", typeof(Window));
        /// <summary>
        /// RoutedCommand.CanExecute returns false when no CommandBinding for the instance is found
        /// along the route. A button or menu item tied to a command that nothing handles therefore
        /// shows as disabled rather than failing when clicked.
        /// </summary>
        public static RoutedUICommand RecentTemplatesCommand = new RoutedUICommand("RecentTemplates", "RecentTemplatesCommand", typeof(Window));
        /// <summary>
        /// This is a separate object from ApplicationCommands.Copy. The built-in copy handling in
        /// controls such as TextBox does not respond to it, and bindings written here for it do not
        /// catch the standard Ctrl+C command.
        /// </summary>
        public static RoutedUICommand CopyCommand = new RoutedUICommand("Copy", "CopyCommand", typeof(Window));
        /// <summary>
        /// Like CopyCommand, this stands apart from ApplicationCommands.Paste, so TextBox paste
        /// behaviour is unaffected by it and does not trigger it.
        /// </summary>
        public static RoutedUICommand PasteCommand = new RoutedUICommand("Paste", "PasteCommand", typeof(Window));
        public static RoutedUICommand PasteSpecialCommand = new RoutedUICommand("PasteSpecial", "PasteSpecialCommand", typeof(Window));
        public static RoutedUICommand PasteSpecialMacrosCommand = new RoutedUICommand("PasteSpecialMacros", "PasteSpecialMacrosCommand", typeof(Window));
        /// <summary>
        /// Kept apart from ApplicationCommands.Delete, so focused text controls keep their own
        /// delete handling and do not route it to this command.
        /// </summary>
        public static RoutedUICommand DeleteCommand = new RoutedUICommand("Delete", "DeleteCommand", typeof(Window));
        public static RoutedUICommand AlignHorizontalCommand = new RoutedUICommand("AlignHorizontal", "AlignHorizontalCommand", typeof(Window));
        public static RoutedUICommand AlignVerticalCommand = new RoutedUICommand("AlignVertical", "AlignVerticalCommand", typeof(Window));
        public static RoutedUICommand SameSizeCommand = new RoutedUICommand("SameSize", "SameSizeCommand", typeof(Window));
        /// <summary>
        /// Freeze and Thaw are two independent commands. Any pairing between them exists only in
        /// the handlers bound to them, not in these declarations.
        /// </summary>
        public static RoutedUICommand FreezeCommand = new RoutedUICommand("Freeze", "FreezeCommand", typeof(Window));
        public static RoutedUICommand ThawCommand = new RoutedUICommand("Thaw", "ThawCommand", typeof(Window));
        public static RoutedUICommand SendToBackCommand = new RoutedUICommand("SendToBack", "SendToBackCommand", typeof(Window));
        public static RoutedUICommand BringToFrontCommand = new RoutedUICommand("BringToFront", "BringToFrontCommand", typeof(Window));
        /// <summary>
        /// The Nudge and Tweak families each supply one command per direction. The step size or
        /// meaning of each move is decided entirely by their bound handlers, since a
        /// RoutedUICommand holds no parameters.
        /// </summary>
        public static RoutedUICommand NudgeLeftCommand = new RoutedUICommand("NudgeLeft", "NudgeLeftCommand", typeof(Window));
        public static RoutedUICommand NudgeRightCommand = new RoutedUICommand("NudgeRight", "NudgeRightCommand", typeof(Window));
        public static RoutedUICommand NudgeUpCommand = new RoutedUICommand("NudgeUp", "NudgeUpCommand", typeof(Window));
        public static RoutedUICommand NudgeDownCommand = new RoutedUICommand("NudgeDown", "NudgeDownCommand", typeof(Window));
        public static RoutedUICommand TweakLeftCommand = new RoutedUICommand("TweakLeft", "TweakLeftCommand", typeof(Window));
        public static RoutedUICommand TweakRightCommand = new RoutedUICommand("TweakRight", "TweakRightCommand", typeof(Window));
        public static RoutedUICommand TweakUpCommand = new RoutedUICommand("TweakUp", "TweakUpCommand", typeof(Window));
        public static RoutedUICommand TweakDownCommand = new RoutedUICommand("TweakDown", "TweakDownCommand", typeof(Window));
        /// <summary>
        /// A command parameter, if any, travels with each execution through
        /// ExecutedRoutedEventArgs.Parameter. The command object itself stores no per-use value.
        /// </summary>
        public static RoutedUICommand SelectionCommand = new RoutedUICommand("Selection", "SelectionCommand", typeof(Window));
        /// <summary>
        /// The Text is "Undo" but the Name is "MyUndoCommand", and the object is separate from
        /// ApplicationCommands.Undo. TextBox's own undo stack therefore neither handles nor raises
        /// this command.
        /// </summary>
        public static RoutedUICommand MyUndoCommand = new RoutedUICommand("Undo", "MyUndoCommand", typeof(Window));
        /// <summary>
        /// Same pattern as MyUndoCommand: displayed as "Redo", kept apart from
        /// ApplicationCommands.Redo.
        /// </summary>
        public static RoutedUICommand MyRedoCommand = new RoutedUICommand("Redo", "MyRedoCommand", typeof(Window));
        public static RoutedUICommand PreviewTemplateCommand = new RoutedUICommand("PreviewTemplate", "PreviewTemplateCommand", typeof(Window));
        public static RoutedUICommand RefreshTemplateCommand = new RoutedUICommand("RefreshTemplate", "RefreshTemplateCommand", typeof(Window));
        /// <summary>
        /// The four template background commands are separate instances, one per kind of brush plus
        /// clear. This lets a handler be bound to each one independently.
        /// </summary>
        public static RoutedUICommand TemplateSolidBackgroundCommand = new RoutedUICommand("TemplateSolidBackground", "TemplateSolidBackgroundCommand", typeof(Window));
        public static RoutedUICommand TemplateGradientBackgroundCommand = new RoutedUICommand("TemplateGradientBackground", "TemplateGradientBackgroundCommand", typeof(Window));
        public static RoutedUICommand TemplateImageBackgroundCommand = new RoutedUICommand("TemplateImageBackground", "TemplateImageBackgroundCommand", typeof(Window));
        public static RoutedUICommand TemplateClearBackgroundCommand = new RoutedUICommand("TemplateClearBackground", "TemplateClearBackgroundCommand", typeof(Window));
        public static RoutedUICommand EditTemplateMacrosCommand = new RoutedUICommand("EditTemplateMacros", "EditTemplateMacrosCommand", typeof(Window));
        public static RoutedUICommand DeleteTemplateMacrosCommand = new RoutedUICommand("DeleteTemplateMacros", "DeleteTemplateMacrosCommand", typeof(Window));
        public static RoutedUICommand SolidFillCommand = new RoutedUICommand("SolidFill", "SolidFillCommand", typeof(Window));
        /// <summary>
        /// The Name string here is "GradientFillFillCommand", which differs from the field name.
        /// XAML that uses x:Static reaches the command through the field name, while anything
        /// reading the command's Name property sees this string as written.
        /// </summary>
        public static RoutedUICommand GradientFillCommand = new RoutedUICommand("GradientFill", "GradientFillFillCommand", typeof(Window));
        public static RoutedUICommand ImageFillCommand = new RoutedUICommand("ImageFill", "ImageFillCommand", typeof(Window));
        public static RoutedUICommand ClearFillCommand = new RoutedUICommand("ClearFill", "ClearFillCommand", typeof(Window));
        public static RoutedUICommand DragHandleCommand = new RoutedUICommand("DragHandle", "DragHandleCommand", typeof(Window));
        public static RoutedUICommand HitTestCommand = new RoutedUICommand("HitTest", "HitTestCommand", typeof(Window));
        public static RoutedUICommand SolidBorderCommand = new RoutedUICommand("SolidBorder", "SolidBorderCommand", typeof(Window));
        public static RoutedUICommand GradientBorderCommand = new RoutedUICommand("GradientBorder", "GradientBorderCommand", typeof(Window));
        public static RoutedUICommand ImageBorderCommand = new RoutedUICommand("ImageBorder", "ImageBorderCommand", typeof(Window));
        public static RoutedUICommand ClearBorderCommand = new RoutedUICommand("ClearBorder", "ClearBorderCommand", typeof(Window));
        public static RoutedUICommand AdvancedBorderThicknessCommand = new RoutedUICommand("AdvancedBorderThickness", "AdvancedBorderThicknessCommand", typeof(Window));
        public static RoutedUICommand AdvancedBorderRadiusCommand = new RoutedUICommand("AdvancedBorderRadius", "AdvancedBorderRadiusCommand", typeof(Window));
        public static RoutedUICommand GroupCommand = new RoutedUICommand("Group", "GroupCommand", typeof(Window));
        public static RoutedUICommand UnGroupCommand = new RoutedUICommand("UnGroup", "UnGroupCommand", typeof(Window));
        /// <summary>
        /// Unlike most of the other commands, the Text here contains spaces. A MenuItem that takes
        /// its header from the command will show "Drop Shadow Color" exactly as written.
        /// </summary>
        public static RoutedUICommand DropShadowColorCommand = new RoutedUICommand("Drop Shadow Color", "DropShadowColorCommand", typeof(Window));
        public static RoutedUICommand DropShadowClearCommand = new RoutedUICommand("Drop Shadow Clear", "DropShadowClearCommand", typeof(Window));
        public static RoutedUICommand SolidFontFillCommand = new RoutedUICommand("SolidFontFill", "SolidFontFillCommand", typeof(Window));
        /// <summary>
        /// The Name string is "GradientFillFontFillCommand", which does not match the field name
        /// GradientFontFillCommand. Code comparing against Name must use this spelling.
        /// </summary>
        public static RoutedUICommand GradientFontFillCommand = new RoutedUICommand("GradientFontFill", "GradientFillFontFillCommand", typeof(Window));
        public static RoutedUICommand ImageFontFillCommand = new RoutedUICommand("ImageFontFill", "ImageFontFillCommand", typeof(Window));
        public static RoutedUICommand ClearFontFillCommand = new RoutedUICommand("ClearFontFill", "ClearFontFillCommand", typeof(Window));
        /// <summary>
        /// Calculation, CalculationResult and CalculationWithVariables are three unrelated
        /// instances as far as WPF is concerned. A binding for one never fires for the others.
        /// </summary>
        public static RoutedUICommand CalculationResultCommand = new RoutedUICommand("CalculationResult", "CalculationResultCommand", typeof(Window));
        public static RoutedUICommand CalculationCommand = new RoutedUICommand("Calculation", "CalculationCommand", typeof(Window));
        public static RoutedUICommand CalculationWithVariablesCommand = new RoutedUICommand("CalculationWithVariables", "CalculationWithVariablesCommand", typeof(Window));
        public static RoutedUICommand SolidFontBorderCommand = new RoutedUICommand("SolidFontBorder", "SolidFontBorderCommand", typeof(Window));
        public static RoutedUICommand GradientFontBorderCommand = new RoutedUICommand("GradientFontBorder", "GradientFontBorderCommand", typeof(Window));
        public static RoutedUICommand ImageFontBorderCommand = new RoutedUICommand("ImageFontBorder", "ImageFontBorderCommand", typeof(Window));
        public static RoutedUICommand ClearFontBorderCommand = new RoutedUICommand("ClearFontBorder", "ClearFontBorderCommand", typeof(Window));
        /// <summary>
        /// Text is both the Name and the display label of this command. This is unrelated to the
        /// Text property of any text control that invokes it.
        /// </summary>
        public static RoutedUICommand TextCommand = new RoutedUICommand("Text", "TextCommand", typeof(Window));
        public static RoutedUICommand FontWeightCommand = new RoutedUICommand("FontWeight", "FontWeightCommand", typeof(Window));
        public static RoutedUICommand FontStyleCommand = new RoutedUICommand("FontStyle", "FontStyleCommand", typeof(Window));
        public static RoutedUICommand TextAlignmentCommand = new RoutedUICommand("TextAlignment", "TextAlignmentCommand", typeof(Window));
        public static RoutedUICommand TextWrappingCommand = new RoutedUICommand("TextWrapping", "TextWrappingCommand", typeof(Window));
        public static RoutedUICommand CapsLockCommand = new RoutedUICommand("CapsLock", "CapsLockCommand", typeof(Window));
        public static RoutedUICommand ImageSourceCommand = new RoutedUICommand("ImageSource", "ImageSourceCommand", typeof(Window));
        /// <summary>
        /// The URL commands carry no address. Any value they act on must come from the command
        /// parameter or from state the handler reads.
        /// </summary>
        public static RoutedUICommand ImageURLCommand = new RoutedUICommand("ImageURL", "ImageURLCommand", typeof(Window));
        public static RoutedUICommand ImageStretchCommand = new RoutedUICommand("ImageStretch", "ImageStretchCommand", typeof(Window));
        public static RoutedUICommand VideoSourceCommand = new RoutedUICommand("VideoSource", "VideoSourceCommand", typeof(Window));
        public static RoutedUICommand VideoURLCommand = new RoutedUICommand("VideoURL", "VideoURLCommand", typeof(Window));
        public static RoutedUICommand DateTimeFormatCommand = new RoutedUICommand("DateTimeFormat", "DateTimeFormatCommand", typeof(Window));
        /// <summary>
        /// TemplateViewerSource and TemplateViewerRefresh follow the same source-then-refresh
        /// naming as the image and video pairs above. Each is still its own routed command with its
        /// own binding.
        /// </summary>
        public static RoutedUICommand TemplateViewerSourceCommand = new RoutedUICommand("TemplateViewerSource", "TemplateViewerSourceCommand", typeof(Window));
        public static RoutedUICommand TemplateViewerRefreshCommand = new RoutedUICommand("TemplateViewerRefresh", "TemplateViewerRefreshCommand", typeof(Window));
        public static RoutedUICommand BrowserURLCommand = new RoutedUICommand("BrowserURL", "BrowserURLCommand", typeof(Window));
        /// <summary>
        /// Static field initializers run in textual order when the type is first used. No field
        /// here reads another, so reordering or adding declarations has no effect on
        /// initialization.
        /// </summary>
        public static RoutedUICommand SaveCustomControlCommand = new RoutedUICommand("SaveCustomControl", "SaveCustomControlCommand", typeof(Window));
        public static RoutedUICommand MacroEditorCommand = new RoutedUICommand("MacroEditor", "MacroEditorCommand", typeof(Window));
        public static RoutedUICommand DeleteMacrosCommand = new RoutedUICommand("DeleteMacros", "DeleteMacrosCommand", typeof(Window));
        public static RoutedUICommand DataGridSolidFillCommand = new RoutedUICommand("DataGridSolidFill", "DataGridSolidFillCommand", typeof(Window));
        /// <summary>
        /// The Name is "DataGridGradientFillFillCommand", which does not match the field name.
        /// Lookups by Name must use that string.
        /// </summary>
        public static RoutedUICommand DataGridGradientFillCommand = new RoutedUICommand("DataGridGradientFill", "DataGridGradientFillFillCommand", typeof(Window));
        public static RoutedUICommand DataGridImageFillCommand = new RoutedUICommand("DataGridImageFill", "DataGridImageFillCommand", typeof(Window));
        public static RoutedUICommand DataGridClearFillCommand = new RoutedUICommand("DataGridClearFill", "DataGridClearFillCommand", typeof(Window));
        public static RoutedUICommand DataGridSolidFontFillCommand = new RoutedUICommand("DataGridSolidFontFill", "DataGridSolidFontFillCommand", typeof(Window));
        /// <summary>
        /// The Name is "DataGridGradientFillFontFillCommand", which differs from the field
        /// DataGridGradientFontFillCommand.
        /// </summary>
        public static RoutedUICommand DataGridGradientFontFillCommand = new RoutedUICommand("DataGridGradientFontFill", "DataGridGradientFillFontFillCommand", typeof(Window));
        public static RoutedUICommand DataGridImageFontFillCommand = new RoutedUICommand("DataGridImageFontFill", "DataGridImageFontFillCommand", typeof(Window));
        public static RoutedUICommand DataGridClearFontFillCommand = new RoutedUICommand("DataGridClearFontFill", "DataGridClearFontFillCommand", typeof(Window));
        public static RoutedUICommand DataGridFontWeightCommand = new RoutedUICommand("DataGridFontWeight", "DataGridFontWeightCommand", typeof(Window));
        public static RoutedUICommand DataGridFontStyleCommand = new RoutedUICommand("DataGridFontStyle", "DataGridFontStyleCommand", typeof(Window));
        /// <summary>
        /// The field name has no Command suffix, but the Name string does. XAML and code must refer
        /// to the field as DataGridConfigureColumns.
        /// </summary>
        public static RoutedUICommand DataGridConfigureColumns = new RoutedUICommand("DataGridConfigureColumns", "DataGridConfigureColumnsCommand", typeof(Window));
        /// <summary>
        /// Because these fields are public and static, any code in the application can reference
        /// them directly as MainWindow.DataControlPropertiesCommand, for example.
        /// </summary>
        public static RoutedUICommand DataControlPropertiesCommand = new RoutedUICommand("DataControlProperties", "DataControlPropertiesCommand", typeof(Window));
    }
}
