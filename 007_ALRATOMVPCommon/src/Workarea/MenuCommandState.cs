/*
 * Holds a menu command's caption and enabled flag; the default constructor gives an empty caption
 * and a disabled command.
 */
namespace ALRATO.MVPCommon.Workarea
{
    public class MenuCommandState
    {
        public MenuCommandState()
        {
            Caption = string.Empty;
        }

        public MenuCommandState(string caption, bool enabled)
        {
            Caption = caption;
            Enabled = enabled;
        }

        public string Caption { get; set; }
        public bool Enabled { get; set; }
    }
}
