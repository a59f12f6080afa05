namespace QwikTouchProControls
{
    /// <summary>
    /// A program the player starts (a .qtp file).
    /// </summary>
    public class QTPProgram
    {
        public string EXE { get; set; }
        public string Path { get; set; }
        public string Switches { get; set; }
        public string ProcessName { get; set; }
        public string KSTempFilePath { get; set; }
        public bool UseExistingProcess { get; set; }
        public bool StartOnActivation { get; set; }
        public bool AutoRestart { get; set; }
        public bool ShowWindow { get; set; }
        public bool StartMaximized { get; set; }
        public bool WaitForExit { get; set; }
    }
}
