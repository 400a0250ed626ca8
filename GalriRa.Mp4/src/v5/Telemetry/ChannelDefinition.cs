/*
 * Pairs a channel id with the numeric type its raw samples are stored as. GetChannel finds the
 * channel's full properties by indexing the given definition's Channels with that id, so the id
 * has to be a key there.
 */
using GalriRa.DataAccess.Documents.Collections;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class ChannelDefinition : IChannelDefinition
    {
        public ChannelDefinition(ushort id, NumericDataType dataType)
        {
            Id = id;
            RawDataType = dataType;
        }

        #region IChannelDefinition Members

        public ushort Id { get; }
        public NumericDataType RawDataType { get; }

        public IChannelProperties GetChannel(ITelemetryDataDefinition parent)
        {
            if (parent == null)
            {
                throw new System.ArgumentNullException(nameof(parent));
            }

            return parent.Channels[Id];
        }

        #endregion
    }

}
