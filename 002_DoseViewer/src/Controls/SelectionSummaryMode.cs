using System.Windows.Forms;
using Nortatix.Selvodor;
using Nortatix.Selvodor.Handler;
using Nortatix.Selvodor.Helpers.Translation;
using Nortatix.Selvodor.Protocol;

namespace DoseViewer.Controls
{
    /// <summary>
    /// Whether the selection summary is shown as a grid or as a graph.
    /// </summary>
    public enum SelectionSummaryMode
    {
        Grid,
        Graph,
    }
}
