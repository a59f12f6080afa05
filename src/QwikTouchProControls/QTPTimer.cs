using System.Collections.Generic;

namespace QwikTouchProControls
{
    /// <summary>
    /// A template timer: its interval, how often it repeats, and the macros it runs.
    /// </summary>
    public class QTPTimer
    {
        public string Name { get; set; }
        public int Days { get; set; }
        public int Hours { get; set; }
        public int Minutes { get; set; }
        public int Seconds { get; set; }
        public int MilliSeconds { get; set; }
        public int RepeatCount { get; set; }
        public bool AutoStart { get; set; }
        public List<QTPMacroDef> MacroDefs { get; set; }
    }
}
