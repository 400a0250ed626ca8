/*
 * Sets a label's MinimumWidthRequest to the widest rendered width among one or more sample lines,
 * so the label reserves room for its longest expected text. UpdateTargetWidth measures each line
 * with the injected calculator, using the label's FontSize, WidestFontAttributes and horizontal
 * padding. OnPropertyChanged reruns it whenever the lines or any of those inputs are assigned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GalriRa.UI.Calculators;
using Qualefen;
using Qualefen.Extensions;
using LabelClass = Microsoft.Maui.Controls.Label;

namespace GalriRa.UI.Controls;

public class SizedLabel : LabelClass
{
    private readonly ITextRenderSizeCalculator m_textRenderSizeCalculator;

    /// <summary>
    /// Measures once at construction so the minimum width matches whatever values are present then.
    /// </summary>
    public SizedLabel(ITextRenderSizeCalculator textRenderSizeCalculator)
    {
        m_textRenderSizeCalculator = textRenderSizeCalculator.ThrowIfNull(nameof(textRenderSizeCalculator));
        UpdateTargetWidth();
    }

    [ExcludeFromCodeCoverage]
    public SizedLabel()
        : this(UI.UIModule.DependencyService.Resolve<ITextRenderSizeCalculator>())
    {
    }

    public string? WidestLine
    {
        get
        {
            return (string?)GetValue(WidestLineProperty);
        }
        set
        {
            SetValue(WidestLineProperty, value);
        }
    }

    /// <summary>
    /// Takes precedence over WidestLine when both are set. Remeasuring is triggered by assigning
    /// this property, through OnPropertyChanged.
    /// </summary>
    public IEnumerable<string>? WidestLines
    {
        get
        {
            return (IEnumerable<string>?)GetValue(WidestLinesProperty);
        }
        set
        {
            SetValue(WidestLinesProperty, value);
        }
    }

    /// <summary>
    /// Used only for measuring. It is independent of the label's own FontAttributes.
    /// </summary>
    public Microsoft.Maui.Controls.FontAttributes WidestFontAttributes
    {
        get
        {
            return (Microsoft.Maui.Controls.FontAttributes)GetValue(WidestFontAttributesProperty);
        }
        set
        {
            SetValue(WidestFontAttributesProperty, value);
        }
    }

    protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        if (propertyName == WidestLineProperty.PropertyName
            || propertyName == WidestLinesProperty.PropertyName
            || propertyName == WidestFontAttributesProperty.PropertyName
            || propertyName == FontSizeProperty.PropertyName
            || propertyName == PaddingProperty.PropertyName)
        {
            UpdateTargetWidth();
        }
    }

    private void UpdateTargetWidth()
    {
        // When WidestLines is null, a set WidestLine becomes a one-item array. With neither set,
        // or with an empty sequence, targetWidth stays -1.
        var widestLines = WidestLines ?? (WidestLine is not null ? new string[] { WidestLine } : null);
        var targetWidth = -1.0;
        if (widestLines is not null)
        {
            foreach (var line in widestLines)
            {
                var width = m_textRenderSizeCalculator.CalculateWidth(line, FontSize, WidestFontAttributes, Padding.HorizontalThickness);
                // Keeps the largest width: lines measuring 80 and 120 give 120.
                targetWidth = Math.Max(targetWidth, width);
            }
        }
        // Writes and invalidates the measure only on a real change, so a notification with
        // unchanged inputs does not force a relayout.
        if (MinimumWidthRequest != targetWidth)
        {
            MinimumWidthRequest = targetWidth;
            InvalidateMeasure();
        }
    }

    public static readonly BindableProperty WidestLineProperty = BindableProperty.Create(
        propertyName: nameof(WidestLine),
        returnType: typeof(string),
        declaringType: typeof(SizedLabel));

    public static readonly BindableProperty WidestLinesProperty = BindableProperty.Create(
        propertyName: nameof(WidestLines),
        returnType: typeof(IEnumerable<string>),
        declaringType: typeof(SizedLabel));

    public static readonly BindableProperty WidestFontAttributesProperty = BindableProperty.Create(
        propertyName: nameof(WidestFontAttributes),
        returnType: typeof(Microsoft.Maui.Controls.FontAttributes),
        declaringType: typeof(SizedLabel),
        defaultValue: Microsoft.Maui.Controls.FontAttributes.None);
}
