/*
 * Read-only value struct bundling an outing, a time range and an overlay group tag, compared by
 * value.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Data;

namespace GalriRa.Apex.Core.DataModels
{
    public readonly record struct ExportInitialSettings(IOuting Outing, ITimeRange Lap, OverlayGroupTag OverlayTag);
}
