// Stand-in for the Syncfusion.Maui.ListView enumerations (package not served) that the program uses.
namespace Syncfusion.Maui.ListView;

public enum AutoFitMode
{
    Height,
    DynamicHeight
}

public enum LoadMoreOption
{
    None,
    Manual
}
