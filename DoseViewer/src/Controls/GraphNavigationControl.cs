/*
 * Enumerations for graph navigation: free or calendar-period stepping, pan versus zoom actions,
 * and range intersection states.
 */
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraCharts;
using DoseViewer.Properties;

namespace DoseViewer.Controls
{
    public enum GraphNavigationMode
    {
        Free,
        Day,
        Week,
        Month,
        Year
    }

    public enum GraphNavigationActionType
    {
        Pan,

        Zoom,
    }

    internal enum IntersectionMode
    {
        Outside, Inside, Intersects
    }
}
