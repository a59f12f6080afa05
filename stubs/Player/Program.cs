// Stand-in for the player program that the editor's Preview starts (QwikTouchPro.exe beside the
// editor, given the path of the ~Preview.qtt file). The real player is not rebuilt: this program
// shows the path it was given and the text of that file.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace PreviewPlayer
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : string.Empty;

            TextBlock shownPath = new TextBlock();
            shownPath.Text = path;
            shownPath.Margin = new Thickness(4);
            DockPanel.SetDock(shownPath, Dock.Top);

            TextBox text = new TextBox();
            text.IsReadOnly = true;
            text.TextWrapping = TextWrapping.Wrap;
            text.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            text.Text = File.Exists(path) ? File.ReadAllText(path) : "No file at this path.";

            DockPanel panel = new DockPanel();
            panel.Children.Add(shownPath);
            panel.Children.Add(text);

            Window window = new Window();
            window.Title = "Preview - " + Path.GetFileName(path);
            window.Width = 640;
            window.Height = 480;
            window.Content = panel;
            new Application().Run(window);
        }
    }
}
