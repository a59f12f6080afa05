/*
 * Lets a window edit a Thickness through four spinners. SetCurrentValues loads the spinners while
 * change handling is suppressed. After that, each spinner change rebuilds Value, notifies bindings
 * through PropertyChanged, then raises the bubbling ValueChanged routed event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace DorbeNex
{
    public partial class dlgThickness : Window, INotifyPropertyChanged
    {
        public event RoutedEventHandler ValueChanged { add { this.AddHandler(ValueChangedEvent, value); } remove { this.RemoveHandler(ValueChangedEvent, value); } }
        /// <summary>
        /// Registered with Thickness as the owner type; handlers attach through AddHandler on this
        /// window.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Thickness));
        private Thickness _value;

        /// <summary>
        /// True only while SetCurrentValues writes the spinners, so those writes neither rebuild
        /// Value nor raise ValueChanged.
        /// </summary>
        private bool _isUpdatingDefaultValues = false;
        
        public dlgThickness()
        {
            InitializeComponent();
        }

        public Thickness Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        public void SetCurrentValues(Thickness ThisThickness)
        {
            this._isUpdatingDefaultValues = true;

            TopSpinner.Value = (Decimal)ThisThickness.Top;
            BottomSpinner.Value = (Decimal)ThisThickness.Bottom;
            LeftSpinner.Value = (Decimal)ThisThickness.Left;
            RightSpinner.Value = (Decimal)ThisThickness.Right;
            
            this._isUpdatingDefaultValues = false;
        }

        private void ThicknessSpinner_SpinnerValueChanged(object sender, RoutedEventArgs e)
        {
            if (this._isUpdatingDefaultValues)
                return;

            // Any spinner field may still be null if this handler runs before InitializeComponent
            // has assigned all four.
            if (this.TopSpinner == null || this.BottomSpinner == null || this.LeftSpinner == null || this.RightSpinner == null)
                return;

            // The Thickness constructor takes left, top, right, bottom, so Top 1, Bottom 2, Left 3
            // and Right 4 give Thickness(3,1,4,2).
            this.Value = new Thickness(Convert.ToDouble(this.LeftSpinner.Value), Convert.ToDouble(this.TopSpinner.Value), Convert.ToDouble(this.RightSpinner.Value), Convert.ToDouble(this.BottomSpinner.Value));
            // Raised after Value is set, so ValueChanged handlers read the new thickness.
            this.RaiseEvent(new RoutedEventArgs(dlgThickness.ValueChangedEvent));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
