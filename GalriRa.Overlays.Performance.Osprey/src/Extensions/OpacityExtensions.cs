namespace GalriRa.Overlays.Performance.Osprey.Extensions;

public static class OpacityExtensions
{
    /// <summary>
    /// Converts an opacity from 0 to 1 into a colour alpha from 0 to 255, rounded; 0.5 gives 128.
    /// </summary>
    public static int ToOpacity(this float opacity) => (int)(opacity * 255 + 0.5f);
}
