using System;
using System.Collections.Generic;
using System.Windows;
using QwikTouchProControls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Linq;
using System.Windows.Controls.Primitives;
using ColorPickerControl;

namespace DorbeNex
{
	public partial class MainWindow : System.Windows.Controls.Ribbon.RibbonWindow
	{
		private void cbSolidBorder_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// must have a selected QTControl to add a border.
			if (!GetActiveWorkSpace())
				return;

			if( ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
			{
				ShowMessage("No Selected Elements");
				return;
			}

			ColorPickerControl.ColorPickerDialog dialog = new ColorPickerControl.ColorPickerDialog();
			dialog.AddCurrentColors(GetCurrentColors());
			// The picker opens on the first stop colour of HasBorderColorControl's border. If any
			// level is null or there are no stops, the dialog keeps its own starting colour.
			if (HasBorderColorControl != null)
				if (HasBorderColorControl.BorderColor != null)
					if (HasBorderColorControl.BorderColor.GradientStops != null)
						if (HasBorderColorControl.BorderColor.GradientStops.Count > 0)
							dialog.StartingColor = HasBorderColorControl.BorderColor.GradientStops[0].GradientColor;

			// On Cancel nothing is applied: the template is not marked dirty and no undo point is
			// created.
			if (dialog.ShowDialog().Value)
			{
				// A solid colour is stored as a gradient with a single stop at offset 0, so solid,
				// gradient and image fills all use the QTPGradient type.
				QTPGradient gradient = new QTPGradient();
				gradient.GradientStops = new List<QTPGradientStop>();
				QTPGradientStop stop0 = new QTPGradientStop();
				stop0.Offset = 0;
				stop0.GradientColor = dialog.SelectedColor;
				gradient.GradientStops.Add(stop0);

				// get the list of selected controls
				List<QTPControl> selectedControls = new List<QTPControl>();
				foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
				{
					// A selected element is matched to its model control by comparing the control
					// Id with the element Tag as strings. Every selected element must carry a Tag.
					// Elements with no matching control are skipped, so the list can be shorter
					// than the selection, or empty.
					QTPControl ctrl = (from c in ActiveWorkSpace.WorkspaceTemplate.QTPControls where c.Id.ToString() == FE.Tag.ToString() select c).FirstOrDefault();
					if (ctrl != null)
						selectedControls.Add(ctrl);
				}

				// set all border colors
				SetAllBorderColors(selectedControls, gradient);

				// set the isDirty flag
				ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
				ActiveWorkSpace.CreateUndoPoint();
			}

			// Handled is set only on paths that pass the guards. The early returns leave the event
			// unhandled.
			e.Handled = true;
		}

		private void cbGradientBorder_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// must have a selected QTControl to add a border.
			if (!GetActiveWorkSpace())
				return;

			if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
			{
				ShowMessage("No Selected Elements");
				return;
			}

			// get the custom dialog
			DorbeNex.Dialogs.GradientPickerDialog Dialog = new Dialogs.GradientPickerDialog(GetCurrentColors());
			// if the selected controls have a gradient to start with, they come in as brushes, which have to be converted to text
			// and then back again to this control
			if (HasBorderColorControl != null)
				if (HasBorderColorControl.BorderColor != null)
					if (HasBorderColorControl.BorderColor.GradientStops != null)
						if (HasBorderColorControl.BorderColor.GradientStops.Count > 0)
						{
							// SerializeQTTemplate works on a whole template, so
							// HasBorderColorControl is wrapped alone in a new template to
							// serialize just its settings.
							QTPTemplate template = new QTPTemplate();
							template.QTPControls = new List<QTPControl>();
							template.QTPControls.Add(HasBorderColorControl);
							// serialize
							string xamlOut = ActiveWorkSpace.SerializeQTTemplate(template);
							// de-serialize the xml out to see if it changes the borders
							QTPTemplate templateOut = (QTPTemplate)ActiveWorkSpace.DeserializeQTTemplate(xamlOut);

							// The dialog is given the border as rebuilt from the serialized text
							// of the throwaway template, not the live control's gradient object,
							// so the brush values reach the dialog in the form it reads.
							Dialog.SelectedGradient = templateOut.QTPControls[0].BorderColor;
						}

