namespace GalriRa.DataAccess.Mp4.Headers;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Represents the repository of header writers.
/// </summary>
public class BoxHeaderWriterRepository(IEnumerable<IBoxHeaderWriter> headerWriters) : IBoxHeaderWriterRepository
{
    /// <summary>
    /// Each header type maps to one writer. A second writer that reports the same Supported value
    /// makes ToDictionary throw at construction.
    /// </summary>
    private readonly IReadOnlyDictionary<BoxHeaderType, IBoxHeaderWriter> m_writers = (headerWriters ?? throw new ArgumentNullException(nameof(headerWriters))).ToDictionary(k => k.Supported, v=> v);

    /// <summary>
    /// Gets the writer for the specified box type.
    /// </summary>
    /// <param name="boxHeaderType">The type of box header being written.</param>
    /// <returns>The header writer for the boxType.</returns>
    public IBoxHeaderWriter GetWriter(BoxHeaderType boxHeaderType) => this.m_writers[boxHeaderType];
}
