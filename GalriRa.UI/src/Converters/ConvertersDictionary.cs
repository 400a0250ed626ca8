namespace GalriRa.UI.Converters;

/// <summary>
/// The value converters the library's XAML refers to by key.
/// </summary>
public class ConvertersDictionary : ResourceDictionary
{
    public ConvertersDictionary()
    {
        Add(nameof(NullToBooleanConverter), new NullToBooleanConverter());
        Add(nameof(BooleanInverterConverter), new BooleanInverterConverter());
        Add(nameof(TimeSpanToStringConverter), new TimeSpanToStringConverter());
    }
}
