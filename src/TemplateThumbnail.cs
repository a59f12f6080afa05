/*
 * A button that shows a template by its FileName. Whenever FileName changes, it shows the picture
 * at FileName plus ".jpg" as a 125 by 125 image on a transparent background, or shows the name
 * itself as text on white when no such picture exists.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;

namespace DorbeNex
{
    public class TemplateThumbnail : Button
    {
        /// <summary>
        /// The change callback rebuilds the content and brushes each time the value actually
        /// changes.
        /// </summary>
        public static readonly DependencyProperty FileNameProperty =
            DependencyProperty.Register("FileName", typeof(string), typeof(TemplateThumbnail), new UIPropertyMetadata(OnFileNameChanged));


        public string FileName
        {
            get { return (string)GetValue(FileNameProperty); }
            set { SetValue(FileNameProperty, value); }
        }

        private static void OnFileNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TemplateThumbnail tt = d as TemplateThumbnail;
            // For example, a FileName of C:\T\Menu is shown from C:\T\Menu.jpg. Both branches give
            // the button a one-unit black border.
            if(File.Exists(tt.FileName + ".jpg"))
            {
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                // UriKind.Absolute requires an absolute FileName, because the Uri constructor
                // throws on a relative one.
                bi.UriSource = new Uri(tt.FileName + ".jpg", UriKind.Absolute);
                bi.EndInit();
                Image image = new Image();
                image.Source = bi;
                image.Height = 125;
                image.Width = 125;
                image.Margin = new Thickness(0);
                image.VerticalAlignment = VerticalAlignment.Center;
                image.HorizontalAlignment = HorizontalAlignment.Center;

                tt.Content = image;
                
                tt.Background = new SolidColorBrush(Colors.Transparent);
                tt.BorderBrush = new SolidColorBrush(Colors.Black);
                tt.BorderThickness = new Thickness(1.0);
            }
            else
            {
                tt.Content = tt.FileName;
                tt.Background = new SolidColorBrush(Colors.White);
                tt.BorderBrush = new SolidColorBrush(Colors.Black);
                tt.BorderThickness = new Thickness(1.0);
            }
            
        }

    }
}
