namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Builds an instance of <see cref="IChannelWriterRepository"/>.
    /// </summary>
    /// <param name="bufferSize">The buffer size of each channel writer instance.</param>
    /// <returns>An instance of <see cref="IChannelWriterRepository"/>.</returns>
    public delegate IChannelWriterRepository ChannelWriterRepositoryFactory(uint bufferSize);
}
