/*
 * Holds one toolbox entry with a type string, a description shown in a text block, an image loaded
 * from a URI and a tag stored on its main panel. The Description and ImageURL setters push their
 * values into the UI right away.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for ToolboxItem.xaml
    /// </summary>
    public partial class ToolboxItem : System.Windows.Controls.UserControl
    {
        private string _type;
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
        private string _Description;
        public string Description
        {
            get
            {
                return (_Description);
            }
            set
            {
                _Description = value;
                thisTextBlock.Text = _Description;
            }
        }
        public ToolboxItem()
        {
            InitializeComponent();
        }
        private string _ImageURL;
        public string ImageURL
        {
            get
            {
                return _ImageURL;
            }
            set
            {
                _ImageURL = value;
                // The string may be relative or absolute. A malformed value throws from the Uri
                // constructor before the image source changes.
                Uri imageUri = new Uri(_ImageURL, UriKind.RelativeOrAbsolute);
                System.Windows.Media.Imaging.BitmapImage bitMap = new System.Windows.Media.Imaging.BitmapImage(imageUri);
                thisImage.Source = bitMap;
            }
        }
        public string StackPanelTag
        {
            get
            {
                // Calls ToString on the tag, so it must be set before it is read.
                return (spMain.Tag.ToString());
            }
            set
            {
                spMain.Tag = value;
            }
        }
    }
}
