/*
 * A WPF dialog that holds window-placement defaults (view mode, monitor, flags, size, locks,
 * alignment, grid columns and rows) and shows a scaled preview of a column-by-row layout. Each
 * Default_ property reads straight from a control or writes to it, so a caller sets the
 * properties, shows the dialog, and reads them back once OK has set DialogResult to true. The
 * preview is rebuilt by AddPreviewWorkspace in three cases: when the window loads, when a
 * resolution radio button is checked, and when a key is released in the columns box.
 * AddPreviewWorkspace first sizes DesktopPreview and TemplatePreview, then fills TemplatePreview
 * with one 100-unit box per cell. Choosing a view mode only shows or hides the alignment and size
 * groups.
 */
using Microsoft.Win32;
using System;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for dlgWelcome.xaml
    /// </summary>
    public partial class dlgWelcome : Window
    {
        /// <summary>
        /// The getter returns the text of the selected combo item. The setter maps the three known
        /// labels to indices 0, 1 and 2 and shows or hides the alignment and size groups to match.
        /// Any other text falls back to index 0 with both groups collapsed, the same as "Full
        /// Screen".
        /// </summary>
        public string Default_WindowMode
        {
            get
            {
                ComboBoxItem item = cmbDefaultView.SelectedItem as ComboBoxItem;
                return item.Content.ToString();
            }
            set
            {
                switch (value.ToString())
                {
                    case "Full Screen":
                        cmbDefaultView.SelectedIndex = 0;
                        grpAlignment.Visibility = System.Windows.Visibility.Collapsed;
                        grpSize.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    case "Window":
                        cmbDefaultView.SelectedIndex = 1;
                        grpAlignment.Visibility = System.Windows.Visibility.Visible;
                        grpSize.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "Actual Size":
                        cmbDefaultView.SelectedIndex = 2;
                        grpAlignment.Visibility = System.Windows.Visibility.Visible;
                        grpSize.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    default:
                        cmbDefaultView.SelectedIndex = 0;
                        grpAlignment.Visibility = System.Windows.Visibility.Collapsed;
                        grpSize.Visibility = System.Windows.Visibility.Collapsed;
                        break;

                }
                
            }
        }

        /// <summary>
        /// The spinner's value is cast to int on read and assigned unchanged on write.
        /// </summary>
        public int Default_Monitor
        {
            get
            {
                return (int)MonitorSpinner.Value;
            }
            set
            {
                MonitorSpinner.Value = value;
            }
        }

        /// <summary>
        /// Read-only, and not tied to any control: it always returns "Open".
        /// </summary>
        public string Default_ReuseMode
        {
            get
            {
                return "Open";
            }
        }

        /// <summary>
        /// IsChecked is a nullable bool, so this cast throws InvalidOperationException if the
        /// checkbox is ever left in its indeterminate (null) state; the same holds for the other
        /// checkbox-backed properties.
        /// </summary>
        public bool Default_IsPrimary
        {
            get
            {
                return (bool)isPrimary.IsChecked;
            }
            set
            {
                isPrimary.IsChecked = value;
            }
        }

        public bool Default_IsModal
        {
            get
            {
                return (bool)isModal.IsChecked;
            }
            set
            {
                isModal.IsChecked = value;
            }
        }

        public bool Default_IsTopMost
        {
            get
            {
                return (bool)isTopMost.IsChecked;
            }
            set
            {
                isTopMost.IsChecked = value;
            }

        }

        /// <summary>
        /// Width and Height are stored in sliders, and WPF coerces a slider value into the slider's
        /// Minimum to Maximum range, so a value read back can differ from the one written.
        /// </summary>
        public double Default_Width
        {
            get
            {
                return WidthSlider.Value;
            }
            set
            {
                WidthSlider.Value = value;
            }
        }

        public double Default_Height
        {
            get
            {
                return HeightSlider.Value;
            }
            set
            {
                HeightSlider.Value = value;
            }
        }

        /// <summary>
        /// The lock flags interact through the Checked handlers below: checking one lock clears the
        /// other, so at most one dimension stays locked.
        /// </summary>
        public bool Default_LockWidth
        {
            get
            {
                return (bool)cbLockWidth.IsChecked;
            }
            set
            {
                cbLockWidth.IsChecked = value;
            }
        }

        public bool Default_LockHeight
        {
            get
            {
                return (bool)cbLockHeight.IsChecked;
            }
            set
            {
                cbLockHeight.IsChecked = value;
            }
        }

        /// <summary>
        /// Left, Center and Right map to indices 0 to 2, and any other text selects Center (index
        /// 1); Default_VAlign applies the same rule with Middle as its fallback.
        /// </summary>
        public string Default_HAlign
        {
            get
            {
                ComboBoxItem item = cmbhAlign.SelectedItem as ComboBoxItem;
                return item.Content.ToString();
            }
            set
            {
                switch (value.ToString())
                {
                    case "Left":
                        cmbhAlign.SelectedIndex = 0;
                        break;
                    case "Center":
                        cmbhAlign.SelectedIndex = 1;
                        break;
                    case "Right":
                        cmbhAlign.SelectedIndex = 2;
                        break;
                    default:
                        cmbhAlign.SelectedIndex = 1;
                        break;
                }
            }
        }

        public string Default_VAlign
        {
            get
            {
                ComboBoxItem item = cmbvAlign.SelectedItem as ComboBoxItem;
                return item.Content.ToString();
            }
            set
            {
                switch (value.ToString())
                {
                    case "Top":
                        cmbvAlign.SelectedIndex = 0;
                        break;
                    case "Middle":
                        cmbvAlign.SelectedIndex = 1;
                        break;
                    case "Bottom":
                        cmbvAlign.SelectedIndex = 2;
                        break;
                    default:
                        cmbvAlign.SelectedIndex = 1;
                        break;
                }
            }
        }

        /// <summary>
        /// InitializeComponent creates every named control that the properties read, so the
        /// properties can only be used after it runs; the preview itself is built later, in
        /// Window_Loaded.
        /// </summary>
        public dlgWelcome(Boolean isNew)
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            AddPreviewWorkspace();
        }

        public double Columns
        {
            get
            {
                return Convert.ToDouble(this.tColumns.Text);

            }
            set
            {
                this.tColumns.Text = value.ToString();
            }
        }

        public double Rows
        {
            get
            {
                return Convert.ToDouble(this.tRows.Text);

            }
            set
            {
                this.tRows.Text = value.ToString();
            }
        }

        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog, and ShowDialog returns this
        /// value.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void cmbDefaultView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still loading and the initial selection
            // is applied, before grpAlignment exists, so the handler exits early until the groups
            // have been created.
            if (grpAlignment == null)
                return;

            ComboBoxItem item = cmbDefaultView.SelectedItem as ComboBoxItem;
            SizePreviewCanvas(item.Content.ToString()); 
            
        }

        /// <summary>
        /// Checking the width lock hides the width panel, shows the height panel and clears the
        /// height lock. Each lock therefore hides only its own panel and leaves the other dimension
        /// editable.
        /// </summary>
        private void cbLockWidth_Checked(object sender, RoutedEventArgs e)
        {
            spWidth.Visibility = System.Windows.Visibility.Hidden;
            spHeight.Visibility = System.Windows.Visibility.Visible;
            cbLockHeight.IsChecked = false;
        }

        private void cbLockWidth_Unchecked(object sender, RoutedEventArgs e)
        {
            spWidth.Visibility = System.Windows.Visibility.Visible;
        }

        private void cbLockHeight_Checked(object sender, RoutedEventArgs e)
        {
            spHeight.Visibility = System.Windows.Visibility.Hidden;
            spWidth.Visibility = System.Windows.Visibility.Visible;
            cbLockWidth.IsChecked = false;
        }

        private void cbLockHeight_Unchecked(object sender, RoutedEventArgs e)
        {
            spHeight.Visibility = System.Windows.Visibility.Visible;
        }

        #region Resolution Preview Box

        /// <summary>
        /// The order matters: SizeDesktop sets the desktop size, TemplatePreview is matched to it,
        /// and then the boxes are rebuilt. UpdateLayout forces a measure and arrange pass, so the
        /// viewbox rescales right away rather than on the next layout cycle. The null check covers
        /// radio-button events raised during XAML loading, before DesktopPreview exists.
        /// </summary>
        private void AddPreviewWorkspace()
        {
            if (DesktopPreview == null)
                return;

            SizeDesktop();

            TemplatePreview.Width = DesktopPreview.Width;
            TemplatePreview.Height = DesktopPreview.Height;
            

            AddSampleBoxes();
            
            ViewBoxPreview.UpdateLayout();
        }

        /// <summary>
        /// With the current-layout option, the size is columns × 100 by rows × 100. For example, 3
        /// columns and 2 rows give 300 × 200, which matches the 100-unit sample boxes. The preset
        /// options set fixed resolutions. If either text box fails to parse, the method returns
        /// before anything changes, including TemplatePreview's size.
        /// </summary>
        private void SizeDesktop()
        {
            if (DesktopPreview == null)
                return;

            if (rbCurrent.IsChecked == true)
            {
                double cols, rows;
                if (!double.TryParse(tColumns.Text, out cols) || !double.TryParse(tRows.Text, out rows))
                    return;
                DesktopPreview.Width = cols * 100;
                DesktopPreview.Height = rows * 100;
            }
            else if (rbEightBySix.IsChecked == true)
            {
                DesktopPreview.Width = 800;
                DesktopPreview.Height = 600;
            }
            else if (rbTenBySeven.IsChecked == true)
            {
                DesktopPreview.Width = 1024;
                DesktopPreview.Height = 768;
            }
            else if (rbTwelveByTen.IsChecked == true)
            {
                DesktopPreview.Width = 1280;
                DesktopPreview.Height = 1024;
            }
            else if (rbNineteenByTen.IsChecked == true)
            {
                DesktopPreview.Width = 1920;
                DesktopPreview.Height = 1080;
            }

            TemplatePreview.Width = DesktopPreview.Width;
            TemplatePreview.Height = DesktopPreview.Height;
        }

        /// <summary>
        /// Despite its name, this only toggles the alignment and size groups, using the same
        /// mapping as the Default_WindowMode setter. An unknown label shows a message box instead
        /// of falling back to a default.
        /// </summary>
        private void SizePreviewCanvas(string DefaultView)
        {
            if (DefaultView == "Full Screen")
            {
                
                grpAlignment.Visibility = System.Windows.Visibility.Collapsed;
                grpSize.Visibility = System.Windows.Visibility.Collapsed;

            }
            else if (DefaultView == "Window")
            {
                grpAlignment.Visibility = System.Windows.Visibility.Visible;
                grpSize.Visibility = System.Windows.Visibility.Visible;
            }
            else if (DefaultView == "Actual Size")
            {
                grpAlignment.Visibility = System.Windows.Visibility.Visible;
                grpSize.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
                MessageBox.Show("No Mode?");

           
        }

        /// <summary>
        /// Any change of resolution option redraws the whole preview.
        /// </summary>
        private void rbDesktopRes_Checked(object sender, RoutedEventArgs e)
        {
            AddPreviewWorkspace();
        }

        private void tColumns_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            
            try
            {
                if (Convert.ToDouble(tColumns.Text) > 0)
                    AddPreviewWorkspace();

                if (Convert.ToDouble(tRows.Text) > 0)
                    AddPreviewWorkspace();
            }
            catch { }
        }

        /// <summary>
        /// The grid is cleared first so that repeated rebuilds don't pile up boxes or definitions.
        /// The loops step a double counter by 1, so a fractional count rounds up: 2.5 columns gives
        /// i = 0, 1 and 2, which is three columns. A zero or negative count gives none. Each cell
        /// then gets a white Border with a black edge, sized 100 × 100; for example, 3 × 2 gives
        /// six borders filling a 300 × 200 grid. A parse failure is swallowed after the clear,
        /// leaving the preview empty.
        /// </summary>
        private void AddSampleBoxes()
        {
            try
            {
                TemplatePreview.Children.Clear();
                TemplatePreview.ColumnDefinitions.Clear();
                TemplatePreview.RowDefinitions.Clear();
                double  w = Convert.ToDouble(tColumns.Text),
                        h = Convert.ToDouble(tRows.Text);
                        
                for (double i = 0; i < w; i++)
                {
                    TemplatePreview.ColumnDefinitions.Add(new ColumnDefinition());
                }

                for (double i = 0; i < h; i++)
                {
                    TemplatePreview.RowDefinitions.Add(new RowDefinition());
                }

                for (double i = 0; i < w; i++)
                {
                    for (double z = 0; z < h; z++)
                    {
                        Border box = new Border();
                        box.Background = new SolidColorBrush(Colors.White);
                        box.BorderBrush = new SolidColorBrush(Colors.Black);
                        box.BorderThickness = new Thickness(2);

                        Grid.SetColumn(box, (int)i);
                        Grid.SetRow(box, (int)z);

                        box.Width = 100;
                        box.Height = 100;

                        TemplatePreview.Children.Add(box);

                    }
                }
                
            }
            catch
            {
                
            }
        }

        #endregion
    }
}
