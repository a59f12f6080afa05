/*
 * Edits a corner radius in a WPF window through four spinners, one per corner. SetCurrentValues
 * loads the spinners from an existing CornerRadius. Any later spinner change rebuilds Value from
 * all four spinners. Then it raises PropertyChanged and a bubbling RadiusChanged routed event.
 * Listeners can follow the edit live, and the button only closes the window.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DorbeNex
{
public partial class dlgRadius : Window, INotifyPropertyChanged
    {
        public static readonly RoutedEvent RadiusChangedEvent =
EventManager.RegisterRoutedEvent("RadiusChanged", RoutingStrategy.Bubble,
typeof(RoutedEventHandler), typeof(CornerRadius));

        // Provide CLR accessors for the event
        public event RoutedEventHandler RadiusChanged
        {
            add { AddHandler(RadiusChangedEvent, value); }
            remove { RemoveHandler(RadiusChangedEvent, value); }
        }

public dlgRadius()
        {
            InitializeComponent();
        }
        private CornerRadius _value;

        public CornerRadius Value
        {
            get { return _value; }
            set
            {
                _value = value;
                this.OnPropertyChanged("Value");
            }
        }

        private bool _isUpdatingDefaultValues=false;

        public void SetCurrentValues(CornerRadius ThisRadius)
        {
            // While set, the spinner handler returns early, so loading four values doesn't raise
            // four RadiusChanged events from half-loaded radii.
            _isUpdatingDefaultValues = true;
            TopLeftSpinner.Value=(decimal)ThisRadius.TopLeft;
            TopRightSpinner.Value = (decimal)ThisRadius.TopRight;
            BottomLeftSpinner.Value = (decimal)ThisRadius.BottomLeft;
            BottomRightSpinner.Value = (decimal)ThisRadius.BottomRight;
            _isUpdatingDefaultValues = false;
        }

        private void ThicknessSpinner_SpinnerValueChanged(object sender, RoutedEventArgs e)
        {
            if (_isUpdatingDefaultValues == true)
            {
                return;
            }

            // Guards against a spinner change arriving before all four named spinner fields exist,
            // for example during InitializeComponent.
            if (TopLeftSpinner == null || TopRightSpinner == null || BottomRightSpinner == null || BottomLeftSpinner == null)
            {
                return;
            }
            // CornerRadius takes topLeft, topRight, bottomRight, bottomLeft in that order, so
            // spinners TL 4, TR 8, BL 2, BR 6 give (4, 8, 6, 2).
            Value = new CornerRadius(
                Convert.ToDouble(TopLeftSpinner.Value),
                Convert.ToDouble(TopRightSpinner.Value),
                Convert.ToDouble(BottomRightSpinner.Value),
                Convert.ToDouble(BottomLeftSpinner.Value));

            // Raised after Value is set so handlers read the new radius.
            this.RaiseEvent(new RoutedEventArgs(RadiusChangedEvent));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
}
}
