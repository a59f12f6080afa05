using System.ComponentModel;
using System.Windows.Media;

namespace QwikTouchProControls
{
    /// <summary>
    /// One colour stop of a QTPGradient. The gradient dialog shows Offset through a binding, so
    /// the setters raise PropertyChanged.
    /// </summary>
    public class QTPGradientStop : INotifyPropertyChanged
    {
        private double _offset;
        private Color _gradientColor;

        public event PropertyChangedEventHandler PropertyChanged;

        public double Offset
        {
            get { return _offset; }
            set { _offset = value; OnPropertyChanged("Offset"); }
        }

        public Color GradientColor
        {
            get { return _gradientColor; }
            set { _gradientColor = value; OnPropertyChanged("GradientColor"); }
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
