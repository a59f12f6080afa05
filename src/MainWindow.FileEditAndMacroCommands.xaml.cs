/*
 * Command handlers for the editor's ribbon window. CanExecute handlers turn each command on or off
 * from the state of the active workspace: its selection, the clipboard, the open tabs, or the
 * presence of a control of a given kind. Executed handlers then act on that state. Most edits turn
 * each selected FrameworkElement into its QTPControl by matching the element's Tag string against
 * the control Id in the workspace template, change those controls, then call CreateUndoPoint so
 * the change can be undone. Several helpers recurse through QTChildren so that a setting reaches
 * every nested control. Saving a custom control serializes, encrypts and writes one selected
 * control here, and the macro commands open the macro editor for the selected controls or for the
 * template itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Windows.Controls.Ribbon;
using DorbeNex.Dialogs;
using DorbeNex.Properties;
using QwikTouchProControls;

namespace DorbeNex
{
	public partial class MainWindow : RibbonWindow
	{
		/// <summary>
		/// Copies one set of web-browser settings onto each control in the list and, depth-first,
		/// onto all of its descendants, so a container and everything nested in it share the same
		/// source flag, URL, HTML, background and scroll setting. A null or empty QTChildren list
		/// ends the recursion for that branch.
		/// </summary>
		private void UpdateChildrenWebBrowserURL(List<QTPControl> QTPControls, bool isURL, string newURL, string newHTML, string newBackgroundColor, bool DisableScrollBars)
		{
			foreach (QTPControl Control in QTPControls)
			{
				Control.isURLSource = isURL;
				Control.WebBrowserURL = newURL;
				Control.WebBrowserHTML = newHTML;
				Control.WebbrowserBackgroundColor = newBackgroundColor;
				Control.disableScrollBars = DisableScrollBars;
				if (Control.QTChildren != null && Control.QTChildren.Count > 0)
				{
					UpdateChildrenWebBrowserURL(Control.QTChildren, isURL, newURL, newHTML, newBackgroundColor, DisableScrollBars);
				}
			}
		}

		/// <summary>
		/// Enables the command only while HasDateTimeFormatControl is non-null.
		/// cbDateTimeFormat_Executed reads that control's properties without checking it, so it
		/// relies on this gate. Handled is set in both branches so the query stops routing here.
		/// </summary>
		private void cbDateTimeFormat_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			if (HasDateTimeFormatControl != null)
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}
			e.CanExecute = false;
			e.Handled = true;
		}

		private void cbDateTimeFormat_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			// The picker opens with the current settings of HasDateTimeFormatControl, so
			// cancelling leaves every control as it was.
			dlgDateTimeFormatPicker dlg = (new dlgDateTimeFormatPicker()
			{
				SelectedDateTimeFormat = HasDateTimeFormatControl.DateTimeFormat,
				SelectedOffset = HasDateTimeFormatControl.DateTimeOffset,
				SelectedOffsetType = HasDateTimeFormatControl.DateTimeOffsetType,
				DateTimeTextType = HasDateTimeFormatControl.DatetimeType
			});
			bool? dialogResult = dlg.ShowDialog();
			// Only an explicit OK applies the change; a false or null result does nothing and
			// records no undo point.
			if ((dialogResult == true) && (dialogResult.HasValue))
			{
				List<QTPControl> UpdateControls = new List<QTPControl>();

				// Each canvas element carries its control's Id as a string in Tag. Elements whose
				// Tag matches no control in the template's top-level QTPControls list are skipped.
				foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
				{
					QTPControl QTControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(d => d.Id.ToString() == FE.Tag.ToString());
					if (QTControl != null)
					{
						UpdateControls.Add(QTControl);
					}
				}
				// The dialog's choices go to the selected controls and to all their nested
				// children. A single undo point then covers the whole batch.
				UpdateChildrenDateTimeFormat(UpdateControls, dlg.SelectedDateTimeFormat, dlg.SelectedOffset, dlg.SelectedOffsetType, dlg.DateTimeTextType);
				ActiveWorkSpace.CreateUndoPoint();
			}
		}


		/// <summary>
		/// Writes the chosen format, offset, offset type and text type onto each control and,
		/// recursively, onto its children, then refreshes Text from the current time.
		/// </summary>
		private void UpdateChildrenDateTimeFormat(List<QTPControl> QTPControls, string newDateTimeFormat, decimal Offset, string OffsetType, string DateTimeTextType)
		{
			string SampleDateTimeFormat;
			foreach (QTPControl Control in QTPControls)
			{
				Control.DateTimeFormat = newDateTimeFormat;
				Control.DateTimeOffset = Offset;
				Control.DateTimeOffsetType = OffsetType;
				Control.DatetimeType = DateTimeTextType;
				Control.Text = DateTime.Now.ToString();
				// A control without children is left with the current time as its text, formatted
				// with the fixed pattern MM/dd/yy.
				SampleDateTimeFormat = "MM/dd/yy";
				Control.Text = DateTime.Now.ToString(SampleDateTimeFormat);
				if (Control.QTChildren != null && Control.QTChildren.Count > 0)
				{
					UpdateChildrenDateTimeFormat(Control.QTChildren, newDateTimeFormat, Offset, OffsetType, DateTimeTextType);
					// This runs after the children have been updated, so a parent control ends
					// with DateTime.Now in the current culture's default format, while its leaf
					// children keep the MM/dd/yy text.
					Control.Text = DateTime.Now.ToString();
				}
			}
		}

		/// <summary>
		/// Enables the template viewer source command only while HasTemplateViewerControl is
		/// non-null.
		/// </summary>
		private void cbTemplateViewerSource_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			if (HasTemplateViewerControl != null)
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}
			e.CanExecute = false;
			e.Handled = true;
		}


		/// <summary>
		/// Enables the browser URL command only while HasBrowserControl is non-null.
		/// </summary>
		private void cbBrowserURL_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			if (HasBrowserControl != null)
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}
			e.CanExecute = false;
			e.Handled = true;
		}

		/// <summary>
		/// The file commands forward to the window's template methods and mark the event handled so
		/// routing stops.
		/// </summary>
		private void cbNewTemplate_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			CreateNewTemplate();
			e.Handled = true;
		}

		private void cbOpenTemplate_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			OpenTemplate();
			e.Handled = true;
		}

		private void cbSaveTemplate_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			SaveTemplate();
			e.Handled = true;
		}

		private void cbSaveTemplateAs_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			SaveTemplateAs();
			e.Handled = true;
		}

		private void cbCloseActiveTemplate_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			CloseActiveTab();
			e.Handled = true;
		}

		private void cbAbout_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			// The description holds two lines: the editor name, then "Registered To:" followed by
			// the RegisteredTo value of a new QTPBorderFunctions. The box is shown modally.
			AboutBox MyBox = new AboutBox(this);
			QTPBorderFunctions MyHash = new QTPBorderFunctions();
			MyBox.description.Text = "QwikTouchPro Editor";
			MyBox.description.Text += Environment.NewLine;
			MyBox.description.Text += "Registered To: " + MyHash.RegisteredTo;
			MyBox.Title = "QwikTouchPro Editor About Box";
			MyBox.ShowDialog();


		}

		/// <summary>
		/// Runs a WMI query on Win32_Processor and returns one ProcessorID string per processor
		/// object returned. Any exception returns null rather than an empty array, so callers must
		/// check for null. Because ToArray runs inside the try, this includes a failing query and a
		/// ProcessorID value that is null.
		/// </summary>
		public string[] ComputerProcessorId()
		{
			try
			{
				var searcher = new System.Management.ManagementObjectSearcher("Select ProcessorID from Win32_Processor");
				return searcher.Get().OfType<System.Management.ManagementObject>().Select(o => o["ProcessorID"].ToString()).ToArray();
			}
			catch
			{
				return null;
			}
		}


		private void cbCloseActiveTemplate_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			// Closing needs at least one open tab. The next-tab gate below needs at least two,
			// because with a single tab there is nothing to move to.
			if ((TabsPane != null) && (TabsPane.Items != null) && (TabsPane.Items.Count>0))
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}
			e.CanExecute = false;
			e.Handled = true;
		}


		private void cbNextTab_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			if ((TabsPane != null) && (TabsPane.Items != null) && (TabsPane.Items.Count>1))
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}
			e.CanExecute = false;
			e.Handled = true;
		}

		private void cbNextTab_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			ShowNextTab();
			e.Handled = true;
		}

		private void cbPreviousTemplate_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			ShowPreviousTab();
			e.Handled = true;
		}

		private void cbCopy_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			// Copy needs an active workspace with at least one selected element.
			if ((ActiveWorkSpace != null) && (ActiveWorkSpace.SelectedElements != null) && (ActiveWorkSpace.SelectedElements.Count>0))
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}
			e.CanExecute = false;
			e.Handled = true;
		}

		private void cbPaste_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			// Paste depends on the clipboard, not the selection: it needs an active workspace and
			// at least one control held in MyClipBoard.
			if ((ActiveWorkSpace != null) && (MyClipBoard != null) && (MyClipBoard.QTPControls!=null) && (MyClipBoard.QTPControls.Count>0))
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}
			e.CanExecute = false;
			e.Handled = true;
		}

		private void cbCopy_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			CopySelectedKeys();
			e.Handled = true;
		}

		private void cbPaste_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			// The parameter "MainCanvas" selects PasteSelectedKeys(true). Any other parameter, or
			// none, passes false.
			if ((e.Parameter !=null) && (e.Parameter.ToString()=="MainCanvas"))
			{
				PasteSelectedKeys(true);
			}
			else
			{
				PasteSelectedKeys(false);
			}
			ActiveWorkSpace.CreateUndoPoint();
			e.Handled = true;
		}

		private void cbPasteSpecial_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			PasteSelectedKeysSpecial();
			ActiveWorkSpace.CreateUndoPoint();
			e.Handled = true;
		}

		private void cbDelete_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			if ((ActiveWorkSpace != null) && (ActiveWorkSpace.SelectedElements != null) && (ActiveWorkSpace.SelectedElements.Count > 0))
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}
			e.CanExecute = false;
			e.Handled = true;
		}

		/// <summary>
		/// Deleting changes the selection, so after the undo point the workspace is handed to
		/// tbProperties again and the ribbon menu is rebound from the new state.
		/// </summary>
		private void cbDelete_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			ActiveWorkSpace.DeleteSelectedKeys();
			ActiveWorkSpace.CreateUndoPoint();
			tbProperties.ActiveWorkSpace = ActiveWorkSpace;
			BindRibbonMenu();
			e.Handled = true;
		}

		private void cbSelection_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			// Enabled whenever a selection list exists, even an empty one, unlike the copy and
			// delete gates, which need at least one element.
			if ((ActiveWorkSpace !=null) && (ActiveWorkSpace.SelectedElements != null) )
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}
			e.CanExecute = false;
			e.Handled = true;
		}

		private void cbAlignHorizontal_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			// Alignment needs at least two selected elements: one to serve as the reference and at
			// least one to move.
			if ((ActiveWorkSpace != null) && (ActiveWorkSpace.SelectedElements != null) && (ActiveWorkSpace.SelectedElements.Count>1) )
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}
			e.CanExecute = false;
			e.Handled = true;
		}

		private void cbAlignHorizontal_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{

			// A null parameter returns without marking the event handled. Otherwise the parameter
			// names the edge to match: Tops, Middles or Bottoms.
			if (e.Parameter == null)
			{
				return;
			}
			string command;
			command = e.Parameter.ToString();
			// MyControls follows the order of SelectedElements, so the first selected element that
			// maps to a control becomes the alignment reference.
			List<QTPControl> MyControls = new List<QTPControl>();
			foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
			{
				QTPControl QTControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(d => d.Id.ToString() == FE.Tag.ToString());
				if (QTControl != null)
				{
					MyControls.Add(QTControl);
				}
			}
			UpdateHorizontalAlignments(MyControls, command);
			ActiveWorkSpace.CreateUndoPoint();
			e.Handled = true;

		}

		/// <summary>
		/// Moves every control except the first so it lines up vertically with the first one. Top
		/// and OriginalTop are set together so the two stay equal. The list must hold at least one
		/// control, or QTPControls[0] throws. An unrecognised parameter leaves every control
		/// unchanged.
		/// </summary>
		private void UpdateHorizontalAlignments(List<QTPControl> QTPControls, string Parameter)
		{
			QTPControl ReferenceControl = QTPControls[0];
			foreach (QTPControl QTPControl in QTPControls)
			{
				if (QTPControl != ReferenceControl)
				{
					switch (Parameter)
					{
						case "Tops":
							QTPControl.Top = ReferenceControl.Top;
							QTPControl.OriginalTop = ReferenceControl.Top;
							break;
						// Centres each control on the reference's vertical centre. Example: a
						// reference with Top 100 and Height 40 and a control with Height 20 gives
						// 100 - 10 + 20 = 110, so both centres sit at 120.
						case "Middles":
							QTPControl.Top = ReferenceControl.Top - (QTPControl.Height / 2) + (ReferenceControl.Height / 2);
							QTPControl.OriginalTop = QTPControl.Top;
							break;
						case "Bottoms":
							// Example: a reference with Top 100 and Height 40 has its bottom at
							// 140, so a control with Height 20 gets Top 120.
							double ReferenceBottom = ReferenceControl.Height + ReferenceControl.Top;
							QTPControl.Top = ReferenceBottom - QTPControl.Height;
							QTPControl.OriginalTop = ReferenceBottom - QTPControl.Height;
							break;
					}
				}
			}
		}

		private void cbAlignVertical_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{

			// Same flow as the horizontal handler, but the parameter is Lefts, Centers or Rights
			// and goes to UpdateVerticalAlignments.
			if (e.Parameter == null)
			{
				return;
			}
			string command;
			command = e.Parameter.ToString();
			List<QTPControl> MyControls = new List<QTPControl>();
			foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
			{
				QTPControl QTControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(d => d.Id.ToString() == FE.Tag.ToString());
				if (QTControl != null)
				{
					MyControls.Add(QTControl);
				}
			}
			UpdateVerticalAlignments(MyControls, command);
			ActiveWorkSpace.CreateUndoPoint();
			e.Handled = true;

		}


		/// <summary>
		/// Lines up every control after the first with the first one along the x axis, setting Left
		/// and OriginalLeft together. As with the horizontal version, an empty list throws at
		/// QTPControls[0], and an unknown parameter changes nothing.
		/// </summary>
		private void UpdateVerticalAlignments(List<QTPControl> QTPControls, string Parameter)
		{
			QTPControl ReferenceControl = QTPControls[0];
			foreach (QTPControl QTPControl in QTPControls)
			{
				if (QTPControl != ReferenceControl)
				{
					switch (Parameter)
					{
						case "Lefts":
							QTPControl.Left = ReferenceControl.Left;
							QTPControl.OriginalLeft = ReferenceControl.Left;
							break;
						case "Centers":
							// Example: a reference with Left 50 and Width 100 has its centre at
							// 100. A control with Width 30 gets Left 50 - 15 + 50 = 85, spanning
							// 85 to 115 around the same centre.
							QTPControl.Left = ReferenceControl.Left - (QTPControl.Width / 2) + (ReferenceControl.Width / 2);
							QTPControl.OriginalLeft = QTPControl.Left;
							break;
						case "Rights":
							// Example: a reference with Left 50 and Width 100 has its right edge
							// at 150, so a control with Width 30 gets Left 120.
							double ReferenceRight = ReferenceControl.Width + ReferenceControl.Left;
							QTPControl.Left = ReferenceRight - QTPControl.Width;
							QTPControl.OriginalLeft = QTPControl.Left;
							break;
					}
				}
			}
		}


		private void cbSaveCustomControl_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			// Requires exactly one selected element, because the Executed handler saves only
			// SelectedElements[0].
			if ((ActiveWorkSpace != null) && (ActiveWorkSpace.SelectedElements != null) && (ActiveWorkSpace.SelectedElements.Count == 1))
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}
			e.CanExecute = false;
			e.Handled = true;
		}

		/// <summary>
		/// Asks for a .qtc path and wraps the single selected control in a new QTPTemplate. It sets
		/// the file name and demo flag, serializes the template through the workspace, encrypts the
		/// text with QTPFileOps.Encrypt, and writes it as one line. Cancelling the dialog writes
		/// nothing.
		/// </summary>
		private void cbSaveCustomControl_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			if (GetActiveWorkSpace() == false)
			{
				return;
			}
			SaveFileDialog SaveDig = new SaveFileDialog();
			if (Directory.Exists(DorbeNex.Properties.Settings.Default.TemplateFolder))
			{
				SaveDig.InitialDirectory = DorbeNex.Properties.Settings.Default.TemplateFolder;
			}
			QTPTemplate SelectedControl= null;
			SaveDig.DefaultExt = ".qtc"; // Default file extension
			SaveDig.OverwritePrompt = true;
			SaveDig.Filter = "QwikTouchPro Controls (.qtc)|*.qtc"; // Filter files by extension 
			bool? result = SaveDig.ShowDialog();
			if ((result == true) && (result.HasValue))
			{
				{
					SelectedControl = new QTPTemplate();
					SelectedControl.QTPControls = new List<QTPControl>();
					FrameworkElement thisFE = ActiveWorkSpace.SelectedElements[0];
					// When the Tag is empty, only a message is shown; the file is still written,
					// holding an empty control list.
					if (thisFE.Tag.ToString() != "")
					{
						var MyControlMatch = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == thisFE.Tag.ToString());
						SelectedControl.QTPControls.Add(MyControlMatch);
					}
					else
					{
						ShowMessage("No Tag?");
					}
				}
				SelectedControl.FileName = SaveDig.FileName;
				SelectedControl.isDemo = QTPEditorWorkSpace.IsDemoEditor();
				// The StreamWriter replaces any existing file at this path. The dialog's
				// OverwritePrompt has already asked the user about that.
				TextWriter SaveFile = new StreamWriter(SelectedControl.FileName);
				SaveFile.WriteLine(QTPFileOps.Encrypt(ActiveWorkSpace.SerializeQTTemplate(SelectedControl)));
				SaveFile.Close();
				SaveFile.Dispose();
			}
		}

		/// <summary>
		/// On each spinner change, sets Angle on every selected control to the spinner's value,
		/// marks the template dirty and records an undo point, so each step becomes its own undo
		/// entry. With no workspace or no selection list, a message is shown instead.
		/// </summary>
		private void RotateSpinner_SpinnerValueChanged(object sender, RoutedEventArgs e)
		{
			if (ActiveWorkSpace == null)
			{
				ShowMessage("Requires Active Template");
				return;
			}
			if (ActiveWorkSpace.SelectedElements == null)
			{
				ShowMessage("No selected Controls");
				return;
			}
			QTPSpinner thisSpinner = sender as QTPSpinner;
			foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
			{
				QTPControl QTControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
				if (QTControl != null)
				{
					QTControl.Angle = (double)thisSpinner.Value;
				}
			}
			ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
			ActiveWorkSpace.CreateUndoPoint();
		}

		private void cbPreviewTemplate_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			if (ActiveWorkSpace != null)
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}
			e.CanExecute = false;
			e.Handled = true;
		}

		private void cbPreviewTemplate_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			// Nothing is previewed when GetActiveWorkSpace returns false.
			if (GetActiveWorkSpace() == false)
			{
				return;
			}
			ActiveWorkSpace.PreviewTemplate(this);
		}

		private void cbActiveTemplateProperties_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			if (GetActiveWorkSpace()==false)
			{
				return;
			}
			QTPTemplate qtpT = ActiveWorkSpace.WorkspaceTemplate;
			dlgNewTemplate dlg = new dlgNewTemplate(true);
			// The dialog is filled from the template, so OK writes back only what the user changed.
			{
				dlg.Title = "Template Properties";
				dlg.Columns = qtpT.Columns;
				dlg.Rows = qtpT.Rows;
				dlg.Description = qtpT.Description;

				dlg.Default_WindowMode = qtpT.Default_WindowMode;
				dlg.Default_Monitor = qtpT.Default_Monitor;
				dlg.Default_IsPrimary = qtpT.Default_IsPrimary;
				dlg.Default_IsModal = qtpT.Default_IsModal;
				dlg.Default_IsTopMost = qtpT.Default_IsTopMost;
				dlg.Default_Width = qtpT.Default_Width;
				dlg.Default_Height = qtpT.Default_Height;
				dlg.Default_LockHeight = qtpT.Default_LockHeight;
				dlg.Default_LockWidth = qtpT.Default_LockWidth;
				dlg.Default_HAlign = qtpT.Default_HAlign;
				dlg.Default_VAlign = qtpT.Default_VAlign;
			}
			dlg.Owner = this;
			bool? dialogResult = dlg.ShowDialog();
			// Cancelling or closing the dialog returns before any template property is written, so
			// no undo point is made.
			if ((dialogResult == false) || (dialogResult.HasValue == false))
			{
				return;
			}
			// Each property is copied back from the dialog, then one undo point records the whole
			// set.
			qtpT.Columns = dlg.Columns;
			qtpT.Rows = dlg.Rows;
			qtpT.Description = dlg.Description;

			qtpT.Default_WindowMode = dlg.Default_WindowMode;
			qtpT.Default_Monitor = dlg.Default_Monitor;
			qtpT.Default_IsPrimary = dlg.Default_IsPrimary;
			qtpT.Default_IsModal = dlg.Default_IsModal;
			qtpT.Default_IsTopMost = dlg.Default_IsTopMost;
			qtpT.Default_Width = dlg.Default_Width;
			qtpT.Default_Height = dlg.Default_Height;
			qtpT.Default_LockHeight = dlg.Default_LockHeight;
			qtpT.Default_LockWidth = dlg.Default_LockWidth;
			qtpT.Default_HAlign = dlg.Default_HAlign;
			qtpT.Default_VAlign = dlg.Default_VAlign;
			qtpT.Default_ReuseMode = dlg.Default_ReuseMode;

			ActiveWorkSpace.CreateUndoPoint();

			e.Handled = true;
		}


		/// <summary>
		/// Sets isDragHandle on each control and, depth-first, on every descendant.
		/// </summary>
		private void SetAllDragHandles(List<QTPControl> Controls, bool DragHandle)
		{
			foreach (QTPControl thisControl in Controls)
			{
				thisControl.isDragHandle = DragHandle;
				if (thisControl.QTChildren != null && thisControl.QTChildren.Count > 0)
				{
					SetAllDragHandles(thisControl.QTChildren, DragHandle);
				}
			}
		}

		/// <summary>
		/// Sets isQTPHitTest on each control and, depth-first, on every descendant.
		/// </summary>
		private void SetAllHitTest(List<QTPControl> Controls, bool HitTest)
		{

			foreach (QTPControl thisControl in Controls)
			{
				thisControl.isQTPHitTest = HitTest;
				if (thisControl.QTChildren != null && thisControl.QTChildren.Count > 0)
				{
					SetAllHitTest(thisControl.QTChildren, HitTest);
				}
			}
		}

		private void cbDragHandle_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			List<QTPControl> UpdateControls = new List<QTPControl>();
			foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
			{
				QTPControl QTControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
				if (QTControl != null)
				{
					UpdateControls.Add(QTControl);
				}
			}
			// The tbDragHandle toggle's checked state decides whether the flag is turned on or off
			// for the whole selection and its nested controls.
			SetAllDragHandles(UpdateControls, tbDragHandle.IsChecked.Value);
			ActiveWorkSpace.CreateUndoPoint();
			e.Handled = true;
		}

		private void cbHitTest_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			List<QTPControl> UpdateControls = new List<QTPControl>();
			foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
			{
				QTPControl QTControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
				if (QTControl != null)
				{
					UpdateControls.Add(QTControl);
				}
			}
			// The tbHitTest toggle's checked state is applied to every selected control and all of
			// its descendants.
			SetAllHitTest(UpdateControls, tbHitTest.IsChecked.Value);
			ActiveWorkSpace.CreateUndoPoint();
			e.Handled = true;
		}

		/// <summary>
		/// Opens the macro editor for the controls behind the selection, along with the template.
		/// Because the dialog result is not checked, the undo point, the dirty flag and the
		/// tbProperties refresh all happen however the dialog was closed.
		/// </summary>
		private void ShowMacroDialog()
		{
			if (GetActiveWorkSpace() == false)
			{
				return;
			}
			if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count == 0)
			{
				return;
			}
			List<QTPControl> Controls2Edit = new List<QTPControl>();
			foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
			{
				QTPControl QTControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
				if (QTControl != null)
				{
					Controls2Edit.Add(QTControl);
				}
			}
			dlgMacroEditor dlg = new dlgMacroEditor(Controls2Edit, ActiveWorkSpace.WorkspaceTemplate);
			dlg.Owner = this;
			dlg.ShowDialog();
			ActiveWorkSpace.CreateUndoPoint();
			ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
			tbProperties.ActiveWorkSpace = ActiveWorkSpace;
		}

		/// <summary>
		/// The macro editor takes a list of controls, so a QTPControl built here, with Type and
		/// Name set to "Template", carries the template's macro definitions into it. Whatever list
		/// the control holds after the dialog closes is copied back to the template.
		/// </summary>
		private void ShowTemplateMacroDialog()
		{
			if (GetActiveWorkSpace() == false)
			{
				return;
			}
			QTPControl templateControl = new QTPControl();
			templateControl.Type = "Template";
			templateControl.Name = "Template";
			templateControl.QTPMacroDefs = ActiveWorkSpace.WorkspaceTemplate.QTPMacroDefs;
			dlgMacroEditor dlg = new dlgMacroEditor(new List<QTPControl>() { templateControl }, ActiveWorkSpace.WorkspaceTemplate);
			dlg.Owner = this;
			dlg.ShowDialog();
			ActiveWorkSpace.WorkspaceTemplate.QTPMacroDefs = templateControl.QTPMacroDefs;
			ActiveWorkSpace.CreateUndoPoint();
			ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
		}

		private void cbMacros_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			// The macro commands need at least one selected element.
			if ((ActiveWorkSpace != null) && (ActiveWorkSpace.SelectedElements != null) && (ActiveWorkSpace.SelectedElements.Count > 0))
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}
			e.CanExecute = false;
			e.Handled = true;
		}

		private void cbDeleteMacros_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			// Only OK clears anything. Each selected control's macro list is emptied in place, and
			// controls whose list is null are skipped.
			MessageBoxResult myResult = System.Windows.MessageBox.Show("Delete the Macros for all Selected Controls?", "Confirm", MessageBoxButton.OKCancel);
			if (myResult == MessageBoxResult.OK)
			{
				foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
				{
					QTPControl QTControl = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
					if (QTControl != null)
					{
						if (QTControl.QTPMacroDefs != null)
						{
							QTControl.QTPMacroDefs.Clear();
						}
					}
				}
				// One undo point covers the cleared macros of all selected controls.
				ActiveWorkSpace.CreateUndoPoint();
			}

		}

		private void cbMacroEditor_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			ShowMacroDialog();
		}

		private void rbNewProgram_Click(object sender, RoutedEventArgs e)
		{
			// Opens the program editor modally with an empty string argument; the dialog's result
			// is not used.
			dlgProgramEditor dlg = new dlgProgramEditor("");
			dlg.ShowDialog();
		}
	}
}
