// Stand-in for the licence module (QwikTouchProControls.QTPBorderFunctions and LicenseType). The
// licence check stays in force: no key exists here, so every check refuses, nobody is registered,
// and the editor runs as the demo editor.
namespace QwikTouchProControls
{
    public enum LicenseType
    {
        DemoVersion,
        Trial,
        KS_EDITOR,
        QTP_EDITOR
    }

    public class QTPBorderFunctions
    {
        public string RegisteredTo
        {
            get { return string.Empty; }
        }

        public bool isValid(string key, LicenseType type)
        {
            return false;
        }
    }
}
