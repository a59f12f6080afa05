using System.Windows.Media;

namespace QwikTouchProControls
{
    /// <summary>
    /// A control's drop shadow. The defaults are those of DropShadowEffect.
    /// </summary>
    public class QTPDropShadow
    {
        public Color ShadowColor { get; set; } = Colors.Black;
        public double ShadowDepth { get; set; } = 5;
        public double BlurRadius { get; set; } = 5;
    }
}
