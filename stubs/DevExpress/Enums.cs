// Stand-in for the DevExpress chart: the XtraCharts enums the project sets.
namespace DevExpress.XtraCharts
{
    public enum DateTimeMeasurementUnit { Second, Minute, Hour, Day, Month, Quarter }
    public enum DateTimeFormat { General, Custom }
    public enum DashStyle { Solid, Dash }
    public enum AxisAlignment { Near, Far }
    public enum NumericFormat { General, FixedPoint }
    public enum FillMode { Solid }
    public enum SeriesSelectionMode { Series }
    public enum ScaleType { DateTime }
}
