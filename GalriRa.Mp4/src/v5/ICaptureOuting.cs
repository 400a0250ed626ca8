/*
 * An outing that is completed by passing in an outing properties collection.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.Tags.Schema;

namespace GalriRa.Mp4.v5;

public interface ICaptureOuting : IOuting
{
    void Complete(IOutingProperties outingProperties);
}
