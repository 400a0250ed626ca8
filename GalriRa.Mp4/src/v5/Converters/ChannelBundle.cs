using GalriRa.DataAccess.Documents;
using System;

namespace GalriRa.Mp4.v5.Converters
{
    /// <summary>
    /// A wrapper containing the converted results of <see cref="IDocumentVariableConverter{IChannel}.Convert(IDocumentVariable)"/> and <see cref="IDocumentVariableConverter{IBitFieldChannel}.Convert(IDocumentVariable)"/>.
    /// </summary>
    public readonly record struct ChannelBundle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelBundle"/> struct.
        /// </summary>
        /// <param name="Channel">The channel converted from document variable, which could be null if <see cref="IDocumentVariableConverter{IChannel}.Convert(IDocumentVariable)"/> fails.</param>
        /// <param name="BitFieldChannel">The channel converted from document variable, which could be null if <see cref="IDocumentVariableConverter{IBitFieldChannel}.Convert(IDocumentVariable)"/> fails.</param>
        public ChannelBundle(IChannel Channel, IBitFieldChannel BitFieldChannel)
        {
            // Either value may be null when its conversion failed; callers check each one
            // separately.
            this.Channel = Channel;
            this.BitFieldChannel = BitFieldChannel;
        }

        /// <summary>
        /// Gets the channel converted from document variable.
        /// </summary>
        public IChannel Channel { get; init; }

        /// <summary>
        /// Gets the bit field channel converted from document variable.
        /// </summary>
        public IBitFieldChannel BitFieldChannel { get; init; }

        /// <summary>
        /// Deconstructs the bundle into its channels.
        /// </summary>
        public void Deconstruct(out IChannel Channel, out IBitFieldChannel BitFieldChannel)
        {
            // Lets callers write "var (channel, bitField) = bundle;".
            Channel = this.Channel;
            BitFieldChannel = this.BitFieldChannel;
        }
    }
}
