/*
 * Delegate that creates a channel writer repository for one outing; bufferSize defaults to 4096.
 */
using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.v5.Data.Writers;

public delegate IGalriRaChannelWriterRepository GalriRaChannelWriterRepositoryFactory(IOuting outing, uint bufferSize = 4096);
