/*
 * Delegate that creates a channel sink bound to the given outing.
 */
using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.v5.Data;

public delegate IOutingChannelSink ChannelDataSinkFactory(IOuting outing);
