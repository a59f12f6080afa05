// Stand-in for Awesomium's WebControl (an embedded web renderer) used by the editor's web browser
// element. No renderer is rebuilt here: the control shows the address given in Source as text.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Awesomium.Windows.Controls
{
    public class WebControl : Border, IDisposable
    {
        private readonly TextBlock address = new TextBlock();
        private Uri source;

        public WebControl()
        {
            address.Margin = new Thickness(4);
            address.TextWrapping = TextWrapping.Wrap;
            Child = address;
        }

        public Uri Source
        {
            get { return source; }
            set
            {
                source = value;
                address.Text = value == null ? string.Empty : value.ToString();
            }
        }

        /// <summary>
        /// Whether a page leaves its own background unpainted. No page is drawn here, so only the
        /// setting is kept.
        /// </summary>
        public bool IsTransparent { get; set; }

        public void Dispose()
        {
            Child = null;
        }
    }
}
