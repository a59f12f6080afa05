namespace QwikTouchProControls
{
    /// <summary>
    /// A condition or row filter: Field Opperand Value.
    /// </summary>
    public class Filter
    {
        public string Field { get; set; }
        public string Opperand { get; set; }
        public string Value { get; set; }

        public string FriendlyName
        {
            get { return Field + " " + Opperand + " " + Value; }
        }
    }
}
