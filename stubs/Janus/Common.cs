// Stand-in for the Janus WinForms suite: Janus.Windows.Common (shared visual-style manager).
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.Common
{
    public enum Office2007ColorScheme { Default, Blue, Black, Silver, White, Custom }

    /// <summary>A control whose look a VisualStyleManager sets.</summary>
    public interface ISupportVisualStyles
    {
        string ColorScheme { get; set; }
        VisualStyleManager VisualStyleManager { get; set; }
    }

    public class ColorScheme
    {
        public Color ControlDarkColor { get; set; } = SystemColors.ControlDark;
    }

    /// <summary>Colour schemes by name; a name asked for the first time gets the system colours.</summary>
    public class ColorSchemeCollection
    {
        private readonly Dictionary<string, ColorScheme> schemes = new Dictionary<string, ColorScheme>();

        public ColorScheme this[string name]
        {
            get
            {
                ColorScheme scheme;
                if (!schemes.TryGetValue(name ?? "", out scheme)) schemes[name ?? ""] = scheme = new ColorScheme();
                return scheme;
            }
        }
    }

    /// <summary>
    /// Gives the controls that share one look this manager; their own look stays as it is.
    /// </summary>
    public class VisualStyleManager : Component
    {
        public static Office2007ColorScheme DefaultOffice2007ColorScheme { get; set; }
        public string DefaultColorScheme { get; set; }
        public ColorSchemeCollection ColorSchemes { get; } = new ColorSchemeCollection();

        public void AddControl(Control control, bool includeChildren)
        {
            ISupportVisualStyles styled = control as ISupportVisualStyles;
            if (styled != null && styled.VisualStyleManager != this) styled.VisualStyleManager = this;
            if (includeChildren)
                foreach (Control child in control.Controls) AddControl(child, true);
        }
    }
}
