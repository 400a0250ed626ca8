using System;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Factory for creating <see cref="IChannel"/>s.
    /// </summary>
    public delegate IChannel ChannelFactory(string tag, DataType rawDataType, DataType calibratedDataType, double gain, double offset, ChannelType channelType, UnitTag unitTag, TimeSpan interval, InterpolationMode interpolationMode, int version = 1);
}
