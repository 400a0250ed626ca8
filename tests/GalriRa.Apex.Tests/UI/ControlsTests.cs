/*
 * Tests the UI controls against a MAUI test platform, which each test class constructor installs
 * again. The Fake proxy stands in for an interface. Its getters read from Values, and subscribing
 * to or unsubscribing from an event updates Handlers. Every other call is appended to Calls so a
 * test can check the order afterwards. Tests set values on a control, raise the fake's stored
 * handlers by hand, and then compare the control's text, its position and the recorded calls.
 */
using System.Globalization;
using System.Reflection;
using Autofac;
using GalriRa.Apex.Tests.UIAbstraction;
using GalriRa.UI.Controls;
using GalriRa.UI.Controls.Gauges;
using GalriRa.UI.Converters;
using GalriRa.UI.Presentation;
using Microsoft.Maui.Controls;
using Qualefen;
using Qualefen.Data;
using Qualefen.Playback;

namespace GalriRa.Apex.Tests.UI;

[Collection(MauiStaticsCollection.Name)]
public class ControlsTests
{
    public ControlsTests() => MauiTestPlatform.Install();

    /// <summary>
    /// Fake of an interface: getters answer from Values, events collect their handlers, other
    /// calls are recorded.
    /// </summary>
    public class Fake : DispatchProxy
    {
        public Dictionary<string, object> Values { get; } = new();
        public Dictionary<string, Delegate> Handlers { get; } = new();
        public List<(string Name, object[] Args)> Calls { get; } = new();

        protected override object Invoke(MethodInfo method, object[] args)
        {
            // Drops everything up to the first underscore, so "get_Position" gives "Position". A
            // name without an underscore gives IndexOf -1, so the slice starts at 0 and keeps the
            // whole name.
            var name = method.Name[(method.Name.IndexOf('_') + 1)..];
            // Combining keeps every subscriber. Removing the last one leaves null in Handlers,
            // which the disposal asserts rely on.
            if (method.Name.StartsWith("add_"))
                Handlers[name] = Delegate.Combine(Handlers.GetValueOrDefault(name), (Delegate)args[0]);
            else if (method.Name.StartsWith("remove_"))
                Handlers[name] = Delegate.Remove(Handlers.GetValueOrDefault(name), (Delegate)args[0]);
            else if (method.Name.StartsWith("get_"))
                return Values.GetValueOrDefault(name);
            else
                Calls.Add((method.Name, args));
            return null;
        }
    }

    [Fact]
    public void ValueComparisonGaugeFormatsItsValueDeltaAndCoveredPart()
    {
        // The gauge is laid out 200 wide. 52.345 is half of 104.69, so the expected clipping width
        // is 100.
        var gauge = new ValueComparisonGauge { CurrentValueStringFormat = "0.0", DefaultValueString = "--", WidthRequest = 200 };
        gauge.Layout(new Microsoft.Maui.Graphics.Rect(0, 0, 200, 40));
        gauge.CurrentValue = 52.345;
        gauge.ReferenceValue = 104.69;
        gauge.Delta = 1.234;
        // 52.345 with "0.0" gives "52.3". The delta 1.234 is expected with a sign, two decimals
        // and parentheses.
        Assert.Equal(("52.3", "(+1.23)"), (gauge.CurrentValueText, gauge.OutsideDeltaText));
        Assert.Equal(100, gauge.DeltaClipping.Width, 3);

        gauge.Delta = -0.5;
        // A NaN current value falls back to DefaultValueString.
        gauge.CurrentValue = double.NaN;
        Assert.Equal(("--", "(-0.50)"), (gauge.CurrentValueText, gauge.OutsideDeltaText));
        // With a sectioned format of its own, the expected delta text has one decimal and no
        // parentheses.
        gauge.DeltaStringFormat = "+0.0;-0.0";
        Assert.Equal("-0.5", gauge.OutsideDeltaText);
    }

