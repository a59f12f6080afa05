using System.Collections.Generic;
using System.ComponentModel;

namespace QwikTouchProControls
{
    /// <summary>
    /// A fill: Type "LINEAR", "RADIAL" or "IMAGE". A solid colour is a gradient with one stop and
    /// the default Type; an image fill carries its file in ImageSource instead of stops. The
    /// points are bound two-way by the gradient dialog, so their setters raise PropertyChanged.
    /// </summary>
    public class QTPGradient : INotifyPropertyChanged
    {
        private double _startPoint1 = 0;
        private double _startPoint2 = 0;
        private double _endPoint1 = 1;
        private double _endPoint2 = 1;
        private double _originX = 0.5;
        private double _originY = 0.5;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Type { get; set; } = "LINEAR";
        public List<QTPGradientStop> GradientStops { get; set; }
        public string ImageSource { get; set; }

        public double StartPoint1
        {
            get { return _startPoint1; }
            set { _startPoint1 = value; OnPropertyChanged("StartPoint1"); }
        }

        public double StartPoint2
        {
            get { return _startPoint2; }
            set { _startPoint2 = value; OnPropertyChanged("StartPoint2"); }
        }

        public double EndPoint1
        {
            get { return _endPoint1; }
            set { _endPoint1 = value; OnPropertyChanged("EndPoint1"); }
        }

        public double EndPoint2
        {
            get { return _endPoint2; }
            set { _endPoint2 = value; OnPropertyChanged("EndPoint2"); }
        }

        public double OriginX
        {
            get { return _originX; }
            set { _originX = value; OnPropertyChanged("OriginX"); }
        }

        public double OriginY
        {
            get { return _originY; }
            set { _originY = value; OnPropertyChanged("OriginY"); }
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
