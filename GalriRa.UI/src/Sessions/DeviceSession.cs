/*
 * Reads the running device's idiom and platform name once, at construction, from MAUI's
 * DeviceInfo, and exposes both as read-only values.
 */
using GalriRa.UI.Extensions;
using Qualefen.Device;
using Qualefen.Sessions;
using Microsoft.Maui.Devices;
using Idiom = Qualefen.Device.Idiom;

namespace GalriRa.UI.Sessions;

public class DeviceSession : IDeviceSession
{
    public DeviceSession()
    {
        Idiom = DeviceInfo.Idiom.ToGalriRaIdiom();
        RuntimePlatform = DeviceInfo.Platform.ToString();
    }

    public Idiom Idiom { get; }

    public string RuntimePlatform { get; }
}
