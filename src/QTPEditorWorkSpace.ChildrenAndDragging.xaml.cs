/*
 * Builds the workspace's visual children from control descriptions and handles selecting and
 * dragging them with the mouse. AddFEFFromControl turns one QTPControl into a
 * FrameworkElementFactory subtree, recursing for groups, and binds its properties back to that
 * control through CreateBinding. The mouse handlers share _isDown, _isDragging, _startPoint and
 * SelectedElements. A press on MainCanvas records the start point and either changes the selection
 * or captures the mouse for a rubber-band rectangle; MouseMove then resizes that rectangle or
 * moves the selected controls once the drag threshold is passed. StopDragging clears the flags and
 * saves each control's Top and Left as OriginalTop and OriginalLeft, so the next drag starts from
 * where this one ended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using QwikTouchProControls;


namespace DorbeNex
{
	public partial class QTPEditorWorkSpace : UserControl
	{
		/// <summary>
		/// Creates a menu-sized image from a relative URI; only Width is fixed at 16, so the height
		/// is left to layout and stretching.
		/// </summary>
		Image MenuIcon16x16(string ImagePath)
		{
			Image thisImage = new Image { Source = new BitmapImage(new Uri(ImagePath, UriKind.Relative)) };
			thisImage.Width = 16;
			return thisImage;
		}

		/// <summary>
		/// Turns off both scrollbars and touch panning on the ListBox's inner ScrollViewer. If the
		/// template has not produced a ScrollViewer yet, it calls RefreshTemplate and changes
		/// nothing.
		/// </summary>
		private void thisListBox_Loaded(object sender, RoutedEventArgs e)
		{
			ListBox thisListBox = sender as ListBox;
			var thisListBoxScrollViewer = FindVisualChild<ScrollViewer>(thisListBox);
			if (thisListBoxScrollViewer == null)
			{
				RefreshTemplate();
				return;
			}

			thisListBoxScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
			thisListBoxScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
			thisListBoxScrollViewer.PanningMode = PanningMode.None;
		}


		/// <summary>
		/// Depth-first, pre-order search: each child is tested before its own descendants are
		/// searched, so the first match in that order is returned. obj itself is never tested, and
		/// null comes back when no descendant has the type.
		/// </summary>
		childItem FindVisualChild<childItem>(DependencyObject obj)
			where childItem : DependencyObject
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(obj, i);
				if (child != null && child is childItem)
				{
					return (childItem)child;
				}
				childItem childOfChild = FindVisualChild<childItem>(child);
				if (childOfChild != null)
				{
					return childOfChild;
				}
			}
			return null;
		}

		/// <summary>
		/// Follows VisualTreeHelper parent links upward and returns the nearest ancestor of type T,
		/// or null once the root is passed. The starting element itself is never tested.
		/// </summary>
		public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
		{
			DependencyObject parentObject = System.Windows.Media.VisualTreeHelper.GetParent(child);
			if (parentObject == null)
			{
				return null;
			}
			T parent = parentObject as T;
			if (parent != null)
			{
				return parent;
			}
			return FindVisualParent<T>(parentObject);
		}

		/// <summary>
		/// Picks a factory subtree from the control's Type, compared case-insensitively through
		/// ToUpper. It then binds the shared layout properties and appends the result to
		/// TargetCanvas. These are separate if statements, not an else-if chain, so each one tests
		/// the Type again. A TOOLBOX returns at once, and data controls return with a message. An
		/// unknown type is never appended: it shows an error message, except CUSTOMCONTROL, which
		/// is skipped silently.
		/// </summary>
		void AddFEFFromControl(FrameworkElementFactory TargetCanvas, QTPControl thisControl)
		{
			FrameworkElementFactory thisFE = null;

			if (thisControl.Type.ToUpper() == "TOOLBOX")
			{
				return;
			}

			if (thisControl.Type.ToUpper() == "BORDER")
			{
				FrameworkElementFactory thisBorder = new FrameworkElementFactory(typeof(Border));
				thisFE = thisBorder;

				// Colours pass through QTPColorConverter built with the media folder. Thickness
				// and corner radius have no converter, so their stored values must suit WPF's
				// default binding conversion.
				Binding bReceiptBackground = CreateBinding(thisControl, "Background", new QTPColorConverter(GetMediaFolder()));
				thisBorder.SetBinding(Border.BackgroundProperty, bReceiptBackground);

				Binding bReceiptBorderColor = CreateBinding(thisControl, "BorderColor", new QTPColorConverter(GetMediaFolder()));
				thisBorder.SetBinding(Border.BorderBrushProperty, bReceiptBorderColor);

				thisBorder.SetBinding(Border.BorderThicknessProperty, CreateBinding(thisControl, "BorderThickness", null));

				thisBorder.SetBinding(Border.CornerRadiusProperty, CreateBinding(thisControl, "CornerRadius", null));
			}


			if (thisControl.Type.ToUpper() == "TEXT")
			{
				FrameworkElementFactory thisViewBox = new FrameworkElementFactory(typeof(Viewbox));
				FrameworkElementFactory thisReceiptControlBorder = new FrameworkElementFactory(typeof(Border)) ;
				FrameworkElementFactory thisReceiptControlText = new FrameworkElementFactory(typeof(TextBlock));


				// Non-plain text goes inside a Viewbox, so it scales to fill the control's box.
				// The TextBlock gets a fixed width of 100, and wrapping and alignment happen
				// within that width before scaling. Plain text sits in a Border at its real font
				// size instead.
				if(!thisControl.IsPlainText)
				{
					thisViewBox.AppendChild(thisReceiptControlText);

					thisFE = thisViewBox;

					thisReceiptControlText.SetValue(TextBlock.WidthProperty, 100.00);

					Binding bThisReceiptControlText = CreateBinding(thisControl, "TextvAlignment", null);
					thisViewBox.SetBinding(Viewbox.VerticalAlignmentProperty, bThisReceiptControlText);
				}
				else
				{
					thisReceiptControlBorder.AppendChild(thisReceiptControlText);

					thisReceiptControlText.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
					
					thisFE = thisReceiptControlBorder;


					Binding bthisReceiptControlText = CreateBinding(thisControl, "TextvAlignment", null);
					thisReceiptControlText.SetBinding(TextBlock.VerticalAlignmentProperty, bthisReceiptControlText);

				}

			
					// Text is bound to the control's Text first. When DataPath is non-empty, a
					// second binding on the same property takes its place; it has no Source, so
					// its path resolves against the element's DataContext and is formatted with
					// StringFormat.
					thisReceiptControlText.SetBinding(TextBlock.TextProperty, CreateBinding(thisControl, "Text", null));

				Binding thisReceiptControlTextBinding;
				if (thisControl.DataPath != null && thisControl.DataPath != "")
				{
					thisReceiptControlTextBinding = new Binding(thisControl.DataPath);
					thisReceiptControlText.SetBinding(TextBlock.TextProperty, thisReceiptControlTextBinding);
					thisReceiptControlTextBinding.StringFormat = thisControl.StringFormat;
				}


				Binding bReceiptFontFamily = CreateBinding(thisControl, "QTPFontFamily", new QTPFontFamilyConverter());
				thisReceiptControlText.SetBinding(TextBlock.FontFamilyProperty, bReceiptFontFamily);

				Binding bReceiptFontColor = CreateBinding(thisControl, "FontColor", new QTPColorConverter(GetMediaFolder()));
				thisReceiptControlText.SetBinding(TextBlock.ForegroundProperty, bReceiptFontColor);

				thisReceiptControlText.SetBinding(TextBlock.FontSizeProperty, CreateBinding(thisControl, "FontSize", null));

				Binding bReceiptFontWeight = CreateBinding(thisControl, "FontWeight", new QTPFontWeightConverter());
				thisReceiptControlText.SetBinding(TextBlock.FontWeightProperty, bReceiptFontWeight);

				Binding bReceiptFontStyle = CreateBinding(thisControl, "FontStyle", new QTPFontStyleConverter());
				thisReceiptControlText.SetBinding(TextBlock.FontStyleProperty, bReceiptFontStyle);

				Binding bReceiptTextAlignment = CreateBinding(thisControl, "TextAlignment", null);
				thisReceiptControlText.SetBinding(TextBlock.TextAlignmentProperty, bReceiptTextAlignment);

				Binding bReceiptTextWrapping = CreateBinding(thisControl, "TextWrapping", new QTPTextWrapConverter());
				thisReceiptControlText.SetBinding(TextBlock.TextWrappingProperty, bReceiptTextWrapping);

				// Text too long for its box ends in an ellipsis cut at a character boundary,
				// instead of running past the edge.
				thisReceiptControlText.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
			}

			if (thisControl.Type.ToUpper() == "HEADERTEXT")
			{
				FrameworkElementFactory thisReceiptControlBorder = new FrameworkElementFactory(typeof(Border));
				FrameworkElementFactory thisViewBox = new FrameworkElementFactory(typeof(Viewbox));

				// HEADERTEXT draws outlined text with TextPath, which has separate fill and
				// stroke, inside a Viewbox inside a Border. The rotation is a LayoutTransform, so
				// layout and the Viewbox use the rotated bounds. Angle is bound through
				// BindingOperations because a RotateTransform is not built by a factory.
				FrameworkElementFactory thisReceiptControlText = new FrameworkElementFactory(typeof(TextPath));
				thisReceiptControlText.SetValue(TextPath.RenderTransformOriginProperty, new Point(0.5d, 0.5d));
				RotateTransform thisRotateTransform = new RotateTransform();
				BindingOperations.SetBinding(thisRotateTransform, RotateTransform.AngleProperty, CreateBinding(thisControl, "Angle", null));
				thisReceiptControlText.SetValue(TextPath.LayoutTransformProperty, thisRotateTransform);

				// An alpha of 1 out of 255 is practically invisible, but unlike a null background
				// it still takes mouse hits across the whole border area.
				thisReceiptControlBorder.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(1, 128, 128, 128)));
				thisViewBox.AppendChild(thisReceiptControlText);
				thisReceiptControlBorder.AppendChild(thisViewBox);
				thisFE = thisReceiptControlBorder;


				thisReceiptControlText.SetBinding(TextPath.TextProperty, CreateBinding(thisControl, "Text", null));

				Binding thisReceiptControlTextBinding;
				if (thisControl.DataPath != null && thisControl.DataPath != "")
				{
					thisReceiptControlTextBinding = new Binding(thisControl.DataPath);
					thisReceiptControlText.SetBinding(TextPath.TextProperty, thisReceiptControlTextBinding);
					thisReceiptControlTextBinding.StringFormat = thisControl.StringFormat;
				}

				Binding bReceiptFontFamily = CreateBinding(thisControl, "QTPFontFamily", new QTPFontFamilyConverter());
				thisReceiptControlText.SetBinding(TextPath.FontFamilyProperty, bReceiptFontFamily);

				Binding bReceiptFontColor = CreateBinding(thisControl, "FontColor", new QTPColorConverter(GetMediaFolder()));
				thisReceiptControlText.SetBinding(TextPath.FillProperty, bReceiptFontColor);

				Binding bReceiptFontStrokeColor = CreateBinding(thisControl, "FontStrokeColor", new QTPColorConverter(GetMediaFolder()));
				thisReceiptControlText.SetBinding(TextPath.StrokeProperty, bReceiptFontStrokeColor);

				thisReceiptControlText.SetBinding(TextPath.StrokeThicknessProperty, CreateBinding(thisControl, "FontStrokeThickness", null));

				Binding bReceiptFontWeight = CreateBinding(thisControl, "FontWeight", new QTPFontWeightConverter());
				thisReceiptControlText.SetBinding(TextPath.FontWeightProperty, bReceiptFontWeight);

				Binding bReceiptFontStyle = CreateBinding(thisControl, "FontStyle", new QTPFontStyleConverter());
				thisReceiptControlText.SetBinding(TextPath.FontStyleProperty, bReceiptFontStyle);

				thisReceiptControlText.SetValue(TextPath.VerticalAlignmentProperty, VerticalAlignment.Center);
			}


			// A group becomes a sub-canvas with the same near-invisible hit-testable background.
			// Each child is marked isHitTest = false and built by this same method into the
			// sub-canvas, so children are placed by their own Top and Left relative to the group.
			// Fixed Width and Height are attempted inside a try, and any failure there is ignored.
			if (thisControl.Type.ToUpper() == "GROUP")
			{
				FrameworkElementFactory thisSubCanvas = new FrameworkElementFactory(typeof(Canvas));
				thisSubCanvas.SetValue(Panel.BackgroundProperty, new SolidColorBrush(Color.FromArgb(1, 128, 128, 128)));

				// Add Children
				foreach (QTPControl thisQTChild in thisControl.QTChildren)
				{
					thisQTChild.isHitTest = false;
					AddFEFFromControl(thisSubCanvas, thisQTChild);
				}

				try
				{
					thisSubCanvas.SetValue(FrameworkElement.WidthProperty, thisControl.Width);
					thisSubCanvas.SetValue(FrameworkElement.HeightProperty, thisControl.Height);
				}
				catch (Exception)
				{
					
				}
			
				thisFE = thisSubCanvas;
			}


			// The image is centred in a hit-testable Border and rotated by a bound Angle, using
			// the same LayoutTransform arrangement as header text.
			if (thisControl.Type.ToUpper() == "IMAGE")
			{
				FrameworkElementFactory thisReceiptControlBorder = new FrameworkElementFactory(typeof(Border));
				thisFE = thisReceiptControlBorder;


				FrameworkElementFactory thisReceiptControlImage = new FrameworkElementFactory(typeof(Image));
				thisReceiptControlBorder.AppendChild(thisReceiptControlImage);
				thisReceiptControlBorder.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(1, 128, 128, 128)));


				thisReceiptControlImage.SetValue(Image.RenderTransformOriginProperty, new Point(0.5d, 0.5d));
				RotateTransform thisRotateTransform = new RotateTransform();
				BindingOperations.SetBinding(thisRotateTransform, RotateTransform.AngleProperty, CreateBinding(thisControl, "Angle", null));
				thisReceiptControlImage.SetValue(Image.LayoutTransformProperty, thisRotateTransform);



				Binding bReceiptImageSource = null;

				// With no DataPath, the source is the control's own ImageSource. With a DataPath,
				// the value comes from the DataContext path. Either way QTPImageSourceConverter,
				// built with this control and the media folder, turns the value into an image
				// source.
				if (thisControl.DataPath == null || thisControl.DataPath == "")
				{
					bReceiptImageSource = CreateBinding(thisControl, "ImageSource", new QTPImageSourceConverter(thisControl, GetMediaFolder()));
					thisReceiptControlImage.SetBinding(Image.SourceProperty, bReceiptImageSource);
				}
				else
				{
					Binding bReceiptFieldImageSource = new Binding(thisControl.DataPath);
					bReceiptFieldImageSource.Converter = new QTPImageSourceConverter(thisControl, GetMediaFolder());
					thisReceiptControlImage.SetBinding(Image.SourceProperty, bReceiptFieldImageSource);
				}


				Binding bReceiptImageStretch = CreateBinding(thisControl, "ImageStretch", new QTPImageStretchConverter());
				thisReceiptControlImage.SetBinding(Image.StretchProperty, bReceiptImageStretch);
				thisReceiptControlImage.SetValue(Image.HorizontalAlignmentProperty, HorizontalAlignment.Center);
				thisReceiptControlImage.SetValue(Image.VerticalAlignmentProperty, VerticalAlignment.Center);
			}

			// DATETIME renders outlined, rotatable text like HEADERTEXT, but the text comes from
			// the DateTimeFormat property through DateTimeFormatConverter.
			if (thisControl.Type.ToUpper() == "DATETIME")
			{
				FrameworkElementFactory thisReceiptControlBorder = new FrameworkElementFactory(typeof(Border));
				thisFE = thisReceiptControlBorder;

				FrameworkElementFactory thisViewBox = new FrameworkElementFactory(typeof(Viewbox));
				FrameworkElementFactory thisReceiptControlText = new FrameworkElementFactory(typeof(TextPath));

				thisReceiptControlBorder.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(1, 128, 128, 128)));

				thisReceiptControlText.SetValue(TextPath.RenderTransformOriginProperty, new Point(0.5d, 0.5d));
				RotateTransform thisRotateTransform = new RotateTransform();
				BindingOperations.SetBinding(thisRotateTransform, RotateTransform.AngleProperty, CreateBinding(thisControl, "Angle", null));
				thisReceiptControlText.SetValue(FrameworkElement.LayoutTransformProperty, thisRotateTransform);

				// Neither the Viewbox nor the text takes hit tests, so clicks land on the Border
				// and its near-invisible background.
				thisReceiptControlText.SetValue(TextPath.IsHitTestVisibleProperty, false);
				thisViewBox.SetValue(TextPath.IsHitTestVisibleProperty, false);

				thisViewBox.AppendChild(thisReceiptControlText);
				thisReceiptControlBorder.AppendChild(thisViewBox);


				Binding bDateTimeText = CreateBinding(thisControl, "DateTimeFormat", new DateTimeFormatConverter());
				// The parameter packs offset and offset type as "offset;type"; for example, an
				// offset of 2 and type X give "2;X". It is fixed as a string here, so later
				// changes to either value only apply when the template is rebuilt.
				bDateTimeText.ConverterParameter = thisControl.DateTimeOffset.ToString() + ";" + thisControl.DateTimeOffsetType;

				thisReceiptControlText.SetBinding(TextPath.TextProperty, bDateTimeText);

				Binding bReceiptFontFamily = CreateBinding(thisControl, "QTPFontFamily", new QTPFontFamilyConverter());
				thisReceiptControlText.SetBinding(TextPath.FontFamilyProperty, bReceiptFontFamily);

				Binding bReceiptFontColor = CreateBinding(thisControl, "FontColor", new QTPColorConverter(GetMediaFolder()));
				thisReceiptControlText.SetBinding(TextPath.FillProperty, bReceiptFontColor);

				Binding bReceiptFontStrokeColor = CreateBinding(thisControl, "FontStrokeColor", new QTPColorConverter(GetMediaFolder()));
				thisReceiptControlText.SetBinding(TextPath.StrokeProperty, bReceiptFontStrokeColor);

				thisReceiptControlText.SetBinding(TextPath.StrokeThicknessProperty, CreateBinding(thisControl, "FontStrokeThickness",null));

				Binding bReceiptFontWeight = CreateBinding(thisControl, "FontWeight", new QTPFontWeightConverter());
				thisReceiptControlText.SetBinding(TextPath.FontWeightProperty, bReceiptFontWeight);

				Binding bReceiptFontStyle = CreateBinding(thisControl, "FontStyle", new QTPFontStyleConverter());
				thisReceiptControlText.SetBinding(TextPath.FontStyleProperty, bReceiptFontStyle);

				thisReceiptControlText.SetValue(TextPath.VerticalAlignmentProperty, VerticalAlignment.Center);
			}

			// Data grid, list and view types are refused here with a message and are never
			// appended to TargetCanvas.
			if (thisControl.Type.ToUpper() == "DATAGRID")
			{
				
				ShowMessage("Sorry, you can't use a Data control (Data Grid) inside another Data control");
				return;
			}

			if (thisControl.Type.ToUpper() == "DATALIST")
			{
				ShowMessage("Sorry, you can't use a Data control (Data List) inside another Data control");
				return;
			}

			if (thisControl.Type.ToUpper() == "DATAVIEW")
			{
				ShowMessage("Sorry, you can't use a Data control (Data View) inside another Data control");
				return;
			}

			// thisFE is still null only when no branch above matched the Type.
			if (thisFE == null)
			{
				if (thisControl.Type.ToUpper() != "CUSTOMCONTROL")
				{
					ShowMessage("Error Creating Control Type : " + thisControl.Type);
				}
				return;
			}
			// Position uses the Canvas.Top and Canvas.Left attached properties and Panel.ZIndex,
			// so these only take effect when TargetCanvas builds a Canvas or another Panel that
			// reads them.
			thisFE.SetBinding(FrameworkElement.IsEnabledProperty, CreateBinding(thisControl, "isEnabled", null));
			thisFE.SetBinding(Panel.ZIndexProperty, CreateBinding(thisControl, "ZIndex", null));
			thisFE.SetBinding(UIElement.OpacityProperty, CreateBinding(thisControl, "Opacity", null));
			thisFE.SetBinding(Canvas.TopProperty, CreateBinding(thisControl, "Top", null));
			thisFE.SetBinding(Canvas.LeftProperty, CreateBinding(thisControl, "Left", null));

			// Position and size are saved when the element is built. Dragging computes each new
			// position as this saved origin plus the mouse offset.
			thisControl.OriginalTop = thisControl.Top;
			thisControl.OriginalLeft = thisControl.Left;

			thisFE.SetBinding(FrameworkElement.WidthProperty, CreateBinding(thisControl, "Width", null));
			thisFE.SetBinding(FrameworkElement.HeightProperty, CreateBinding(thisControl, "Height", null));

			thisControl.OriginalWidth = thisControl.Width;
			thisControl.OriginalHeight = thisControl.Height;

			Binding bdropShadow = CreateBinding(thisControl, "DropShadow", new DropShadowConverter());
			thisFE.SetBinding(UIElement.EffectProperty, bdropShadow);


			// Appending happens last, so any early return above leaves TargetCanvas unchanged.
			TargetCanvas.AppendChild(thisFE);
		}

		/// <summary>
		/// Scales a control's size and position in place, then does the same for all of its
		/// descendants with the same factors. For example, a width factor of 0.5 turns Left 40 and
		/// Width 100 into Left 20 and Width 50; Top and Height use the height factor. Calling it
		/// twice scales twice. thisControl is only passed down the recursion.
		/// </summary>
		void PrepareSubChild(QTPControl thisQTChild, QTPControl thisControl, double SubCanvasWidthX, double SubCanvasHeightX)
		{
			thisQTChild.Width = thisQTChild.Width * SubCanvasWidthX;
			thisQTChild.Height = thisQTChild.Height * SubCanvasHeightX;
			thisQTChild.Top = thisQTChild.Top * SubCanvasHeightX;
			thisQTChild.Left = thisQTChild.Left * SubCanvasWidthX;

			if (thisQTChild.QTChildren != null && thisQTChild.QTChildren.Count > 0)
			{
				foreach (QTPControl thisQTSubChild in thisQTChild.QTChildren)
				{
					PrepareSubChild(thisQTSubChild, thisControl, SubCanvasWidthX, SubCanvasHeightX);
				}
			}
		}

		/// <summary>
		/// On a double click, finds the QTPControl for each selected element by comparing the Id
		/// with the element's Tag as strings. It opens the macro editor modally with those
		/// controls. Afterwards it always creates an undo point, marks the template dirty and
		/// raises SelectedElementChangedEvent, whatever happened in the dialog.
		/// </summary>
		void thisFE_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ClickCount == 2)
			{
				List<QTPControl> SelectedControls = new List<QTPControl>();
				foreach (FrameworkElement FE in SelectedElements)
				{
					var thisControl = WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
					if (thisControl != null)
						SelectedControls.Add(thisControl);
				}


				dlgMacroEditor thisEditor = new dlgMacroEditor(SelectedControls, WorkspaceTemplate);
				thisEditor.ShowDialog();
				this.CreateUndoPoint();
				this.WorkspaceTemplate.isDirty = true;
				RaiseEvent(new RoutedEventArgs(SelectedElementChangedEvent));
				e.Handled = true;
			}
		}

		/// <summary>
		/// Stops playback as soon as the media opens, so clips do not play on their own in the
		/// workspace.
		/// </summary>
		void thisMediaElement_MediaOpened(object sender, RoutedEventArgs e)
		{
			MediaElement thisMEControl = sender as MediaElement;
			thisMEControl.Stop();
		}


		/// <summary>
		/// Ungrouping acts on the current selection through UnGroupSelectedKeys.
		/// </summary>
		private void UnGroupMenuItem_Click(object sender, RoutedEventArgs e)
		{
			MenuItem thisMenuItem = sender as MenuItem;
			WorkspaceTemplate.QTPControls.Find(thisQTPC => "UNGRP" + thisQTPC.Id.ToString() == thisMenuItem.Name.ToString());
			UnGroupSelectedKeys();
		}




		/// <summary>
		/// Binds directly to the given QTPControl instance. For bindings that write back, the
		/// PropertyChanged trigger pushes every change at once instead of waiting for focus loss. A
		/// null converter leaves WPF's default conversion in place.
		/// </summary>
		Binding CreateBinding(QTPControl ControlToBind, string BindingPath, IValueConverter Converter = null)
		{
			Binding theBinding = new Binding
		  {
			  Source = ControlToBind,
			  UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
			  Path = new PropertyPath(BindingPath),
			  Converter = Converter
		  };

			return theBinding;
		}

		/// <summary>
		/// The same binding shape as CreateBinding, but with a QTPTemplate as the source.
		/// </summary>
		Binding CreateTemplateBinding(QTPTemplate TemplateToBind, string BindingPath, IValueConverter Converter)
		{
			Binding theBinding = new Binding
		  {
			  Source = TemplateToBind,
			  UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
			  Path = new PropertyPath(BindingPath),
			  Converter = Converter
		  };

			return theBinding;
		}

		/// <summary>
		/// Accepts only data in the "myFormat" format that holds a StackPanel. Its Tag, as a
		/// string, is passed on with the drop point relative to the canvas and the owning Window; a
		/// null Tag only shows a message.
		/// </summary>
		private void DragTarget_Drop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent("myFormat"))
			{
				var panel = sender as Canvas;
				var thisWindow = FindVisualParent<Window>(panel);
				var copyFromControl = e.Data.GetData("myFormat") as StackPanel;
				if(copyFromControl.Tag!=null)
					AddNewQTPControlToTemplate(copyFromControl.Tag.ToString(), e.GetPosition(panel).X, e.GetPosition(panel).Y, thisWindow);
				else
					ShowMessage("Tag was null");
			}
		}

		/// <summary>
		/// Shows no drop effect when the format is missing or the drag comes from the target
		/// itself.
		/// </summary>
		private void DragTarget_DragEnter(object sender, DragEventArgs e)
		{
			if (!e.Data.GetDataPresent("myFormat") || sender == e.Source)
				e.Effects = DragDropEffects.None;
		}

		/// <summary>
		/// Runs in one of two modes. While MainCanvas holds mouse capture, it draws the rubber-band
		/// rectangle from the smaller corner, sized by the absolute differences. For example, a
		/// start of (100,50) and a current point of (60,80) give the origin (60,50) and a size of
		/// 40 by 30. Without capture, it handles dragging of the selected elements.
		/// </summary>
		private void UserControl_MouseMove(object sender, MouseEventArgs e)
		{
			if (MainCanvas.IsMouseCaptured)
			{
				Point currentPosition = e.GetPosition(MainCanvas);

				var x = _startPoint.X < currentPosition.X ? _startPoint.X : currentPosition.X;
				var y = _startPoint.Y < currentPosition.Y ? _startPoint.Y : currentPosition.Y;

				selectionRectangle.Visibility = Visibility.Visible;
				selectionRectangle.RenderTransform = new TranslateTransform(x, y);
				selectionRectangle.Width = Math.Abs(e.GetPosition(MainCanvas).X - _startPoint.X);
				selectionRectangle.Height = Math.Abs(e.GetPosition(MainCanvas).Y - _startPoint.Y);
			}
			else
			{
			   

				// we're either waiting for, or dragging an element
				if (_isDown)
				{
					// we are waiting for a drag
					// check for an initial threshold movement...
					if (!_isDragging)
					{
						// Dragging starts only once either axis passes the system's minimum drag
						// distance, so small jitter during a click does not move anything.
						Point position = e.GetPosition(MainCanvas);
						if (Math.Abs(position.X - _startPoint.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(e.GetPosition(MainCanvas).Y - _startPoint.Y) > System.Windows.SystemParameters.MinimumVerticalDragDistance)
							// drag threshold has been reached, 'activate' the drag operation
							_isDragging = true;
					}


					// dragging code

					// while we are dragging, update the element position
					if (_isDragging)
					{
						// Each move is measured from the original position plus the total mouse
						// offset since the press, not added step by step. Snapping takes away the
						// remainder: X 47 with SnapWidth 10 gives 40, and X -7 gives 0, because
						// the C# remainder keeps the sign of the dividend.
						Point currentPosition = System.Windows.Input.Mouse.GetPosition(MainCanvas);
						if (SelectedElements == null) return;

						foreach (FrameworkElement selectedElement in SelectedElements)
						{
							QTPControl thisControl = WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == selectedElement.Tag.ToString());


							double X = thisControl.OriginalLeft + (currentPosition.X - _startPoint.X);
							double Y = thisControl.OriginalTop + (currentPosition.Y - _startPoint.Y);
					if(tbSnapToGrid.IsChecked == true)
					{
						thisControl.Left = X - (X % SnapWidth);
						thisControl.Top = Y - (Y % SnapHeight);
					}
					else
					{
						thisControl.Left = X;
						thisControl.Top = Y;
					}
							WorkspaceTemplate.isDirty = true;
						}
					}
				}
			}
		}


		/// <summary>
		/// Leaving the control ends any press or drag in progress.
		/// </summary>
		private void UserControl_MouseLeave(object sender, MouseEventArgs e)
		{
			StopDragging();
			e.Handled = true;
		}

		/// <summary>
		/// Only acts while a press is recorded. It clears both flags, then copies every control's
		/// current Top and Left into its originals, so the next drag measures from the new
		/// positions.
		/// </summary>
		private void StopDragging()
		{
			if (_isDown)
			{
				_isDown = false;
				_isDragging = false;
				if (WorkspaceTemplate.QTPControls == null) return;

				foreach (QTPControl thisControl in WorkspaceTemplate.QTPControls)
				{
					thisControl.OriginalTop = thisControl.Top;
					thisControl.OriginalLeft = thisControl.Left;
				}
			}
		}

		/// <summary>
		/// Ignored while Space is held. Otherwise it records the press and its start point. A click
		/// on an element already in the selection, matched by Tag, deselects it when Ctrl is held.
		/// A click on an unselected element clears the selection first unless Ctrl is held, then
		/// selects it. A click on empty canvas clears the selection unless Ctrl is held, puts the
		/// rectangle above everything, and captures the mouse to start a rubber-band selection.
		/// </summary>
		private void MainCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (Keyboard.IsKeyDown(Key.Space)) return;
			_isDown = true;
			_startPoint = e.GetPosition(MainCanvas);

			if (e.Source != MainCanvas)
			{
				if (SelectedElements == null) SelectedElements = new List<FrameworkElement>();

				FrameworkElement SelectedElement = e.Source as FrameworkElement;

				var FoundSelectedElement = SelectedElements.Find(thisFE => thisFE.Tag == SelectedElement.Tag);
				if (FoundSelectedElement != null) 
				{
					if (Keyboard.Modifiers == ModifierKeys.Control)
						DeselectElement(SelectedElement);
				}

				else
				{
					if (Keyboard.Modifiers != ModifierKeys.Control)
						DeselectAll();
					SelectElement(SelectedElement);
				}
			}
			else
			{
				if (Keyboard.Modifiers != ModifierKeys.Control)
					DeselectAll();

				Canvas.SetZIndex(selectionRectangle, 999999);
				if (!MainCanvas.IsMouseCaptured) 
					MainCanvas.CaptureMouse();
	
				MainCanvas.Cursor = Cursors.Cross;
			}

			// Double clicks leave the event unhandled, so the MouseDown events that follow still
			// reach handlers on the elements.
			if (e.ClickCount == 2)
			{
				return;
			}
			e.Handled = true;
		}
	}
}
