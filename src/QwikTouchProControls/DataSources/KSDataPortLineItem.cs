/*
 * Holds one line item that KSDataPort builds by reflection from "LineItem_<name>=<value>" lines. A
 * line sets a property only when its name, after the character swaps, equals the property name
 * exactly, since GetProperty here is case-sensitive. Every value is kept as the raw text after the
 * first "=", with no number or date parsing. A property with no matching line stays null.
 */
namespace QwikTouchProControls.DataSources
{
    /// <summary>
    /// One line item of a Keystroke DataPort file. The property names are the column names the
    /// data grids and lists offer ("LineItem_" + name in the field lists). A "$" in a listed name
    /// is "Dollar" here, "%" is "Percent" and "-" is "_".
    /// </summary>
    public class KSDataPortLineItem
    {
        /// <summary>
        /// A LINENUM line makes KSDataPort start a new item before setting this, so it opens each
        /// item's block. Fields that come before the first LINENUM still go into an item created
        /// for them, and the LINENUM that follows starts another.
        /// </summary>
        public string LINENUM { get; set; }
        public string Quantity_Ordered { get; set; }
        public string Product_Code { get; set; }
        public string Description { get; set; }
        public string Price { get; set; }
        public string Price_Extension { get; set; }
        /// <summary>
        /// The trailing underscore is part of the name, so only a field such as "Taxable-" (the "-"
        /// becomes "_") reaches this property.
        /// </summary>
        public string Taxable_ { get; set; }
        public string Comment { get; set; }
        public string Stock_Number { get; set; }
        public string Cost { get; set; }
        public string Cost_Extension { get; set; }
        public string List_Price { get; set; }
        public string List_Price_Extension { get; set; }
        /// <summary>
        /// Hyphenated file names land here: "LineItem_Mark-down_from_List_Price=5" sets this
        /// property to "5".
        /// </summary>
        public string Mark_down_from_List_Price { get; set; }
        public string Total_Mark_down_from_List_Price { get; set; }
        public string Mark_down_from_Base_Price { get; set; }
        public string Total_Mark_down_from_Base_Price { get; set; }
        public string Quantity_Shipped { get; set; }
        public string Quantity_Back_Ordered { get; set; }
        public string Class { get; set; }
        public string Department { get; set; }
        public string Category { get; set; }
        public string Price_Code { get; set; }
        public string Base_Price { get; set; }
        public string Base_Price_Extension { get; set; }
        public string Sales_Tax { get; set; }
        public string Tax_Code { get; set; }
        /// <summary>
        /// "LineItem_Profit_$=12.50" becomes "Profit_Dollar" after the "$" swap and sets this
        /// property to "12.50".
        /// </summary>
        public string Profit_Dollar { get; set; }
        /// <summary>
        /// Filled the same way from a name ending in "%", with the value kept as text such as
        /// "18.5".
        /// </summary>
        public string Profit_Percent { get; set; }
        public string Percent_Mark_down_from_List_Price { get; set; }
        public string Percent_Mark_down_from_Base_Price { get; set; }
        public string Price_Extension_Shipped { get; set; }
        public string Cost_Extension_Shipped { get; set; }
        public string Profit_Dollar_Shipped { get; set; }
        public string List_Price_Extension_Shipped { get; set; }
        public string Base_Price_Extension_Shipped { get; set; }
        public string Total_Mark_down_from_List_Price_Shipped { get; set; }
        public string Total_Mark_down_from_Base_Price_Shipped { get; set; }
        public string Sales_Tax_Shipped { get; set; }
        public string Sale_Unit { get; set; }
        public string Manufacturer { get; set; }
        public string Extended_Description { get; set; }
        public string Commission_Code { get; set; }
        public string Sales_Person_Number { get; set; }
        public string Flags { get; set; }
        public string Quantity_On_Order { get; set; }
        public string Location { get; set; }
        public string Weight { get; set; }
        public string Weight_Extension { get; set; }
        public string Weight_Extension_Shipped { get; set; }
        public string Qty_Shipped_Total { get; set; }
        public string QOH { get; set; }
        public string Adjusted_Total { get; set; }
    }
}
