namespace GalriRa.Apex.Core.MarkupExtensions;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Humanizer;
using Humanizer.Localisation;
using Microsoft.Maui.Controls;

/// <summary>
/// Works with Humanizer string extensions to return a display-friendly string
/// from a byte size.
/// </summary>
[ExcludeFromCodeCoverage]
[Microsoft.Maui.Controls.ContentProperty(nameof(Value))]
[Microsoft.Maui.Controls.Xaml.RequireService([typeof(Microsoft.Maui.Controls.Xaml.IReferenceProvider), typeof(Microsoft.Maui.Controls.Xaml.IProvideValueTarget)])]
public class HumanizeByteSizeExtension : Microsoft.Maui.Controls.BindableObject, Microsoft.Maui.Controls.Xaml.IMarkupExtension<Microsoft.Maui.Controls.BindingBase>
{
    #region Bindable Properties

    /// <summary>
    /// Identifies the <see cref="Value"/> bindable property.
    /// </summary>
    public static readonly Microsoft.Maui.Controls.BindableProperty ValueProperty =
        Microsoft.Maui.Controls.BindableProperty.Create(
            nameof(Value),
            typeof(long?),
            typeof(HumanizeByteSizeExtension),
            null,
            Microsoft.Maui.Controls.BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((HumanizeByteSizeExtension)bindable).OnPropertyChanged(nameof(Result)));

    /// <summary>
    /// Identifies the <see cref="Format"/> bindable property.
    /// </summary>
    public static readonly Microsoft.Maui.Controls.BindableProperty FormatProperty =
        Microsoft.Maui.Controls.BindableProperty.Create(
            nameof(Format),
            typeof(string),
            typeof(HumanizeByteSizeExtension),
            null,
            Microsoft.Maui.Controls.BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((HumanizeByteSizeExtension)bindable).OnPropertyChanged(nameof(Result)));

    /// <summary>
    /// Identifies the <see cref="FormatProvider"/> bindable property.
    /// </summary>
    public static readonly Microsoft.Maui.Controls.BindableProperty FormatProviderProperty =
        Microsoft.Maui.Controls.BindableProperty.Create(
            nameof(FormatProvider),
            typeof(IFormatProvider),
            typeof(HumanizeByteSizeExtension),
            null,
            Microsoft.Maui.Controls.BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((HumanizeByteSizeExtension)bindable).OnPropertyChanged(nameof(Result)));

    /// <summary>
    /// Identifies the <see cref="StringFormat"/> bindable property.
    /// </summary>
    public static readonly Microsoft.Maui.Controls.BindableProperty StringFormatProperty =
        Microsoft.Maui.Controls.BindableProperty.Create(
            nameof(StringFormat),
            typeof(string),
            typeof(HumanizeByteSizeExtension),
            null,
            Microsoft.Maui.Controls.BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((HumanizeByteSizeExtension)bindable).OnPropertyChanged(nameof(Result)));

    /// <summary>
    /// Identifies the <see cref="TargetNullValue"/> bindable property.
    /// </summary>
    public static readonly Microsoft.Maui.Controls.BindableProperty TargetNullValueProperty =
        Microsoft.Maui.Controls.BindableProperty.Create(
            nameof(TargetNullValue),
            typeof(string),
            typeof(HumanizeByteSizeExtension),
            null,
            Microsoft.Maui.Controls.BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((HumanizeByteSizeExtension)bindable).OnPropertyChanged(nameof(Result)));

