/*
 * Exposes the device's idiom and its runtime platform name as a string.
 */
using Qualefen.Device;

namespace Qualefen.Sessions
{
    public interface IDeviceSession
    {
        Idiom Idiom { get; }
        string RuntimePlatform { get; }
    }
}
