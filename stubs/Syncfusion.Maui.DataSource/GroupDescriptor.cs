// Stand-in for Syncfusion.Maui.DataSource.GroupDescriptor (package not served): groups items by
// the value of one property.
namespace Syncfusion.Maui.DataSource;

public class GroupDescriptor
{
    public GroupDescriptor(string propertyName)
    {
        PropertyName = propertyName;
    }

    public string PropertyName { get; set; }
}
