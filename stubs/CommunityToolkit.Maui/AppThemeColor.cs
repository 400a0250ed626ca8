// Stand-in for CommunityToolkit.Maui's AppThemeObject<T> and AppThemeColor (package not served):
// a value for the light and the dark theme, handed on to MAUI's own app theme binding. Only the
// members the program uses.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui;

public abstract class AppThemeObject<T>
{
    public T? Light { get; set; }
    public T? Dark { get; set; }

    /// <summary>
    /// A property of type <typeparamref name="T"/>, for MAUI's binding to convert the values by.
    /// </summary>
    private protected abstract BindableProperty ValueProperty { get; }

    /// <summary>
    /// A binding that gives <see cref="Light"/> or <see cref="Dark"/> as the application's theme
    /// changes.
    /// </summary>
    public BindingBase GetBinding() => GetBinding(new ValueTarget(ValueProperty));

    internal BindingBase GetBinding(IServiceProvider serviceProvider) =>
        ((IMarkupExtension<BindingBase>)new AppThemeBindingExtension { Light = Light, Dark = Dark })
            .ProvideValue(serviceProvider);

    private sealed class ValueTarget(BindableProperty property) : IServiceProvider, IProvideValueTarget
    {
        public object? GetService(Type serviceType) => serviceType == typeof(IProvideValueTarget) ? this : null;
        public object TargetObject => null!;
        public object TargetProperty => property;
    }
}

public class AppThemeColor : AppThemeObject<Color>
{
    private protected override BindableProperty ValueProperty => VisualElement.BackgroundColorProperty;
}
