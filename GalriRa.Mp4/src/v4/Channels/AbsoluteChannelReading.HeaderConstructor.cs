using System;

namespace GalriRa.Mp4.v4.Channels
{
    public partial class AbsoluteChannelReading
    {
        /// <summary>
        /// Creates a reading for the channel and validity that <paramref name="header"/> gives.
        /// </summary>
        public AbsoluteChannelReading(IAbsoluteChannelReadingHeader header)
            : base((int)(header ?? throw new ArgumentNullException(nameof(header))).ChannelId, header.IsValid)
        {
        }
    }
}
