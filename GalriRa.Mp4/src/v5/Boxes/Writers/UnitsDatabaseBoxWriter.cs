using JetBrains.Annotations;
using System.Diagnostics.CodeAnalysis;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Writers;
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
    /// <summary>
    /// Writer for <see cref="UnitsDatabaseBox"/>.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "List of params keeps layout clearer here.")]
    public class UnitsDatabaseBoxWriter : DictionaryBoxWriter<UnitsDatabaseBox>, IUnitsDatabaseBoxWriter
    {
        /// <inheritdoc/>
        [ExcludeFromCodeCoverage]
        [UsedImplicitly(ImplicitUseTargetFlags.Itself)]
        public UnitsDatabaseBoxWriter(IStandardHeaderWriter headerWriter) : base(headerWriter)
        {
        }
    }
}
