using GalriRa.DataAccess.Documents;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Converters
{
    /// <summary>
    /// A wrapper containing the converted results of <see cref="IDocumentVariableCollectionConverter{IChannel}.Convert(IEnumerable{IDocumentVariable})"/> and <see cref="IDocumentVariableCollectionConverter{IBitFieldChannel}.Convert(IEnumerable{IDocumentVariable})"/>.
    /// </summary>
    public readonly record struct ChannelCollectionBundle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelCollectionBundle"/> struct.
        /// </summary>
        /// <param name="ChannelCollection">The channel collection converted from document variables, which could be empty if <see cref="IDocumentVariableCollectionConverter{IChannel}.Convert(IEnumerable{IDocumentVariable})"/> fails.</param>
        /// <param name="BitFieldChannelCollection">The bit field channel collection converted from document variables, which could be empty if <see cref="IDocumentVariableCollectionConverter{IBitFieldChannel}.Convert(IEnumerable{IDocumentVariable})"/> fails.</param>
        public ChannelCollectionBundle(IEnumerable<IChannel> ChannelCollection, IEnumerable<IBitFieldChannel> BitFieldChannelCollection)
        {
            // The collections are stored as given, not copied, so a lazily evaluated sequence runs
            // again each time it is enumerated.
            this.ChannelCollection = ChannelCollection;
            this.BitFieldChannelCollection = BitFieldChannelCollection;
        }

        /// <summary>
        /// Gets the channel collection converted from document variables.
        /// </summary>
        public IEnumerable<IChannel> ChannelCollection { get; init; }

        /// <summary>
        /// Gets the bit field channel collection converted from document variables.
        /// </summary>
        public IEnumerable<IBitFieldChannel> BitFieldChannelCollection { get; init; }

        /// <summary>
        /// Deconstructs the bundle into its channel collections.
        /// </summary>
        public void Deconstruct(out IEnumerable<IChannel> ChannelCollection, out IEnumerable<IBitFieldChannel> BitFieldChannelCollection)
        {
            // Hands back the same references that were stored, so deconstructing does not copy or
            // evaluate the sequences.
            ChannelCollection = this.ChannelCollection;
            BitFieldChannelCollection = this.BitFieldChannelCollection;
        }
    }
}
