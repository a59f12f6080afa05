/*
 * Runs a modal dialog for building a linear or radial gradient from a list of colour stops,
 * showing a live preview and exposing the result through SelectedGradient. On load, the dialog
 * binds its text boxes to the QTPGradient, picks the radio button from its Type and fills the stop
 * panel from its saved stops. After every edit, SetPreviewColor is the single point that rebuilds
 * both the preview brush and the gradient's stop list from the stop controls in spGradientStops.
 * That panel is therefore the working state, and the QTPGradient mirrors it after each refresh.
 * Callers pass in the colours offered by the nested colour picker, then read SelectedGradient when
 * ShowDialog returns true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel;
using ColorPickerControl;
using System.Windows.Controls.Primitives;
using QwikTouchProControls;

namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for GradientPickerDialog.xaml
    /// </summary>
    public partial class GradientPickerDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so stop ids keep counting across every dialog instance in the process rather
        /// than restarting at 1 per dialog.
        /// </summary>
        private static int idCount = 1;
        private List<Color> _currentColors;
        /// <summary>
        /// Step applied by the start and end point arrow buttons; the origin arrows use a fixed
        /// 0.01 instead.
        /// </summary>
        private static double increment = 0.1;

        public QTPGradient SelectedGradient
        {
            get { return thisQTPGradient; }
            set { thisQTPGradient = value; }
        }

        /// <summary>
        /// Holds the gradient that is being edited; SetPreviewColor recreates it if it is ever
        /// null.
        /// </summary>
        private QTPGradient thisQTPGradient = new QTPGradient();

        public GradientPickerDialog(List<Color> CurrentColors)
        {
            InitializeComponent();
            // Kept so that each stop control and the add-stop colour picker can offer the same
            // colour list.
            _currentColors = CurrentColors;
                       
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetBindings();
            SetStops();
            // A gradient with no stops yet starts from the default white-to-grey pair.
            if (thisQTPGradient.GradientStops == null) AddDefaultStop();
        }

        /// <summary>
        /// Recreates one stop control per saved stop, in list order, after clearing the panel, so
        /// calling it again replaces the stops instead of duplicating them.
        /// </summary>
        private void SetStops()
        {
            if(thisQTPGradient == null || thisQTPGradient.GradientStops == null)
                return; 
            spGradientStops.Children.Clear();
            foreach(QTPGradientStop gs in thisQTPGradient.GradientStops)
            {
                SetGradientStop(gs.GradientColor, gs.Offset);
            }
        }

        /// <summary>
        /// Text boxes are bound straight to the gradient's properties, so typed values change the
        /// model directly; the arrow buttons change the same properties.
        /// </summary>
        private void SetBindings()
        {
            tStartPoint1.SetBinding(TextBox.TextProperty, CreateBinding(thisQTPGradient, "StartPoint1"));
            tStartPoint2.SetBinding(TextBox.TextProperty, CreateBinding(thisQTPGradient, "StartPoint2"));
            tEndPoint1.SetBinding(TextBox.TextProperty, CreateBinding(thisQTPGradient, "EndPoint1"));
            tEndPoint2.SetBinding(TextBox.TextProperty, CreateBinding(thisQTPGradient, "EndPoint2"));

            tOriginX.SetBinding(TextBox.TextProperty, CreateBinding(thisQTPGradient, "OriginX"));
            tOriginY.SetBinding(TextBox.TextProperty, CreateBinding(thisQTPGradient, "OriginY"));

            // Any Type other than "RADIAL", including null, selects linear mode.
            if (thisQTPGradient.Type == "RADIAL") rbRadial.IsChecked = true;
            else rbLinear.IsChecked = true;
        }

        private void AddDefaultStop()
        {
            SetGradientStop(Colors.White, 0);
            SetGradientStop(Colors.LightGray, 1);
        }

        private void thisStop_CopyStopChanged(object sender, RoutedEventArgs e)
        {
            GradientPickerStop StopToCopy = sender as GradientPickerStop;

            // Only the copy's colour and offset are used; SetGradientStop builds the control that
            // actually enters the panel, so the duplicate is appended at the end with the same
            // offset as the original.
            GradientPickerStop thisStop = new GradientPickerStop(_currentColors);
            thisStop.Offset = StopToCopy.Offset;
            thisStop.GradientColor = StopToCopy.GradientColor;
            thisStop.id = idCount.ToString();
            idCount++;
            SetGradientStop(thisStop.GradientColor, thisStop.Offset);

            // Marks the routed event handled so it stops here instead of bubbling further.
            e.Handled = true;
        }

        private void rbLinear_Checked(object sender, RoutedEventArgs e)
        {
            // The Checked event can be raised while the XAML is still loading, before this panel
            // field is assigned; returning early avoids a null reference then.
            if (spLinearOptions == null) return;
            spLinearOptions.Visibility = Visibility.Visible;
            spRadialOptions.Visibility = Visibility.Collapsed;
            // A radius of 15 gives rounded corners, while 999 in radial mode is large enough to
            // make the preview look circular.
            bPreview.CornerRadius = new CornerRadius(15);
            
            SetPreviewColor();
        }

        private void rbRadial_Checked(object sender, RoutedEventArgs e)
        {
            if (spRadialOptions == null) return;
            spRadialOptions.Visibility = Visibility.Visible;
            spLinearOptions.Visibility = Visibility.Collapsed;
            bPreview.CornerRadius = new CornerRadius(999);
            // Rebuilds the stop controls from the gradient's stop list; since SetPreviewColor
            // keeps that list in step with the panel, the same colours and offsets come back in
            // the same order, with new ids.
            SetStops();
            SetPreviewColor();
        }

        private void btnAddStop_Click(object sender, RoutedEventArgs e)
        {
            AddGradientStop();
            e.Handled = true;
        }

        /// <summary>
        /// Offsets are limited to the 0 to 1 range that WPF gradient stops use. The step size
        /// follows the fine-tune box when the stop is created, and chkFineTune's handlers change it
        /// later for stops that already exist.
        /// </summary>
        private void SetGradientStop(Color myColor, double Offset)
        {
            GradientPickerStop thisStop = new GradientPickerStop(_currentColors);
            thisStop.MinValue = 0;
            thisStop.MaxValue = 1;
            if (!chkFineTune.IsChecked.Value) thisStop.Increment = 0.1;
            else thisStop.Increment = 0.01;
            thisStop.GradientColor = myColor;
            thisStop.Offset = Offset;
            thisStop.id = idCount.ToString();
            idCount++;
            thisStop.DeleteStopClick += new RoutedEventHandler(thisStop_DeleteStopClick);
            thisStop.ValueChanged += new RoutedEventHandler(thisStop_ValueChanged);
            thisStop.CopyStopChanged += new RoutedEventHandler(thisStop_CopyStopChanged);
            // The preview is refreshed straight away, so the new stop shows up in both the brush
            // and the gradient's stop list.
            spGradientStops.Children.Add(thisStop);
            SetPreviewColor();
        }

        private void AddGradientStop()
        {
            ColorPickerControl.ColorPickerDialog cpd = new ColorPickerControl.ColorPickerDialog();
            cpd.AddCurrentColors(_currentColors);
            // Cancelling the picker adds nothing; a chosen colour becomes a new stop at offset 0.
            if (cpd.ShowDialog().Value)
            {
                SetGradientStop(cpd.SelectedColor, 0);
            }
        }

        private void thisStop_ValueChanged(object sender, RoutedEventArgs e)
        {
            SetPreviewColor();
            e.Handled = true;
        }

        private void thisStop_DeleteStopClick(object sender, RoutedEventArgs e)
        {
            // Removing the last stop leaves the panel empty, and SetPreviewColor then disables OK.
            spGradientStops.Children.Remove(sender as GradientPickerStop);
            SetPreviewColor();
        }
        /// <summary>
        /// Re-derives the whole result each time rather than patching it, so the saved stops always
        /// match the panel's order. For example, stops at 0 and 1 give two QTPGradientStops in that
        /// order. If neither radio button is checked, the stop list is left empty and the preview
        /// brush is unchanged.
        /// </summary>
        public void SetPreviewColor()
        {
            if (thisQTPGradient == null) thisQTPGradient = new QTPGradient();
            // OK is only enabled while at least one stop exists.
            btnOK.IsEnabled = true; 
            if (spGradientStops.Children.Count == 0)
            {
                btnOK.IsEnabled = false;
            }
            thisQTPGradient.GradientStops = new List<QTPGradientStop>();
            if (rbLinear.IsChecked==true)
            {
                LinearGradientBrush linearColor = new LinearGradientBrush();
                thisQTPGradient.Type = "LINEAR";
                // Points are not clamped, so repeated clicks can move them outside 0 to 1. For
                // instance, StartPoint1 at 0 minus 0.1 gives -0.1.
                linearColor.StartPoint = new Point(thisQTPGradient.StartPoint1, thisQTPGradient.StartPoint2);
                linearColor.EndPoint = new Point(thisQTPGradient.EndPoint1, thisQTPGradient.EndPoint2);
                foreach (GradientPickerStop cps in spGradientStops.Children)
                {
                    linearColor.GradientStops.Add(new GradientStop(cps.GradientColor, cps.Offset));
                    QTPGradientStop gs = new QTPGradientStop();
                    gs.Offset = cps.Offset;
                    gs.GradientColor = cps.GradientColor;
                    thisQTPGradient.GradientStops.Add(gs);
                }
                bPreview.Background = linearColor;
            }
            else if (rbRadial.IsChecked == true)
            {
                RadialGradientBrush radialColor = new RadialGradientBrush();
                thisQTPGradient.Type = "RADIAL";
                radialColor.GradientOrigin = new Point(thisQTPGradient.OriginX, thisQTPGradient.OriginY);
                foreach (GradientPickerStop cps in spGradientStops.Children)
                {
                    radialColor.GradientStops.Add(new GradientStop(cps.GradientColor, cps.Offset));
                    QTPGradientStop gs = new QTPGradientStop();
                    gs.Offset = cps.Offset;
                    gs.GradientColor = cps.GradientColor;
                    thisQTPGradient.GradientStops.Add(gs);
                }
                bPreview.Background = radialColor;
            }
        }

        private void StartPoint1Up_Click(object sender, RoutedEventArgs e)
        {
            // Repeated double steps can drift slightly; three presses of 0.1 from 0 give
            // 0.30000000000000004, not 0.3.
            thisQTPGradient.StartPoint1 += increment;
            SetPreviewColor();
        }

        private void StartPoint1Down_Click(object sender, RoutedEventArgs e)
        {
            thisQTPGradient.StartPoint1 -= increment;
            SetPreviewColor();
       }

        private void StartPoint2Up_Click(object sender, RoutedEventArgs e)
        {
            thisQTPGradient.StartPoint2 += increment;
            SetPreviewColor();
        }

        private void StartPoint2Down_Click(object sender, RoutedEventArgs e)
        {
            thisQTPGradient.StartPoint2 -= increment;
            SetPreviewColor();
        }

        private void EndPoint1Up_Click(object sender, RoutedEventArgs e)
        {
            thisQTPGradient.EndPoint1 += increment;
            SetPreviewColor();
        }

        private void EndPoint1Down_Click(object sender, RoutedEventArgs e)
        {
            thisQTPGradient.EndPoint1 -= increment;
            SetPreviewColor();
        }

        private void EndPoint2Up_Click(object sender, RoutedEventArgs e)
        {
            thisQTPGradient.EndPoint2 += increment;
            SetPreviewColor();
        }

        private void EndPoint2Down_Click(object sender, RoutedEventArgs e)
        {
            thisQTPGradient.EndPoint2 -= increment;
            SetPreviewColor();
        }

        private void OriginXUp_Click(object sender, RoutedEventArgs e)
        {
            thisQTPGradient.OriginX += 0.01;
            SetPreviewColor();
        }

        private void OriginXDown_Click(object sender, RoutedEventArgs e)
        {
            thisQTPGradient.OriginX -= 0.01;
            SetPreviewColor();
        }

        private void OriginYUp_Click(object sender, RoutedEventArgs e)
        {
            thisQTPGradient.OriginY += 0.01;
            SetPreviewColor();
        }

        private void OriginYDown_Click(object sender, RoutedEventArgs e)
        {
            thisQTPGradient.OriginY -= 0.01;
            SetPreviewColor();
        }

        private Binding CreateBinding(QTPGradient ControlToBind, string BindingPath)
        {
            var thisBinding = new Binding();
            thisBinding.Source = ControlToBind;
            // Pushes typed text into the gradient on every keystroke instead of when focus leaves
            // the box, which is the TextBox default. Text that cannot be converted leaves the
            // property unchanged.
            thisBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            thisBinding.Path = new PropertyPath(BindingPath);
            return thisBinding;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name, and does nothing when no handler is attached.
        /// </summary>
        void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            btnOK.IsEnabled = false;
            // For a modal window, setting DialogResult ends ShowDialog with true, after which the
            // caller reads SelectedGradient.
            DialogResult = true;
            Hide();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            btnOK.IsEnabled = false;
            // Setting DialogResult to false closes a modal dialog with a negative result, and
            // SelectedGradient should then be ignored.
            DialogResult = false;
        }

        /// <summary>
        /// Switches every existing stop to hundredth steps, and new stops pick up the same step
        /// from the checkbox in SetGradientStop. The point and origin arrow buttons are not
        /// affected.
        /// </summary>
        private void chkFineTune_Checked(object sender, RoutedEventArgs e)
        {
            foreach (GradientPickerStop cps in spGradientStops.Children)
            {
                cps.Increment = 0.01;
            }
        }

        private void chkFineTune_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (GradientPickerStop cps in spGradientStops.Children)
            {
                cps.Increment = 0.1;
            }
        }
    }
}
