/*
 * Chooses whether a selection summary appears as a grid or a graph.
 */
using System.Windows.Forms;

namespace DoseViewer.Controls
{
    public enum SelectionSummaryMode
    {
        Grid,
        Graph,
    }
}
