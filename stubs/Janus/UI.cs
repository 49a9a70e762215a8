// Stand-in for the Janus WinForms suite: the shared enums of Janus.Windows.UI that the project sets.
namespace Janus.Windows.UI
{
    public enum VisualStyle { Standard, Office2003, Office2007, Office2010 }
    public enum InheritableBoolean { Default, True, False }
    public enum Office2007ColorScheme { Default, Blue, Black, Silver, White, Custom }
    public enum Appearance { Normal, Flat }
    public enum BorderStyle { None, Solid }
}
