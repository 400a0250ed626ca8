// Stand-in for the Syncfusion.Maui.DataSource enumerations (package not served) that the program uses.
namespace Syncfusion.Maui.DataSource;

public enum ListSortDirection
{
    Ascending,
    Descending
}

public enum LiveDataUpdateMode
{
    Default,
    AllowDataShaping
}
