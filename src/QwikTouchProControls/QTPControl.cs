/*
 * Holds the editable state of one template element as private fields behind public properties,
 * grouped by name into geometry, appearance, text, media, date-time, data-grid, scrolling-list,
 * nesting and permission settings. Each setter stores its value and then passes the property's
 * name as a string literal to OnPropertyChanged, which raises PropertyChanged on the setter's
 * thread before the setter returns. Nested gradients, the drop shadow and the lists are held by
 * reference, so only replacing one of them is announced, never an edit made inside it. Child and
 * grid lists hold further QTPControl instances, so a control can be the root of a tree. Dispose
 * clears the event so the control stops notifying, without touching anything it holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace QwikTouchProControls
{
    /// <summary>
    /// One element of a template. The design surface binds its properties, so every setter raises
    /// PropertyChanged. Lists stay null until a caller creates them.
    /// </summary>
    public class QTPControl : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Id is a plain int that starts at 0; nothing in this class assigns or compares it, so two
        /// controls can hold the same value unless the caller keeps them apart.
        /// </summary>
        private int _id;
        /// <summary>
        /// Type is free text; the setter does not compare it against any known set, so any string,
        /// null included, is stored and announced.
        /// </summary>
        private string _type;
        private string _name;
        private string _text;
        /// <summary>
        /// Left, Top, Width and Height start at 0 and accept any double, negative values and NaN
        /// included, because the setters do no range check.
        /// </summary>
        private double _left;
        private double _top;
        private double _width;
        private double _height;
        /// <summary>
        /// The Original fields are a second, independent copy of the geometry: setting Left never
        /// changes OriginalLeft or the other way round, so code that wants them in step has to set
        /// both.
        /// </summary>
        private double _originalLeft;
        private double _originalTop;
        private double _originalWidth;
        private double _originalHeight;
        /// <summary>
        /// ZIndex is a long rather than an int, so values beyond the int range are stored without
        /// overflow; every new control starts at the same value, 0.
        /// </summary>
        private long _zIndex;
        /// <summary>
        /// Angle is kept exactly as given, with no wrapping: 370 stays 370 and is not turned into
        /// 10.
        /// </summary>
        private double _angle;
        /// <summary>
        /// Opacity starts at 1 rather than a double's default of 0; the setter does not clamp, so
        /// 1.5 or -0.2 are stored as given.
        /// </summary>
        private double _opacity = 1;
        /// <summary>
        /// Margin and Padding hold one number each, while BorderThickness below holds a Thickness
        /// with separate Left, Top, Right and Bottom values.
        /// </summary>
        private double _margin;
        private double _padding;
        /// <summary>
        /// Thickness and CornerRadius are structs, so the getter hands out a copy: changing a
        /// member of that copy leaves the control unchanged and raises nothing, and only assigning
        /// a whole value through the property takes effect. Both start with every member at zero.
        /// </summary>
        private Thickness _borderThickness;
        private CornerRadius _cornerRadius;
        /// <summary>
        /// The gradient and shadow fields hold references that other code may also hold; replacing
        /// one raises the property's name, but changing a stop or point inside the object does not,
        /// since QTPGradient raises only its own PropertyChanged and QTPDropShadow raises none.
        /// </summary>
        private QTPGradient _background;
        private QTPGradient _borderColor;
        private QTPDropShadow _dropShadow;
        private QTPGradient _fontColor;
        private QTPGradient _fontStrokeColor;
        /// <summary>
        /// FontSize and the header, row and alternate-row sizes further down start at 12 instead of
        /// 0, so a size that was never set reads as 12.
        /// </summary>
        private double _fontSize = 12;
        private double _fontStrokeThickness;
        /// <summary>
        /// Weights, styles, families and alignments are stored as strings, not as WPF values, so a
        /// misspelt name is accepted without error and any conversion happens wherever the string
        /// is read.
        /// </summary>
        private string _fontWeight;
        private string _fontStyle;
        private string _qTPFontFamily;
        private string _textAlignment;
        private string _textvAlignment;
        private bool _textWrapping;
        private bool _isPlainText;
        /// <summary>
        /// ImageSource, VideoSource and the other source, URL and path strings are stored exactly
        /// as given; setting them does not open, resolve or check anything.
        /// </summary>
        private string _imageSource;
        private string _imageStretch;
        /// <summary>
        /// ImageWidthActual and ImageHeightActual are separate from Width and Height; no code here
        /// derives one pair from the other.
        /// </summary>
        private double _imageWidthActual;
        private double _imageHeightActual;
        private string _videoSource;
        private string _dateTimeFormat;
        /// <summary>
        /// DateTimeOffset, ScrollDelay, ScrollCount and ScrollPauseDelay are decimals, so a value
        /// such as 0.1 is held exactly rather than as the nearest binary double; none of them is
        /// range-checked, so a negative offset or delay is stored as given.
        /// </summary>
        private decimal _dateTimeOffset;
        private string _dateTimeOffsetType;
        private string _datetimeType;
        private string _templateViewerSource;
        private string _webBrowserURL;
        private string _webBrowserHTML;
        private string _webbrowserBackgroundColor;
        /// <summary>
        /// The fields behind the lower-case properties carry a Value suffix, but OnPropertyChanged
        /// is always given the property's name, such as "isURLSource", not the field's.
        /// </summary>
        private bool _isURLSourceValue;
        private bool _disableScrollBarsValue;
        private string _vLCPlayerURL;
        private bool _isCapsLockValue;
        private bool _isDragHandleValue;
        private bool _isFrozenValue;
        /// <summary>
        /// These three flags read true on a new control; every other bool in the class starts
        /// false.
        /// </summary>
        private bool _isHitTestValue = true;
        private bool _isQTPHitTestValue = true;
        private bool _isEnabledValue = true;
        private string _dataPath;
        private string _stringFormat;
        private string _dataSourceFileName;
        /// <summary>
        /// GridLines, SelectionMode and, further down, Orientation are strings as well, so any text
        /// is accepted and announced.
        /// </summary>
        private string _gridLines;
        private string _selectionMode;
        private QTPGradient _headerBackground;
        private QTPGradient _rowBackground;
        private QTPGradient _altRowBackground;
        private QTPGradient _headerColor;
        private QTPGradient _rowColor;
        private QTPGradient _altRowColor;
        private string _headerFontFamily;
        private double _headerFontSize = 12;
        private string _headerFontWeight;
        private string _headerFontStyle;
        private string _rowFontFamily;
        private double _rowFontSize = 12;
        private string _rowFontWeight;
        private string _rowFontStyle;
        private string _altRowFontFamilyValue;
        private double _altRowFontSizeValue = 12;
        private string _altRowFontWeight;
        private string _altRowFontStyle;
        private bool _expandColumn;
        private bool _fitHeader;
        private bool _fitCells;
        private bool _wrapDataGridText;
        private bool _autoScrollToLastRow;
        private bool _autoSelectLastRow;
        private bool _playClickSound;
        /// <summary>
        /// The header and cell lists hold full QTPControl instances, so each grid part carries
        /// every property a control has, its own child lists included.
        /// </summary>
        private List<QTPControl> _qTPDataGridHeaders;
        private List<QTPControl> _qTPDataGridCells;
        /// <summary>
        /// The two template names are only stored; setting them reads no file.
        /// </summary>
        private string _itemsTemplateFileName;
        private string _selectedItemsTemplateFileName;
        private string _orientation;
        private bool _autoScroll;
        private bool _autoReverse;
        private bool _repeatForever;
        private decimal _scrollDelay;
        private decimal _scrollCount;
        private bool _scrollSpeedPerItem;
        private bool _pagedScrolling;
        private decimal _scrollPauseDelay;
        /// <summary>
        /// DefaultRowFilter is kept as text; nothing here parses or applies it.
        /// </summary>
        private string _defaultRowFilter;
        /// <summary>
        /// Every list is held by reference: adding, removing or reordering items raises nothing on
        /// the owning control, and only assigning a different list, or the same one again, raises
        /// the property's name.
        /// </summary>
        private List<string> _dataListConditions;
        /// <summary>
        /// QTChildren and SubChildren both hold QTPControl, which makes the type a tree; a walk
        /// over it has to follow both lists to reach every nested control.
        /// </summary>
        private List<QTPControl> _qTChildren;
        private List<QTPControl> _subChildren;
        private List<QTPMacroDef> _qTPMacroDefs;
        /// <summary>
        /// Every CanMod flag starts true. No setter in this class reads them, so Text can still be
        /// assigned while CanModText is false; any restriction they stand for has to be applied by
        /// the caller before it calls the setter.
        /// </summary>
        private bool _canModAngle = true;
        private bool _canModBackground = true;
        private bool _canModBorderColor = true;
        private bool _canModBorderThickness = true;
        private bool _canModCornerRadius = true;
        private bool _canModDateTimeFormat = true;
        private bool _canModDropShadow = true;
        private bool _canModFontColor = true;
        private bool _canModFontSize = true;
        private bool _canModFontStrokeColor = true;
        private bool _canModFontStrokeThickness = true;
        private bool _canModFontStyle = true;
        private bool _canModFontWeight = true;
        private bool _canModImageSource = true;
        private bool _canModImageStretch = true;
        private bool _canModOpacity = true;
        private bool _canModQTPFontFamily = true;
        private bool _canModText = true;
        private bool _canModTextAlignment = true;
        private bool _canModTextWrapping = true;
        private bool _canModVideoSource = true;
        private bool _canModZIndex = true;

        /// <summary>
        /// PropertyChanged is a field-like event, which is what lets Dispose assign null to it from
        /// inside the class; code outside can only add or remove handlers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public int Id
        {
            get { return _id; }
            // Each setter does the same two steps in this order: store, then announce. Because the
            // field is written first, a handler that reads the property back while handling the
            // event sees the new value. There is no equality check, so assigning the value already
            // held still raises the event.
            set { _id = value; OnPropertyChanged("Id"); }
        }

        /// <summary>
        /// Inside this class the bare name Type means this string property, which hides System.Type
        /// from the using System import; code here needs System.Type written out to reach the
        /// class.
        /// </summary>
        public string Type
        {
            get { return _type; }
            set { _type = value; OnPropertyChanged("Type"); }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; OnPropertyChanged("Text"); }
        }

        public double Left
        {
            get { return _left; }
            // Moving a control by setting Left and then Top raises two separate events, so a
            // handler called for "Left" sees the new Left together with the old Top.
            set { _left = value; OnPropertyChanged("Left"); }
        }

        public double Top
        {
            get { return _top; }
            set { _top = value; OnPropertyChanged("Top"); }
        }

        public double Width
        {
            get { return _width; }
            // A resize through Width and then Height likewise passes through a state where only
            // the width has changed when the first handler runs.
            set { _width = value; OnPropertyChanged("Width"); }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; OnPropertyChanged("Height"); }
        }

        public double OriginalLeft
        {
            get { return _originalLeft; }
            // Raises "OriginalLeft" only; handlers waiting for "Left" are not told, since the two
            // values are independent.
            set { _originalLeft = value; OnPropertyChanged("OriginalLeft"); }
        }

        public double OriginalTop
        {
            get { return _originalTop; }
            set { _originalTop = value; OnPropertyChanged("OriginalTop"); }
        }

        public double OriginalWidth
        {
            get { return _originalWidth; }
            set { _originalWidth = value; OnPropertyChanged("OriginalWidth"); }
        }

        public double OriginalHeight
        {
            get { return _originalHeight; }
            set { _originalHeight = value; OnPropertyChanged("OriginalHeight"); }
        }

        public long ZIndex
        {
            get { return _zIndex; }
            // Handlers receive only the name "ZIndex", not the value; they read the new value back
            // through the getter.
            set { _zIndex = value; OnPropertyChanged("ZIndex"); }
        }

        public double Angle
        {
            get { return _angle; }
            set { _angle = value; OnPropertyChanged("Angle"); }
        }

        public double Opacity
        {
            get { return _opacity; }
            // With no clamp, a handler that reads Opacity after an assignment of 2.0 gets exactly
            // 2.0.
            set { _opacity = value; OnPropertyChanged("Opacity"); }
        }

        public double Margin
        {
            get { return _margin; }
            set { _margin = value; OnPropertyChanged("Margin"); }
        }

        public double Padding
        {
            get { return _padding; }
            set { _padding = value; OnPropertyChanged("Padding"); }
        }

        public Thickness BorderThickness
        {
            get { return _borderThickness; }
            // Thickness is a value type, so the assigned value is copied into the field and this
            // setter is the only way the stored thickness changes.
            set { _borderThickness = value; OnPropertyChanged("BorderThickness"); }
        }

        public CornerRadius CornerRadius
        {
            get { return _cornerRadius; }
            set { _cornerRadius = value; OnPropertyChanged("CornerRadius"); }
        }

        public QTPGradient Background
        {
            get { return _background; }
            // Assigning the same QTPGradient instance again still raises "Background"; that is the
            // only way this control reports a change made inside the gradient.
            set { _background = value; OnPropertyChanged("Background"); }
        }

        public QTPGradient BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; OnPropertyChanged("BorderColor"); }
        }

        public QTPDropShadow DropShadow
        {
            get { return _dropShadow; }
            // QTPDropShadow has no change notification of its own, so an edit to ShadowDepth or
            // BlurRadius on the held instance is seen only by code that reads it again.
            set { _dropShadow = value; OnPropertyChanged("DropShadow"); }
        }

        public QTPGradient FontColor
        {
            get { return _fontColor; }
            set { _fontColor = value; OnPropertyChanged("FontColor"); }
        }

        public QTPGradient FontStrokeColor
        {
            get { return _fontStrokeColor; }
            set { _fontStrokeColor = value; OnPropertyChanged("FontStrokeColor"); }
        }

        public double FontSize
        {
            get { return _fontSize; }
            // There is no lower bound: 0 or a negative size is stored and announced like any other
            // value.
            set { _fontSize = value; OnPropertyChanged("FontSize"); }
        }

        public double FontStrokeThickness
        {
            get { return _fontStrokeThickness; }
            set { _fontStrokeThickness = value; OnPropertyChanged("FontStrokeThickness"); }
        }

        /// <summary>
        /// FontWeight, FontStyle, TextAlignment and TextWrapping are also type names in
        /// System.Windows; inside this class the bare names refer to these properties, so the WPF
        /// types need their full names here.
        /// </summary>
        public string FontWeight
        {
            get { return _fontWeight; }
            set { _fontWeight = value; OnPropertyChanged("FontWeight"); }
        }

        public string FontStyle
        {
            get { return _fontStyle; }
            set { _fontStyle = value; OnPropertyChanged("FontStyle"); }
        }

        public string QTPFontFamily
        {
            get { return _qTPFontFamily; }
            set { _qTPFontFamily = value; OnPropertyChanged("QTPFontFamily"); }
        }

        public string TextAlignment
        {
            get { return _textAlignment; }
            set { _textAlignment = value; OnPropertyChanged("TextAlignment"); }
        }

        public string TextvAlignment
        {
            get { return _textvAlignment; }
            set { _textvAlignment = value; OnPropertyChanged("TextvAlignment"); }
        }

        public bool TextWrapping
        {
            get { return _textWrapping; }
            set { _textWrapping = value; OnPropertyChanged("TextWrapping"); }
        }

        public bool IsPlainText
        {
            get { return _isPlainText; }
            set { _isPlainText = value; OnPropertyChanged("IsPlainText"); }
        }

        public string ImageSource
        {
            get { return _imageSource; }
            set { _imageSource = value; OnPropertyChanged("ImageSource"); }
        }

        public string ImageStretch
        {
            get { return _imageStretch; }
            set { _imageStretch = value; OnPropertyChanged("ImageStretch"); }
        }

        public double ImageWidthActual
        {
            get { return _imageWidthActual; }
            set { _imageWidthActual = value; OnPropertyChanged("ImageWidthActual"); }
        }

        public double ImageHeightActual
        {
            get { return _imageHeightActual; }
            set { _imageHeightActual = value; OnPropertyChanged("ImageHeightActual"); }
        }

        public string VideoSource
        {
            get { return _videoSource; }
            set { _videoSource = value; OnPropertyChanged("VideoSource"); }
        }

        public string DateTimeFormat
        {
            get { return _dateTimeFormat; }
            set { _dateTimeFormat = value; OnPropertyChanged("DateTimeFormat"); }
        }

        public decimal DateTimeOffset
        {
            get { return _dateTimeOffset; }
            // The name DateTimeOffset is also a type in System; inside this class the bare name
            // means this decimal property, so System.DateTimeOffset has to be written out in full
            // here.
            set { _dateTimeOffset = value; OnPropertyChanged("DateTimeOffset"); }
        }

        public string DateTimeOffsetType
        {
            get { return _dateTimeOffsetType; }
            set { _dateTimeOffsetType = value; OnPropertyChanged("DateTimeOffsetType"); }
        }

        public string DatetimeType
        {
            get { return _datetimeType; }
            set { _datetimeType = value; OnPropertyChanged("DatetimeType"); }
        }

        public string TemplateViewerSource
        {
            get { return _templateViewerSource; }
            set { _templateViewerSource = value; OnPropertyChanged("TemplateViewerSource"); }
        }

        public string WebBrowserURL
        {
            get { return _webBrowserURL; }
            set { _webBrowserURL = value; OnPropertyChanged("WebBrowserURL"); }
        }

        public string WebBrowserHTML
        {
            get { return _webBrowserHTML; }
            set { _webBrowserHTML = value; OnPropertyChanged("WebBrowserHTML"); }
        }

        public string WebbrowserBackgroundColor
        {
            get { return _webbrowserBackgroundColor; }
            set { _webbrowserBackgroundColor = value; OnPropertyChanged("WebbrowserBackgroundColor"); }
        }

        public bool isURLSource
        {
            get { return _isURLSourceValue; }
            // The string literal is not checked against the property name, so renaming the
            // property without changing "isURLSource" leaves handlers listening for a name that is
            // never raised again.
            set { _isURLSourceValue = value; OnPropertyChanged("isURLSource"); }
        }

        public bool disableScrollBars
        {
            get { return _disableScrollBarsValue; }
            set { _disableScrollBarsValue = value; OnPropertyChanged("disableScrollBars"); }
        }

        public string VLCPlayerURL
        {
            get { return _vLCPlayerURL; }
            set { _vLCPlayerURL = value; OnPropertyChanged("VLCPlayerURL"); }
        }

        public bool isCapsLock
        {
            get { return _isCapsLockValue; }
            set { _isCapsLockValue = value; OnPropertyChanged("isCapsLock"); }
        }

        public bool isDragHandle
        {
            get { return _isDragHandleValue; }
            set { _isDragHandleValue = value; OnPropertyChanged("isDragHandle"); }
        }

        public bool isFrozen
        {
            get { return _isFrozenValue; }
            // Storing true here does not stop Left, Top or any other setter from changing the
            // control; in this class the flag is only a stored value.
            set { _isFrozenValue = value; OnPropertyChanged("isFrozen"); }
        }

        public bool isHitTest
        {
            get { return _isHitTestValue; }
            set { _isHitTestValue = value; OnPropertyChanged("isHitTest"); }
        }

        public bool isQTPHitTest
        {
            get { return _isQTPHitTestValue; }
            set { _isQTPHitTestValue = value; OnPropertyChanged("isQTPHitTest"); }
        }

        public bool isEnabled
        {
            get { return _isEnabledValue; }
            // The same holds for isEnabled: a control whose flag is false still accepts every
            // assignment and still raises events.
            set { _isEnabledValue = value; OnPropertyChanged("isEnabled"); }
        }

        public string DataPath
        {
            get { return _dataPath; }
            set { _dataPath = value; OnPropertyChanged("DataPath"); }
        }

        public string StringFormat
        {
            get { return _stringFormat; }
            set { _stringFormat = value; OnPropertyChanged("StringFormat"); }
        }

        public string DataSourceFileName
        {
            get { return _dataSourceFileName; }
            set { _dataSourceFileName = value; OnPropertyChanged("DataSourceFileName"); }
        }

        public string GridLines
        {
            get { return _gridLines; }
            set { _gridLines = value; OnPropertyChanged("GridLines"); }
        }

        public string SelectionMode
        {
            get { return _selectionMode; }
            set { _selectionMode = value; OnPropertyChanged("SelectionMode"); }
        }

        public QTPGradient HeaderBackground
        {
            get { return _headerBackground; }
            set { _headerBackground = value; OnPropertyChanged("HeaderBackground"); }
        }

        public QTPGradient RowBackground
        {
            get { return _rowBackground; }
            set { _rowBackground = value; OnPropertyChanged("RowBackground"); }
        }

        public QTPGradient AltRowBackground
        {
            get { return _altRowBackground; }
            set { _altRowBackground = value; OnPropertyChanged("AltRowBackground"); }
        }

        public QTPGradient HeaderColor
        {
            get { return _headerColor; }
            set { _headerColor = value; OnPropertyChanged("HeaderColor"); }
        }

        public QTPGradient RowColor
        {
            get { return _rowColor; }
            set { _rowColor = value; OnPropertyChanged("RowColor"); }
        }

        public QTPGradient AltRowColor
        {
            get { return _altRowColor; }
            set { _altRowColor = value; OnPropertyChanged("AltRowColor"); }
        }

        public string HeaderFontFamily
        {
            get { return _headerFontFamily; }
            set { _headerFontFamily = value; OnPropertyChanged("HeaderFontFamily"); }
        }

        public double HeaderFontSize
        {
            get { return _headerFontSize; }
            set { _headerFontSize = value; OnPropertyChanged("HeaderFontSize"); }
        }

        public string HeaderFontWeight
        {
            get { return _headerFontWeight; }
            set { _headerFontWeight = value; OnPropertyChanged("HeaderFontWeight"); }
        }

        public string HeaderFontStyle
        {
            get { return _headerFontStyle; }
            set { _headerFontStyle = value; OnPropertyChanged("HeaderFontStyle"); }
        }

        public string RowFontFamily
        {
            get { return _rowFontFamily; }
            set { _rowFontFamily = value; OnPropertyChanged("RowFontFamily"); }
        }

        public double RowFontSize
        {
            get { return _rowFontSize; }
            set { _rowFontSize = value; OnPropertyChanged("RowFontSize"); }
        }

        public string RowFontWeight
        {
            get { return _rowFontWeight; }
            set { _rowFontWeight = value; OnPropertyChanged("RowFontWeight"); }
        }

        public string RowFontStyle
        {
            get { return _rowFontStyle; }
            set { _rowFontStyle = value; OnPropertyChanged("RowFontStyle"); }
        }

        public string altRowFontFamily
        {
            get { return _altRowFontFamilyValue; }
            // The announced name is "altRowFontFamily" with a lower-case first letter, unlike the
            // neighbouring "AltRowFontWeight"; handlers comparing names must use each property's
            // own spelling.
            set { _altRowFontFamilyValue = value; OnPropertyChanged("altRowFontFamily"); }
        }

        public double altRowFontSize
        {
            get { return _altRowFontSizeValue; }
            set { _altRowFontSizeValue = value; OnPropertyChanged("altRowFontSize"); }
        }

        public string AltRowFontWeight
        {
            get { return _altRowFontWeight; }
            set { _altRowFontWeight = value; OnPropertyChanged("AltRowFontWeight"); }
        }

        public string AltRowFontStyle
        {
            get { return _altRowFontStyle; }
            set { _altRowFontStyle = value; OnPropertyChanged("AltRowFontStyle"); }
        }

        public bool ExpandColumn
        {
            get { return _expandColumn; }
            set { _expandColumn = value; OnPropertyChanged("ExpandColumn"); }
        }

        public bool FitHeader
        {
            get { return _fitHeader; }
            set { _fitHeader = value; OnPropertyChanged("FitHeader"); }
        }

        public bool FitCells
        {
            get { return _fitCells; }
            set { _fitCells = value; OnPropertyChanged("FitCells"); }
        }

        public bool WrapDataGridText
        {
            get { return _wrapDataGridText; }
            set { _wrapDataGridText = value; OnPropertyChanged("WrapDataGridText"); }
        }

        public bool AutoScrollToLastRow
        {
            get { return _autoScrollToLastRow; }
            set { _autoScrollToLastRow = value; OnPropertyChanged("AutoScrollToLastRow"); }
        }

        public bool AutoSelectLastRow
        {
            get { return _autoSelectLastRow; }
            set { _autoSelectLastRow = value; OnPropertyChanged("AutoSelectLastRow"); }
        }

        public bool PlayClickSound
        {
            get { return _playClickSound; }
            set { _playClickSound = value; OnPropertyChanged("PlayClickSound"); }
        }

        public List<QTPControl> QTPDataGridHeaders
        {
            get { return _qTPDataGridHeaders; }
            // The getter returns the list itself, not a copy, so a caller that adds a header
            // changes this control's list directly and no event is raised.
            set { _qTPDataGridHeaders = value; OnPropertyChanged("QTPDataGridHeaders"); }
        }

        public List<QTPControl> QTPDataGridCells
        {
            get { return _qTPDataGridCells; }
            set { _qTPDataGridCells = value; OnPropertyChanged("QTPDataGridCells"); }
        }

        public string ItemsTemplateFileName
        {
            get { return _itemsTemplateFileName; }
            set { _itemsTemplateFileName = value; OnPropertyChanged("ItemsTemplateFileName"); }
        }

        public string SelectedItemsTemplateFileName
        {
            get { return _selectedItemsTemplateFileName; }
            set { _selectedItemsTemplateFileName = value; OnPropertyChanged("SelectedItemsTemplateFileName"); }
        }

        public string Orientation
        {
            get { return _orientation; }
            set { _orientation = value; OnPropertyChanged("Orientation"); }
        }

        public bool AutoScroll
        {
            get { return _autoScroll; }
            set { _autoScroll = value; OnPropertyChanged("AutoScroll"); }
        }

        public bool AutoReverse
        {
            get { return _autoReverse; }
            set { _autoReverse = value; OnPropertyChanged("AutoReverse"); }
        }

        public bool RepeatForever
        {
            get { return _repeatForever; }
            set { _repeatForever = value; OnPropertyChanged("RepeatForever"); }
        }

        public decimal ScrollDelay
        {
            get { return _scrollDelay; }
            // A delay of 0 or below is not rejected here.
            set { _scrollDelay = value; OnPropertyChanged("ScrollDelay"); }
        }

        public decimal ScrollCount
        {
            get { return _scrollCount; }
            // Although named a count, it is a decimal, so a fractional value such as 2.5 is
            // accepted and kept.
            set { _scrollCount = value; OnPropertyChanged("ScrollCount"); }
        }

        public bool ScrollSpeedPerItem
        {
            get { return _scrollSpeedPerItem; }
            set { _scrollSpeedPerItem = value; OnPropertyChanged("ScrollSpeedPerItem"); }
        }

        public bool PagedScrolling
        {
            get { return _pagedScrolling; }
            set { _pagedScrolling = value; OnPropertyChanged("PagedScrolling"); }
        }

        public decimal ScrollPauseDelay
        {
            get { return _scrollPauseDelay; }
            set { _scrollPauseDelay = value; OnPropertyChanged("ScrollPauseDelay"); }
        }

        public string DefaultRowFilter
        {
            get { return _defaultRowFilter; }
            set { _defaultRowFilter = value; OnPropertyChanged("DefaultRowFilter"); }
        }

        public List<string> DataListConditions
        {
            get { return _dataListConditions; }
            set { _dataListConditions = value; OnPropertyChanged("DataListConditions"); }
        }

        public List<QTPControl> QTChildren
        {
            get { return _qTChildren; }
            // Assigning a new list raises "QTChildren" and drops this control's reference to the
            // old one, but the controls in the old list keep their own handlers until each of them
            // is disposed.
            set { _qTChildren = value; OnPropertyChanged("QTChildren"); }
        }

        public List<QTPControl> SubChildren
        {
            get { return _subChildren; }
            set { _subChildren = value; OnPropertyChanged("SubChildren"); }
        }

        public List<QTPMacroDef> QTPMacroDefs
        {
            get { return _qTPMacroDefs; }
            set { _qTPMacroDefs = value; OnPropertyChanged("QTPMacroDefs"); }
        }

        public bool CanModAngle
        {
            get { return _canModAngle; }
            // Changing a flag raises only the flag's own name; it does not raise "Angle", and
            // Angle's value is unaffected.
            set { _canModAngle = value; OnPropertyChanged("CanModAngle"); }
        }

        public bool CanModBackground
        {
            get { return _canModBackground; }
            set { _canModBackground = value; OnPropertyChanged("CanModBackground"); }
        }

        public bool CanModBorderColor
        {
            get { return _canModBorderColor; }
            set { _canModBorderColor = value; OnPropertyChanged("CanModBorderColor"); }
        }

        public bool CanModBorderThickness
        {
            get { return _canModBorderThickness; }
            set { _canModBorderThickness = value; OnPropertyChanged("CanModBorderThickness"); }
        }

        public bool CanModCornerRadius
        {
            get { return _canModCornerRadius; }
            set { _canModCornerRadius = value; OnPropertyChanged("CanModCornerRadius"); }
        }

        public bool CanModDateTimeFormat
        {
            get { return _canModDateTimeFormat; }
            set { _canModDateTimeFormat = value; OnPropertyChanged("CanModDateTimeFormat"); }
        }

        public bool CanModDropShadow
        {
            get { return _canModDropShadow; }
            set { _canModDropShadow = value; OnPropertyChanged("CanModDropShadow"); }
        }

        public bool CanModFontColor
        {
            get { return _canModFontColor; }
            set { _canModFontColor = value; OnPropertyChanged("CanModFontColor"); }
        }

        public bool CanModFontSize
        {
            get { return _canModFontSize; }
            set { _canModFontSize = value; OnPropertyChanged("CanModFontSize"); }
        }

        public bool CanModFontStrokeColor
        {
            get { return _canModFontStrokeColor; }
            set { _canModFontStrokeColor = value; OnPropertyChanged("CanModFontStrokeColor"); }
        }

        public bool CanModFontStrokeThickness
        {
            get { return _canModFontStrokeThickness; }
            set { _canModFontStrokeThickness = value; OnPropertyChanged("CanModFontStrokeThickness"); }
        }

        public bool CanModFontStyle
        {
            get { return _canModFontStyle; }
            set { _canModFontStyle = value; OnPropertyChanged("CanModFontStyle"); }
        }

        public bool CanModFontWeight
        {
            get { return _canModFontWeight; }
            set { _canModFontWeight = value; OnPropertyChanged("CanModFontWeight"); }
        }

        public bool CanModImageSource
        {
            get { return _canModImageSource; }
            set { _canModImageSource = value; OnPropertyChanged("CanModImageSource"); }
        }

        public bool CanModImageStretch
        {
            get { return _canModImageStretch; }
            set { _canModImageStretch = value; OnPropertyChanged("CanModImageStretch"); }
        }

        public bool CanModOpacity
        {
            get { return _canModOpacity; }
            set { _canModOpacity = value; OnPropertyChanged("CanModOpacity"); }
        }

        public bool CanModQTPFontFamily
        {
            get { return _canModQTPFontFamily; }
            set { _canModQTPFontFamily = value; OnPropertyChanged("CanModQTPFontFamily"); }
        }

        public bool CanModText
        {
            get { return _canModText; }
            set { _canModText = value; OnPropertyChanged("CanModText"); }
        }

        public bool CanModTextAlignment
        {
            get { return _canModTextAlignment; }
            set { _canModTextAlignment = value; OnPropertyChanged("CanModTextAlignment"); }
        }

        public bool CanModTextWrapping
        {
            get { return _canModTextWrapping; }
            set { _canModTextWrapping = value; OnPropertyChanged("CanModTextWrapping"); }
        }

        public bool CanModVideoSource
        {
            get { return _canModVideoSource; }
            set { _canModVideoSource = value; OnPropertyChanged("CanModVideoSource"); }
        }

        public bool CanModZIndex
        {
            get { return _canModZIndex; }
            set { _canModZIndex = value; OnPropertyChanged("CanModZIndex"); }
        }

        /// <summary>
        /// Raises PropertyChanged with this control as the sender. It is protected, so a derived
        /// class can raise it for names of its own.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            // The ?. operator reads the delegate once, so a Dispose that clears the field between
            // the check and the call cannot cause a null reference. Handlers run synchronously on
            // the caller's thread in the order they were added; if one throws, the exception
            // leaves the setter after the field has already been assigned, and the handlers after
            // it are not called.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Drops the bindings' handlers so a removed control is not kept alive by them.
        /// </summary>
        public void Dispose()
        {
            // Clearing the field removes every handler in one step. The control stays usable
            // afterwards: setters still store values and simply notify no one until a handler is
            // added again. Gradients, the drop shadow and the child and grid lists are left
            // untouched, so their handlers and nested controls need their own cleanup; a second
            // call has no further effect.
            PropertyChanged = null;
        }
    }
}
