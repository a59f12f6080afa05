using System;
using System.Windows;

namespace DorbeNex
{
  public partial class App : Application
  {
    #region Entry Point
    [STAThread]
    public static void Main()
    {
      // The splash screen is embedded in the executable
      SplashScreen ss = new SplashScreen("images/velvitecprosplashscreen800x800.png");
      // Passing true lets the splash fade out on its own once the main window loads.
      ss.Show(true);
      App app = new App();
      // Applies the App.xaml settings before the message loop starts; the main window is built in code.
      app.InitializeComponent();
      app.Run(new MainWindow());
    }
    #endregion
  }
}
