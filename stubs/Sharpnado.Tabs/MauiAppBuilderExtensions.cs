// Stand-in for Sharpnado.Tabs' builder extension (package not served): the program uses none of
// the package's tab controls, so there is nothing to register.
using Microsoft.Maui.Hosting;

namespace Sharpnado.Tabs;

public static class MauiAppBuilderExtensions
{
    public static MauiAppBuilder UseSharpnadoTabs(this MauiAppBuilder builder, bool loggerEnable, bool debugLogEnable = false) => builder;
}
