/*
 * Shows and edits three folder paths (media, templates, programs) kept in the application's
 * settings. On load each text box is filled from its setting; a null setting is replaced by a
 * default under the startup folder, which is also written back and saved. Browse buttons and
 * default links change only the text boxes; OK trims one trailing backslash from each, copies them
 * into the settings and saves. The closing handler then checks the saved settings in order: an
 * empty one either keeps the window open or shuts the application down, and a set but missing
 * folder is created.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace DorbeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for dlgQwikTouchProProperties.xaml
    /// </summary>
    public partial class dlgQwikTouchProProperties : Window
    {
        /// <summary>
        /// Base path for the three defaults, which are built by plain concatenation, e.g. "C:\App"
        /// gives "C:\App\Media", "C:\App\Templates" and "C:\App\Programs".
        /// </summary>
        private string _startupFolder;

        /// <summary>
        /// The startup folder is stored as given and only read later, by the loaded handler and the
        /// default links.
        /// </summary>
        public dlgQwikTouchProProperties(string StartupFolder)
        {
            InitializeComponent();
            _startupFolder = StartupFolder;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Only one trailing backslash is removed: "D:\Media\" becomes "D:\Media", "D:\Media\\"
            // becomes "D:\Media\", and a lone "\" becomes "", which the closing check then treats
            // as unset.
            if (tMediaFolder.Text.EndsWith("\\"))
            {
                tMediaFolder.Text = tMediaFolder.Text.Substring(0, tMediaFolder.Text.Length - 1);
            }
            if (tTemplatesFolder.Text.EndsWith("\\"))
            {
                tTemplatesFolder.Text = tTemplatesFolder.Text.Substring(0, tTemplatesFolder.Text.Length - 1);
            }
            if (tProgramsFolder.Text.EndsWith("\\"))
            {
                tProgramsFolder.Text = tProgramsFolder.Text.Substring(0, tProgramsFolder.Text.Length - 1);
            }

            // The settings take the text box values, empty ones included, and are saved at once so
            // the closing checks below see the new values.
            Properties.Settings.Default.MediaFolder = tMediaFolder.Text;
            Properties.Settings.Default.TemplateFolder = tTemplatesFolder.Text;
            Properties.Settings.Default.ProgramsFolder = tProgramsFolder.Text;
            Properties.Settings.Default.Save();
            // Setting DialogResult on a dialog shown modally closes it and returns true to the
            // caller.
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // The settings are left untouched, so any edits in the text boxes are discarded.
            this.DialogResult = false;
        }

        /// <summary>
        /// Only null counts as unset here; an empty string is shown as it is. Each default is saved
        /// immediately, so the setting holds a value even if the user then cancels.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            //Media Folder
            if (Properties.Settings.Default.MediaFolder != null)
            {
                tMediaFolder.Text = Properties.Settings.Default.MediaFolder;
            }
            else
            {
                //Write to the settings to make this similar to above scenario;
                tMediaFolder.Text = _startupFolder + "\\Media";
                Properties.Settings.Default.MediaFolder = _startupFolder + "\\Media";
                Properties.Settings.Default.Save();
            }

            //Template Folder
            if (Properties.Settings.Default.TemplateFolder != null)
            {
                tTemplatesFolder.Text = Properties.Settings.Default.TemplateFolder;
            }
            else
            {
                //Write to the settings to make this similar to above scenario;
                tTemplatesFolder.Text = _startupFolder + "\\Templates";
                Properties.Settings.Default.TemplateFolder = _startupFolder + "\\Templates";
                Properties.Settings.Default.Save();
            }

            //Programs Folder
            if (Properties.Settings.Default.ProgramsFolder != null)
            {
                tProgramsFolder.Text = Properties.Settings.Default.ProgramsFolder;
            }
            else
            {
                //Write to the settings to make this similar to above scenario;
                tProgramsFolder.Text = _startupFolder + "\\Programs";
                Properties.Settings.Default.ProgramsFolder = _startupFolder + "\\Programs";
                Properties.Settings.Default.Save();
            }
        
        }

        private void bBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            // Directory.Exists returns false for a null, empty or missing path, in which case the
            // picker opens at its own default location. The start path comes from the saved
            // setting, not from the text box.
            if (Directory.Exists(Properties.Settings.Default.MediaFolder))
            {
                folderDialog.SelectedPath = Properties.Settings.Default.MediaFolder;
            }
            // Any result other than OK leaves the text box unchanged.
            System.Windows.Forms.DialogResult result = folderDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                tMediaFolder.Text = folderDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Resets only the text box; the setting changes only when OK is pressed.
        /// </summary>
        private void lbDefaultMediaFolder_Click(object sender, RoutedEventArgs e)
        {
            tMediaFolder.Text = _startupFolder + "\\Media";
        }

        /// <summary>
        /// Checks the saved settings, not the text boxes, in the order media, templates, programs.
        /// Each branch that handles an empty value returns, so the later folders are then neither
        /// checked nor created.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //Ensure the values have been set, if they haven't been the user will be forced to set them
            //Check Media Folder
            if (Properties.Settings.Default.MediaFolder == null || Properties.Settings.Default.MediaFolder == "")
            {
                //Media Folder hasn't been specified, ask user if they still want to continue
                MessageBoxResult result = MessageBox.Show("You must specify a default Media Folder." + Environment.NewLine + "OK - Return to Properties Window" + Environment.NewLine + "Cancel - Close QwikTouchPro Editor", "Default Media Folder", MessageBoxButton.OKCancel);
                // OK cancels the close so the user can enter a path.
                if (result == MessageBoxResult.OK)
                {
                    // Keeps the window open, so the same checks run again on the next close
                    // attempt.
                    e.Cancel = true;
                    return;
                }
                else
                {
                    //They cancelled, probably don't want to leave the settings blank.
                    DialogResult = false;
                    // Any other answer ends the whole application, not just this dialog.
                    System.Windows.Application.Current.Shutdown();
                    return;
                }
            }
            else if (Properties.Settings.Default.MediaFolder != null && Properties.Settings.Default.MediaFolder != "" && !Directory.Exists(Properties.Settings.Default.MediaFolder))
            {
               //Directory doesn't exist, let's create it since the path exists in the settings
                try
                {
                    // CreateDirectory also creates any missing parent folders; if it throws, the
                    // error is shown and closing goes on with the next folder.
                    Directory.CreateDirectory(Properties.Settings.Default.MediaFolder);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error Creating Default Media Folder" + ex.Message);
                }
            }

            //Check Default Template Folder
            if (Properties.Settings.Default.TemplateFolder == null || Properties.Settings.Default.TemplateFolder == "")
            {
                //Template Folder hasn't been specified, ask user if they still want to continue
                MessageBoxResult result = MessageBox.Show("You must specify a default Template Folder." + Environment.NewLine + "OK - Return to Properties Window" + Environment.NewLine + "Cancel - Close QwikTouchPro Editor", "Default Media Folder", MessageBoxButton.OKCancel);
                // Same choice as for the media folder: OK keeps the window open, anything else
                // shuts the application down.
                if (result == MessageBoxResult.OK)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    //They cancelled, probably don't want to leave the settings blank.
                    DialogResult = false;
                    System.Windows.Application.Current.Shutdown();
                    return;
                }
            }
            else if (Properties.Settings.Default.TemplateFolder != null && Properties.Settings.Default.TemplateFolder != "" && !Directory.Exists(Properties.Settings.Default.TemplateFolder))
            {
                //Directory doesn't exist, let's create it since the path exists in the settings
                try
                {
                    // Created only when a path is set but does not exist; a failure is reported
                    // and closing continues.
                    Directory.CreateDirectory(Properties.Settings.Default.TemplateFolder);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error Creating Default Template Folder" + ex.Message);
                }
            }

            //Check Default Programs Folder
            if (Properties.Settings.Default.ProgramsFolder == null || Properties.Settings.Default.ProgramsFolder == "")
            {
                //Programs Folder hasn't been specified, ask user if they still want to continue
                MessageBoxResult result = MessageBox.Show("You must specify a default Program Folder." + Environment.NewLine + "OK - Return to Properties Window" + Environment.NewLine + "Cancel - Close QwikTouchPro Editor", "Default Media Folder", MessageBoxButton.OKCancel);
                // Same choice as for the other two folders; this is the last check before the
                // window closes.
                if (result == MessageBoxResult.OK)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    //They cancelled, probably don't want to leave the settings blank.
                    DialogResult = false;
                    System.Windows.Application.Current.Shutdown();
                    return;
                }
            }
            else if (Properties.Settings.Default.ProgramsFolder != null && Properties.Settings.Default.ProgramsFolder != "" && !Directory.Exists(Properties.Settings.Default.ProgramsFolder))
            {
                //Directory doesn't exist, let's create it since the path exists in the settings
                try
                {
                    // Last folder to be created; a failure is only reported and does not stop the
                    // window from closing.
                    Directory.CreateDirectory(Properties.Settings.Default.ProgramsFolder);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error Creating Default Program Folder" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Resets only the templates text box to the startup folder's Templates subfolder; saving
        /// still needs OK.
        /// </summary>
        private void lbDefaultTemplateFolder_Click(object sender, RoutedEventArgs e)
        {
            tTemplatesFolder.Text = _startupFolder + "\\Templates";
        }

        /// <summary>
        /// Like the media browse handler, the picker starts at the saved templates setting when
        /// that folder exists.
        /// </summary>
        private void bTemplateBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (Directory.Exists(Properties.Settings.Default.TemplateFolder))
            {
                folderDialog.SelectedPath = Properties.Settings.Default.TemplateFolder;
            }
            // Any result other than OK leaves the templates text box unchanged.
            System.Windows.Forms.DialogResult result = folderDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                tTemplatesFolder.Text = folderDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Like the other browse handlers, the picker starts at the saved programs setting when
        /// that folder exists.
        /// </summary>
        private void bProgramsBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (Directory.Exists(Properties.Settings.Default.ProgramsFolder))
            {
                folderDialog.SelectedPath = Properties.Settings.Default.ProgramsFolder;
            }
            // Any result other than OK leaves the programs text box unchanged.
            System.Windows.Forms.DialogResult result = folderDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                tProgramsFolder.Text = folderDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Resets only the programs text box to the startup folder's Programs subfolder; saving
        /// still needs OK.
        /// </summary>
        private void lbDefaultProgramsFolder_Click(object sender, RoutedEventArgs e)
        {
            tProgramsFolder.Text = _startupFolder + "\\Programs";
        }


    }
}
