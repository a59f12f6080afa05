/*
 * A WPF user control that edits one gradient stop held in a private QTPGradientStop object. Up and
 * down buttons step its offset by Increment, clamped to MinValue and MaxValue, and a click on the
 * colour swatch opens a ColorPickerDialog seeded with the colour list given to the constructor.
 * Each edit raises the bubbling ValueChanged routed event so an ancestor can react. The remove and
 * copy buttons first raise DeleteStopClick or CopyStopChanged, then ValueChanged. The offset text
 * binding and the swatch colour are set up in the Loaded handler, so GradientColor should be
 * assigned before the control loads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ColorPickerControl;
using System.ComponentModel;
using System.Windows.Markup;
using QwikTouchProControls;

namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for GradientPickerStop.xaml
    /// </summary>
    public partial class GradientPickerStop : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Bubbling routed event raised by the remove button, so a handler on any ancestor element
        /// receives it.
        /// </summary>
        public static readonly RoutedEvent DeleteStopEvent = EventManager.RegisterRoutedEvent("DeleteStopClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Button));
        /// <summary>
        /// The accessors store subscribers through AddHandler, so they are routed-event handlers
        /// rather than a plain delegate field.
        /// </summary>
        public event RoutedEventHandler DeleteStopClick
        {
            add { AddHandler(DeleteStopEvent, value); }
            remove { RemoveHandler(DeleteStopEvent, value); }
        }
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Button));
        public event RoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }
        public static readonly RoutedEvent CopyStopEvent = EventManager.RegisterRoutedEvent("CopyStopChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Button));
        public event RoutedEventHandler CopyStopChanged
        {
            add { AddHandler(CopyStopEvent, value); }
            remove { RemoveHandler(CopyStopEvent, value); }
        }

        public string id { get; set; }
        /// <summary>
        /// Both bounds default to 0, so unless a caller sets them, the up button clamps the offset
        /// back to 0.
        /// </summary>
        public double MinValue { get; set; }
        public double MaxValue { get; set; }

        private double _increment;
        public double Increment
        {
            get { return _increment; }
            set { _increment = value; }
        }

        private QTPGradientStop thisQTPGradientStop = new QTPGradientStop();
        /// <summary>
        /// The getter rounds to two places (0.456 reads back as 0.46), but the setter passes the
        /// value through unrounded.
        /// </summary>
        public double Offset
        {
            get { return Math.Round(thisQTPGradientStop.Offset, 2); }
            set { thisQTPGradientStop.Offset = value; }
        }

        public Color GradientColor
        {
            get { return thisQTPGradientStop.GradientColor; }
            set { thisQTPGradientStop.GradientColor = value; }
        }
        private double _offset;
        /// <summary>
        /// Handed to the picker dialog on every swatch click; only the list reference is kept.
        /// </summary>
        private List<Color> _currentColors;

        public GradientPickerStop(List<Color> CurrentColors)
        {
            // If InitializeComponent throws, the message is shown and _currentColors stays null,
            // because the assignment comes after it.
            try
            {
                this.InitializeComponent();
                _currentColors = CurrentColors;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The swatch click handler later casts this background to SolidColorBrush, so it must
            // stay a solid brush.
            thisGradientStopColor.Background = new SolidColorBrush(thisQTPGradientStop.GradientColor);
            BindControls();
        }

        private void BindControls()
        {
            Binding offsetBinding = new Binding();
            offsetBinding.Source = thisQTPGradientStop;
            offsetBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            offsetBinding.Path = new PropertyPath("Offset");
            // At most two decimals are shown: 0.3333 displays as 0.33 and 0.5 as 0.5.
            offsetBinding.StringFormat = "0.##";

            // Bound to the stop object's unrounded Offset, shown to two places like this control's
            // rounded property.
            tOffset.SetBinding(TextBlock.TextProperty, offsetBinding);
        }


        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        private void btnOffsetUp_Click(object sender, RoutedEventArgs e)
        {
            // The step is written first and then clamped: 0.95 plus 0.1 gives 1.05, which becomes
            // MaxValue 1. ValueChanged is raised even when the clamp leaves the offset unchanged.
            thisQTPGradientStop.Offset = thisQTPGradientStop.Offset + Increment;
            if (thisQTPGradientStop.Offset > MaxValue)
            {
                thisQTPGradientStop.Offset = MaxValue;
            }
            this.RaiseEvent(new RoutedEventArgs(GradientPickerStop.ValueChangedEvent));
        }

        private void btnOffsetDown_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the up step: 0.05 minus 0.1 gives -0.05, which is clamped to MinValue.
            thisQTPGradientStop.Offset = thisQTPGradientStop.Offset - Increment;
			if (thisQTPGradientStop.Offset < MinValue)
			{
                thisQTPGradientStop.Offset = MinValue;
			}
            this.RaiseEvent(new RoutedEventArgs(GradientPickerStop.ValueChangedEvent));
        }

        private void thisGradientStopColor_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ColorPickerDialog dialog = new ColorPickerDialog();
            dialog.AddCurrentColors(_currentColors);
            // Starts the dialog at the colour currently shown on the swatch.
            SolidColorBrush currentColor = (SolidColorBrush)thisGradientStopColor.Background;
            dialog.StartingColor = currentColor.Color;
            dialog.Height += 50;
            // ShowDialog returns a nullable bool. Only true applies the pick; a cancel leaves the
            // colour as it was and raises no event.
            if (dialog.ShowDialog() == true)
            {
                thisQTPGradientStop.GradientColor = dialog.SelectedColor;
                thisGradientStopColor.Background = new SolidColorBrush(thisQTPGradientStop.GradientColor);
                this.RaiseEvent(new RoutedEventArgs(GradientPickerStop.ValueChangedEvent));
            }
        }

        private void btnRemoveStop_Click(object sender, RoutedEventArgs e)
        {
            // Marking the button click handled stops it bubbling further. The delete event goes
            // out before ValueChanged, so listeners see the removal first.
            e.Handled = true;
            this.RaiseEvent(new RoutedEventArgs(GradientPickerStop.DeleteStopEvent));
            this.RaiseEvent(new RoutedEventArgs(GradientPickerStop.ValueChangedEvent));
        }

        private void btnCopyStop_Click(object sender, RoutedEventArgs e)
        {
            // The same ordering as removal: CopyStopChanged is raised before ValueChanged.
            e.Handled = true;
            this.RaiseEvent(new RoutedEventArgs(GradientPickerStop.CopyStopEvent));
            this.RaiseEvent(new RoutedEventArgs(GradientPickerStop.ValueChangedEvent));
        }      
    }
}