			// Only OK applies the gradient. The SelectedGradient returned by the dialog is set on
			// all matched controls.
			if (Dialog.ShowDialog().Value)
			{
				// return the selected color
				QTPGradient gradient = Dialog.SelectedGradient;

				// get the list of selected controls
				List<QTPControl> selectedControls = new List<QTPControl>();
				foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
				{
					QTPControl ctrl = (from c in ActiveWorkSpace.WorkspaceTemplate.QTPControls where c.Id.ToString() == FE.Tag.ToString() select c).FirstOrDefault();
					if (ctrl != null)
						selectedControls.Add(ctrl);
				}
				// set all border colors
				SetAllBorderColors(selectedControls, gradient);

				// set the isDirty flag
				ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
				ActiveWorkSpace.CreateUndoPoint();
			}

			e.Handled = true;
		}

		private void cbImageBorder_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// must have a selected QTControl to add a border.
			if (!GetActiveWorkSpace())
				return;

			if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
			{
				ShowMessage("No Selected Elements");
				return;
			}

			// get the filename
			string  fileName = ActiveWorkSpace.ImageDialog();

			// A null or empty file name changes nothing and leaves no undo point.
			if ((fileName != null) && (fileName != ""))
			{
				QTPGradient gradient = new QTPGradient();
				// An image border uses the same gradient type, marked "IMAGE", with the file path
				// in place of stops.
				gradient.Type = "IMAGE";
				gradient.ImageSource = fileName;

				// get the list of selected controls
				List<QTPControl> selectedControls = new List<QTPControl>();
				foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
				{
					QTPControl ctrl = (from c in ActiveWorkSpace.WorkspaceTemplate.QTPControls where c.Id.ToString() == FE.Tag.ToString() select c).FirstOrDefault();
					if (ctrl != null)
						selectedControls.Add(ctrl);
				}
				// set all border colors
				SetAllBorderColors(selectedControls, gradient);

				// set the isDirty flag
				ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
				ActiveWorkSpace.CreateUndoPoint();
			}

