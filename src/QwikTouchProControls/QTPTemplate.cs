using System.Collections.Generic;
using System.ComponentModel;
using QwikTouchProControls.DataSources;

namespace QwikTouchProControls
{
    /// <summary>
    /// A template: its controls on a grid of Columns x Rows cells, with its macros, data sources,
    /// timers and the display settings the player uses by default. The tab title binds isDirty,
    /// so its setter raises PropertyChanged.
    /// </summary>
    public class QTPTemplate : INotifyPropertyChanged
    {
        private bool _isDirty;
        private double _columns;
        private double _rows;
        private QTPGradient _background;

        public event PropertyChangedEventHandler PropertyChanged;

        public List<QTPControl> QTPControls { get; set; } = new List<QTPControl>();
        public string FileName { get; set; }
        public string Description { get; set; }
        // The page size binds Columns and Rows, so template properties resize it at once.
        public double Columns { get { return _columns; } set { _columns = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Columns")); } }
        public double Rows { get { return _rows; } set { _rows = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Rows")); } }
        // The page binds Background, so a new template background shows at once.
        public QTPGradient Background { get { return _background; } set { _background = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Background")); } }
        public bool isDemo { get; set; }
        public List<QTPMacroDef> QTPMacroDefs { get; set; }
        public List<GenericDataSource> GenericDataSources { get; set; }
        public List<QTPTimer> QTPTimers { get; set; }

        public string Default_WindowMode { get; set; }
        public int Default_Monitor { get; set; }
        public string Default_ReuseMode { get; set; }
        public bool Default_IsPrimary { get; set; }
        public bool Default_IsModal { get; set; }
        public bool Default_IsTopMost { get; set; }
        public double Default_Width { get; set; }
        public double Default_Height { get; set; }
        public bool Default_LockWidth { get; set; }
        public bool Default_LockHeight { get; set; }
        public string Default_HAlign { get; set; }
        public string Default_VAlign { get; set; }

        public bool isDirty
        {
            get { return _isDirty; }
            set
            {
                _isDirty = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("isDirty"));
            }
        }
    }
}
