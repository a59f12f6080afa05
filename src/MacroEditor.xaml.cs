/*
 * Handles the browse and import buttons of a macro editor window, turning file picks into the
 * values held by its text boxes and combo boxes. TemplateDialog, ImageDialog and VideoDialog
 * follow one pattern: pick a file, then return a path relative to the template or media folder
 * from Properties.Settings.Default when the file sits directly in that folder or the user agrees
 * to copy it there, the full path when the user keeps it in place, and an empty string otherwise.
 * ImportDataSourceDialog does the same for the Programs folder, with an extra overwrite prompt.
 * The lbImport handlers open a template picked through ImportTemplateDialog with a fresh
 * QTPEditorWorkSpace, list the names of its controls of one type (or its timers) in a combo box,
 * and select the first name. Each handler checks for a cancelled dialog or an empty result before
 * touching a control, so backing out leaves the window as it was.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Annotations;
using System.Windows.Xps.Packaging;
using QwikTouchProControls;
using System.Windows.Controls;

namespace DorbeNex
{
    /// <summary>
    /// Interaction logic for dlgMacroEditor.xaml
    /// </summary>
    public partial class dlgMacroEditor : Window
    {

        /// <summary>
        /// Fills the template name box from TemplateDialog. An empty result, which TemplateDialog
        /// gives for a closed dialog, a Cancel answer or an error, leaves the current text
        /// unchanged, so backing out never wipes an existing entry.
        /// </summary>
        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            string fileName = TemplateDialog();
            if (fileName != null && fileName != string.Empty && fileName != "")
            {
                this.tbTemplateFileName.Text = fileName;
            }
        }

        /// <summary>
        /// Stores the sound file's full path exactly as picked. Unlike the template, image and
        /// video pickers, nothing is copied into a library folder and no relative form is built.
        /// </summary>
        private void BrowseForSound_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension 
            dlg.DefaultExt = ".wav";
            // The second filter entry lets any file be chosen, so the .wav extension is offered
            // but not enforced.
            dlg.Filter = "Sound Files|*.wav;|All Files|*.*";

            // With both checks on, the dialog itself refuses names that do not exist, so tbSound
            // only receives paths that existed when they were picked.
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;

            // Display OpenFileDialog by calling ShowDialog method 
            bool? result = dlg.ShowDialog();


            // Get the selected file name and display in a TextBox 
            if (result == true)
            {
                string fileName = dlg.FileName;
                this.tbSound.Text = fileName;
            }
        }  
        
        /// <summary>
        /// Follows the same pattern as Browse_Click but goes through this window's ImageDialog, so
        /// the box may receive a "\Media\..." relative path or a full path.
        /// </summary>
        private void ChangeImageBrowse_Click(object sender, RoutedEventArgs e)
        {
            string fileName = ImageDialog();
            if (fileName != null && fileName != string.Empty && fileName != "")
            {
                this.tbChangeImageFileName.Text = fileName;
            }
        }

        /// <summary>
        /// Same as Browse_Click but for the replacement template box; the value may be
        /// "\Templates\name.qtt" or a full path.
        /// </summary>
        private void ChangeTemplateBrowse_Click(object sender, RoutedEventArgs e)
        {
            string fileName = TemplateDialog();
            if (fileName != null && fileName != string.Empty && fileName != "")
            {
                this.tbChangeTemplateFileName.Text = fileName;
            }
        }

        public string TemplateDialog()
        {
            // Picks a .qtt file and returns how it should be referenced: "\Templates\<name>" when
            // it lies directly in the template folder or is copied there, the full path when it is
            // kept in place, and an empty string on a cancelled dialog, a Cancel answer or any
            // exception. Callers treat the empty string as no choice.
            string retVal = string.Empty;
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension 
            dlg.DefaultExt = ".qtt";
            dlg.Filter = "QwikTouchPro Templates (.qtt)|*.qtt";

            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;

            // Browsing starts in the template folder only when that folder exists; otherwise the
            // dialog keeps its default start folder.
            if(Directory.Exists(Properties.Settings.Default.TemplateFolder))
            {
                dlg.InitialDirectory = Properties.Settings.Default.TemplateFolder;
            }

            // Display OpenFileDialog by calling ShowDialog method 
            bool? result = dlg.ShowDialog();


            if (result == true)
            {
                string fileName = dlg.FileName;
                try
                {
                    string dir = System.IO.Path.GetDirectoryName(fileName);
                    // fileonly keeps a leading backslash, so it can be appended directly to both
                    // the folder path and the "\Templates" prefix.
                    string fileonly = "\\" + System.IO.Path.GetFileName(fileName);
                    string templatefolder = Properties.Settings.Default.TemplateFolder;
                    // The folder is created before the comparison and the prompt, so a Yes answer
                    // always has a target to copy into.
                    if (!Directory.Exists(templatefolder))
                    {
                        System.IO.Directory.CreateDirectory(templatefolder);
                    }

                    // Upper-casing both sides makes the match case-insensitive, and only the
                    // file's immediate folder counts, so a file in a subfolder of the template
                    // folder goes to the prompt. Example: with TemplateFolder D:\Lib\Templates,
                    // picking d:\lib\templates\Main.qtt gives dir d:\lib\templates, which matches,
                    // so the result is \Templates\Main.qtt.
                    if (dir.ToUpper() == Properties.Settings.Default.TemplateFolder.ToUpper())
                    {
                        //enter it as relative path and send it back
                        retVal = "\\Templates" + fileonly;
                    }
                    else
                    {
                        // Yes, No and Cancel map to copy, keep in place and give up. The message
                        // shows the current location so the user can see which file is meant.
                        MessageBoxResult result2 = MessageBox.Show("Would you like to add this Template to your Templates folder?" + System.Environment.NewLine + System.Environment.NewLine + "Yes :  Copy this Template to your Templates Folder" + System.Environment.NewLine + "No : Use this Template in it's current location" + System.Environment.NewLine + "Cancel : Cancel" + System.Environment.NewLine + System.Environment.NewLine + "Current Location : " + fileName, "Add to Templates Folder?", MessageBoxButton.YesNoCancel);

                        // Both relative results use the fixed text "\Templates", not a value taken
                        // from the setting, whatever the setting's folder is called.
                        if (result2 == MessageBoxResult.Yes)
                        {
                            // The copy overwrites any same-named file in the template folder
                            // without asking, unlike ImportDataSourceDialog, which confirms first.
                            System.IO.File.Copy(fileName, templatefolder + fileonly, true);

                            //enter it as relative path and send it back
                            retVal = "\\Templates" + fileonly;
                        }
                        else if (result2 == MessageBoxResult.No)
                        {
                            //enter it as exact path and send it back
                            retVal = fileName;
                        }
                    }

                    // A Cancel answer falls through with retVal still empty, which callers read as
                    // no selection.
                    return retVal;
                }
                catch (Exception ex)
                {
                    // Any failure in folder creation, copying or path handling is shown with a
                    // "Template Dialog" prefix and reported to the caller as an empty string.
                    MessageBox.Show("Template Dialog : " + ex.Message);
                    return string.Empty;
                }

            }
            else
            {
                return string.Empty;
            }
        }

        public string ImportTemplateDialog()
        {
            // Returns the picked .qtt full path, or "" when the dialog is not confirmed. Unlike
            // TemplateDialog it never copies, prompts or builds relative paths; the import
            // handlers only open the file at that path and compare the result with "".
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension 
            dlg.DefaultExt = ".qtt";
            dlg.Filter = "QwikTouchPro Templates (.qtt)|*.qtt";

            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;

            if (Directory.Exists(Properties.Settings.Default.TemplateFolder))
            {
                dlg.InitialDirectory = Properties.Settings.Default.TemplateFolder;
            }
            // Display OpenFileDialog by calling ShowDialog method 
            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                string fileName = dlg.FileName;
                return fileName;
            }
            else
            {
                return "";
            }
        }



        /// <summary>
        /// Returns "\Programs\&lt;name&gt;" for a data source in or copied to the Programs folder,
        /// the full path when kept in place, and "" on cancel, decline or error.
        /// </summary>
        public string ImportDataSourceDialog()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension 
            dlg.DefaultExt = ".qtpds";

            dlg.CheckFileExists = true;

            // Unlike the template and media folders in the other pickers, the Programs folder is
            // not created here when it is missing. A later copy into it then throws and ends in
            // the catch, which returns an empty string.
            if (Directory.Exists(Properties.Settings.Default.ProgramsFolder))
            {
                dlg.InitialDirectory = Properties.Settings.Default.ProgramsFolder;
            }
            dlg.Filter = "QwikTouchPro DataSources (.qtpds)|*.qtpds";
            // Display OpenFileDialog by calling ShowDialog method 
            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                string fileName = dlg.FileName;

                try
                {
                    // A name whose first nine characters read \Programs, in any case, is rejected
                    // with an empty string. Example: \Programs\a.qtpds has length 17, which is
                    // more than 9, and its first nine characters upper-case to \PROGRAMS, so the
                    // method returns "". A name of exactly nine characters skips this test because
                    // of the length check.
                    if (fileName.Length > 9 && fileName.Substring(0, 9).ToUpper() == "\\PROGRAMS")
                    {
                        return "";
                    }
                    else
                    {
                        // Uses the same case-insensitive, immediate-folder match as
                        // TemplateDialog, but builds the relative form with the fixed "\Programs\"
                        // prefix.
                        if (Properties.Settings.Default.ProgramsFolder.ToUpper() == System.IO.Path.GetDirectoryName(fileName).ToUpper())
                        {
                            return "\\Programs\\" + System.IO.Path.GetFileName(fileName);
                        }
                        else
                        {
                            MessageBoxResult result2 = MessageBox.Show("Would you like to add this DataSource to your Programs folder?" +
                                                                        System.Environment.NewLine + System.Environment.NewLine + "Yes :  Copy this DataSource to your Programs Folder" +
                                                                        System.Environment.NewLine + "No : Refer to this DataSource in it's current location" +
                                                                        System.Environment.NewLine + "Cancel : Choose a new DataSource" +
                                                                        System.Environment.NewLine + System.Environment.NewLine + 
                                                                        "Current Location : " + fileName, 
                                                                        "Add to DataSource Folder?", 
                                                                        MessageBoxButton.YesNoCancel);

                            // On Yes the copy target is ProgramsFolder plus a backslash and the
                            // bare file name. If a file already exists there, a second
                            // confirmation is needed before it is overwritten.
                            if (result2 == MessageBoxResult.Yes)
                            {
                                string filenametxt = System.IO.Path.GetFileName(fileName);

                                if (File.Exists(Properties.Settings.Default.ProgramsFolder + "\\" + filenametxt))
                                {
                                    MessageBoxResult result3 = MessageBox.Show(Properties.Settings.Default.ProgramsFolder + "\\" + filenametxt + System.Environment.NewLine + "Already Exists, Overwrite?",
                                                                     "Overwrite", MessageBoxButton.YesNo);

                                    // Declining the overwrite returns "" rather than falling back
                                    // to the original location, so the caller gets no selection.
                                    if (result3 == MessageBoxResult.Yes)
                                    {
                                        File.Copy(fileName, Properties.Settings.Default.ProgramsFolder + "\\" + filenametxt, true);
                                        return "\\Programs\\" + filenametxt;
                                    }
                                    else
                                    {
                                        return "";
                                    }
                                }
                                else
                                {
                                    // No file of that name was found, so the overwrite flag has no
                                    // effect on this path.
                                    File.Copy(fileName, Properties.Settings.Default.ProgramsFolder + "\\" + filenametxt, true);

                                    //return relative
                                    return "\\Programs\\" + System.IO.Path.GetFileName(fileName);
                                }

                            }
                            else if (result2 == MessageBoxResult.No)
                            {
                                //return exact path
                                return fileName;
                            }
                            else
                            {
                                // Cancel, which is also the result of closing the prompt, returns
                                // "". This matches the prompt text, which tells the user to choose
                                // a new DataSource.
                                return "";
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Errors are shown with the Programs-folder prefix and then fall through to
                    // the empty return after the try block.
                    MessageBox.Show("Error With Programs Folder : " + ex.Message);
                }
                return "";
            }
            else
            {
                return "";
            }
            
        }

        //ImageDialog
        public string ImageDialog()
        {
            // Follows the same contract as TemplateDialog, but for images and the media folder:
            // returns "\Media\<name>" when the file is directly in or copied to the media folder,
            // the full path when it is kept in place, and an empty string on cancel or error.
            string retVal = string.Empty;
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension 
            dlg.DefaultExt = ".jpg";
            dlg.Filter = "Image Files|*.jpg;*.gif;*.bmp;*.png;*.jpeg|All Files|*.*";

            // Both existence checks are off, so the user may type a name that does not exist.
            // Keeping it in place returns that path unchecked, while copying it throws and ends in
            // the catch with an empty result.
            dlg.CheckFileExists = false;
            dlg.CheckPathExists = false;

            if (Directory.Exists(Properties.Settings.Default.MediaFolder))
            {
                dlg.InitialDirectory = Properties.Settings.Default.MediaFolder;
            }

            // Display OpenFileDialog by calling ShowDialog method 
            bool? result = dlg.ShowDialog();


            if (result == true)
            {
                string fileName = dlg.FileName;

                try
                {
                    string dir = System.IO.Path.GetDirectoryName(fileName);
                    string fileonly = "\\" + System.IO.Path.GetFileName(fileName);

                    string mediafolder = Properties.Settings.Default.MediaFolder;
                    if (!Directory.Exists(mediafolder))
                    {
                        System.IO.Directory.CreateDirectory(mediafolder);
                    }

                    // This is the same case-insensitive, immediate-folder comparison as in
                    // TemplateDialog. The prompt below also shows the media folder setting, so the
                    // user can see where a copy would go.
                    if (dir.ToUpper() == Properties.Settings.Default.MediaFolder.ToUpper())
                    {
                        //enter it as relative path and send it back
                        retVal = "\\Media" + fileonly;
                    }
                    else
                    {

                        MessageBoxResult result2 = MessageBox.Show("Would you like to add this Image to your Media folder?" +
                                                                    System.Environment.NewLine + System.Environment.NewLine + "Yes :  Copy this Image to your Media Folder" +
                                                                    System.Environment.NewLine + "No : Use this Image in it's current location" +
                                                                    System.Environment.NewLine + "Cancel : Choose a new Image" +
                                                                    System.Environment.NewLine + System.Environment.NewLine + 
                                                                    "Current Location : " + fileName + 
                                                                    System.Environment.NewLine + "Current Media Folder : " + Properties.Settings.Default.MediaFolder, 
                                                                    "Add to Media Folder?", 
                                                                    MessageBoxButton.YesNoCancel);


                        if (result2 == MessageBoxResult.Yes)
                        {
                            // Overwrites any same-named file in the media folder without asking.
                            System.IO.File.Copy(fileName, mediafolder + fileonly, true);

                            //enter it as relative path and send it back
                            retVal = "\\Media" + fileonly;
                        }
                        else if (result2 == MessageBoxResult.No)
                        {
                            //enter it as exact path and send it back
                            retVal = fileName;
                        }
                    }

                    return retVal;
                }
                catch (Exception ex)
                {
                    // Errors appear as "Image Dialog : ..." and return an empty string, so the
                    // caller leaves its text box alone.
                    MessageBox.Show("Image Dialog : " + ex.Message);
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        //VideoDialog
        public string VideoDialog()
        {
            // Mirrors ImageDialog step for step, with video extensions and Video wording. Both
            // methods copy into the same media folder under the "\Media" prefix, so a copy here
            // replaces any same-named file there, image or video.
            string retVal = string.Empty;
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension 
            dlg.DefaultExt = ".avi";
            dlg.Filter = "Video Files|*.3gp;*.mpeg;*.mp4;*.avi;*.mov;*.mpg|All Files|*.*";

            // Existence checks are off here too, with the same results as in ImageDialog for typed
            // names that do not exist.
            dlg.CheckFileExists = false;
            dlg.CheckPathExists = false;

            if (Directory.Exists(Properties.Settings.Default.MediaFolder))
            {
                dlg.InitialDirectory = Properties.Settings.Default.MediaFolder;
            }

            // Display OpenFileDialog by calling ShowDialog method 
            bool? result = dlg.ShowDialog();


            if (result == true)
            {
                string fileName = dlg.FileName;

                try
                {
                    string dir = System.IO.Path.GetDirectoryName(fileName);
                    string fileonly = "\\" + System.IO.Path.GetFileName(fileName);

                    string mediafolder = Properties.Settings.Default.MediaFolder;
                    if (!Directory.Exists(mediafolder))
                    {
                        System.IO.Directory.CreateDirectory(mediafolder);
                    }

                    if (dir.ToUpper() == Properties.Settings.Default.MediaFolder.ToUpper())
                    {
                        //enter it as relative path and send it back
                        retVal = "\\Media" + fileonly;
                    }
                    else
                    {

                        MessageBoxResult result2 = MessageBox.Show("Would you like to add this Video to your Media folder?" +
                                                                    System.Environment.NewLine + System.Environment.NewLine + "Yes :  Copy this Video to your Media Folder" +
                                                                    System.Environment.NewLine + "No : Use this Video in it's current location" +
                                                                    System.Environment.NewLine + "Cancel : Choose a new Video" +
                                                                    System.Environment.NewLine + System.Environment.NewLine + 
                                                                    "Current Location : " + fileName + 
                                                                    System.Environment.NewLine + "Current Media Folder : " + Properties.Settings.Default.MediaFolder, 
                                                                    "Add to Media Folder?", 
                                                                    MessageBoxButton.YesNoCancel);


                        if (result2 == MessageBoxResult.Yes)
                        {
                            // Overwrites a same-named media file without asking, just as
                            // ImageDialog does.
                            System.IO.File.Copy(fileName, mediafolder + fileonly, true);

                            //enter it as relative path and send it back
                            retVal = "\\Media" + fileonly;
                        }
                        else if (result2 == MessageBoxResult.No)
                        {
                            //enter it as exact path and send it back
                            retVal = fileName;
                        }
                    }

                    return retVal;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Video Dialog : " + ex.Message);
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        private void BrowseForVideoSourceTemplate_Click(object sender, RoutedEventArgs e)
        {
            // Picks a template and lists the names of one kind of its controls in a combo box
            // chosen by the clicked button's CommandParameter. "Video" and "VideoSource" both fill
            // cmbVideoSources with Video controls; "ImageSource" fills cmbImageControls with Image
            // controls and puts the template path in tbChangeImageFileName.
            Button btn = sender as Button;

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension 
            dlg.DefaultExt = ".qtt";
            dlg.Filter = "QwikTouchPro Templates (.qtt)|*.qtt";

            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;

            if (Directory.Exists(Properties.Settings.Default.TemplateFolder))
            {
                dlg.InitialDirectory = Properties.Settings.Default.TemplateFolder;
            }
            // Display OpenFileDialog by calling ShowDialog method 
            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                string fileName = dlg.FileName;
                string itemtype = string.Empty;
                // box starts as a new ComboBox that is not part of the window. For any other
                // CommandParameter it stays that way with itemtype empty, so whatever is added to
                // it is not shown.
                ComboBox box = new ComboBox();
                if (btn.CommandParameter.ToString() == "Video")
                {
                    // The template path is written into the combo's text before its items are
                    // rebuilt; selecting the first item below can then replace that text.
                    cmbVideoSources.Text = fileName;
                    box = this.cmbVideoSources;
                    itemtype = "Video";
                }
                else if (btn.CommandParameter.ToString() == "VideoSource")
                {
                    cmbVideoSources.Text = fileName;
                    box = this.cmbVideoSources;
                    itemtype = "Video";
                }
                else if (btn.CommandParameter.ToString() == "ImageSource")
                {
                    this.tbChangeImageFileName.Text = fileName;
                    box = this.cmbImageControls;
                    itemtype = "Image";
                }

                // The list is cleared before loading, so a failed open leaves it empty instead of
                // holding names from a previous template.
                box.Items.Clear();
                try
                {
                    // A workspace with an empty argument is created only to open the template
                    // file.
                    QTPEditorWorkSpace qtw = new QTPEditorWorkSpace("");
                    foreach (QTPControl ctrl in FindQTPControlsByType(itemtype, qtw.OpenTemplate(fileName).QTPControls))
                    {
                        box.Items.Add(ctrl.Name);
                    }

                    // The first name is selected only when at least one match exists. With no
                    // matches the box stays empty and no message is shown, unlike the lbImport
                    // handlers.
                    if (box.Items.Count > 0)
                    {
                        box.SelectedIndex = 0;
                    }
                }
                catch (Exception ex)
                {
                    // The message names the CommandParameter, so the user can tell which browse
                    // button failed.
                    MessageBox.Show("Error Opening " + btn.CommandParameter.ToString() + " : " + ex.Message);
                }
            }
        }

        private void BrowseForImageSource_Click(object sender, RoutedEventArgs e)
        {
            // Uses the workspace's ImageDialog, not this window's method of the same name, and
            // writes a non-empty result into tbChangeImageFileName.
            QTPEditorWorkSpace qtw = new QTPEditorWorkSpace("");
            string fileName = qtw.ImageDialog();

            if (fileName != null && fileName != string.Empty && fileName != "")
            {
                this.tbChangeImageFileName.Text = fileName;
            }

        }

        private void BrowseForVideo_Click(object sender, RoutedEventArgs e)
        {
            // Same as BrowseForImageSource_Click but for videos: it goes through the workspace's
            // VideoDialog and fills tbNewVideoSourceFileName.
            QTPEditorWorkSpace qtw = new QTPEditorWorkSpace("");
            string fileName = qtw.VideoDialog();
            if (fileName != null && fileName != string.Empty && fileName != "")
            {
                this.tbNewVideoSourceFileName.Text = fileName;
            }
        }

        private void lbNewProgram_Click(object sender, RoutedEventArgs e)
        {
            // Opens the program editor for a new program. If the editor is confirmed, its
            // QTPProgramPath is added at the top of cmbPrograms and selected.
            DorbeNex.Dialogs.dlgProgramEditor editor = new Dialogs.dlgProgramEditor("");
            bool? result = editor.ShowDialog();
            if (result == true)
            {
                bool exists = false;
                // Compares each item with the new path by exact, case-sensitive string equality.
                // Every item must be a string, or the cast in foreach throws.
                foreach (string item in this.cmbPrograms.Items)
                {
                    if (item == editor.QTPProgramPath)
                    {
                        exists = true;
                    }
                }

                // When the path is already listed nothing changes, not even the selection.
                if (exists == false)
                {
                    this.cmbPrograms.Items.Insert(0, editor.QTPProgramPath);
                    this.cmbPrograms.SelectedIndex = 0;
                }
            }
        }

        private void lbBrowseProgram_Click(object sender, RoutedEventArgs e)
        {
            // Unlike lbNewProgram_Click there is no duplicate check: each confirmed pick is
            // inserted at index 0 and selected, so the same path can appear more than once.
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Set filter for file extension and default file extension 
            dlg.DefaultExt = ".qtp";

            dlg.CheckFileExists = true;

            if (Directory.Exists(Properties.Settings.Default.ProgramsFolder))
            {
                dlg.InitialDirectory = Properties.Settings.Default.ProgramsFolder;
            }
            dlg.Filter = "QwikTouchPro Programs (.qtp)|*.qtp";
            // Display OpenFileDialog by calling ShowDialog method 
            bool? result = dlg.ShowDialog();


            if (result == true)
            {
                string fileName = dlg.FileName;
                this.cmbPrograms.Items.Insert(0, fileName);
                this.cmbPrograms.SelectedIndex = 0;
            }
        }

        private void lbImportProgram_Click(object sender, RoutedEventArgs e)
        {
            // Reads program paths out of a chosen template's macros. For the controls that
            // FindQTPControlsByMacroTarget returns for "Programs", each action whose first
            // parameter carries the PROGRAM tag contributes the text after the first semicolon.
            string tempFile = ImportTemplateDialog();
            if (tempFile == "") { return; }

            DorbeNex.QTPEditorWorkSpace workspace = new QTPEditorWorkSpace("");
            QwikTouchProControls.QTPTemplate temp = workspace.OpenTemplate(tempFile);

            // The guard requires a template with at least one control; an unreadable file and an
            // empty template get the same message.
            if (temp == null || temp.QTPControls == null || temp.QTPControls.Count < 1)
            {
                MessageBox.Show("Error opening template, or no programs");
                return;
            }

            foreach (QTPControl ctrl in FindQTPControlsByMacroTarget("Programs", temp.QTPControls))
            {
                foreach (QTPMacroDef def in ctrl.QTPMacroDefs)
                {
                    foreach (QTPMacroAction act in def.Actions)
                    {
                        // Actions without parameters are skipped, so Parameters[0] is never read
                        // on an empty list.
                        if (act.Parameters.Count > 0)
                        {
                            // The first parameter is split on semicolons and its first part is
                            // compared case-insensitively. Example: "Program;D:\Shows\intro.qtp"
                            // splits into "Program" and "D:\Shows\intro.qtp"; the first part
                            // upper-cases to PROGRAM, so the second part is added.
                            if (act.Parameters[0].Split(';')[0].ToUpper() == "PROGRAM")
                            {
                                // cmbPrograms is not cleared first, so found paths are appended
                                // after any entries already there, duplicates included.
                                cmbPrograms.Items.Add(act.Parameters[0].Split(';')[1]);
                            }

                        }
                    }
                }
            }

            // Because earlier entries remain, this count can be non-zero even when the template
            // contributed nothing. In that case the first existing item is selected and no message
            // appears.
            if (cmbPrograms.Items.Count > 0)
            {
                cmbPrograms.SelectedIndex = 0;
            }
            else
            {
                MessageBox.Show("No Programs Found");
            }

        }

        private void lbImportProgramWindow_Click(object sender, RoutedEventArgs e)
{
    // Replaces the cmbProgramWindows list with the names of the template's ProgramWindow controls
    // and selects the first one.
    string tempFile = ImportTemplateDialog();
    if (tempFile == "") { return; }

    DorbeNex.QTPEditorWorkSpace workspace = new QTPEditorWorkSpace("");
    QwikTouchProControls.QTPTemplate temp = workspace.OpenTemplate(tempFile);

    if (temp == null || temp.QTPControls == null || temp.QTPControls.Count < 1)
    {
        MessageBox.Show("Error opening template, or no Program Windows");
        return;
    }

    // The list is cleared only after the template has opened and has controls, so an aborted
    // import keeps the old list.
    cmbProgramWindows.Items.Clear();

    foreach (QTPControl ctrl in FindQTPControlsByType("ProgramWindow", temp.QTPControls))
    {
        cmbProgramWindows.Items.Add(ctrl.Name);
    }
                                

    if (cmbProgramWindows.Items.Count > 0)
    {
        cmbProgramWindows.SelectedIndex = 0;
    }
    else
    {
        MessageBox.Show("No Program Windows Found");
    }
        }

        private void lbImportDefaultProgramWindow_Click(object sender, RoutedEventArgs e)
        {
            // Same as lbImportProgramWindow_Click but fills cmbDefaultProgramWindows, so the two
            // lists are set independently.
            string tempFile = ImportTemplateDialog();
            if (tempFile == "") { return; }

            DorbeNex.QTPEditorWorkSpace workspace = new QTPEditorWorkSpace("");
            QwikTouchProControls.QTPTemplate temp = workspace.OpenTemplate(tempFile);

            if (temp == null || temp.QTPControls == null || temp.QTPControls.Count < 1)
            {
                MessageBox.Show("Error opening template, or no Program Windows");
                return;
            }

            cmbDefaultProgramWindows.Items.Clear();

            foreach (QTPControl ctrl in FindQTPControlsByType("ProgramWindow", temp.QTPControls))
            {
                cmbDefaultProgramWindows.Items.Add(ctrl.Name);
            }


            if (cmbDefaultProgramWindows.Items.Count > 0)
            {
                cmbDefaultProgramWindows.SelectedIndex = 0;
            }
            else
            {
                MessageBox.Show("No Program Windows Found");
            }
        }

        private void lbImportTextControl_Click(object sender, RoutedEventArgs e)
        {
            // Fills cmbTextControls with Text controls followed by HeaderText controls, in that
            // order, so the preselected entry at index 0 is a Text control whenever one exists.
            string tempFile = ImportTemplateDialog();
            if (tempFile == "") { return; }

            DorbeNex.QTPEditorWorkSpace workspace = new QTPEditorWorkSpace("");
            QwikTouchProControls.QTPTemplate temp = workspace.OpenTemplate(tempFile);


            if (temp == null || temp.QTPControls == null || temp.QTPControls.Count < 1)
            {
                MessageBox.Show("Error opening template, or no Text Controls");
                return;
            }

            cmbTextControls.Items.Clear();

            foreach (QTPControl ctrl in FindQTPControlsByType("Text", temp.QTPControls))
            {
                cmbTextControls.Items.Add(ctrl.Name);
            }

            foreach (QTPControl ctrl in FindQTPControlsByType("HeaderText", temp.QTPControls))
            {
                cmbTextControls.Items.Add(ctrl.Name);
            }


            if (cmbTextControls.Items.Count > 0)
            {
                cmbTextControls.SelectedIndex = 0;
            }
            else
            {
                MessageBox.Show("No Text Controls Found");
            }
        }

        private void lbImportImageControl_Click(object sender, RoutedEventArgs e)
        {
            // Lists Image control names in cmbImageControls. BrowseForVideoSourceTemplate_Click
            // also fills this combo for its ImageSource button, so whichever runs last sets the
            // list.
            string tempFile = ImportTemplateDialog();
            if (tempFile == "") { return; }

            DorbeNex.QTPEditorWorkSpace workspace = new QTPEditorWorkSpace("");
            QwikTouchProControls.QTPTemplate temp = workspace.OpenTemplate(tempFile);


            if (temp == null || temp.QTPControls == null || temp.QTPControls.Count < 1)
            {
                MessageBox.Show("Error opening template, or no Image Controls");
                return;
            }

            cmbImageControls.Items.Clear();

            foreach (QTPControl ctrl in FindQTPControlsByType("Image", temp.QTPControls))
            {
                cmbImageControls.Items.Add(ctrl.Name);
            }


            if (cmbImageControls.Items.Count > 0)
            {
                cmbImageControls.SelectedIndex = 0;
            }
            else
            {
                MessageBox.Show("No Image Controls Found");
            }

        }

        private void lbImportVideoControl_Click(object sender, RoutedEventArgs e)
        {
            // Lists Video control names in cmbVideoSources. The Video and VideoSource buttons of
            // BrowseForVideoSourceTemplate_Click also fill this combo.
            string tempFile = ImportTemplateDialog();
            if (tempFile == "") { return; }

            DorbeNex.QTPEditorWorkSpace workspace = new QTPEditorWorkSpace("");
            QwikTouchProControls.QTPTemplate temp = workspace.OpenTemplate(tempFile);


            if (temp == null || temp.QTPControls == null || temp.QTPControls.Count < 1)
            {
                MessageBox.Show("Error opening template, or no Controls");
                return;
            }

            cmbVideoSources.Items.Clear();

            foreach (QTPControl ctrl in FindQTPControlsByType("Video", temp.QTPControls))
            {
                cmbVideoSources.Items.Add(ctrl.Name);
            }

            if (cmbVideoSources.Items.Count > 0)
            {
                cmbVideoSources.SelectedIndex = 0;
            }
            else
            {
                MessageBox.Show("No Video Controls Found");
            }
        }

        private void lbImportTemplateViewer_Click(object sender, RoutedEventArgs e)
        {
            // Lists TemplateViewer control names in cmbTemplateViewers, using the same open,
            // guard, clear and fill steps as the handlers above.
            string tempFile = ImportTemplateDialog();
            if (tempFile == "") { return; }

            DorbeNex.QTPEditorWorkSpace workspace = new QTPEditorWorkSpace("");
            QwikTouchProControls.QTPTemplate temp = workspace.OpenTemplate(tempFile);

            if (temp == null || temp.QTPControls == null || temp.QTPControls.Count < 1)
            {
                MessageBox.Show("Error opening template, or no Program Windows");
                return;
            }

            cmbTemplateViewers.Items.Clear();

            foreach (QTPControl ctrl in FindQTPControlsByType("TemplateViewer", temp.QTPControls))
            {
                cmbTemplateViewers.Items.Add(ctrl.Name);
            }


            if (cmbTemplateViewers.Items.Count > 0)
            {
                cmbTemplateViewers.SelectedIndex = 0;
            }
            else
            {
                MessageBox.Show("No Template Viewers Found");
            }
        }

        /// <summary>
        /// Builds one list of browser controls in cmbWebBrowsers with the WebBrowser names first,
        /// so the preselected entry is a WebBrowser whenever one exists.
        /// </summary>
        private void lbImportWebBrowsers_Click(object sender, RoutedEventArgs e)
        {
            string tempFile = ImportTemplateDialog();
            if (tempFile == "") { return; }

            DorbeNex.QTPEditorWorkSpace workspace = new QTPEditorWorkSpace("");
            QwikTouchProControls.QTPTemplate temp = workspace.OpenTemplate(tempFile);

            if (temp == null || temp.QTPControls == null || temp.QTPControls.Count < 1)
            {
                MessageBox.Show("Error opening template, or no Program Windows");
                return;
            }

            cmbWebBrowsers.Items.Clear();

            // Controls of type "WebBrowser" and "ABrowser" are listed.
            foreach (QTPControl ctrl in FindQTPControlsByType("WebBrowser", temp.QTPControls))
            {
                cmbWebBrowsers.Items.Add(ctrl.Name);
            }
            foreach (QTPControl ctrl in FindQTPControlsByType("ABrowser", temp.QTPControls))
            {
                cmbWebBrowsers.Items.Add(ctrl.Name);
            }


            if (cmbWebBrowsers.Items.Count > 0)
            {
                cmbWebBrowsers.SelectedIndex = 0;
            }
            else
            {
                MessageBox.Show("No Web Browsers Found");
            }

        }

        private void lbImportTimers_Click(object sender, RoutedEventArgs e)
        {
            // Reads the template's QTPTimers instead of its controls, so the guard below checks
            // only that the template opened. A template with timers but no controls still loads.
            string tempFile = ImportTemplateDialog();
            if (tempFile == "") { return; }

            DorbeNex.QTPEditorWorkSpace workspace = new QTPEditorWorkSpace("");
            QwikTouchProControls.QTPTemplate temp = workspace.OpenTemplate(tempFile);

            if (temp == null)
            {
                MessageBox.Show("Error opening template, or no Program Windows");
                return;
            }

            // The list is cleared before the timer check, so a template without timers empties it
            // and then reports No Timers Found.
            this.cmbTimers.Items.Clear();

            if(temp != null && temp.QTPTimers != null && temp.QTPTimers.Count > 0)
            {
                foreach(QTPTimer tmr in temp.QTPTimers)
                {
                    cmbTimers.Items.Add(tmr.Name);
                }
            }

            if (cmbTimers.Items.Count > 0)
            {
                cmbTimers.SelectedIndex = 0;
            }
            else
            {
                MessageBox.Show("No Timers Found");
            }
        }

        private void lbImportControlsToAdjust_Click(object sender, RoutedEventArgs e)
        {
            // Lists the names of every entry in QTPControls, with no type filter, in
            // cmbControlsToAdjust.
            string tempFile = ImportTemplateDialog();
            if (tempFile == "") { return; }

            DorbeNex.QTPEditorWorkSpace workspace = new QTPEditorWorkSpace("");
            QwikTouchProControls.QTPTemplate temp = workspace.OpenTemplate(tempFile);

            if (temp == null || temp.QTPControls == null || temp.QTPControls.Count < 1)
            {
                MessageBox.Show("Error opening template, or no Program Windows");
                return;
            }

            cmbControlsToAdjust.Items.Clear();

            foreach (QTPControl ctrl in temp.QTPControls)
            {
                cmbControlsToAdjust.Items.Add(ctrl.Name);
            }


            if (cmbControlsToAdjust.Items.Count > 0)
            {
                cmbControlsToAdjust.SelectedIndex = 0;
            }
            else
            {
                MessageBox.Show("No Controls Found");
            }
        }

        private void lbImportControlsToPrint_Click(object sender, RoutedEventArgs e)
        {
            // Same as lbImportControlsToAdjust_Click except that it fills cmbControlsToPrint.
            string tempFile = ImportTemplateDialog();
            if (tempFile == "") { return; }

            DorbeNex.QTPEditorWorkSpace workspace = new QTPEditorWorkSpace("");
            QwikTouchProControls.QTPTemplate temp = workspace.OpenTemplate(tempFile);

            if (temp == null || temp.QTPControls == null || temp.QTPControls.Count < 1)
            {
                MessageBox.Show("Error opening template, or no Program Windows");
                return;
            }

            cmbControlsToPrint.Items.Clear();

            foreach (QTPControl ctrl in temp.QTPControls)
            {
                cmbControlsToPrint.Items.Add(ctrl.Name);
            }


            if (cmbControlsToPrint.Items.Count > 0)
            {
                cmbControlsToPrint.SelectedIndex = 0;
            }
            else
            {
                MessageBox.Show("No Controls Found");
            }
        }
    }
}
