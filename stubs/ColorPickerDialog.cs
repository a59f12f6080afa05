// Stand-in for ColorPickerControl's ColorPickerDialog (a colour picker window). The user picks a
// colour from the colours already used in the template or sets its A, R, G and B values; OK hands
// it back in SelectedColor.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace ColorPickerControl
{
    public class ColorPickerDialog : Window
    {
        private readonly WrapPanel currentColors = new WrapPanel();
        private readonly Slider[] channels = new Slider[4];
        private readonly Border preview = new Border();
        private Color startingColor = Colors.Black;

        public ColorPickerDialog()
        {
            Title = "Choose Colour";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;

            StackPanel root = new StackPanel();
            root.Margin = new Thickness(8);
            root.Children.Add(new TextBlock { Text = "Current colours" });
            currentColors.MaxWidth = 270;
            currentColors.Margin = new Thickness(0, 2, 0, 6);
            root.Children.Add(currentColors);

            string[] names = { "A", "R", "G", "B" };
            for (int i = 0; i < channels.Length; i++)
            {
                Slider slider = new Slider();
                slider.Minimum = 0;
                slider.Maximum = 255;
                slider.TickFrequency = 1;
                slider.IsSnapToTickEnabled = true;
                slider.Width = 200;
                slider.ValueChanged += delegate { preview.Background = new SolidColorBrush(SelectedColor); };
                channels[i] = slider;

                TextBox value = new TextBox();
                value.Width = 40;
                value.Margin = new Thickness(4, 0, 0, 0);
                value.SetBinding(TextBox.TextProperty, new Binding("Value") { Source = slider });

                StackPanel row = new StackPanel();
                row.Orientation = Orientation.Horizontal;
                row.Margin = new Thickness(0, 2, 0, 2);
                row.Children.Add(new TextBlock { Text = names[i], Width = 20, VerticalAlignment = VerticalAlignment.Center });
                row.Children.Add(slider);
                row.Children.Add(value);
                root.Children.Add(row);
            }

            preview.Height = 30;
            preview.Margin = new Thickness(0, 6, 0, 6);
            preview.BorderBrush = Brushes.Black;
            preview.BorderThickness = new Thickness(1);
            root.Children.Add(preview);

            Button ok = new Button { Content = "OK", Width = 70, IsDefault = true };
            ok.Click += delegate { DialogResult = true; };
            Button cancel = new Button { Content = "Cancel", Width = 70, IsCancel = true, Margin = new Thickness(6, 0, 0, 0) };
            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            root.Children.Add(buttons);

            Content = root;
            SetColor(startingColor);
        }

        /// <summary>
        /// The colour the dialog opens with.
        /// </summary>
        public Color StartingColor
        {
            get { return startingColor; }
            set
            {
                startingColor = value;
                SetColor(value);
            }
        }

        /// <summary>
        /// The colour set in the dialog.
        /// </summary>
        public Color SelectedColor
        {
            get { return Color.FromArgb((byte)channels[0].Value, (byte)channels[1].Value, (byte)channels[2].Value, (byte)channels[3].Value); }
        }

        /// <summary>
        /// Offers each colour as a swatch; clicking one sets the dialog to it. The list may be null
        /// when no template is open.
        /// </summary>
        public void AddCurrentColors(List<Color> colors)
        {
            if (colors == null)
                return;
            foreach (Color color in colors)
            {
                Button swatch = new Button();
                swatch.Width = 22;
                swatch.Height = 22;
                swatch.Margin = new Thickness(1);
                swatch.Background = new SolidColorBrush(color);
                swatch.ToolTip = color.ToString();
                Color picked = color;
                swatch.Click += delegate { SetColor(picked); };
                currentColors.Children.Add(swatch);
            }
        }

        private void SetColor(Color color)
        {
            channels[0].Value = color.A;
            channels[1].Value = color.R;
            channels[2].Value = color.G;
            channels[3].Value = color.B;
        }
    }
}
