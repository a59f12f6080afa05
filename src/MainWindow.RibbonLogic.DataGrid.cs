/*
 * Handles the ribbon commands that format data grid controls and the picker that chooses a data
 * source and its fields. Each formatting handler needs an active workspace and a non-empty
 * selection. It turns the selected on-screen elements into their template control records by
 * matching each element's Tag to a record's Id, hands that list to a SetAllDataGrid helper, and
 * then asks the workspace for an undo point. The data source handler opens the source named in
 * cmbDataSources and refills cmbDataFields with field names, either read from a loaded table or
 * taken from a fixed list for the source's type string. AddDataSourceToDropDown keeps
 * cmbDataSources free of entries that differ only by letter case.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ColorPickerControl;
using Microsoft.Win32;
using QwikTouchProControls;
using QwikTouchProControls.DataSources;

namespace DorbeNex
{
    public partial class MainWindow
    {

        /// <summary>
        /// Applies the spinner's current value as the font size of every selected control that has
        /// a template record; the sender is expected to be the QTPSpinner whose Value is converted
        /// to a double.
        /// </summary>
        private void DataGridFontSize_SpinnerValueChanged(object sender, RoutedEventArgs e)
        {
            // With no workspace the change is ignored silently, but an empty or null selection is
            // reported to the user before returning.
            if (ActiveWorkSpace == null) return;
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            QTPSpinner spnr = sender as QTPSpinner;
            List<QTPControl> selected = new List<QTPControl>();
            // Each selected element holds its control's Id in Tag, and both sides are compared as
            // strings, so Tag does not need the same type as Id: a Tag of "7" matches an Id of 7.
            // Elements with no matching record are dropped, so the helper can receive an empty
            // list.
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl QTPc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPc != null) selected.Add(QTPc);
            }
            SetAllDataGridFontSize(selected, Convert.ToDouble(spnr.Value));
            // The undo point is requested only after the helper has updated the whole list, so one
            // call follows one edit however many controls changed.
            ActiveWorkSpace.CreateUndoPoint();

            // Marking the routed event handled stops it from bubbling to parent elements, which
            // could otherwise react to the same change.
            e.Handled = true;
        }

        private void rbDataGridItalic_Click(object sender, RoutedEventArgs e)
        {

        }
        private void DataGridBackground_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Lets the user pick one colour and applies it to the selected data grids as a gradient
        /// that has a single stop.
        /// </summary>
        private void dgColorClick_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the null check in the spinner handler, this goes through GetActiveWorkSpace,
            // and the handler continues only when that returns true.
            if (!GetActiveWorkSpace()) return;
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            ColorPickerDialog colorChooser = new ColorPickerDialog();
            // Offers the colours already in use as choices in the picker.
            colorChooser.AddCurrentColors(GetCurrentColors());

            // ShowDialog returns a nullable bool; only an explicit true (the user confirmed) leads
            // to a change, and cancelling skips both the update and the undo point.
            if ((bool)colorChooser.ShowDialog())
            {
                // The colour type is a gradient, so a solid colour is written as one stop at
                // offset 0 holding the chosen colour.
                QTPGradient NewColor = new QTPGradient();
                NewColor.GradientStops = new List<QTPGradientStop>();
                QTPGradientStop stop = new QTPGradientStop();
                stop.Offset = 0;
                stop.GradientColor = colorChooser.SelectedColor;

                NewColor.GradientStops.Add(stop);

                
                List<QTPControl> selected = new List<QTPControl>();
                // Same Tag-to-Id lookup as the other handlers; it runs only after the dialog is
                // confirmed, so cancelling does no lookup.
                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl QTPc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                    if (QTPc != null) selected.Add(QTPc);
                }

                // The solid colour goes through SetAllDataGridColors, while the gradient handler
                // below uses SetAllDataGridBackGroundColors.
                SetAllDataGridColors(selected, NewColor);
                ActiveWorkSpace.CreateUndoPoint();
               
            }
            // The event is marked handled whether or not the dialog was confirmed.
            e.Handled = true;
        }
        /// <summary>
        /// Sets the font weight of the selected data grids from the state of the bold toggle.
        /// </summary>
        private void DataGridBoldButton_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveWorkSpace == null) return;
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            // The sender is expected to be the ribbon toggle button; by the time Click runs, its
            // IsChecked already shows the new state.
            System.Windows.Controls.Ribbon.RibbonToggleButton tbtn = sender as System.Windows.Controls.Ribbon.RibbonToggleButton;

            List<QTPControl> selected = new List<QTPControl>();
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl QTPc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPc != null) selected.Add(QTPc);
            }

            // IsChecked is a nullable bool and is passed through as is, so the helper also sees
            // null if the toggle is in its indeterminate state.
            SetAllDataGridFontWeight(selected, tbtn.IsChecked);
            ActiveWorkSpace.CreateUndoPoint();

            e.Handled = true;
        }

        /// <summary>
        /// Works like the bold handler but passes the toggle state to the font style helper.
        /// </summary>
        private void DataGridItalicButton_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveWorkSpace == null) return;
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            System.Windows.Controls.Ribbon.RibbonToggleButton tbtn = sender as System.Windows.Controls.Ribbon.RibbonToggleButton;

            List<QTPControl> selected = new List<QTPControl>();
            foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
            {
                QTPControl QTPc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                if (QTPc != null) selected.Add(QTPc);
            }

            // As with bold, the nullable IsChecked goes to the helper without change.
            SetAllDataGridFontStyle(selected, tbtn.IsChecked);
            ActiveWorkSpace.CreateUndoPoint();
          
            e.Handled = true;
        }

        /// <summary>
        /// Opens the gradient picker, seeded where possible with the background of HasFillControl,
        /// and applies the confirmed gradient to the selected data grids.
        /// </summary>
        private void DataGridGradient_Click(object sender, RoutedEventArgs e)
        {
            if (!GetActiveWorkSpace()) return;
            if (ActiveWorkSpace.SelectedElements == null || ActiveWorkSpace.SelectedElements.Count < 1)
            {
                ShowMessage("No Selected Elements");
                return;
            }

            DorbeNex.Dialogs.GradientPickerDialog GradientBox = new Dialogs.GradientPickerDialog(GetCurrentColors());
            // The dialog is seeded only when HasFillControl has a background with at least one
            // gradient stop; otherwise it opens with its own default.
            if (HasFillControl != null && HasFillControl.Background != null
                && HasFillControl.Background.GradientStops != null
                && HasFillControl.Background.GradientStops.Count > 0)
            {
                //Need to clone Generic_QTPGradient
                QTPTemplate tmpQTPT = new QTPTemplate();
                // The control is wrapped in a one-control throwaway template because the workspace
                // serializer works on whole templates; the first control of the rebuilt template
                // is the copy.
                tmpQTPT.QTPControls = new List<QTPControl>();
                tmpQTPT.QTPControls.Add(HasFillControl);
                string tmpQTPTString = ActiveWorkSpace.SerializeQTTemplate(tmpQTPT);
                QTPTemplate tmpQTPT2 = (QTPTemplate)ActiveWorkSpace.DeserializeQTTemplate(tmpQTPTString);


                // Index 0 is safe because the throwaway template was built with exactly one
                // control.
                GradientBox.SelectedGradient = tmpQTPT2.QTPControls[0].Background;
            }


            // A cancelled dialog leaves the selection unchanged and adds no undo point.
            if ((bool)GradientBox.ShowDialog())
            {
                QTPGradient SelectGradient = GradientBox.SelectedGradient;

                List<QTPControl> selected = new List<QTPControl>();
                foreach (FrameworkElement FE in ActiveWorkSpace.SelectedElements)
                {
                    QTPControl QTPc = ActiveWorkSpace.WorkspaceTemplate.QTPControls.Find(qtpc => qtpc.Id.ToString() == FE.Tag.ToString());
                    if (QTPc != null) selected.Add(QTPc);
                }

                // The gradient replaces the background of each selected grid that has a matching
                // template record.
                SetAllDataGridBackGroundColors(selected, SelectGradient);
                ActiveWorkSpace.CreateUndoPoint();
                
            }
            e.Handled = true;

        }

        /// <summary>
        /// Opens the source chosen in cmbDataSources and fills cmbDataFields with the names that
        /// can be bound from it.
        /// </summary>
        private void cmbDataSources_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ActiveWorkSpace == null) return;
            ComboBox cmbDataSourceSelector = sender as ComboBox;

            // SelectedItem is null when nothing is selected, and there is then no source name to
            // open.
            if (cmbDataSourceSelector.SelectedItem == null) return;

            // The name is the selected item's string form; when OpenDataSource returns null the
            // field list keeps whatever it showed before.
            GenericDataSource source = ActiveWorkSpace.OpenDataSource(cmbDataSourceSelector.SelectedItem.ToString());
            if (source == null) return;
            // The Type string decides how the field list is built. ADO and CSV sources read column
            // names from a loaded table, and the other known types add a fixed set of names.
            switch (source.Type)
            {
                #region ADO
                case "ADO":
                        cmbDataFields.Items.Clear();
                        // Parameter1 and Parameter2 go to the ADO source's constructor; columns
                        // are listed only if its DataTable has at least one, and otherwise the
                        // list stays cleared.
                        ADODataSource tmpado = new ADODataSource(source.Parameter1, source.Parameter2);
                        if (tmpado != null & tmpado.DataTable != null && tmpado.DataTable.Columns != null && tmpado.DataTable.Columns.Count > 0)
                        {
                            foreach (System.Data.DataColumn dcol in tmpado.DataTable.Columns)
                            {
                                cmbDataFields.Items.Add(dcol.ColumnName);
                            }
                        }
                    break;
                #endregion
                #region Folder
                // Folder sources list a fixed set of file and folder property names, and
                // Parameter2 is also assigned as the extension filter.
                case "FLDR":
                        cmbDataFields.Items.Clear();
                        FolderDataSource tmpfolder = new FolderDataSource(source.Parameter1, source.Parameter2);
                        tmpfolder.ExtensionFilter = source.Parameter2;
                        cmbDataFields.Items.Add("Path");
                        cmbDataFields.Items.Add("Name");
                        cmbDataFields.Items.Add("Directory");
                        cmbDataFields.Items.Add("Extension");
                        cmbDataFields.Items.Add("Size");
                        cmbDataFields.Items.Add("CreationTime");
                        cmbDataFields.Items.Add("LastAccessTime");
                        cmbDataFields.Items.Add("LastWriteTime");
                        cmbDataFields.Items.Add("SourceFolder");
                    break;
                #endregion
                #region CSV
                case "CSV":
                        cmbDataFields.Items.Clear();
                        // The CSV source is built from Parameter1 together with the header flag,
                        // header and column type settings, and the field names are the column
                        // names of its ReturnTable.
                        CSVDataSource tmpcsv = new CSVDataSource(source.Parameter1,source.HasColumnHeaders,source.CSVColumnHeader,source.CSVColumnType);
                        if (tmpcsv != null & tmpcsv.ReturnTable != null && tmpcsv.ReturnTable.Columns != null && tmpcsv.ReturnTable.Columns.Count > 0)
                        {
                            foreach (System.Data.DataColumn dcol in tmpcsv.ReturnTable.Columns)
                            {
                                cmbDataFields.Items.Add(dcol.ColumnName);
                            }
                        }
                        break;
                #endregion
                #region KSDOC
                // A long fixed list of document field names; after filling, SelectedIndex 0
                // selects the first entry, CheckPoint.
                case "KSDP":
                        cmbDataFields.Items.Clear();
                        #region Items
                        cmbDataFields.Items.Add("CheckPoint");
                        cmbDataFields.Items.Add("CurrentDate");
                        cmbDataFields.Items.Add("CurrentTime");
                        cmbDataFields.Items.Add("CurrentClerkNumber");
                        cmbDataFields.Items.Add("CurrentClerkSecurity");
                        cmbDataFields.Items.Add("CurrentClerkFirstName");
                        cmbDataFields.Items.Add("CurrentClerkInitials");
                        cmbDataFields.Items.Add("NumLines");
                        cmbDataFields.Items.Add("CurrentLineNum");
                        cmbDataFields.Items.Add("Company_Name");
                        cmbDataFields.Items.Add("Company_Address_1");
                        cmbDataFields.Items.Add("Company_Address_2");
                        cmbDataFields.Items.Add("Company_City_State_Zip");
                        cmbDataFields.Items.Add("Company_Phone_1");
                        cmbDataFields.Items.Add("Company_Phone_2");
                        cmbDataFields.Items.Add("Customer_Number");
                        cmbDataFields.Items.Add("Company_Email");
                        cmbDataFields.Items.Add("Company_WebSite");
                        cmbDataFields.Items.Add("Customer_Business_Name");
                        cmbDataFields.Items.Add("Customer_Alternate_Name_Address");
                        cmbDataFields.Items.Add("Customer_First_Last_Name");
                        cmbDataFields.Items.Add("Contact_Address");
                        cmbDataFields.Items.Add("Contact_City_State_Zip");
                        cmbDataFields.Items.Add("Customer_Mailing_Address");
                        cmbDataFields.Items.Add("Customer_Mailing_City_State_Zip");
                        cmbDataFields.Items.Add("Customer_Phone");
                        cmbDataFields.Items.Add("Customer_Phone_2");
                        cmbDataFields.Items.Add("Description");
                        cmbDataFields.Items.Add("Invoice_Number");
                        cmbDataFields.Items.Add("Invoice_Date");
                        cmbDataFields.Items.Add("Order_Number");
                        cmbDataFields.Items.Add("Terms");
                        cmbDataFields.Items.Add("Sub_Total");
                        cmbDataFields.Items.Add("Invoice_Discount_$");
                        cmbDataFields.Items.Add("Invoice_Discount_%");
                        cmbDataFields.Items.Add("Tax_Percentage");
                        cmbDataFields.Items.Add("Sales_Tax_Amount_or_EXEMPT");
                        cmbDataFields.Items.Add("Invoice_Total");
                        cmbDataFields.Items.Add("Total_Paid");
                        cmbDataFields.Items.Add("Amount_Due");
                        cmbDataFields.Items.Add("Change");
                        cmbDataFields.Items.Add("Clerk_Name");
                        cmbDataFields.Items.Add("Clerk_Number");
                        cmbDataFields.Items.Add("Comment");
                        cmbDataFields.Items.Add("_Discount_or_Surcharge_");
                        cmbDataFields.Items.Add("Invoice_Time");
                        cmbDataFields.Items.Add("Shipping_Charge");
                        cmbDataFields.Items.Add("Customer_Balance");
                        cmbDataFields.Items.Add("Customer_Name");
                        cmbDataFields.Items.Add("Customer_Previous_Balance");
                        cmbDataFields.Items.Add("Cost_Total");
                        cmbDataFields.Items.Add("Sales_Person_Name");
                        cmbDataFields.Items.Add("Sales_Person_Number");
                        cmbDataFields.Items.Add("TypeName");
                        cmbDataFields.Items.Add("Base_Price_Sub_Total");
                        cmbDataFields.Items.Add("Mark_down_from_Base_Price_$");
                        cmbDataFields.Items.Add("Mark_down_from_Base_Price_%");
                        cmbDataFields.Items.Add("Mark_down_from_Base_Price_$-Shipped");
                        cmbDataFields.Items.Add("List_Price_Sub_Total");
                        cmbDataFields.Items.Add("Mark_down_from_List_Price_$");
                        cmbDataFields.Items.Add("Mark_down_from_List_Price_%");
                        cmbDataFields.Items.Add("Mark_down_from_List_Price_$-Shipped");
                        cmbDataFields.Items.Add("Company_Tax_Number");
                        cmbDataFields.Items.Add("Customer_Tax_Number");
                        cmbDataFields.Items.Add("Customer_Code");
                        cmbDataFields.Items.Add("Register_Number");
                        cmbDataFields.Items.Add("Store_Number");
                        cmbDataFields.Items.Add("Price_Table");
                        cmbDataFields.Items.Add("Tax_Table");
                        cmbDataFields.Items.Add("Taxable_Amount");
                        cmbDataFields.Items.Add("Non_Taxable_Amount");
                        cmbDataFields.Items.Add("Sub_Total_Shipped");
                        cmbDataFields.Items.Add("Cost_Total_Shipped");
                        cmbDataFields.Items.Add("Invoice_Discount_$_Shipped");
                        cmbDataFields.Items.Add("Invoice_Discount_%_Shipped");
                        cmbDataFields.Items.Add("Base_Price_Sub_Total_Shipped");
                        cmbDataFields.Items.Add("List_Price_Sub_Total_Shipped");
                        cmbDataFields.Items.Add("Profit_$");
                        cmbDataFields.Items.Add("Profit_$_Shipped");
                        cmbDataFields.Items.Add("Profit_%");
                        cmbDataFields.Items.Add("Sales_Tax_Amount_or_EXEMPT_Shipped");
                        cmbDataFields.Items.Add("Invoice_Total_Shipped");
                        cmbDataFields.Items.Add("Taxable_Amount_Shipped");
                        cmbDataFields.Items.Add("Non_Taxable_Amount_Shipped");
                        cmbDataFields.Items.Add("Invoice_Letter");
                        cmbDataFields.Items.Add("Amount_Due_Shipped");
                        cmbDataFields.Items.Add("Customer_First_Name");
                        cmbDataFields.Items.Add("Customer_Last_Name");
                        cmbDataFields.Items.Add("Customer_Salutation");
                        cmbDataFields.Items.Add("Contact_City");
                        cmbDataFields.Items.Add("Contact_State");
                        cmbDataFields.Items.Add("Contact_Zip");
                        cmbDataFields.Items.Add("Customer_Mailing_City");
                        cmbDataFields.Items.Add("Customer_Mailing_State");
                        cmbDataFields.Items.Add("Customer_Mailing_Zip");
                        cmbDataFields.Items.Add("Number_of_Line_Items");
                        cmbDataFields.Items.Add("Total_Qty_Ordered");
                        cmbDataFields.Items.Add("Total_Qty_Shipped");
                        cmbDataFields.Items.Add("Order_Date");
                        cmbDataFields.Items.Add("Clerk_Initials");
                        cmbDataFields.Items.Add("Customer_Exp_Date");
                        cmbDataFields.Items.Add("Customer_Birth_Date");
                        cmbDataFields.Items.Add("Sales_Person_Initials");
                        cmbDataFields.Items.Add("_DUPLICATE_REVERSING_");
                        cmbDataFields.Items.Add("Store_Name");
                        cmbDataFields.Items.Add("Contact_Alternate_Address");
                        cmbDataFields.Items.Add("Contact_Code");
                        cmbDataFields.Items.Add("Contact_Name");
                        cmbDataFields.Items.Add("Contact_Alt_Name");
                        cmbDataFields.Items.Add("Contact_E_Mail_Address");
                        cmbDataFields.Items.Add("Contact_Phone");
                        cmbDataFields.Items.Add("Contact_Fax");
                        cmbDataFields.Items.Add("Contact_Country");
                        cmbDataFields.Items.Add("Total_Weight_Ordered");
                        cmbDataFields.Items.Add("Total_Weight_Shipped");
                        cmbDataFields.Items.Add("Contact_Class");
                        cmbDataFields.Items.Add("Contact_Birthday");
                        cmbDataFields.Items.Add("Contact_Exp_Date");
                        cmbDataFields.Items.Add("Contact_Age");
                        cmbDataFields.Items.Add("Contact_Date_1");
                        cmbDataFields.Items.Add("Contact_Date_2");
                        cmbDataFields.Items.Add("Contact_Number_1");
                        cmbDataFields.Items.Add("Contact_Number_2");
                        cmbDataFields.Items.Add("Contact_Info_1");
                        cmbDataFields.Items.Add("Contact_Info_2");
                        cmbDataFields.Items.Add("Contact_Tax_Number");
                        cmbDataFields.Items.Add("Customer_Note");
                        cmbDataFields.Items.Add("Customer_Credit_Limit");
                        cmbDataFields.Items.Add("Customer_Prev_Total_Purchased");
                        cmbDataFields.Items.Add("Customer_Last_Purchase_Date");
                        cmbDataFields.Items.Add("Customer_Age");
                        cmbDataFields.Items.Add("Customer_Tax_Table");
                        cmbDataFields.Items.Add("Customer_Price_Table");
                        cmbDataFields.Items.Add("Over_Pay");
                        cmbDataFields.Items.Add("Invoice_Discount_$");
                        cmbDataFields.Items.Add("Invoice_Discount_%");
                        cmbDataFields.Items.Add("Invoice_Discount_Shipped");
                        cmbDataFields.Items.Add("Customer_Comment");
                        cmbDataFields.Items.Add("Food_Stamp_Total");
                        cmbDataFields.Items.Add("Food_Stamp_Total_Shipped");
                        cmbDataFields.Items.Add("Amount_Paid_with_Food_Stamps");
                        cmbDataFields.Items.Add("Total_Qty_Back_Ordered");
                        cmbDataFields.Items.Add("Tax_Loop_District_Code");
                        cmbDataFields.Items.Add("Tax_Loop_District_Name");
                        cmbDataFields.Items.Add("Tax_Loop_Total_Purchased");
                        cmbDataFields.Items.Add("Tax_Loop_Tax_Amount");
                        cmbDataFields.Items.Add("Tax_Loop_Total_Purchased_Shipped");
                        cmbDataFields.Items.Add("Tax_Loop_Tax_Amount_Shipped");
                        cmbDataFields.Items.Add("LineItem_LINENUM");
                        cmbDataFields.Items.Add("LineItem_Quantity_Ordered");
                        cmbDataFields.Items.Add("LineItem_Product_Code");
                        cmbDataFields.Items.Add("LineItem_Description");
                        cmbDataFields.Items.Add("LineItem_Price");
                        cmbDataFields.Items.Add("LineItem_Price_Extension");
                        cmbDataFields.Items.Add("LineItem_Taxable_");
                        cmbDataFields.Items.Add("LineItem_Comment");
                        cmbDataFields.Items.Add("LineItem_Stock_Number");
                        cmbDataFields.Items.Add("LineItem_Cost");
                        cmbDataFields.Items.Add("LineItem_Cost_Extension");
                        cmbDataFields.Items.Add("LineItem_List_Price");
                        cmbDataFields.Items.Add("LineItem_List_Price_Extension");
                        cmbDataFields.Items.Add("LineItem_Mark_down_from_List_Price");
                        cmbDataFields.Items.Add("LineItem_Total_Mark_down_from_List_Price");
                        cmbDataFields.Items.Add("LineItem_Mark_down_from_Base_Price");
                        cmbDataFields.Items.Add("LineItem_Total_Mark_down_from_Base_Price");
                        cmbDataFields.Items.Add("LineItem_Quantity_Shipped");
                        cmbDataFields.Items.Add("LineItem_Quantity_Back_Ordered");
                        cmbDataFields.Items.Add("LineItem_Class");
                        cmbDataFields.Items.Add("LineItem_Department");
                        cmbDataFields.Items.Add("LineItem_Category");
                        cmbDataFields.Items.Add("LineItem_Price_Code");
                        cmbDataFields.Items.Add("LineItem_Base_Price");
                        cmbDataFields.Items.Add("LineItem_Base_Price_Extension");
                        cmbDataFields.Items.Add("LineItem_Sales_Tax");
                        cmbDataFields.Items.Add("LineItem_Tax_Code");
                        cmbDataFields.Items.Add("LineItem_Profit_$");
                        cmbDataFields.Items.Add("LineItem_Profit_%");
                        cmbDataFields.Items.Add("LineItem_Percent_Mark_down_from_List_Price");
                        cmbDataFields.Items.Add("LineItem_Percent_Mark_down_from_Base_Price");
                        cmbDataFields.Items.Add("LineItem_Price_Extension_Shipped");
                        cmbDataFields.Items.Add("LineItem_Cost_Extension_Shipped");
                        cmbDataFields.Items.Add("LineItem_Profit_$-Shipped");
                        cmbDataFields.Items.Add("LineItem_List_Price_Extension_Shipped");
                        cmbDataFields.Items.Add("LineItem_Base_Price_Extension_Shipped");
                        cmbDataFields.Items.Add("LineItem_Total_Mark_down_from_List_Price_Shipped");
                        cmbDataFields.Items.Add("LineItem_Total_Mark_down_from_Base_Price_Shipped");
                        cmbDataFields.Items.Add("LineItem_Sales_Tax_Shipped");
                        cmbDataFields.Items.Add("LineItem_Sale_Unit");
                        cmbDataFields.Items.Add("LineItem_Manufacturer");
                        cmbDataFields.Items.Add("LineItem_Extended_Description");
                        cmbDataFields.Items.Add("LineItem_Commission_Code");
                        cmbDataFields.Items.Add("LineItem_Sales_Person_Number");
                        cmbDataFields.Items.Add("LineItem_Flags");
                        cmbDataFields.Items.Add("LineItem_Quantity_On_Order");
                        cmbDataFields.Items.Add("LineItem_Location");
                        cmbDataFields.Items.Add("LineItem_Weight");
                        cmbDataFields.Items.Add("LineItem_Weight_Extension");
                        cmbDataFields.Items.Add("LineItem_Weight_Extension_Shipped");
                        cmbDataFields.Items.Add("LineItem_Qty_Shipped_Total");
                        cmbDataFields.Items.Add("LineItem_QOH");
                        cmbDataFields.Items.Add("LineItem_Adjusted_Total");
                        #endregion
                        // Only this case and KSCD preselect the first field; every other case
                        // leaves cmbDataFields with no selection after clearing it.
                        cmbDataFields.SelectedIndex = 0;
                    break;
                #endregion
                #region SCS
                // This type exposes a single field, Weight.
                case "SCS":
                        cmbDataFields.Items.Clear();
                        cmbDataFields.Items.Add("Weight");
                    break;
                #endregion
                #region KSCD
                // Three fixed fields, with the first one, LastDisplay, selected.
                case "KSCD":
                        cmbDataFields.Items.Clear();
                        cmbDataFields.Items.Add("LastDisplay");
                        cmbDataFields.Items.Add("IsKeystrokeOpen");
                        cmbDataFields.Items.Add("IsKeystrokeClerkedIn");
                        cmbDataFields.SelectedIndex = 0;
                    break;
                #endregion
                #region CALC
                // CALC sources clear the list and add no field names.
                case "CALC":
                        cmbDataFields.Items.Clear();
                    break;
                #endregion
                #region PC
                // A fixed list of level, blind and timing fields; none of them is preselected.
                case "PC":
                        cmbDataFields.Items.Clear();
                        cmbDataFields.Items.Add("CurrentLevelTime");
                        cmbDataFields.Items.Add("CurrentLevel");
                        cmbDataFields.Items.Add("CurrentLevelDescription");
                        cmbDataFields.Items.Add("Ante");
                        cmbDataFields.Items.Add("SmallBlind");
                        cmbDataFields.Items.Add("BigBlind");
                        cmbDataFields.Items.Add("LevelTimeRemaining");
                        cmbDataFields.Items.Add("TotalTimeElapsed");
                        cmbDataFields.Items.Add("TimeUntilNextBreak");
                        cmbDataFields.Items.Add("NextLevelTime");
                        cmbDataFields.Items.Add("NextLevel");
                        cmbDataFields.Items.Add("NextLevelDescription");
                        cmbDataFields.Items.Add("NextAnte");
                        cmbDataFields.Items.Add("NextSmallBlind");
                        cmbDataFields.Items.Add("NextBigBlind");
                    break;
                #endregion
                


                // An unknown type string reaches this case and does not clear cmbDataFields, so
                // the previous source's fields stay listed.
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds a source name to cmbDataSources after removing any entry that matches it when
        /// letter case is ignored, so the name moves to the end with the new spelling. For example,
        /// with items "Sales" and "Stock", adding "SALES" leaves "Stock" and "SALES", and the shown
        /// text becomes "SALES".
        /// </summary>
        private void AddDataSourceToDropDown(string DataSourceToAdd)
        {
            string foundItem = string.Empty;

            // Both sides are upper-cased before comparing. foundItem is overwritten on each match,
            // so if several entries match, only the last one found is removed.
            foreach (string ccxItem in cmbDataSources.Items)
            {
                if (ccxItem.ToUpper() == DataSourceToAdd.ToUpper())
                {
                    foundItem = ccxItem;
                }
            }

            if (foundItem != string.Empty)
            {
                cmbDataSources.Items.Remove(foundItem);
            }

            // The name is always appended as the last item, whether or not a match was removed.
            cmbDataSources.Items.Add(DataSourceToAdd);
            // Text is set to the exact string just added, so the shown text matches that entry
            // rather than an older spelling.
            cmbDataSources.Text = DataSourceToAdd;
        }
    }
}
