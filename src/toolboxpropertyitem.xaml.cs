/*
 * Shows a property inspector for the control selected in the active editor workspace, and rebuilds
 * its panes each time a workspace is assigned. Assigning ActiveWorkSpace picks the first selected
 * control. ShowProperties then collapses every pane, fills a header with the control's type, icon
 * and bound name, and fills the common, data-binding and type-specific grids through
 * AddPropertyRow. Each row pairs a label with a value element bound to a property of the selected
 * control, and some rows add a check box bound to a matching can-modify flag whose changes bubble
 * out as CanModCheckChanged. The corner-radius and border-thickness text boxes also copy the
 * parsed value to the other selected controls and all of their nested children, then take an undo
 * point in the workspace.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

using QwikTouchProControls;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for ToolBoxPropertyItem.xaml
    /// </summary>
    public partial class ToolBoxPropertyItem : UserControl
    {
        #region Members

        /// <summary>
        /// The control whose properties are shown. It is set from the first selected control and
        /// reassigned in ShowProperties when a type check matches. The header and every binding
        /// made in AddPropertyRow take it as their source, so it has to be current before those
        /// methods run.
        /// </summary>
        QTPControl _selectedControl;

        QTPEditorWorkSpace _activeWorkSpace;
        /// <summary>
        /// Assigning the workspace refreshes the whole panel. The setter stores the value, picks
        /// the selected control, then rebuilds the panes, in that order, because ShowProperties and
        /// its helpers read both the workspace and _selectedControl.
        /// </summary>
        public QTPEditorWorkSpace ActiveWorkSpace
        {
            get { return _activeWorkSpace;}
            set
            {
                _activeWorkSpace = value;
                // Must run before ShowProperties, whose header and rows bind to _selectedControl.
                SetSelectedControl();
                ShowProperties();
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Registered with CheckBox as its owner type but raised by this control. It bubbles up
        /// from here, so an ancestor can react whenever a can-modify check box in the panel is
        /// ticked or cleared.
        /// </summary>
        public static readonly RoutedEvent CanModCheckChangedEvent = EventManager.RegisterRoutedEvent("CanModCheckChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CheckBox));

        /// <summary>
        /// CLR wrapper that lets handlers be attached with += or in XAML. It forwards to the
        /// routed-event store of this element.
        /// </summary>
        public event RoutedEventHandler CanModCheckChanged
        {
            add { AddHandler(CanModCheckChangedEvent, value); }
            remove { RemoveHandler(CanModCheckChangedEvent, value); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Takes the first control of the workspace selection as the one to show. When the
        /// workspace returns a null or empty list, it clears _selectedControl and refreshes the
        /// panel straight away.
        /// </summary>
        void SetSelectedControl()
        {
            List<QTPControl> SelectedControls = ActiveWorkSpace.SelectedQTPControls();
            // A null list from the workspace is handled the same way as an empty one.
            if (SelectedControls != null && SelectedControls.Count > 0)
            {
                // When several controls are selected this still takes index 0; ShowProperties then
                // replaces the panes with a message asking for a single control.
                this._selectedControl = SelectedControls[0];
            }
            else
            {
                _selectedControl = null;
                ShowProperties();
            }
        }
        #endregion

        /// <summary>
        /// InitializeComponent loads the XAML that declares the panes, grids, header elements and
        /// macro viewer used by the other methods.
        /// </summary>
        public ToolBoxPropertyItem()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Empty-selection state: resets the header texts, removes the preview icon and hides the
        /// property tab.
        /// </summary>
        private void ClearProperties()
        {
            lType.Text = "No Controls Selected";
            lName.Text = "";
            QTPControlPreviewIcon.Source = null;
            this.PropertiesTab.Visibility = System.Windows.Visibility.Hidden;
        }
        /// <summary>
        /// Rebuilds the panel from the current selection. An empty selection ends in
        /// ClearProperties, and more than one control ends in a "Multiple Controls" header.
        /// Otherwise every pane is collapsed, the header, common and data-binding panes are filled,
        /// and each type-specific pane is filled and shown only when the workspace finds a control
        /// of that type in the selection; the property tab is made visible last.
        /// </summary>
        private void ShowProperties()
        {
            // The empty check looks at the workspace's SelectedElements rather than at the QTP
            // control list fetched below.
            if (ActiveWorkSpace.SelectedElements == null ||
                ActiveWorkSpace.SelectedElements.Count == 0)
            {
                ClearProperties();
                return;
            }
            List<QTPControl> SelectedControls = ActiveWorkSpace.SelectedQTPControls();

            if (SelectedControls == null)
            {
                MessageBox.Show("How can this be null?");
            }

            //Collapse the property panes to start
            CommonPane.Visibility = System.Windows.Visibility.Collapsed;
            DataBindingPane.Visibility = System.Windows.Visibility.Collapsed;
            BorderPane.Visibility = System.Windows.Visibility.Collapsed;
            DataGridPane.Visibility = System.Windows.Visibility.Collapsed;
            TextPane.Visibility = System.Windows.Visibility.Collapsed;
            HeaderTextPane.Visibility = System.Windows.Visibility.Collapsed;
            ImagePane.Visibility = System.Windows.Visibility.Collapsed;
            VideoPane.Visibility = System.Windows.Visibility.Collapsed;
            DateTimePane.Visibility = System.Windows.Visibility.Collapsed;
            WebBrowserPane.Visibility = System.Windows.Visibility.Collapsed;
            TemplateViewerPane.Visibility = System.Windows.Visibility.Collapsed;

            // Two or more controls: the header tells the user to pick one, the tab is hidden and
            // no rows are built, so the panes collapsed above stay collapsed.
            if (SelectedControls.Count > 1)
            {
                this.lType.Text = "Multiple Controls";
                this.lName.Text = " Select a single Control";
                this.QTPControlPreviewIcon.Source = null;
                this.PropertiesTab.Visibility = System.Windows.Visibility.Hidden;
                return;
            }
            else
            {
                // Only a selection that holds a control gives the macro tree a list to show.
                if (SelectedControls.Count > 0)
                {
                    // Points the macro viewer at the selected control's macro definitions, so it
                    // shows that control's macros next to its properties.
                    this.tvMacros.SelectedMacroDefs = SelectedControls[0].QTPMacroDefs;
                }
            }
            // Header first, then the common and data-binding rows. These run for every single
            // selection and bind to _selectedControl as SetSelectedControl left it.
            HeaderProperties();
            CommonProperties();
            DataBindingProperties();

            //Show the property panes relevant to the active control
            QTPControl Control = ActiveWorkSpace.ContainsControl(SelectedControls, "DATAGRID");
            // Each type check below asks the workspace for a control of that type in the
            // selection. On a match it makes that control _selectedControl before filling the
            // pane, so the pane's bindings point at the matching control. The checks run in a
            // fixed order, so a later match becomes the source for every pane filled after it.
            if (Control != null)
            {
                _selectedControl = Control;
                DataGridProperties();
            }

            Control = ActiveWorkSpace.ContainsControl(SelectedControls, "BORDER");
            if (Control != null)
            {
                _selectedControl = Control;
                BorderProperties();
            }
            else
            {
                // No border control, so the border pane stays collapsed.
                this.BorderPane.Visibility = System.Windows.Visibility.Collapsed;
            }

            Control = ActiveWorkSpace.ContainsControl(SelectedControls, "TEXT");
            if (Control != null)
            {
                _selectedControl = Control;
                TextProperties();
            }

            Control = ActiveWorkSpace.ContainsControl(SelectedControls, "HEADERTEXT");
            if (Control != null)
            {
                _selectedControl = Control;
                HeaderTextProperties();
            }


            Control = ActiveWorkSpace.ContainsControl(SelectedControls, "IMAGE");
            if (Control != null)
            {
                _selectedControl = Control;
                ImageProperties();
            }

            Control = ActiveWorkSpace.ContainsControl(SelectedControls, "VIDEO");
            if (Control != null)
            {
                _selectedControl = Control;
                VideoProperties();
            }

            // A DATETIME control also gets the header-text pane, so its text, font and stroke rows
            // appear next to the date/time rows.
            Control = ActiveWorkSpace.ContainsControl(SelectedControls, "DATETIME");
            if (Control != null)
            {
                _selectedControl = Control;
                HeaderTextProperties();
                DateTimeProperties();
            }

            Control = ActiveWorkSpace.ContainsControl(SelectedControls, "TEMPLATEVIEWER");
            if (Control != null)
            {
                _selectedControl = Control;
                TemplateViewerProperties();
            }

            Control = ActiveWorkSpace.ContainsControl(SelectedControls, "WEBBROWSER");
            if (Control != null)
            {
                _selectedControl = Control;
                WebBrowserProperties();
            }
            // Made visible only after all panes are filled, so the tab appears with its rows
            // already built.
            this.PropertiesTab.Visibility = System.Windows.Visibility.Visible;
        }
        /// <summary>
        /// Fills the header: the type label, a name label bound to the control's Name so that
        /// renames show at once, and an icon picked from the upper-cased type. Returns without
        /// change when no control is selected.
        /// </summary>
        private void HeaderProperties()
        {
            if (_selectedControl == null)
            {
                return;
            }

            lType.Text = _selectedControl.Type;

            // The PropertyChanged trigger sets when edits are pushed back to the source; for a
            // TextBlock the binding mainly carries changes of Name into the label.
            Binding bind_name = new Binding();
            bind_name.Source = _selectedControl;
            bind_name.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            bind_name.Path = new PropertyPath("Name");
            lName.SetBinding(TextBlock.TextProperty, bind_name);

            // Matching ignores case because the type is upper-cased. For example, "Image" and
            // "IMAGE" both select the image icon, and ABROWSER shares the WEBBROWSER icon.
            switch (lType.Text.ToUpper())
            {
                case "BORDER":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/ToolBox_Border.png", UriKind.Relative));
                    break;
                case "TEXT":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/ToolBox_PlainText.png", UriKind.Relative));
                    break;
                case "HEADERTEXT":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/ToolBox_Text.png", UriKind.Relative));
                    break;
                case "GROUP":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/Group32x32.png", UriKind.Relative));
                    break;
                case "IMAGE":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/Toolbox_Image.png", UriKind.Relative));
                    break;
                case "VIDEO":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/Toolbox_Video.png", UriKind.Relative));
                    break;
                case "DATETIME":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/Toolbox_DateTime.png", UriKind.Relative));
                    break;
                case "PROGRAMWINDOW":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/Toolbox_ProgramWindow.png", UriKind.Relative));
                    break;
                case "EXCLUDEWINDOW":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/Toolbox_ExcludeWindow.png", UriKind.Relative));
                    break;
                case "TEMPLATEVIEWER":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/Toolbox_SubTemplate32x32.png", UriKind.Relative));
                    break;
                case "WEBBROWSER":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/InternetExplorer32x32.png", UriKind.Relative));
                    break;
                case "ABROWSER":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/InternetExplorer32x32.png", UriKind.Relative));
                    break;
                case "VLCPLAYER":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/VLCPlayer32x32.png", UriKind.Relative));
                    break;
                case "DATAGRID":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/DataGrid32x32.png", UriKind.Relative));
                    break;
                case "DATALIST":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/DataList32x32.png", UriKind.Relative));
                    break;
                case "DATAVIEW":
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/DataView32x32.png", UriKind.Relative));
                    break;
                // An unknown type shows a message that names it, then falls back to a generic
                // border icon so the header still has a picture.
                default:
                    MessageBox.Show("No Type Icon : " + lType.Text);
                    QTPControlPreviewIcon.Source = new BitmapImage(new Uri("/Icons/Border24x24.png", UriKind.Relative));
                    break;

            }
        }
        /// <summary>
        /// Rebuilds the Common grid from scratch. Both children and row definitions are cleared
        /// because AddPropertyRow appends a row and places every element in the last one, so
        /// leftovers from an earlier selection would push the new rows down.
        /// </summary>
        private void CommonProperties()
        {
            this.CommonPane.Visibility = System.Windows.Visibility.Visible;
            this.CommonGrid.Children.Clear();
            this.CommonGrid.RowDefinitions.Clear();

            // Of the common rows only Name is an editable text box; the others are display-only
            // text blocks or locked check boxes.
            AddPropertyRow("Id", "Id", "TextBlock", System.Windows.Visibility.Visible, CommonGrid, false, "");
            AddPropertyRow("Name", "Name", "TextBox", System.Windows.Visibility.Visible, CommonGrid, false, "");
            AddPropertyRow("Z-Index", "ZIndex", "TextBlock", System.Windows.Visibility.Visible, CommonGrid, false, "");
            AddPropertyRow("Angle", "Angle", "TextBlock", System.Windows.Visibility.Visible, CommonGrid, false, "");

            // Both flags use the CHECKBOX kind, which only mirrors the value and takes no clicks.
            AddPropertyRow("Drag Handle", "isDragHandle", "CheckBox", System.Windows.Visibility.Visible, CommonGrid, false, "");
            AddPropertyRow("Hit Test", "isHitTest", "CheckBox", System.Windows.Visibility.Visible, CommonGrid, false, "");

            AddPropertyRow("Height", "Height", "TextBlock", System.Windows.Visibility.Visible, CommonGrid, false, "");
            AddPropertyRow("Width", "Width", "TextBlock", System.Windows.Visibility.Visible, CommonGrid, false, "");
            // Drop Shadow and Opacity are the only common rows with CanDisable set, so only they
            // get a can-modify check box, bound to CanModDropShadow and CanModOpacity.
            AddPropertyRow("Drop Shadow", "DropShadow", "QTPDropShadow", System.Windows.Visibility.Visible, CommonGrid, true, "CanModDropShadow");
            AddPropertyRow("Opacity", "Opacity", "TextBlock", System.Windows.Visibility.Visible, CommonGrid, true, "CanModOpacity");
            


            this.CommonPane.Visibility = System.Windows.Visibility.Visible;
            // Each pane method called after this one in ShowProperties sets its own pane selected
            // in turn.
            this.CommonPane.IsSelected = true;
        }
        /// <summary>
        /// Read-only rows for the data source file, data path and string format of the control.
        /// None of them gets a can-modify check box.
        /// </summary>
        private void DataBindingProperties()
        {
            this.DataBindingPane.Visibility = System.Windows.Visibility.Visible;
            this.DataBindingGrid.Children.Clear();
            this.DataBindingGrid.RowDefinitions.Clear();
            AddPropertyRow("Data Source", "DataSourceFileName", "TextBlock", System.Windows.Visibility.Visible, DataBindingGrid, false, "");
            AddPropertyRow("Data Path", "DataPath", "TextBlock", System.Windows.Visibility.Visible, DataBindingGrid, false, "");
            AddPropertyRow("Data Format", "StringFormat", "TextBlock", System.Windows.Visibility.Visible, DataBindingGrid, false, "");
            this.DataBindingPane.Visibility = System.Windows.Visibility.Visible;
            this.DataBindingPane.IsSelected = true;
        }
        /// <summary>
        /// Read-only rows for data-grid selection mode and fonts, with no can-modify check boxes.
        /// Clearing first works the same way as in CommonProperties.
        /// </summary>
        private void DataGridProperties()
        {
            this.DataGridGrid.Children.Clear();
            this.DataGridGrid.RowDefinitions.Clear();
            AddPropertyRow("Selection Mode", "SelectionMode", "TextBlock", System.Windows.Visibility.Visible, DataGridGrid, false, "");
            AddPropertyRow("Header FontFamily", "HeaderFontFamily", "TextBlock", System.Windows.Visibility.Visible, DataGridGrid, false, "");
            AddPropertyRow("Header FontWeight", "HeaderFontWeight", "TextBlock", System.Windows.Visibility.Visible, DataGridGrid, false, "");
            AddPropertyRow("Row FontWeight", "RowFontWeight", "TextBlock", System.Windows.Visibility.Visible, DataGridGrid, false, "");
            AddPropertyRow("Alt Row FontWeight", "AltRowFontWeight", "TextBlock", System.Windows.Visibility.Visible, DataGridGrid, false, "");

            this.DataGridPane.Visibility = System.Windows.Visibility.Visible;
            this.DataGridPane.IsSelected = true;

        }

        /// <summary>
        /// Border rows: background and border colour shown as swatches, and corner radius and
        /// thickness as text boxes whose key handlers copy edits to the rest of the selection.
        /// Every row has a can-modify flag, except when the header type is GROUP.
        /// </summary>
        private void BorderProperties()
        {
            this.BorderGrid.Children.Clear();
            this.BorderGrid.RowDefinitions.Clear();
            AddPropertyRow("Background", "Background", "QTPGradient", System.Windows.Visibility.Visible, BorderGrid, true, "CanModBackground");
            AddPropertyRow("Border Color", "BorderColor", "QTPGradient", System.Windows.Visibility.Visible, BorderGrid, true, "CanModBorderColor");
            // For a text box row, the value field is enabled only while the row's can-modify box
            // is ticked.
            AddPropertyRow("Corner Radius", "CornerRadius", "TextBox", System.Windows.Visibility.Visible, BorderGrid, true, "CanModCornerRadius");
            AddPropertyRow("Border Thickness", "BorderThickness", "TextBox", System.Windows.Visibility.Visible, BorderGrid, true, "CanModBorderThickness");
            this.BorderPane.Visibility = System.Windows.Visibility.Visible;
            this.BorderPane.IsSelected = true;
        }

        /// <summary>
        /// Text rows, each paired with a flag named after its property, for example FontSize with
        /// CanModFontSize. Font Family uses the QTPFontFamily property but the TextBlock kind, so
        /// it is shown as text.
        /// </summary>
        private void TextProperties()
        {
            this.TextGrid.Children.Clear();
            this.TextGrid.RowDefinitions.Clear();
            AddPropertyRow("Text", "Text", "TextBlock", System.Windows.Visibility.Visible, TextGrid, true, "CanModText");
            AddPropertyRow("Font Family", "QTPFontFamily", "TextBlock", System.Windows.Visibility.Visible, TextGrid, true, "CanModQTPFontFamily");
            AddPropertyRow("Font Size", "FontSize", "TextBlock", System.Windows.Visibility.Visible, TextGrid, true, "CanModFontSize");
            AddPropertyRow("Font Weight", "FontWeight", "TextBlock", System.Windows.Visibility.Visible, TextGrid, true, "CanModFontWeight");
            AddPropertyRow("Font Style", "FontStyle", "TextBlock", System.Windows.Visibility.Visible, TextGrid, true, "CanModFontStyle");
            AddPropertyRow("Text Alignment", "TextAlignment", "TextBlock", System.Windows.Visibility.Visible, TextGrid, true, "CanModTextAlignment");
            AddPropertyRow("Font Color", "FontColor", "QTPGradient", System.Windows.Visibility.Visible, TextGrid, true, "CanModFontColor");
            AddPropertyRow("Text Wrapping", "TextWrapping", "TextBlock", System.Windows.Visibility.Visible, TextGrid, true, "CanModTextWrapping");

            this.TextPane.Visibility = System.Windows.Visibility.Visible;
            this.TextPane.IsSelected = true;
        }
        /// <summary>
        /// Same layout as the text pane without size, alignment and wrapping, plus stroke colour
        /// and stroke thickness.
        /// </summary>
        private void HeaderTextProperties()
        {
            this.HeaderTextGrid.Children.Clear();
            this.HeaderTextGrid.RowDefinitions.Clear();
            AddPropertyRow("Text", "Text", "TextBlock", System.Windows.Visibility.Visible, HeaderTextGrid, true, "CanModText");
            AddPropertyRow("Font Family", "QTPFontFamily", "TextBlock", System.Windows.Visibility.Visible, HeaderTextGrid, true, "CanModQTPFontFamily");
            AddPropertyRow("Font Weight", "FontWeight", "TextBlock", System.Windows.Visibility.Visible, HeaderTextGrid, true, "CanModFontWeight");
            AddPropertyRow("Font Style", "FontStyle", "TextBlock", System.Windows.Visibility.Visible, HeaderTextGrid, true, "CanModFontStyle");
            AddPropertyRow("Font Color", "FontColor", "QTPGradient", System.Windows.Visibility.Visible, HeaderTextGrid, true, "CanModFontColor");
            AddPropertyRow("Stroke Color", "FontStrokeColor", "QTPGradient", System.Windows.Visibility.Visible, HeaderTextGrid, true, "CanModFontStrokeColor");
            AddPropertyRow("Stroke Thickness", "FontStrokeThickness", "TextBlock", System.Windows.Visibility.Visible, HeaderTextGrid, true, "CanModFontStrokeThickness");

            this.HeaderTextPane.Visibility = System.Windows.Visibility.Visible;
            this.HeaderTextPane.IsSelected = true;
        }
        /// <summary>
        /// Image source and stretch rows, each with its can-modify flag.
        /// </summary>
        private void ImageProperties()
        {
            ImageGrid.Children.Clear();
            ImageGrid.RowDefinitions.Clear();
            AddPropertyRow("Image Source", "ImageSource", "TextBlock", System.Windows.Visibility.Visible, ImageGrid, true, "CanModImageSource");
            AddPropertyRow("Stretch", "ImageStretch", "TextBlock", System.Windows.Visibility.Visible, ImageGrid, true, "CanModImageStretch");

            this.ImagePane.Visibility = System.Windows.Visibility.Visible;
            this.ImagePane.IsSelected = true;
        }
        /// <summary>
        /// A single video source row with its can-modify flag.
        /// </summary>
        private void VideoProperties()
        {
            VideoGrid.Children.Clear();
            VideoGrid.RowDefinitions.Clear();
            AddPropertyRow("Video Source", "VideoSource", "TextBlock", System.Windows.Visibility.Visible, VideoGrid, true, "CanModVideoSource");

            this.VideoPane.Visibility = System.Windows.Visibility.Visible;
            this.VideoPane.IsSelected = true;
        }
        /// <summary>
        /// Only the format row can be toggled; offset and offset type are display-only.
        /// </summary>
        private void DateTimeProperties()
        {
            DateTimeGrid.Children.Clear();
            DateTimeGrid.RowDefinitions.Clear();
            AddPropertyRow("Date/Time Format", "DateTimeFormat", "TextBlock", System.Windows.Visibility.Visible, DateTimeGrid, true, "CanModDateTimeFormat");
            AddPropertyRow("Offset", "DateTimeOffset", "TextBlock", System.Windows.Visibility.Visible, DateTimeGrid, false, "");
            AddPropertyRow("Offset Type", "DateTimeOffsetType", "TextBlock", System.Windows.Visibility.Visible, DateTimeGrid, false, "");

            this.DateTimePane.Visibility = System.Windows.Visibility.Visible;
            this.DateTimePane.IsSelected = true;
        }
        /// <summary>
        /// A single read-only row showing the viewer's template source.
        /// </summary>
        private void TemplateViewerProperties()
        {
            TemplateViewerGrid.Children.Clear();
            TemplateViewerGrid.RowDefinitions.Clear();
            AddPropertyRow("Source", "TemplateViewerSource", "TextBlock", System.Windows.Visibility.Visible, TemplateViewerGrid, false, "");
            
            this.TemplateViewerPane.Visibility = System.Windows.Visibility.Visible;
            this.TemplateViewerPane.IsSelected = true;
        }
        /// <summary>
        /// A single read-only row showing the browser URL.
        /// </summary>
        private void WebBrowserProperties()
        {
            WebBrowserGrid.Children.Clear();
            WebBrowserGrid.RowDefinitions.Clear();
            AddPropertyRow("URL", "WebBrowserURL", "TextBlock", System.Windows.Visibility.Visible, WebBrowserGrid, false, "");

            this.WebBrowserPane.Visibility = System.Windows.Visibility.Visible;
            this.WebBrowserPane.IsSelected = true;
        }
        private void Common()
        {

        }
        /// <summary>
        /// Appends one row to TargetGrid. Column 0 holds an optional can-modify check box, column 1
        /// a white-backed label, and column 2 a value element of the kind named by Type, bound to
        /// Property on _selectedControl. Each element is placed at RowDefinitions.Count - 1, so the
        /// row definition must be added first. Type is upper-cased before matching, and a kind not
        /// in the switch gives a label with no value element.
        /// </summary>
        private void AddPropertyRow(string DisplayName, string Property, string Type, 
                                    Visibility ShowItem, Grid TargetGrid, 
                                    bool CanDisable, string CanModProp)
        {

            // Added before anything else so that Count - 1 points at this new row.
            TargetGrid.RowDefinitions.Add(new RowDefinition());

            CheckBox CanModControl = null;
            // The check box is made only for toggleable properties and only when the header type
            // is not GROUP. The type is read from lType, so HeaderProperties has to run first.
            if (CanDisable && (lType.Text.ToUpper() != "GROUP"))
            {
                CanModControl = new CheckBox();
                CanModControl.ToolTip = "Property is Enabled";
                // Both handlers raise CanModCheckChanged on every change of IsChecked, including
                // changes pushed in from the bound flag.
                CanModControl.Checked += new RoutedEventHandler(chkIsEnabled_Checked);
                CanModControl.Unchecked += new RoutedEventHandler(chkIsEnabled_Unchecked);
                Binding bCanModControl = new Binding();
                bCanModControl.Source = _selectedControl;
                bCanModControl.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                bCanModControl.Path = new PropertyPath(CanModProp);
                // NotifyOnSourceUpdated makes SourceUpdated fire when a click writes the flag back
                // to the control, and PropertyEdited then takes an undo point.
                bCanModControl.NotifyOnSourceUpdated = true;
                CanModControl.SourceUpdated += PropertyEdited;
                CanModControl.SetBinding(CheckBox.IsCheckedProperty, bCanModControl);

                Grid.SetColumn(CanModControl, 0);
                Grid.SetRow(CanModControl, TargetGrid.RowDefinitions.Count - 1);
                TargetGrid.Children.Add(CanModControl);
            }
            Border DisplayNameHolder = new Border();
            DisplayNameHolder.Visibility = ShowItem;
            DisplayNameHolder.Background = new SolidColorBrush(Colors.White);
            DisplayNameHolder.BorderThickness = new Thickness(1);

            TextBlock DisplayNameText = new TextBlock(); 
            DisplayNameText.Text = DisplayName;
            Grid.SetRow(DisplayNameHolder, TargetGrid.RowDefinitions.Count - 1);
            // Row height follows visibility: 25 pixels for a shown row and 0 for a hidden one, so
            // a hidden property takes no space but keeps its row index.
            if (ShowItem == System.Windows.Visibility.Visible)
            {
                TargetGrid.RowDefinitions[TargetGrid.RowDefinitions.Count - 1].Height = new GridLength(25);
            }
            else
            {
                TargetGrid.RowDefinitions[TargetGrid.RowDefinitions.Count - 1].Height = new GridLength(0);
            }
            Grid.SetColumn(DisplayNameHolder, 1);
            DisplayNameHolder.Child = DisplayNameText;
            TargetGrid.Children.Add(DisplayNameHolder);

            // Shared binding for the plain kinds. The gradient, font-family and drop-shadow kinds
            // build their own bindings because they need a converter.
            Binding bind_property = new Binding();
            bind_property.Source = _selectedControl;
            bind_property.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            bind_property.Path = new PropertyPath(Property);
            bind_property.NotifyOnSourceUpdated = true;

            switch (Type.ToUpper())
            {
                // Display-only value. The same binding feeds the tooltip, so hovering shows the
                // whole value.
                case "TEXTBLOCK":
                    TextBlock tbProperty = new TextBlock();
                    tbProperty.Visibility = ShowItem;
                    tbProperty.SetBinding(TextBlock.TextProperty, bind_property);
                    tbProperty.SetBinding(TextBox.ToolTipProperty, bind_property);
                    Grid.SetRow(tbProperty, TargetGrid.RowDefinitions.Count - 1);
                    Grid.SetColumn(tbProperty, 2);
                    TargetGrid.Children.Add(tbProperty);
                    break;
                // Editable value. TextBox.Text binds two-way by default, so with the
                // PropertyChanged trigger every keystroke writes straight to the selected control.
                case "TEXTBOX":
                    TextBox tbox = new TextBox();
                    tbox.Visibility = ShowItem;
                    tbox.SetBinding(TextBox.TextProperty, bind_property);
                    Grid.SetRow(tbox, TargetGrid.RowDefinitions.Count - 1);
                    Grid.SetColumn(tbox, 2);
                    // The enabled state follows IsChecked of this row's can-modify check box.
                    Binding bEnabled = new Binding();
                    bEnabled.Source = CanModControl;
                    bEnabled.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    bEnabled.Path = new PropertyPath("IsChecked");
                    tbox.SetBinding(TextBox.IsEnabledProperty, bEnabled);
                    TargetGrid.Children.Add(tbox);
                    // A Name edit takes an undo point through SourceUpdated. Corner radius and
                    // border thickness instead get key handlers that also copy the value to the
                    // rest of the selection.
                    if (Property == "Name")
                    {
                        tbox.SourceUpdated += PropertyEdited;
                    }
                    if (Property == "CornerRadius")
                    {
                        tbox.PreviewKeyUp += new KeyEventHandler(tboxCornerRadius_PreviewKeyUp);
                    }
                    if(Property == "BorderThickness")
                    {
                        tbox.PreviewKeyUp += new KeyEventHandler(tboxBorderThickness_PreviewKeyUp);
                    }
                    break;
                case "CHECKBOX":
                    CheckBox chkProperty = new CheckBox();
                    chkProperty.Visibility = ShowItem;
                    chkProperty.SetBinding(CheckBox.IsCheckedProperty, bind_property);
                    Grid.SetRow(chkProperty, TargetGrid.RowDefinitions.Count - 1);
                    Grid.SetColumn(chkProperty, 2);
                    // Disabled and not hit-testable, so the box shows the flag but cannot be
                    // clicked.
                    chkProperty.IsEnabled = false;
                    chkProperty.IsHitTestVisible = false;
                    chkProperty.HorizontalAlignment = HorizontalAlignment.Left;
                    TargetGrid.Children.Add(chkProperty);

                    break;
                // A 25 by 25 swatch whose background is the property converted to a brush. The
                // converter is given the media folder from the application settings.
                case "QTPGRADIENT":
                    Border gradProperty = new Border();
                    gradProperty.Width = 25;
                    gradProperty.Height = 25;
                    Binding grad_property = new Binding();
                    grad_property.Source = _selectedControl;
                    grad_property.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    grad_property.Path = new PropertyPath(Property);
                    grad_property.Converter = new QTPColorConverter(Properties.Settings.Default.MediaFolder);
                    gradProperty.SetBinding(Border.BackgroundProperty, grad_property);
                    Grid.SetRow(gradProperty, TargetGrid.RowDefinitions.Count - 1);
                    Grid.SetColumn(gradProperty, 2);
                    TargetGrid.Children.Add(gradProperty);
                    break;
                case "QTPFONTFAMILY":
                    ComboBox cmbProperty = new ComboBox();
                    cmbProperty.ItemsSource = System.Windows.Media.Fonts.SystemFontFamilies;
                    // An alpha of 1 out of 255 gives an almost fully transparent grey background.
                    cmbProperty.Background = new SolidColorBrush(Color.FromArgb(0x1, 0x80, 0x80, 0x80));
                    cmbProperty.Height = 25;
                    Binding cmb_property = new Binding();
                    cmb_property.Source = _selectedControl;
                    cmb_property.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    cmb_property.Path = new PropertyPath(Property);
                    // The converter maps the stored font family to and from the SystemFontFamilies
                    // items in the list.
                    cmb_property.Converter = new QTPFontFamilyConverter();
                    cmbProperty.SetBinding(ComboBox.SelectedItemProperty, cmb_property);
                    Grid.SetRow(cmbProperty, TargetGrid.RowDefinitions.Count - 1);
                    Grid.SetColumn(cmbProperty, 2);
                    TargetGrid.Children.Add(cmbProperty);
                    break;
                // A 20 by 20 white box with a black outline, whose Effect is the control's drop
                // shadow after conversion, as a preview.
                case "QTPDROPSHADOW":
                    Border ddEffectedProperty = new Border();
                    ddEffectedProperty.Width = 20;
                    ddEffectedProperty.Height = 20;
                    ddEffectedProperty.Background = new SolidColorBrush(Colors.White);
                    ddEffectedProperty.BorderBrush = new SolidColorBrush(Colors.Black);
                    ddEffectedProperty.BorderThickness = new Thickness(1);
                    Binding ddEffect_property = new Binding();
                    ddEffect_property.Source = _selectedControl;
                    ddEffect_property.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    ddEffect_property.Path = new PropertyPath(Property);
                    ddEffect_property.Converter = new DropShadowConverter();
                    ddEffectedProperty.SetBinding(Border.EffectProperty, ddEffect_property);
                    Grid.SetRow(ddEffectedProperty, TargetGrid.RowDefinitions.Count - 1);
                    Grid.SetColumn(ddEffectedProperty, 2);
                    TargetGrid.Children.Add(ddEffectedProperty);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Clearing and ticking raise the same bubbling event from this control. The args carry no
        /// checked state and no reference to the check box.
        /// </summary>
        void chkIsEnabled_Unchecked(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(ToolBoxPropertyItem.CanModCheckChangedEvent);
            this.RaiseEvent(arg);
        }
        /// <summary>
        /// Counterpart of the unchecked handler. A tick raises the same event.
        /// </summary>
        void chkIsEnabled_Checked(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs arg = new RoutedEventArgs(ToolBoxPropertyItem.CanModCheckChangedEvent);
            this.RaiseEvent(arg);
        }


        /// <summary>
        /// An edit of the name or of a can-modify check box leaves the template unsaved and takes
        /// an undo point, as ribbon edits do.
        /// </summary>
        private void PropertyEdited(object sender, DataTransferEventArgs e)
        {
            ActiveWorkSpace.CreateUndoPoint();
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void tboxTop_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            TextBox tbox = sender as TextBox;
            
            _selectedControl.OriginalTop = Convert.ToInt16(tbox.Text);
        }

        private void tboxLeft_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            TextBox tbox = sender as TextBox;

            _selectedControl.OriginalLeft = Convert.ToInt16(tbox.Text);
        }

        /// <summary>
        /// Parses the text as one number for all corners, or four comma-separated numbers in
        /// top-left, top-right, bottom-right, bottom-left order, then applies it to the selection.
        /// For example "6" gives 6 on each corner, and "4,4,0,0" rounds only the top corners. Text
        /// that fails to convert, including two or three values, returns before any control changes
        /// or an undo point is taken. Values after the fourth are ignored.
        /// </summary>
        private void tboxCornerRadius_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            TextBox tbox = sender as TextBox;

            CornerRadius cr = new CornerRadius();
            try
            {
                string[] values = tbox.Text.Split(',');
                cr = new CornerRadius(Convert.ToDouble(values[0]));
                if (values.Length > 1)
                {
                    double topleft =     Convert.ToDouble(values[0]);
                    double topright =    Convert.ToDouble(values[1]);
                    double bottomright = Convert.ToDouble(values[2]);
                    double bottomleft =  Convert.ToDouble(values[3]);

                    cr = new CornerRadius(topleft, topright, bottomright, bottomleft);
                }
            }
            catch (Exception)
            {
                return;
            }

            foreach (QTPControl ctrl in ActiveWorkSpace.SelectedQTPControls())
            {
                // The selected control is skipped because its own text box binding already writes
                // CornerRadius. The other selected controls get the value here.
                if (ctrl != _selectedControl)
                {
                    ctrl.CornerRadius = cr;
                }
                // Children of every selected control, the selected one included, get the value
                // through UpdateRadius.
                if (ctrl.QTChildren != null)
                {
                    UpdateRadius(ctrl.QTChildren, cr);
                }
            }
            // One undo point per key release whose text parsed.
            ActiveWorkSpace.CreateUndoPoint();
        }
        /// <summary>
        /// Depth-first walk that sets the radius on each child, and through recursion on all
        /// descendants. A null child list ends that branch.
        /// </summary>
        private void UpdateRadius(List<QTPControl> QTChildren, CornerRadius Value)
        {
            foreach (QTPControl ctrl in QTChildren)
            {
                ctrl.CornerRadius = Value;
                if (ctrl.QTChildren != null)
                {
                    UpdateRadius(ctrl.QTChildren, Value);
                }
            }
        }

        /// <summary>
        /// Same flow as the corner-radius handler, with a Thickness in left, top, right, bottom
        /// order. Here a failed conversion does not return; t keeps whatever was built before the
        /// step that threw. For example, "2" builds a uniform thickness of 2, then throws on the
        /// missing second value, so 2 goes on every side. "1,2,3,4" gives left 1, top 2, right 3,
        /// bottom 4. Text that does not convert at all leaves t at zero.
        /// </summary>
        private void tboxBorderThickness_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            TextBox tbox = sender as TextBox;

            System.Windows.Thickness t = new Thickness();
            try
            {
                string[] values = tbox.Text.Split(',');
                t = new Thickness(Convert.ToDouble(values[0]));

                double left = Convert.ToDouble(values[0]);
                double top = Convert.ToDouble(values[1]);
                double right = Convert.ToDouble(values[2]);
                double bottom = Convert.ToDouble(values[3]);

                t = new Thickness(left, top, right, bottom);
            }
            catch (Exception)
            {
            }
            // Unlike the radius handler, this loop and the undo point run after a failed
            // conversion too, and apply whatever t holds.
            foreach (QTPControl ctrl in ActiveWorkSpace.SelectedQTPControls())
            {
                // The selected control is skipped because its own text box binding already writes
                // BorderThickness.
                if (ctrl != _selectedControl)
                {
                    ctrl.BorderThickness = t;
                }
                if (ctrl.QTChildren != null)
                {
                    UpdateThickness(ctrl.QTChildren, t);
                }
            }
            ActiveWorkSpace.CreateUndoPoint();

        }
        /// <summary>
        /// Recursive counterpart of UpdateRadius: it sets BorderThickness on each child and all its
        /// descendants, and stops at a null child list.
        /// </summary>
        private void UpdateThickness(List<QTPControl> QTChildren, Thickness Value)
        {
            foreach (QTPControl ctrl in QTChildren)
            {
                ctrl.BorderThickness = Value;
                if (ctrl.QTChildren != null)
                {
                    UpdateThickness(ctrl.QTChildren, Value);
                }
            }
        }

    }                
}
