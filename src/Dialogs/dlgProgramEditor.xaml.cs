/*
 * Provides a WPF dialog that creates or edits a program definition stored in a .qtp file. The
 * constructor records the target file name, and Window_Loaded uses it to choose a mode: an empty
 * name means a new program, and any other name is read through QTPEditorWorkSpace so the stored
 * values can fill the form. On OK, the form is validated and a new QTPProgram is built from the
 * controls. If the dialog has no file name yet, a save dialog asks for one, and the workspace then
 * writes the program. The saved path is exposed through QTPProgramPath, and DialogResult tells the
 * caller whether anything was saved.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Microsoft.Win32;
using DorbeNex.Properties;

namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for dlgProgramEditor.xaml
    /// </summary>
    public partial class dlgProgramEditor : Window
    {

        /// <summary>
        /// Built fresh from the controls on each OK click; the object read in Window_Loaded only
        /// fills the form and is not kept.
        /// </summary>
        QwikTouchProControls.QTPProgram thisProgram;
        /// <summary>
        /// An empty value selects create mode; for a new program it is replaced by the name chosen
        /// in the save dialog.
        /// </summary>
        private string _qtpProgramFileName;
        /// <summary>
        /// Assigned only after a successful save, so callers should read it only when ShowDialog
        /// returned true.
        /// </summary>
        public string QTPProgramPath { get; set; }

        public dlgProgramEditor(string QTPProgramFileName)
        {
            InitializeComponent();
            _qtpProgramFileName = QTPProgramFileName;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (_qtpProgramFileName == "" ) { 
                this.Title = "New Program";
                btnOK.Content = "Create";
            } else {
                this.Title = "Edit Program";
                btnOK.Content = "Update";

                QTPEditorWorkSpace qtpws = new QTPEditorWorkSpace("");
                // If this returns null, the dialog stays in edit mode with blank fields, and OK
                // later saves to the same file name.
                var q = qtpws.OpenQTPProgram(_qtpProgramFileName);
                if (q != null)
                {

                    tbExecutable.Text = q.EXE;
                    tbPath.Text = q.Path;
                    tbSwitches.Text = q.Switches;
                    chkUseExistingProcess.IsChecked = q.UseExistingProcess;
                    tbProcessName.Text = q.ProcessName;
                    chkStartOnActivation.IsChecked = q.StartOnActivation;
                    chkAutoRestart.IsChecked = q.AutoRestart;
                    chkShowWindow.IsChecked = q.ShowWindow;
                    chkStartMaximized.IsChecked = q.StartMaximized;
                    chkWaitForExit.IsChecked = q.WaitForExit;
                    tbKSTemplateFile.Text = q.KSTempFilePath;
                }
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Check for a valid executable selected first. Everything requires an Executable
            if (tbExecutable.Text == "") {
                System.Windows.MessageBox.Show("Please browse to a valid Executable");
                return;
            }

            // Validate other boxes
            if (chkUseExistingProcess.IsChecked == true && tbProcessName.Text == "") {
                System.Windows.MessageBox.Show("You must specifiy a Process Name");
                return;
            }


            thisProgram = new QwikTouchProControls.QTPProgram();

            thisProgram.EXE = tbExecutable.Text;
            thisProgram.Path = tbPath.Text;
            thisProgram.Switches = tbSwitches.Text;
            thisProgram.KSTempFilePath = tbKSTemplateFile.Text;
            thisProgram.UseExistingProcess = chkUseExistingProcess.IsChecked.Value;
            thisProgram.ProcessName = tbProcessName.Text;
            thisProgram.StartOnActivation = chkStartOnActivation.IsChecked.Value;
            thisProgram.AutoRestart = chkAutoRestart.IsChecked.Value;
            thisProgram.ShowWindow = chkShowWindow.IsChecked.Value;
            thisProgram.StartMaximized = chkStartMaximized.IsChecked.Value;
            thisProgram.WaitForExit = chkWaitForExit.IsChecked.Value;
            
            
            if (_qtpProgramFileName == null || _qtpProgramFileName == "" )
            {
                // This is a NEW program, prompt for filename
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.DefaultExt = ".qtp";

                if (Directory.Exists(Settings.Default.ProgramsFolder))
                {
                    saveFileDialog.InitialDirectory = Settings.Default.ProgramsFolder;
                }
                saveFileDialog.OverwritePrompt = true;
                saveFileDialog.Filter = "QwikTouchPro Programs (.qtp)|*.qtp";
                // Cancelling here returns without saving or closing, so the user stays in the
                // editor with their entries intact.
                if (saveFileDialog.ShowDialog() != true) {
                    return;
                }
                _qtpProgramFileName = saveFileDialog.FileName;
            }

            QTPEditorWorkSpace qtpws = new QTPEditorWorkSpace("");
            // Both new and edited programs are written here; an edited program overwrites its
            // original file without a prompt.
            qtpws.SaveQTPProgram(_qtpProgramFileName, thisProgram);

            QTPProgramPath = _qtpProgramFileName;
            // Setting DialogResult closes the modal window and makes ShowDialog return true to the
            // caller.
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.DefaultExt = ".exe";
            ofd.CheckFileExists = true;
            ofd.Filter = "Programs |*.exe;*.com;*.bat;*.cmd|All Files|*.*";

            if (ofd.ShowDialog() == true)
            {
                string filename = ofd.FileName;
                try
                {
                    // The chosen file is split into name and folder; for example, C:\Tools\app.exe
                    // gives "app.exe" in the executable box and "C:\Tools" in the path box.
                    tbExecutable.Text = System.IO.Path.GetFileName(filename);
                    tbPath.Text = System.IO.Path.GetDirectoryName(filename);
                }
                catch (Exception)
                {

                }
            }
        }

        private void KSTempFileBrowse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.DefaultExt = ".tmp";
            ofd.CheckFileExists = true;
            ofd.Filter = "Keystroke Tempfile |*.tmp";

            if (ofd.ShowDialog() == true)
            {
                string filename = ofd.FileName;
                try
                {
                    // Unlike the executable, the template keeps its full path in a single box.
                    tbKSTemplateFile.Text = filename;
                }
                catch (Exception)
                {

                }
            }

        }

    }
}
