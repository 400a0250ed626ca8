using System.Collections.Generic;
using SystemDeviceIdiom = Microsoft.Maui.Devices.DeviceIdiom;
using QualefenDeviceIdiom = Qualefen.Device.Idiom;

namespace GalriRa.UI.Extensions;

public static class DeviceIdiomExtensions
{
    private static readonly Dictionary<SystemDeviceIdiom, QualefenDeviceIdiom> s_idiomMap = new()
    {
        { SystemDeviceIdiom.Tablet, QualefenDeviceIdiom.Tablet },
        { SystemDeviceIdiom.Phone, QualefenDeviceIdiom.Phone },
        { SystemDeviceIdiom.Desktop, QualefenDeviceIdiom.Desktop },
        { SystemDeviceIdiom.Watch, QualefenDeviceIdiom.Watch },
        { SystemDeviceIdiom.TV, QualefenDeviceIdiom.TV }
    };

    /// <summary>
    /// Any idiom outside the five mapped ones, including Unknown and custom idioms, maps to Unsupported
    /// instead of throwing.
    /// </summary>
    public static QualefenDeviceIdiom ToGalriRaIdiom(this SystemDeviceIdiom deviceIdiom)
    {
        if (!s_idiomMap.TryGetValue(deviceIdiom, out var qualefenIdiom))
        {
            return QualefenDeviceIdiom.Unsupported;
        }
        return qualefenIdiom;
    }
}
