/*
 * Video source service whose source for an outing is set from outside by URI.
 */
using GalriRa.Apps.Services;
using System;

namespace GalriRa.Apex.Core.Services;

public interface IPassiveVideoSourceService : IVideoSourceService
{
    void UpdateVideoSource(Guid outingId, Uri uri);
}
