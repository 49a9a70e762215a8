using System;
using AlertLib.PAL;

namespace DoseViewer.Controls
{
    /// <summary>
    /// One view of the graph: its time span, whether it was reached by panning or zooming, and the
    /// preset period it shows.
    /// </summary>
    public class GraphNavigationAction : IComparable<GraphNavigationAction>
    {
        public GraphNavigationAction()
        {
        }

        public GraphNavigationAction(GraphNavigationAction action)
        {
            this.StartTime = action.StartTime;
            this.EndTime = action.EndTime;
            this.ActionType = action.ActionType;
            this.NavigationMode = action.NavigationMode;
        }

        public GraphNavigationAction(TimeRange range)
        {
            this.StartTime = range.StartTime;
            this.EndTime = range.EndTime;
        }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public GraphNavigationActionType ActionType { get; set; }

        public GraphNavigationMode NavigationMode { get; set; }

        /// <summary>
        /// Views compare by their span, the start first: the same span is the same view.
        /// </summary>
        public int CompareTo(GraphNavigationAction other)
        {
            int result = this.StartTime.CompareTo(other.StartTime);
            return result != 0 ? result : this.EndTime.CompareTo(other.EndTime);
        }
    }

    public class GraphNavigationEventArgs : EventArgs
    {
        public GraphNavigationAction Action { get; set; }
    }
}
