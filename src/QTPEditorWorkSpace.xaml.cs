/*
 * Keeps the editor's working state for one template: the template being edited, the selected
 * on-screen elements, an undo list, an in-memory clipboard and the drag and scroll fields used by
 * the canvas. A family of Has… finders each walk a list of QTPControl depth-first and return the
 * first control whose Type and CanMod… flag fit one editor property, or null when none does. The
 * property panel can use that result to decide whether the matching editing tool applies.
 * SelectedQTPControls turns the selected framework elements back into template controls by
 * matching each element's Tag against a control Id, and its result is the kind of list these
 * finders take. The save methods serialize an object, pass the text through QTPFileOps.Encrypt and
 * write it as one line, and the open methods reverse this with Decrypt and a cast. Opening a
 * template also reloads the settings of each of its generic data sources from that source's own
 * file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.IO;
using QwikTouchProControls;
using System.Windows.Ink;
using QwikTouchProControls.DataSources;
using Awesomium.Windows.Controls;
using System.Windows.Threading;
using System.Drawing;

#region QTPEditorWorkspace
namespace DorbeNex {
    public partial class QTPEditorWorkSpace : UserControl {

        private int CurrentMaxID=0;
        private long CurrentMaxZIndex=-1;
        public List<WebControl> ABrowsers = new List<WebControl>();

        /// <summary>
        /// Position in UndoStack, which has no initializer and so stays null until some caller
        /// assigns a list.
        /// </summary>
        public int CurrentUndoIndex = 0;
        public List<QTPTemplate> UndoStack;

        private string _startupFolder = "";

        /// <summary>
        /// The single selected control, kept apart from SelectedElements, which can hold several.
        /// </summary>
        public QTPControl SelectedQTPControl { get; set; }
        // Starts empty, so the select commands work on a template before its first click.
        public List<FrameworkElement> SelectedElements { get; set; } = new List<FrameworkElement>();
        /// <summary>
        /// Has no initializer, so it is null until assigned.
        /// </summary>
        public List<KSDataPort> KSDataPortDataSources { get; set; }
        /// <summary>
        /// Starts at 0 for a new workspace.
        /// </summary>
        int LastPasteCount = 0;

        private System.Windows.Point scrollStartPoint;
        private System.Windows.Point scrollStartOffset;
        private AdornerLayer aLayer;
        private bool _isDown;
        private bool _isDragging;
        private bool selected;
        private System.Windows.Point _startPoint;
        private GridCanvas thisGridCanvas;

        /// <summary>
        /// Gives outside callers the canvas named MainCanvas in the XAML, so they can add or find
        /// elements without reaching into the control's named parts.
        /// </summary>
        public Canvas GetMainCanvas {
            get { return MainCanvas; }
        }

        // clipboard
        public QTPTemplate MyClipBoard { get; set; }

        /// <summary>
        /// IsChecked is a nullable bool, so this can be null as well as true or false; callers
        /// should test for true rather than treat it as a plain bool.
        /// </summary>
        public bool? isSnapToGrid {
            get { return tbSnapToGrid.IsChecked; }
        }

        /// <summary>
        /// Hidden keeps the toolbox's layout slot in WPF, unlike Collapsed; the outer border's
        /// margin is set to 0 when hidden and to 20 when shown.
        /// </summary>
        public void HideZoomPanel(bool Hide) {
            if (Hide) {
                ToolBoxPanel.Visibility = Visibility.Hidden;
                MarginBorder.Margin = new Thickness(0);
            }
            else {
                ToolBoxPanel.Visibility = Visibility.Visible;
                MarginBorder.Margin = new Thickness(20);
            }
        }

        /// <summary>
        /// The template the editor is working on; SelectedQTPControls, the save methods and
        /// AutoSaveTemplate all read it, so it must be set before they are called.
        /// </summary>
        public QTPTemplate WorkspaceTemplate { get; set; }

        /// <summary>
        /// Finds if any control in a list of controls or thier sub children is of MyType
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <param name="MyType"></param>
        /// <returns>QTPControl that contains control of MyType or null</returns>
        public QTPControl ContainsControl(List<QTPControl> QTPControls, string MyType) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == MyType.ToUpper()) {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = ContainsControl(qtpc.QTChildren, MyType);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds if any control in a list of controls or thier sub children is a type that contains text
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns>QTPControl that contains text or null</returns>
        public QTPControl ContainsTextControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "TEXT" || qtpc.Type.ToUpper() == "HEADERTEXT" || qtpc.Type.ToUpper() == "DATETIME") {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = ContainsTextControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Is there a control selected with a fill
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasFill(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if ((qtpc.Type.ToUpper() == "BORDER" && qtpc.CanModBackground == true) || qtpc.Type.ToUpper() == "DATAGRID" || qtpc.Type.ToUpper() == "DATAVIEW" || qtpc.Type.ToUpper() == "ABROWSER") {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasFill(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is there a control selected with a border color
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasBorderColor(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "BORDER" || qtpc.Type.ToUpper() == "EXCLUDEWINDOW" || qtpc.Type.ToUpper() == "DATAGRID" || qtpc.Type.ToUpper() == "DATAVIEW" || qtpc.Type.ToUpper() == "ABROWSER") {
                    if (qtpc.CanModBorderColor == true) {
                        return qtpc;
                    }
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasBorderColor(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is there a control selected with a border thickness
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasBorderThickness(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "BORDER" || qtpc.Type.ToUpper() == "EXCLUDEWINDOW" || qtpc.Type.ToUpper() == "DATAGRID" || qtpc.Type.ToUpper() == "DATAVIEW" || qtpc.Type.ToUpper() == "ABROWSER") {
                    if (qtpc.CanModBorderThickness == true) {
                        return qtpc;
                    }
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasBorderThickness(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is there a control selected with a border radius
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasBorderRadius(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "BORDER" || qtpc.Type.ToUpper() == "EXCLUDEWINDOW") {
                    if (qtpc.CanModCornerRadius == true) {
                        return qtpc;
                    }
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasBorderRadius(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is a Z-Index applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasZIndex(List<QTPControl> QTPControls) {
            if (QTPControls != null && QTPControls.Count > 0) {
                return QTPControls[0]; // assume if one certainly if more can't work out z-order
            }
            return null;
        }

        /// <summary>
        /// Is a Opacity applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasOpacityControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.CanModOpacity == true) {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasOpacityControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Does the control allow angle control
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasAngleControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.CanModAngle == true && qtpc.Type.ToUpper()!="GROUP") {
                    return qtpc;
                }
            }
            return null;
        }

        /// <summary>
        /// Is an ungroup command applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasUnGroupCommand(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "GROUP") {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasUnGroupCommand(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is a Font Color control applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasFontColorControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "TEXT" || qtpc.Type.ToUpper() == "HEADERTEXT" || qtpc.Type.ToUpper() == "DATETIME") {
                    if (qtpc.CanModFontColor == true) {
                        return qtpc;
                    }
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasFontColorControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is a Font Stroke Color control applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasFontStrokeColorControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "HEADERTEXT" || qtpc.Type.ToUpper() == "DATETIME") {
                    if (qtpc.CanModFontStrokeColor == true) {
                        return qtpc;
                    }
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasFontStrokeColorControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is a Font Stroke Thickness control applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasFontStrokeThicknessControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "HEADERTEXT" || qtpc.Type.ToUpper() == "DATETIME") {
                    if (qtpc.CanModFontStrokeThickness == true) {
                        return qtpc;
                    }
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasFontStrokeThicknessControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is a Text control applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasTextControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "TEXT" || qtpc.Type.ToUpper() == "HEADERTEXT") {
                    if (qtpc.CanModText == true) {
                        return qtpc;
                    }
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasTextControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Is a FontWeight control applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasFontWeightControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "TEXT" || qtpc.Type.ToUpper() == "HEADERTEXT" || qtpc.Type.ToUpper() == "DATETIME") {
                    if (qtpc.CanModFontWeight == true) {
                        return qtpc;
                    }
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasFontWeightControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is a FontStyle control applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasFontStyleControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "TEXT" || qtpc.Type.ToUpper() == "HEADERTEXT" || qtpc.Type.ToUpper() == "DATETIME") {
                    if (qtpc.CanModFontStyle == true) {
                        return qtpc;
                    }
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasFontStyleControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is a FontFamily control applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasFontFamilyControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "TEXT" || qtpc.Type.ToUpper() == "HEADERTEXT" || qtpc.Type.ToUpper() == "DATETIME") {
                    if (qtpc.CanModQTPFontFamily == true) {
                        return qtpc;
                    }
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasFontFamilyControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is a FontSize control applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasFontSizeControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "TEXT" && qtpc.CanModFontSize == true) {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasFontSizeControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Return a list of controls as QTPControl
        /// </summary>
        /// <returns></returns>
        public List<QTPControl> SelectedQTPControls() {
            if (SelectedElements == null || SelectedElements.Count == 0) {
                return null;
            }
            List<QTPControl> tl = new List<QTPControl>();
            QTPControl qtpc;
            
            foreach (FrameworkElement FE in SelectedElements) {
                qtpc = WorkspaceTemplate.QTPControls.Find(c => c.Id.ToString() == FE.Tag.ToString());
                if (qtpc != null) {
                    tl.Add(qtpc);
                }
            }
            return tl;
        }

        #region EditorPropertyControls

        /// <summary>
        /// Is a DropShadow control applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasDropShadow(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.CanModDropShadow == true) {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasDropShadow(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is a TextAlignment control applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasTextAlignmentControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "TEXT" && qtpc.CanModTextAlignment == true) {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasTextAlignmentControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is a Text Wrapping control applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasTextWrappingControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "TEXT" && qtpc.CanModTextWrapping == true) {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasTextWrappingControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is an ImageSource control applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasImageSourceControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "IMAGE" && qtpc.CanModImageSource == true) {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasImageSourceControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is an Image Stretching control applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasImageStretchControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "IMAGE" && qtpc.CanModImageStretch == true) {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasImageStretchControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is a VideoSource control applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasVideoSourceControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "VIDEO" && qtpc.CanModVideoSource == true) {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasVideoSourceControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is a DateTimeFormat control applicable
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasDateTimeFormatControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "DATETIME" && qtpc.CanModDateTimeFormat == true) {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasDateTimeFormatControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is a TemplateViewer control
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasTemplateViewerControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "TEMPLATEVIEWER") {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasTemplateViewerControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is a WebBrowser control
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasBrowserControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "WEBBROWSER" || qtpc.Type.ToUpper() == "ABROWSER") {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasBrowserControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Has any datasource control
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasDataControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "DATAVIEW" || qtpc.Type.ToUpper() == "DATALIST") {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasDataControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Has any datagrid control
        /// </summary>
        /// <param name="QTPControls"></param>
        /// <returns></returns>
        public QTPControl HasDataGridControl(List<QTPControl> QTPControls) {
            foreach (QTPControl qtpc in QTPControls) {
                if (qtpc.Type.ToUpper() == "DATAGRID") {
                    return qtpc;
                }
                if (qtpc.QTChildren != null && qtpc.QTChildren.Count > 0) {
                    QTPControl checkSubChild = HasDataGridControl(qtpc.QTChildren);
                    if (checkSubChild != null) {
                        return checkSubChild;
                    }
                }
            }
            return null;
        }


        #endregion

        /// <summary>
        /// Save template to file passing FileName
        /// </summary>
        /// <param name="FileName"></param>
        public void SaveTemplate(string FileName) {
            if (FileName == null) {
                ShowMessage("You must specify a filename");
                return;
            }

            // Runs before serializing so the removed SubChildren are not written to the file.
            StripTemplateViewerChildren(WorkspaceTemplate);

            // This StreamWriter constructor creates the file or overwrites an existing one.
            TextWriter tw = new StreamWriter(FileName);
            
            WorkspaceTemplate.isDemo = IsDemoEditor();
            
            // Names containing "~Preview.qtt" skip the demo notice, so writing a preview file does
            // not stop on a message box.
            if (WorkspaceTemplate.isDemo == true && FileName.Contains("~Preview.qtt") == false) {
                MessageBox.Show("Note - Templates saved with the demo version of the QwikTouchPro Editor can only be opened with a demo version of QwikTouchPro.   To use this template with a licensed version of QwikTouchPro it must first be resaved from a licensed Editor.");
            }
            
            // The whole encrypted template goes out as one line; the open methods read it back
            // with ReadToEnd.
            tw.WriteLine(QTPFileOps.Encrypt(SerializeQTTemplate(WorkspaceTemplate)));
            tw.Close();
            tw.Dispose();
            // Reached only after the write and close succeed; if either throws, the template stays
            // marked dirty.
            WorkspaceTemplate.isDirty = false;
        }

        /// <summary>
        /// A layout counts as demo unless either the KS_EDITOR or the QTP_EDITOR licence check
        /// passes; one valid licence is enough to save it as a full layout. Every write of a
        /// template file sets its isDemo from this.
        /// </summary>
        public static bool IsDemoEditor() {
            QTPBorderFunctions qbf = new QTPBorderFunctions();
            return !(qbf.isValid("", LicenseType.KS_EDITOR) || qbf.isValid("", LicenseType.QTP_EDITOR));
        }

        /// <summary>
        /// Removes extra datagrid in templateviewer so as to save size of template
        /// </summary>
        /// <param name="TargetTemplate"></param>
        private void StripTemplateViewerChildren(QTPTemplate TargetTemplate) {
            if (TargetTemplate != null && TargetTemplate.QTPControls != null && TargetTemplate.QTPControls.Count > 0) {
                foreach (QTPControl qtp in TargetTemplate.QTPControls) {
                    if (qtp.Type.ToUpper() == "TEMPLATEVIEWER") {
                        qtp.SubChildren = null;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same write pattern as SaveTemplate but sets no demo flag and keeps no dirty
        /// state.
        /// </summary>
        public void SaveQTPProgram(string TargetFileName, QTPProgram QTPObject) {
            if (TargetFileName == null) {
                ShowMessage("You must specify a filename");
                return;
            }

            TextWriter tw = new StreamWriter(TargetFileName);
            tw.WriteLine(QTPFileOps.Encrypt(SerializeQTPProgram(QTPObject)));
            tw.Close();
            tw.Dispose();
        }

        /// <summary>
        /// Accepts any object and leaves its handling to SerializeQTPObject before encrypting and
        /// writing it.
        /// </summary>
        public void SaveQTPObject(string TargetFileName, object QTPObject) {
            if (TargetFileName == null) {
                ShowMessage("You must specify a filename");
                return;
            }

            TextWriter tw = new StreamWriter(TargetFileName);
            tw.WriteLine(QTPFileOps.Encrypt(SerializeQTPObject(QTPObject)));
            tw.Close();
            tw.Dispose();
        }

        /// <summary>
        /// Writes the whole list of macro definitions to one file as a single encrypted line.
        /// </summary>
        public void SaveMacroDef(string TargetFileName, List<QTPMacroDef> macroDef) {
            if (TargetFileName == null) {
                ShowMessage("You must specify a filename");
                return;
            }

            TextWriter tw = new StreamWriter(TargetFileName);
            tw.WriteLine(QTPFileOps.Encrypt(SerializeQTPMacroDefs(macroDef)));
            tw.Close();
            tw.Dispose();
        }

        /// <summary>
        /// Used for autosaving the template
        /// </summary>
        public void AutoSaveTemplate() {
            // Only calls ShowMessage and then carries on. Path.GetFileNameWithoutExtension returns
            // null for a null path, and concatenating null adds nothing, so the autosave then goes
            // to "~.qtt" in the temp folder.
            if (WorkspaceTemplate.FileName == null) {
                ShowMessage("Auto Save : Filename is Null");
            }

            string TempFileName = System.IO.Path.GetFileNameWithoutExtension(WorkspaceTemplate.FileName);

            // The autosave goes to the user's temp folder as "~" plus the file's base name plus
            // ".qtt". For example, "C:\Layouts\Lobby.qtt" autosaves to "<temp>\~Lobby.qtt", and
            // each save overwrites the last one. It sets the demo flag as SaveTemplate does, but
            // does not strip TemplateViewer children or clear isDirty.
            TextWriter tw = new StreamWriter(System.IO.Path.GetTempPath()+"~"+TempFileName+".qtt");
            WorkspaceTemplate.isDemo = IsDemoEditor();

            tw.WriteLine(QTPFileOps.Encrypt(SerializeQTTemplate(WorkspaceTemplate)));
            tw.Close();
            tw.Dispose();
        }

        /// <summary>
        /// Refresh any Datasource settings from existing generic datasource file
        /// </summary>
        /// <param name="TemplateToRefresh"></param>
        private void RefreshDataSources(QTPTemplate TemplateToRefresh) {
            if (TemplateToRefresh == null || TemplateToRefresh.GenericDataSources == null || TemplateToRefresh.GenericDataSources.Count == 0) {
                return;
            }
            GenericDataSource gds;
            foreach (GenericDataSource generic in TemplateToRefresh.GenericDataSources) {
                gds = OpenDataSource(generic.FileName);
                if (gds == null) {
                    continue;
                }
                
                generic.Parameter1 = gds.Parameter1;
                generic.Parameter2 = gds.Parameter2;
                generic.Parameter3 = gds.Parameter3;
                generic.Parameter4 = gds.Parameter4;
                generic.Parameter5 = gds.Parameter5;
                generic.Parameter6 = gds.Parameter6;
                generic.Type = gds.Type;
                generic.CSVColumnHeader = gds.CSVColumnHeader;
                generic.CSVColumnType = gds.CSVColumnType;
                generic.AdditionalParameters = gds.AdditionalParameters;
                generic.HasColumnHeaders = gds.HasColumnHeaders;
            }
        }

        /// <summary>
        /// A null or empty name returns null with no message. A missing file shows a message and
        /// also returns null; RefreshDataSources returns at once on null, so calling it after that
        /// branch is harmless.
        /// </summary>
        public QTPTemplate OpenTemplate(string FileName) {
            if (FileName == null || FileName == "") {
                return null;
            }

            QTPTemplate tempT = null;

            // The rewritten path is the one checked for existence and read.
            FileName = ConvertTemplateFolder(FileName);

            if (File.Exists(FileName)) {
                StreamReader sReader = File.OpenText(FileName);
                string sTemplateString = null;

                sTemplateString = sReader.ReadToEnd();

                // The decrypted text is deserialized and then cast, so content that is not a
                // template fails at this cast.
                tempT = (QTPTemplate)DeserializeQTTemplate(QTPFileOps.Decrypt(sTemplateString));
                sReader.Close();
                sReader.Dispose();
            }
            else {
                ShowMessage("Cannot find Template " + FileName);
            }
            RefreshDataSources(tempT);
            return tempT;
        }

        /// <summary>
        /// Has no existence check and no folder conversion: the name is used as given, and
        /// File.OpenText throws FileNotFoundException when the file is missing.
        /// </summary>
        public QTPProgram OpenQTPProgram(string FileName) {
            QTPProgram tempP;
            StreamReader sReader = File.OpenText(FileName);
            string sTemplateString = null;

            sTemplateString = sReader.ReadToEnd();

            tempP = (QTPProgram)DeserializeQTPProgram(QTPFileOps.Decrypt(sTemplateString));
            sReader.Close();
            sReader.Dispose();
            return tempP;
        }

        /// <summary>
        /// The file is read from the path produced by ConvertProgramFolder, but the caller's name
        /// is what is kept on the result. A missing file shows a message box and returns null.
        /// </summary>
        public GenericDataSource OpenDataSource(string FileName) {
            string sFileName = FileName;
            FileName = ConvertProgramFolder(FileName);
            GenericDataSource gds = null;
            if (File.Exists(FileName)) {
                StreamReader sReader = File.OpenText(FileName);
                string sTemplateString = null;

                sTemplateString = sReader.ReadToEnd();

                gds = (GenericDataSource)DeserializeQTPDataSource(QTPFileOps.Decrypt(sTemplateString));
                // Setting the name from before ConvertProgramFolder means that when
                // RefreshDataSources reads the same entry again, it finds the same path form that
                // the template stored.
                gds.FileName = sFileName;
                sReader.Close();
                sReader.Dispose();
            }
            else {
                MessageBox.Show("Cannot find file " + FileName);
            }
            return gds;
        }

        /// <summary>
        /// Opens the file directly, with no existence check or folder conversion, and casts the
        /// decrypted, deserialized result to one QTPMacroDef.
        /// </summary>
        public QTPMacroDef OpenQTPMacroDefs(string FileName) {
            QTPMacroDef macroDef;
            StreamReader sReader = File.OpenText(FileName);
            string sTemplateString = null;

            sTemplateString = sReader.ReadToEnd();

            macroDef = (QTPMacroDef)DeserializeQTPMacroDefs(QTPFileOps.Decrypt(sTemplateString));
            sReader.Close();
            sReader.Dispose();
            return macroDef;
        }

        /// <summary>
        /// Follows the same read, decrypt and cast steps as OpenQTPMacroDefs, producing a
        /// QTPMacroAction.
        /// </summary>
        public QTPMacroAction OpenQTPMacroActions(string FileName) {
            QTPMacroAction macroAction;
            StreamReader sReader = File.OpenText(FileName);
            string sTemplateString = null;

            sTemplateString = sReader.ReadToEnd();

            macroAction = (QTPMacroAction)DeserializeQTPMacroActions(QTPFileOps.Decrypt(sTemplateString));
            sReader.Close();
            sReader.Dispose();
            return macroAction;
        }
    }
}

#endregion
