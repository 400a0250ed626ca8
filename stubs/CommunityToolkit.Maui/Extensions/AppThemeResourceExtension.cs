// Stand-in for CommunityToolkit.Maui.Extensions.AppThemeResourceExtension (package not served):
// looks up an AppThemeColor resource by key, in the XAML parents' resources and then the
// application's, and gives its app theme binding. Only the members the program uses.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CommunityToolkit.Maui.Extensions;

/// <summary>
/// Resolves Key against the XAML parents' resources, nearest first, then the application's, and
/// turns the AppThemeColor found there into a theme binding; a missing key or any other resource
/// throws XamlParseException.
/// </summary>
public class AppThemeResourceExtension : IMarkupExtension<BindingBase>
{
    public string? Key { get; set; }

    public BindingBase ProvideValue(IServiceProvider serviceProvider)
    {
        if (Key is null)
            throw new XamlParseException($"{nameof(AppThemeResourceExtension)}.{nameof(Key)} is not set.");

        var parents = (serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideParentValues)?.ParentObjects ?? [];
        foreach (var parent in parents)
        {
            var resources = parent switch
            {
                ResourceDictionary dictionary => dictionary,
                VisualElement element => element.Resources,
                Application application => application.Resources,
                _ => null
            };
            if (resources?.TryGetValue(Key, out var value) == true)
                return Bind(value, serviceProvider);
        }

        if (Application.Current?.Resources.TryGetValue(Key, out var applicationValue) == true)
            return Bind(applicationValue, serviceProvider);

        throw new XamlParseException($"Resource not found for key {Key}.");
    }

    BindingBase Bind(object value, IServiceProvider serviceProvider) => value switch
    {
        AppThemeColor color => color.GetBinding(serviceProvider),
        _ => throw new XamlParseException($"Resource found for key {Key} is not a valid AppTheme resource.")
    };

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}
