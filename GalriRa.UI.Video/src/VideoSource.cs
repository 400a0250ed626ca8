/*
 * Base for video sources: holds the source text in a bindable Source property, and the
 * TypeConverter attribute lets a plain string become one through VideoSourceConverter.
 */
using Microsoft.Maui.Controls;
using System.ComponentModel;

namespace GalriRa.UI.Video;

[TypeConverter(typeof(VideoSourceConverter))]
public abstract class VideoSource : Element, IVideoSource
{
    public static readonly BindableProperty SourceProperty =
        BindableProperty.Create("Source", typeof(string), typeof(VideoSource));

    public string Source
    {
        get => (string)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }
}
