/*
 * Numeric spinner: a text box with up and down buttons holding a decimal Value that is stepped by
 * Increment within MinValue and MaxValue. Button clicks and the Up/Down keys go through ValueUp
 * and ValueDown, which first re-read the typed text into Value and then step it. Key releases also
 * copy typed text into Value. Each real change raises the bubbling SpinnerValueChanged event and a
 * PropertyChanged notice. BindSpinner can instead tie the text box to a QTPControl property
 * through a converter, and ClearBinding removes that tie.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using QwikTouchProControls;

namespace DorbeNex
{
    public partial class QTPSpinner : UserControl, INotifyPropertyChanged
    {
        public QTPSpinner()
        {
            InitializeComponent();
        }


        public decimal MinValue
        {
            get;
            set;

        }
        public decimal MaxValue
        {
            get;
            set;

        }

        public decimal Increment
        {
            get;
            set;

        }

        public int DecimalPlaces
        {
            get;
            set;

        }

        //// Create a custom routed event by first registering a RoutedEventID
        //// This event uses the bubbling routing strategy
        public static readonly RoutedEvent SpinnerValueChangedEvent = EventManager.RegisterRoutedEvent(
            "SpinnerValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Button));

        // Provide CLR accessors for the event
        public event RoutedEventHandler SpinnerValueChanged
        {
            add { AddHandler(SpinnerValueChangedEvent, value); }
            remove { RemoveHandler(SpinnerValueChangedEvent, value); }
        }

        public string LabelText
        {
            get { return TextLabel.Text.ToString(); }
            set { TextLabel.Text = value.ToString(); }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        public double ValueWidth
        {
            get { return tValue.Width; }
            set
            {
                tValue.Width = value;
            }
        }

        public double LabelWidth
        {
            get { return TextLabel.Width; }
            set
            {
                TextLabel.Width = value;
            }
        }
        
        /// <summary>
        /// Stored unrounded; readers of Value see it rounded to DecimalPlaces.
        /// </summary>
        private decimal _value = 1;

        /// <summary>
        /// True only while key-up text is being parsed, so the Value setter does not rewrite what
        /// the user is typing.
        /// </summary>
        private bool _isTyping = false;

        public decimal Value
        {
            // Uses Math.Round's default round-to-even rule: with DecimalPlaces 0, a stored 2.5
            // reads as 2 and 3.5 as 4. Steps such as Value += Increment start from this rounded
            // figure.
            get { return Math.Round(_value, DecimalPlaces); }
            set
            {
                // Typed text is left as typed; any other set shows the value in the box.
                if (!_isTyping) tValue.Text = value.ToString();

                // Compares with the unrounded field, so the event and notification fire only on a
                // real change.
                if (value != _value)
                {
                    _value = value;

                    // Raise the event, which will bubble up through the element tree.
                    RaiseEvent(new RoutedEventArgs(SpinnerValueChangedEvent));

                    OnPropertyChanged("Value");
                }
            }
        }

        private void bValueUp_Click(object sender, RoutedEventArgs e)
        {
            ValueUp();
        }

        private void bValueDown_Click(object sender, RoutedEventArgs e)
        {
            ValueDown();
        }

        /// <summary>
        /// A null Source leaves any existing binding in place. DropShadowDepth and DropShadowBlur
        /// both bind the source's DropShadow property, each through its own converter. Any other
        /// name is bound by that name through QTPThicknessConverter. The target is the text box's
        /// Text, not Value.
        /// </summary>
        public void BindSpinner(QTPControl Source, string Property)
        {
            if (Source == null)
                return;

            Binding DataBinding = new Binding();
            DataBinding.Source = Source;
            DataBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            

            if (Property == "DropShadowDepth")
            {
                DataBinding.Path = new PropertyPath("DropShadow");
                DataBinding.Converter = new DropShadowDepthConverter();
                tValue.SetBinding(TextBox.TextProperty, DataBinding);
                return;
            }

            if (Property == "DropShadowBlur")
            {
                DataBinding.Path = new PropertyPath("DropShadow");
                DataBinding.Converter = new DropShadowRadiusConverter();
                tValue.SetBinding(TextBox.TextProperty, DataBinding);
                return;
            }

            DataBinding.Path = new PropertyPath(Property);
            DataBinding.Converter = new QTPThicknessConverter();
            tValue.SetBinding(TextBox.TextProperty, DataBinding);
        }

        public void ClearBinding()
        {
            BindingOperations.ClearBinding(this.tValue, TextBox.TextProperty);
        }

        #region Control Events

        /// <summary>
        /// Empty text leaves Value alone. Otherwise the text is parsed into Value and stepped only
        /// if the result stays within MaxValue. With MaxValue 10, Increment 1 and DecimalPlaces 1,
        /// 9 steps to 10 but 9.5 does not move. A parse failure is reported in a message box.
        /// </summary>
        private void ValueUp()
        {
            try
            {
                if (!(tValue.Text == "" || tValue.Text == null))
                {
                    Value = Convert.ToDecimal(tValue.Text);

                    if (Value <= MaxValue - Increment) Value += Increment;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("It Failed");
            }  
        }

        /// <summary>
        /// Unlike ValueUp, empty text sets Value to 0 and a parse failure is ignored. The current
        /// Value is then stepped down only if it stays at or above MinValue.
        /// </summary>
        private void ValueDown()
        {
            try
            {
                if (tValue.Text == "" || tValue.Text == null) { this.Value = 0; } else { this.Value = Convert.ToDecimal(tValue.Text); }
            }
            catch (Exception ex)
            {
            }

            if (this.Value >= MinValue + Increment) this.Value -= Increment;
        }
       
        #endregion

      


        
        #region TextBox Events

        /// <summary>
        /// Arrow keys step the value. The event is not marked handled, so the text box still
        /// receives them.
        /// </summary>
        private void tValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                ValueUp();
            }
            else if (e.Key == Key.Down)
            {
                ValueDown();
            }
        }

        /// <summary>
        /// Runs on every key release and re-parses the whole text each time; text that fails to
        /// parse leaves Value at its last good number.
        /// </summary>
        private void tValue_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            _isTyping = true;
            try
            {
                if (tValue.Text == "" || tValue.Text == null) { this.Value = 0; } else { this.Value = Convert.ToDecimal(tValue.Text); }
            }
            catch (Exception ex)
            {
            }
            _isTyping = false;
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised only from the Value setter, and only for the name "Value".
        /// </summary>
        void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion
    }
}
