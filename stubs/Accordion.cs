// Stand-in for the WPF Toolkit's Accordion and AccordionItem (System.Windows.Controls.Layout.Toolkit),
// used by the property pane (toolboxpropertyitem.xaml). Each item is an expander that opens and
// closes on its own, as the ZeroOrMore selection mode asks.
namespace System.Windows.Controls
{
    public enum AccordionSelectionMode
    {
        ZeroOrMore
    }

    /// <summary>
    /// Shows its AccordionItems one under the other.
    /// </summary>
    public class Accordion : ItemsControl
    {
        public AccordionSelectionMode SelectionMode { get; set; }
    }

    /// <summary>
    /// A headed section whose content shows while it is selected (expanded).
    /// </summary>
    public class AccordionItem : Expander
    {
        public bool IsSelected
        {
            get { return IsExpanded; }
            set { IsExpanded = value; }
        }
    }
}
