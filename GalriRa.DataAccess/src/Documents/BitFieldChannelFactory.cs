using System.Collections.Generic;
using Qualefen.Data;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Factory for creating <see cref="IBitFieldChannel"/>s.
    /// </summary>
    public delegate IBitFieldChannel BitFieldChannelFactory(string tag, DataType rawDataType, IReadOnlyList<IBitField> bitFields);
}
