using System.Collections.Generic;

namespace QwikTouchProControls
{
    /// <summary>
    /// One action of a macro. Parameters holds "Name;value" entries.
    /// </summary>
    public class QTPMacroAction
    {
        public string Action { get; set; }
        public string Target { get; set; }
        public string RemoteIP { get; set; }
        public string RemotePort { get; set; }
        public string ConditionType { get; set; }
        public string QTPMacroActionCondition { get; set; }
        public string RowFilterType { get; set; }
        public List<string> Parameters { get; set; } = new List<string>();
        public List<Filter> Conditions { get; set; }
        public List<Filter> RowFilters { get; set; }
    }
}