    [Fact]
    public void PlaybackSliderShowsTheControllersTimeAndSeeksItWhenMoved()
    {
        var container = new ContainerBuilder();
        container.RegisterModule<QualefenModule>();
        using var scope = container.Build();
        var range = scope.Resolve<TimeRangeFactory>();
        var controller = DispatchProxy.Create<IPlaybackController, Fake>();
        var fake = (Fake)(object)controller;
        // A range of 0 to 1 minute and a position of 10 s show up as slider values 0, 60000 and
        // 10000 in milliseconds.
        fake.Values["Range"] = range(TimeSpan.Zero, TimeSpan.FromMinutes(1));
        fake.Values["Position"] = TimeSpan.FromSeconds(10);
        fake.Values["State"] = PlaybackState.Playing;

        using var slider = new PlaybackSlider(range, new ImmediateDispatcher()) { PlaybackController = controller };
        Assert.Equal((0, 60000, 10000), (slider.Minimum, slider.Maximum, slider.Value));

        // A move under 1 % of the range is jitter; the ends and larger moves seek.
        slider.Value = 10300;
        // 10300 is 300 away from 10000, below 600 (1 % of 60000), so only 30000 and 60000 should
        // be found among the Seek calls.
        slider.Value = 30000;
        slider.Value = 60000;
        fake.Values["Position"] = TimeSpan.FromSeconds(20);
        // Raises the event as the controller would, by invoking the handler the slider subscribed.
        fake.Handlers["PositionChanged"].DynamicInvoke(controller, null);
        Assert.Equal(20000, slider.Value);

        // Dragging pauses a playing controller and resumes it afterwards.
        ((Microsoft.Maui.ISlider)slider).DragStarted();
        ((Microsoft.Maui.ISlider)slider).DragCompleted();
        // Slider values 30000 and 60000 arrive as Seek arguments of 30 s and 1 min.
        Assert.Equal(new object[] { TimeSpan.FromSeconds(30), TimeSpan.FromMinutes(1) }, fake.Calls.Where(c => c.Name == "Seek").Select(c => c.Args[0]));
        Assert.Equal(new[] { "Pause", "Play" }, fake.Calls.Where(c => c.Name != "Seek").Select(c => c.Name));

        // The controller outlives the slider, so its events must no longer hold it.
        slider.Dispose();
        // Delegate.Remove yields null once the slider's handler was the only one.
        Assert.Null(fake.Handlers["PositionChanged"]);
        Assert.Null(fake.Handlers["RangeChanged"]);
    }

    [Fact]
    public void ContextMenuStaysShownWhenItsItemsAreReplacedWhileOpen()
    {
        using var menu = new ContextMenu { Show = true };

        // The open popup is closed and rebuilt for the new entries; its close must not end the menu.
        menu.Items = Array.Empty<IContextMenuItem>();
        Assert.True(menu.Show);

        menu.Show = false;
        Assert.False(menu.Show);
    }

    [Fact]
    public void ConvertersOfTheDictionaryConvertAsTheirKeysSay()
    {
        var converters = new ConvertersDictionary();
        IValueConverter Converter(string key) => (IValueConverter)converters[key];
        object Convert(string key, object value) => Converter(key).Convert(value, typeof(object), null, CultureInfo.InvariantCulture);

        // null maps to false and any object maps to true; the inverter flips each boolean.
        Assert.Equal((false, true), (Convert("NullToBooleanConverter", null), Convert("NullToBooleanConverter", "title")));
        Assert.Equal((false, true), (Convert("BooleanInverterConverter", true), Convert("BooleanInverterConverter", false)));
        // 65.25 s gives "1:05.25", and 2 h 3 min 4 s gives "2:03:04". A day adds a "1." prefix,
        // and null passes through as null.
        Assert.Equal(
            new object[] { "1:05.25", "2:03:04", "1.02:03:04", null },
            new object[] { new TimeSpan(0, 0, 0, 65, 250), new TimeSpan(2, 3, 4), new TimeSpan(1, 2, 3, 4), null }.Select(t => Convert("TimeSpanToStringConverter", t)));
    }
}
