/*
 * Stores an interpolation mode per channel tag, with add-or-update writes and try-pattern reads.
 */
using Qualefen.Data;

namespace GalriRa.Mp4.v5.Data;

public interface IChannelInterpolationModeRepository
{
    void AddOrUpdate(string tag, InterpolationMode interpolationMode);

    bool TryGet(string tag, out InterpolationMode interpolationMode);
}
