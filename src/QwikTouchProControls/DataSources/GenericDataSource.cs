using System.Collections.Generic;

namespace QwikTouchProControls.DataSources
{
    /// <summary>
    /// What a .qtpds file holds. Type is "ADO", "CSV", "FLDR", "KSDP", "KSCD", "SCS", "KSOF", "PC"
    /// or "CALC"; what each type keeps in Parameter1..Parameter6 is set by dlgDataSource:
    /// ADO connection string and command; CSV file (with the header flag, names and types); FLDR
    /// folder and file mask; KSDP and KSCD directory and file name; SCS port settings, requests and
    /// responses, multiplier, two flags and scale-out file; KSOF scale-out file; PC levels, double
    /// blinds, master "ip;port" and clients; CALC calculation (Parameter3) and variables
    /// (Parameter4).
    /// </summary>
    public class GenericDataSource
    {
        public string Type { get; set; }
        public string Parameter1 { get; set; }
        public string Parameter2 { get; set; }
        public string Parameter3 { get; set; }
        public string Parameter4 { get; set; }
        public string Parameter5 { get; set; }
        public string Parameter6 { get; set; }
        public string AdditionalParameters { get; set; }
        public bool HasColumnHeaders { get; set; }
        public List<string> CSVColumnHeader { get; set; }
        public List<string> CSVColumnType { get; set; }
        public string FileName { get; set; }
        public List<QTPMacroDef> MacroDefs { get; set; }
    }
}
