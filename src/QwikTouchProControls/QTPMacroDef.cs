using System.Collections.Generic;

namespace QwikTouchProControls
{
    /// <summary>
    /// The actions run when Source raises Event.
    /// </summary>
    public class QTPMacroDef
    {
        public string Source { get; set; }
        public string Event { get; set; }
        public List<QTPMacroAction> Actions { get; set; }
    }
}