    /// <summary>
    /// Gets or sets the source byte size.
    /// </summary>
    public long? Value
    {
        // Every bindable property below raises a change for Result, so any edit to an input
        // re-runs the humanize step for the bound target.
        get => (long?)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    /// <summary>
    /// Gets or sets the byte size format string used by Humanize.
    /// </summary>
    public string? Format
    {
        get => (string?)GetValue(FormatProperty);
        set => SetValue(FormatProperty, value);
    }

    /// <summary>
    /// Gets or sets the format provider used by the byte size format string used by Humanize.
    /// </summary>
    public IFormatProvider? FormatProvider
    {
        get => (IFormatProvider?)GetValue(FormatProviderProperty);
        set => SetValue(FormatProviderProperty, value);
    }

    /// <summary>
    /// Gets or sets the format of the humanized value.
    /// </summary>
    public string? StringFormat
    {
        get => (string?)GetValue(StringFormatProperty);
        set => SetValue(StringFormatProperty, value);
    }

    /// <summary>
    /// Gets or sets the value to use when linking to a null value.
    /// </summary>
    public string? TargetNullValue
    {
        get => (string?)GetValue(TargetNullValueProperty);
        set => SetValue(TargetNullValueProperty, value);
    }

    #endregion

    #region Calculated Properties

    /// <summary>
    /// Gets a display-friendly byte size from the integral value.
    /// </summary>
    public string? Result
    {
        get => HumanizeByteSize();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Humanizes a byte size.
    /// </summary>
    /// <returns>A display-friendly byte size.</returns>
    private string? HumanizeByteSize()
    {
        // A null byte size skips humanizing entirely. It returns TargetNullValue, which may itself
        // be null, and StringFormat is not applied to it.
        if (!Value.HasValue)
        {
            return TargetNullValue;
        }

        // Picks the Humanize overload from whichever of Format and FormatProvider are set. With
        // only a provider it uses the provider overload, and with only a format it uses the format
        // overload. When both are set, both are passed. For example, 1536 with neither set goes
        // through Humanize() alone.
        string? Size = Format == null || FormatProvider == null
            ? (Format == null ? (FormatProvider == null ? Value.Value.Bytes().Humanize() : Value.Value.Bytes().Humanize(FormatProvider)) : Value.Value.Bytes().Humanize(Format)) : Value.Value.Bytes().Humanize(Format, FormatProvider);

        // If the format is not set then we just humanize as is
        return string.IsNullOrWhiteSpace(StringFormat)
            ? Size
            : string.Format(StringFormat!, Size, CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Provides a value for the current attributed member.
    /// </summary>
    /// <param name="serviceProvider">
    /// An object that can provide services for the markup extension.
    /// </param>
    /// <returns>
    /// The value of the attributed member for getting, and nothing for setting values.
    /// </returns>
    public object ProvideValue(IServiceProvider serviceProvider)
    {
        // The untyped ProvideValue forwards to the explicit typed one, so XAML always receives a
        // BindingBase rather than a string.
        return ((Microsoft.Maui.Controls.Xaml.IMarkupExtension<Microsoft.Maui.Controls.BindingBase>)this)
            .ProvideValue(serviceProvider);
    }

    Microsoft.Maui.Controls.BindingBase Microsoft.Maui.Controls.Xaml.IMarkupExtension<Microsoft.Maui.Controls.BindingBase>.ProvideValue(IServiceProvider serviceProvider)
    {
        // This mirrors the target's BindingContext onto the extension, so bindings on Value inside
        // the markup resolve against the same context as the element. Without a target that is a
        // BindableObject, those inner bindings have no context.
        if (serviceProvider.GetService(typeof(Microsoft.Maui.Controls.Xaml.IProvideValueTarget)) is Microsoft.Maui.Controls.Xaml.IProvideValueTarget valueProvider
            && valueProvider.TargetObject is Microsoft.Maui.Controls.BindableObject targetObject)
        {
            // This is the XAML specified source that this markup is set on (if any)
            this.SetBinding(
                    BindingContextProperty,
                    static (Microsoft.Maui.Controls.BindableObject bindableObject) => bindableObject.BindingContext,
                    Microsoft.Maui.Controls.BindingMode.OneWay,
                    source: targetObject);
        }

        // The binding points at Result on this instance, so the target updates whenever Result is
        // raised.
        return Microsoft.Maui.Controls.Binding.Create(
               static (HumanizeByteSizeExtension extension) => extension.Result,
               Microsoft.Maui.Controls.BindingMode.OneWay,
               source: this);
    }

    #endregion
}

/// <summary>
/// Works with Humanizer string extensions to return a display-friendly string
/// from a TimeSpan.
/// </summary>
[ExcludeFromCodeCoverage]
[Microsoft.Maui.Controls.ContentProperty(nameof(Value))]
[Microsoft.Maui.Controls.Xaml.RequireService([typeof(Microsoft.Maui.Controls.Xaml.IReferenceProvider), typeof(Microsoft.Maui.Controls.Xaml.IProvideValueTarget)])]
public class HumanizeTimeSpanExtension : Microsoft.Maui.Controls.BindableObject, Microsoft.Maui.Controls.Xaml.IMarkupExtension<Microsoft.Maui.Controls.BindingBase>
{
    #region Bindable Properties

    /// <summary>
    /// Identifies the <see cref="Value"/> bindable property.
    /// </summary>
    public static readonly Microsoft.Maui.Controls.BindableProperty ValueProperty =
        Microsoft.Maui.Controls.BindableProperty.Create(
            nameof(Value),
            typeof(TimeSpan?),
            typeof(HumanizeTimeSpanExtension),
            null,
            Microsoft.Maui.Controls.BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((HumanizeTimeSpanExtension)bindable).OnPropertyChanged(nameof(Result)));

    /// <summary>
    /// Identifies the <see cref="MinimumUnit"/> bindable property.
    /// </summary>
    public static readonly Microsoft.Maui.Controls.BindableProperty MinimumUnitProperty =
        Microsoft.Maui.Controls.BindableProperty.Create(
            nameof(MinimumUnit),
            typeof(TimeUnit),
            typeof(HumanizeTimeSpanExtension),
            TimeUnit.Second,
            Microsoft.Maui.Controls.BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((HumanizeTimeSpanExtension)bindable).OnPropertyChanged(nameof(Result)));

    /// <summary>
    /// Identifies the <see cref="StringFormat"/> bindable property.
    /// </summary>
    public static readonly Microsoft.Maui.Controls.BindableProperty StringFormatProperty =
        Microsoft.Maui.Controls.BindableProperty.Create(
            nameof(StringFormat),
            typeof(string),
            typeof(HumanizeTimeSpanExtension),
            null,
            Microsoft.Maui.Controls.BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((HumanizeTimeSpanExtension)bindable).OnPropertyChanged(nameof(Result)));

    /// <summary>
    /// Identifies the <see cref="TargetNullValue"/> bindable property.
    /// </summary>
    public static readonly Microsoft.Maui.Controls.BindableProperty TargetNullValueProperty =
        Microsoft.Maui.Controls.BindableProperty.Create(
            nameof(TargetNullValue),
            typeof(string),
            typeof(HumanizeTimeSpanExtension),
            null,
            Microsoft.Maui.Controls.BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((HumanizeTimeSpanExtension)bindable).OnPropertyChanged(nameof(Result)));

    /// <summary>
    /// Gets or sets the source time span.
    /// </summary>
    public TimeSpan? Value
    {
        // Each input's property-changed callback raises Result, so the bound text follows changes
        // to Value, MinimumUnit or the formats.
        get => (TimeSpan?)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    /// <summary>
    /// Gets or sets the minimum unit used by Humanize.
    /// </summary>
    public TimeUnit MinimumUnit
    {
        get => (TimeUnit)GetValue(MinimumUnitProperty);
        set => SetValue(MinimumUnitProperty, value);
    }

    /// <summary>
    /// Gets or sets the format of the humanized value.
    /// </summary>
    public string? StringFormat
    {
        get => (string?)GetValue(StringFormatProperty);
        set => SetValue(StringFormatProperty, value);
    }

    /// <summary>
    /// Gets or sets the value to use when linking to a null value.
    /// </summary>
    public string? TargetNullValue
    {
        get => (string?)GetValue(TargetNullValueProperty);
        set => SetValue(TargetNullValueProperty, value);
    }

    #endregion

    #region Calculated Properties

    /// <summary>
    /// Gets a display-friendly timeframe from the Timespan.
    /// </summary>
    public string? Result
    {
        get => HumanizeTimeSpan();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Humanizes a Timespan.
    /// </summary>
    /// <returns>A display-friendly timeframe.</returns>
    private string? HumanizeTimeSpan()
    {
        // A null span returns TargetNullValue without passing it through StringFormat.
        if (!Value.HasValue)
        {
            return TargetNullValue;
        }

        // The earlier null return means the null branch here never runs. Humanize is given a
        // precision of 1, so only the largest unit shows. For example, 90 minutes with MinimumUnit
        // Second shows as "1 hour". Unit names follow CurrentUICulture.
        string? TimeSpan = Value.HasValue
            ? Value!.Value.Humanize(
                1,
                culture: CultureInfo.CurrentUICulture,
                minUnit: MinimumUnit)
            : null;

        // If the format is not set then we just humanize as is
        return string.IsNullOrWhiteSpace(StringFormat)
            ? TimeSpan
            : string.Format(StringFormat!, TimeSpan, CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Provides a value for the current attributed member.
    /// </summary>
    /// <param name="serviceProvider">
    /// An object that can provide services for the markup extension.
    /// </param>
    /// <returns>
    /// The value of the attributed member for getting, and nothing for setting values.
    /// </returns>
    public object ProvideValue(IServiceProvider serviceProvider)
    {
        return ((Microsoft.Maui.Controls.Xaml.IMarkupExtension<Microsoft.Maui.Controls.BindingBase>)this)
            .ProvideValue(serviceProvider);
    }

    Microsoft.Maui.Controls.BindingBase Microsoft.Maui.Controls.Xaml.IMarkupExtension<Microsoft.Maui.Controls.BindingBase>.ProvideValue(IServiceProvider serviceProvider)
    {
        // This makes inner bindings see the host element's BindingContext by following it one way.
        if (serviceProvider.GetService(typeof(Microsoft.Maui.Controls.Xaml.IProvideValueTarget)) is Microsoft.Maui.Controls.Xaml.IProvideValueTarget valueProvider
            && valueProvider.TargetObject is Microsoft.Maui.Controls.BindableObject targetObject)
        {
            // This is the XAML specified source that this markup is set on (if any)
            this.SetBinding(
                    BindingContextProperty,
                    static (Microsoft.Maui.Controls.BindableObject bindableObject) => bindableObject.BindingContext,
                    Microsoft.Maui.Controls.BindingMode.OneWay,
                    source: targetObject);
        }

        // The XAML target binds to Result, which is recomputed on every change notification.
        return Microsoft.Maui.Controls.Binding.Create(
               static (HumanizeTimeSpanExtension extension) => extension.Result,
               Microsoft.Maui.Controls.BindingMode.OneWay,
               source: this);
    }

    #endregion
}

/// <summary>
/// Safely finds a value in a ResourceManager.
/// </summary>
[ExcludeFromCodeCoverage]
[Microsoft.Maui.Controls.ContentProperty(nameof(Name))]
[Microsoft.Maui.Controls.Xaml.AcceptEmptyServiceProvider]
public class ResourceBindingExtension : Microsoft.Maui.Controls.Xaml.IMarkupExtension<Microsoft.Maui.Controls.BindingBase>
{
    #region Public Properties

    /// <summary>
    /// Gets or sets the ResourceManager to lookup resource values in.  The current
    /// app ResourceManager is used by default.
    /// </summary>
    public System.Resources.ResourceManager? Source { get; set; } = GalriRa.Apex.Core.Resources.Strings.ResourceManager;

    /// <summary>
    /// Gets or sets the name of the resource to lookup in the Source ResourceManager.
    /// </summary>
    public string? Name { get; set; }

    #endregion

    #region Methods

    /// <inheritdoc />
    public Microsoft.Maui.Controls.BindingBase ProvideValue(IServiceProvider serviceProvider)
    {
        // The string is looked up once, when the XAML loads, and used as a fixed binding source. A
        // later culture change will not refresh it.
        return new Microsoft.Maui.Controls.Binding { Mode = Microsoft.Maui.Controls.BindingMode.OneWay, Source = GetString() };
    }

    /// <inheritdoc />
    object Microsoft.Maui.Controls.Xaml.IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
    {
        return ProvideValue(serviceProvider);
    }

    /// <summary>
    /// Gets the resource based on the name property from the source resource manager.
    /// </summary>
    /// <returns>A localized resource value.</returns>
    private string? GetString()
    {
        // A missing Name throws during XAML parsing rather than showing empty text.
        string ResourceName = Name ?? throw new Microsoft.Maui.Controls.Xaml.XamlParseException("ResourceBindingExtension markup requires a name.");
        // A null Source makes ResourceValue null, so the next check throws too.
        string? ResourceValue = Source?.GetString(ResourceName, CultureInfo.CurrentCulture);

        // An unknown resource name, or one whose value is not a string, also fails at parse time
        // instead of binding null.
        return ResourceValue == null
            ? throw new Microsoft.Maui.Controls.Xaml.XamlParseException("ResourceBindingExtension markup requires a name that identifies a string in Source.")
            : ResourceValue;
    }

    #endregion
}

/// <summary>
/// Safely finds one or more values in a ResourceManager used by a string format
/// combined with an existing value.
/// </summary>
[ExcludeFromCodeCoverage]
[Microsoft.Maui.Controls.ContentProperty(nameof(Name))]
[Microsoft.Maui.Controls.Xaml.AcceptEmptyServiceProvider]
public class StringFormatResourceBindingExtension : Microsoft.Maui.Controls.Xaml.IMarkupExtension<Microsoft.Maui.Controls.BindingBase>
{
    #region Public Properties

    /// <summary>
    /// Gets or sets the ResourceManager to lookup resource values in.  The current
    /// app ResourceManager is used by default.
    /// </summary>
    public System.Resources.ResourceManager? ResourceManager { get; set; } = GalriRa.Apex.Core.Resources.Strings.ResourceManager;

    /// <summary>
    /// Gets or sets the name of the resource to lookup in the Source ResourceManager.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Gets or sets the name of the resource to lookup in the Source ResourceManager
    /// containing a string format for the specified and main value.
    /// </summary>
    public string? TargetNullValueResourceName { get; set; }

    /// <summary>
    /// Gets or sets the path to the binding source property.
    /// </summary>
    public string? Path { get; set; }

    /// <summary>
    /// Gets or sets the source object to use for binding.
    /// </summary>
    public object? Source { get; set; }

    /// <summary>
    /// Gets or sets which direction the binding will follow.
    /// </summary>
    public Microsoft.Maui.Controls.BindingMode Mode { get; set; }

    /// <summary>
    /// Gets or sets the value converter used in the binding.
    /// </summary>
    public Microsoft.Maui.Controls.IValueConverter? Converter { get; set; }

    /// <summary>
    /// Gets or sets the parameter to pass to the Converter.
    /// </summary>
    public object? ConverterParameter { get; set; }

    /// <summary>
    /// Gets or sets the desired value of the target if an exception occurs.
    /// </summary>
    public object? FallbackValue { get; set; }

    /// <summary>
    /// Gets or sets the value to use when a null value is encountered.
    /// </summary>
    public object? TargetNullValue { get; set; }

    #endregion

    #region Methods

    /// <inheritdoc />
    public Microsoft.Maui.Controls.BindingBase ProvideValue(IServiceProvider serviceProvider)
    {
        // The first binding carries the localized format and the second carries the bound value,
        // in that order. The converter receives them in this order, so swapping them changes its
        // inputs.
        return new Microsoft.Maui.Controls.MultiBinding
        {
            Bindings = new List<Microsoft.Maui.Controls.BindingBase>(2)
            {
                new Microsoft.Maui.Controls.Binding
                {
                    Mode = Microsoft.Maui.Controls.BindingMode.OneWay,
                    Source = GetString(Name ?? throw new Microsoft.Maui.Controls.Xaml.XamlParseException("ResourceBindingExtension markup requires a name.")),
                },
                new Microsoft.Maui.Controls.Binding
                {
                    Converter = Converter,
                    ConverterParameter = ConverterParameter,
                    FallbackValue = FallbackValue,
                    Mode = Mode,
                    Path = Path,
                    Source = Source,
                    TargetNullValue = TargetNullValue,
                },
            },
            Converter = new Converters.StringFormatResourceMultiBindingConverter
            {
                TargetNullValue = GetString(TargetNullValueResourceName),
            },
        };
    }

    /// <inheritdoc />
    object Microsoft.Maui.Controls.Xaml.IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
    {
        return ProvideValue(serviceProvider);
    }

    /// <summary>
    /// Gets the resource based on the name property from the source resource manager.
    /// </summary>
    /// <param name="resourceName">The resource name.</param>
    /// <returns>A localized resource value.</returns>
    private string? GetString(string? resourceName)
    {
        // Only the optional null-value resource may be absent. Name is checked by the caller
        // before it gets here.
        if (resourceName == null)
        {
            return null;
        }

        string? ResourceValue = ResourceManager?.GetString(resourceName, CultureInfo.CurrentCulture);

        // A name that is set but not found throws, the same rule as ResourceBindingExtension.
        return ResourceValue == null
            ? throw new Microsoft.Maui.Controls.Xaml.XamlParseException("ResourceBindingExtension markup requires a name that identifies a string in Source.")
            : ResourceValue;
    }

    #endregion
}