			e.Handled = true;
		}

		private void cbClearBorder_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// must have a selected QTControl to add a border.
			if (!GetActiveWorkSpace())
				return;

			if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
			{
				ShowMessage("No Selected Elements");
				return;
			}

			// Only OK applies the change; Cancel leaves the template as it was.
			if (MessageBox.Show("Clear the Border for all Selected Controls and their Sub Controls?", "Confirm", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
			{
				// get the list of selected controls
				List<QTPControl> selectedControls = new List<QTPControl>();
				foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
				{
					QTPControl ctrl = (from c in ActiveWorkSpace.WorkspaceTemplate.QTPControls where c.Id.ToString() == FE.Tag.ToString() select c).FirstOrDefault();
					if (ctrl != null)
						selectedControls.Add(ctrl);
				}

				// set all border colors
				SetAllBorderColors(selectedControls, null);

				// set the isDirty flag
				ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
				ActiveWorkSpace.CreateUndoPoint();
			}

			e.Handled = true;
		}

		private void cbGroup_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Grouping is enabled only when there is an active workspace and at least two selected
			// elements.
			if (ActiveWorkSpace == null)
			{
				e.CanExecute = false;
				e.Handled = true;
				return;
			}

			if(ActiveWorkSpace.SelectedElements == null)
			{
				e.CanExecute = false;
				e.Handled = true;
				return;
			}

			if (ActiveWorkSpace.SelectedElements.Count < 2)
			{
				e.CanExecute = false;
				e.Handled = true;
				return;
			}

			e.CanExecute = true;
			e.Handled = true;
		}

		private void cbUnGroup_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Ungroup is enabled by HasUnGroupControl alone; no workspace or selection check is
			// made here.
			if (HasUnGroupControl == null)
			{
				e.CanExecute = false;
				e.Handled = true;
				return;
			}

			e.CanExecute = true;
			e.Handled = true;
		}

		private void cbGroup_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (GetActiveWorkSpace() == true)
			{
				// Unlike ungroup, this handler does not set the dirty flag or create an undo point
				// itself.
				ActiveWorkSpace.GroupSelectedKeys();
			}

			e.Handled = true;
		}

		private void cbUnGroup_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (GetActiveWorkSpace() == true)
			{
				ActiveWorkSpace.UnGroupSelectedKeys();
				// The selection is cleared after ungrouping, and the dirty flag and undo point
				// follow both steps.
				ActiveWorkSpace.DeselectAll();
				ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
				ActiveWorkSpace.CreateUndoPoint();
			}

			e.Handled = true;
		}

		private void cbDropShadowColor_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// The drop shadow colour command is enabled only while HasDropShadowControl is set.
			if(HasDropShadowControl != null)
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}
			
			e.CanExecute = false;
			e.Handled = true;
		}

		private void cbDropShadowColor_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// must have a selected point and be inside a template for this to work
			if (!GetActiveWorkSpace() || ActiveWorkSpace.SelectedElements == null)
				return;

			/*
			 will bring up dialog to set the color of the drop shadow		 
			*/
			// get the custom dialog
			ColorPickerControl.ColorPickerDialog Dialog = new ColorPickerControl.ColorPickerDialog();
			// add the colors
			Dialog.AddCurrentColors(GetCurrentColors());

			// if the selected controls have a current drop shadow color, show it
			if (HasDropShadowControl != null && HasDropShadowControl.DropShadow != null)
				Dialog.StartingColor = HasDropShadowControl.DropShadow.ShadowColor;
			else
				Dialog.StartingColor = System.Windows.Media.Colors.Black;

			if (Dialog.ShowDialog().Value)
			{
				// get the list of selected controls
				List<QTPControl> selectedControls = new List<QTPControl>();
				foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
				{
					QTPControl ctrl = (from c in ActiveWorkSpace.WorkspaceTemplate.QTPControls where c.Id.ToString() == FE.Tag.ToString() select c).FirstOrDefault();
					if (ctrl != null)
						selectedControls.Add(ctrl);
				}

				// get the color
				Color color = Dialog.SelectedColor;

				// set all drop shadow colors
				SetAllDropShadowColors(selectedControls, color);

				// set the isDirty flag
				ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
				ActiveWorkSpace.CreateUndoPoint();
			}

			e.Handled = true;
		}

		private void cbDropShadowClear_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// This handler checks neither the workspace nor the selection before acting on
			// SelectedElements.
			if (MessageBox.Show("Clear the Drop Shadow for all Selected Controls?", "Confirm", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
			{
				// get the list of selected controls
				List<QTPControl> selectedControls = new List<QTPControl>();
				foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
				{
					QTPControl ctrl = (from c in ActiveWorkSpace.WorkspaceTemplate.QTPControls where c.Id.ToString() == FE.Tag.ToString() select c).FirstOrDefault();
					if (ctrl != null)
						selectedControls.Add(ctrl);
				}

				// clear all drop shadows
				ClearAllDropShadows(selectedControls);

				// set the isDirty flag
				ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
				ActiveWorkSpace.CreateUndoPoint();
			}

			e.Handled = true;
		}

		private void tbTextWrap_Click(object sender, RoutedEventArgs e)
		{
			RibbonToggleButton button = sender as RibbonToggleButton;

			// get the list of selected controls
			List<QTPControl> selectedControls = new List<QTPControl>();
			// This click handler runs with no workspace or selection guard; ActiveWorkSpace and
			// SelectedElements must already be set.
			foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
			{
				QTPControl ctrl = (from c in ActiveWorkSpace.WorkspaceTemplate.QTPControls where c.Id.ToString() == FE.Tag.ToString() select c).FirstOrDefault();
				if (ctrl != null)
					selectedControls.Add(ctrl);
			}

			// set all text wrapping
			SetAllTextWrapping(selectedControls, button.IsChecked.Value);

			// set the isDirty flag
			ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
			ActiveWorkSpace.CreateUndoPoint();

			e.Handled = true;
		}

		private void tbCapsLock_Click(object sender, RoutedEventArgs e)
		{
			RibbonToggleButton button = sender as RibbonToggleButton;

			// get the list of selected controls
			List<QTPControl> selectedControls = new List<QTPControl>();
			foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
			{
				QTPControl ctrl = (from c in ActiveWorkSpace.WorkspaceTemplate.QTPControls where c.Id.ToString() == FE.Tag.ToString() select c).FirstOrDefault();
				if (ctrl != null)
					selectedControls.Add(ctrl);
			}

			// set all caps lock
			SetAllCapsLock(selectedControls, button.IsChecked.Value);

			// set the isDirty flag
			ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
			ActiveWorkSpace.CreateUndoPoint();

			e.Handled = true;
		}

		private void cbCalculation_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// The calculation command is always enabled.
			e.CanExecute = true;
			e.Handled = true;
		}
		private void cbFontFill_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Font fill commands are enabled only while HasFontControl is set.
			if (HasFontControl != null)
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}

			e.CanExecute = false;
			e.Handled = true;
		}

		private void cbFontStrokeColor_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Font stroke colour is enabled only while HasFontStrokeColorControl is set.
			if (HasFontStrokeColorControl != null)
			{
				e.CanExecute = true;
				e.Handled = true;
				return;
			}

			e.CanExecute = false;
			e.Handled = true;
		}

		private void cbSolidFontFill_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// must have a selected QTControl to set font color
			if (!GetActiveWorkSpace())
				return;

			// A count of zero or less is treated the same as the "< 1" test in the other handlers.
			if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count <= 0)
			{
				ShowMessage("No Selected Elements");
				return;
			}

			ColorPickerControl.ColorPickerDialog dialog = new ColorPickerControl.ColorPickerDialog();
			dialog.AddCurrentColors(GetCurrentColors());

			// if the selected controls have a gradient to start with, they come in as brushes, which have to be converted to text
			// and then back again to this control
			List<QTPControl> selectedQTPControls = ActiveWorkSpace.SelectedQTPControls();
			if (selectedQTPControls != null )
				if( selectedQTPControls.Count > 0)
				{
					// The starting colour comes from the text control that ContainsTextControl
					// returns for the selection. When there is none, or it has no font stops, the
					// dialog keeps its default.
					QTPControl textControl = ActiveWorkSpace.ContainsTextControl(selectedQTPControls);
					if (textControl != null )
						if (textControl.FontColor != null)
							if (textControl.FontColor.GradientStops != null)
								if (textControl.FontColor.GradientStops.Count > 0)
									dialog.StartingColor = textControl.FontColor.GradientStops[0].GradientColor;
				}

			// The colour is applied to every matched selected control, not only to the text
			// control used for the starting colour.
			if (dialog.ShowDialog().Value)
			{
				QTPGradient gradient = new QTPGradient();
				gradient.GradientStops = new List<QTPGradientStop>();
				QTPGradientStop stop0 = new QTPGradientStop();
				stop0.Offset = 0;
				stop0.GradientColor = dialog.SelectedColor;
				gradient.GradientStops.Add(stop0);

				// get the list of selected controls
				List<QTPControl> selectedControls = new List<QTPControl>();
				foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
				{
					QTPControl ctrl = (from c in ActiveWorkSpace.WorkspaceTemplate.QTPControls where c.Id.ToString() == FE.Tag.ToString() select c).FirstOrDefault();
					if (ctrl != null)
						selectedControls.Add(ctrl);
				}

				// set all font colors
				SetAllFontColor(selectedControls, gradient);

				// set the isDirty flag
				ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
				ActiveWorkSpace.CreateUndoPoint();
			}

			e.Handled = true;
		}

		private void cbGradientFontFill_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// must have a selected QTControl to set font color
			if (!GetActiveWorkSpace())
				return;

			if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
			{
				ShowMessage("No Selected Elements");
				return;
			}

			// get the custom dialog
			DorbeNex.Dialogs.GradientPickerDialog Dialog = new DorbeNex.Dialogs.GradientPickerDialog(GetCurrentColors());
			// if the selected controls have a gradient to start with, they come in as brushes, which have to be converted to text
			// and then back again to this control
			List<QTPControl> selectedQTPControls = ActiveWorkSpace.SelectedQTPControls();
			if (selectedQTPControls != null)
				if (selectedQTPControls.Count > 0)
				{
					QTPControl textControl = ActiveWorkSpace.ContainsTextControl(selectedQTPControls);

					if (textControl != null)
						if (textControl.FontColor != null)
							if (textControl.FontColor.GradientStops != null)
								if (textControl.FontColor.GradientStops.Count > 0)
								{
									// Same round trip as the gradient border: the text control is
									// wrapped in a one-control template so it can be serialized
									// and read back.
									QTPTemplate template = new QTPTemplate();
									template.QTPControls = new List<QTPControl>();
									template.QTPControls.Add(textControl);
									// serialize
									string xamlOut = ActiveWorkSpace.SerializeQTTemplate(template);
									// de-serialize the xml out to see if it changes the colors
									QTPTemplate templateOut = (QTPTemplate)ActiveWorkSpace.DeserializeQTTemplate(xamlOut);

									// The dialog starts from the font gradient as read back from
									// the serialized copy, not from the text control's own object.
									Dialog.SelectedGradient = templateOut.QTPControls[0].FontColor;
								}
				}

			// The gradient is applied only when the dialog returns true; Cancel leaves the font
			// colours as they were.
			if (Dialog.ShowDialog().Value)
			{
				// return the selected color
				QTPGradient gradient = Dialog.SelectedGradient;

				// get the list of selected controls
				List<QTPControl> selectedControls = new List<QTPControl>();
				foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
				{
					QTPControl ctrl = (from c in ActiveWorkSpace.WorkspaceTemplate.QTPControls where c.Id.ToString() == FE.Tag.ToString() select c).FirstOrDefault();
					if (ctrl != null)
						selectedControls.Add(ctrl);
				}

				// set all font colors
				SetAllFontColor(selectedControls, gradient);

				// set the isDirty flag
				ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
				ActiveWorkSpace.CreateUndoPoint();
			}

			e.Handled = true;
		}

		private void cbImageFontFill_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// must have a selected QTControl to set the font color
			if (!GetActiveWorkSpace())
				return;

			if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
			{
				ShowMessage("No Selected Elements");
				return;
			}

			// get the filename
			string fileName = ActiveWorkSpace.ImageDialog();

			// As with image borders, a null or empty file name applies nothing.
			if ((fileName != null) && (fileName != ""))
			{
				QTPGradient gradient = new QTPGradient();
				// The font image fill uses the "IMAGE" gradient type with the chosen file path.
				gradient.Type = "IMAGE";
				gradient.ImageSource = fileName;

				// get the list of selected controls
				List<QTPControl> selectedControls = new List<QTPControl>();
				foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
				{
					QTPControl ctrl = (from c in ActiveWorkSpace.WorkspaceTemplate.QTPControls where c.Id.ToString() == FE.Tag.ToString() select c).FirstOrDefault();
					if (ctrl != null)
						selectedControls.Add(ctrl);
				}

				// set all font colors
				SetAllFontColor(selectedControls, gradient);

				// set the isDirty flag
				ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
				ActiveWorkSpace.CreateUndoPoint();
			}

			e.Handled = true;
		}

		private void cbClearFontFill_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// must have a selected QTControl to set the font color
			if (!GetActiveWorkSpace())
				return;

			if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
			{
				ShowMessage("No Selected Elements");
				return;
			}

			// Only OK clears the font colour; Cancel leaves the template unchanged with no undo
			// point.
			if (MessageBox.Show("Clear the Font Color for all Selected Controls?", "Confirm", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
			{
				// get the list of selected controls
				List<QTPControl> selectedControls = new List<QTPControl>();
				foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
				{
					QTPControl ctrl = (from c in ActiveWorkSpace.WorkspaceTemplate.QTPControls where c.Id.ToString() == FE.Tag.ToString() select c).FirstOrDefault();
					if (ctrl != null)
						selectedControls.Add(ctrl);
				}

				// set all font colors
				SetAllFontColor(selectedControls, null);

				// set the isDirty flag
				ActiveWorkSpace.WorkspaceTemplate.isDirty = true;
				ActiveWorkSpace.CreateUndoPoint();
			}

			e.Handled = true;
		}
	}
}
