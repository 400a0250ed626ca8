using GalriRa.DataAccess.Mp4.Boxes;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.Boxes
{
    /// <summary>
    /// Represents the GalriRa box, which store the source files this indexed file is derived from.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public record GalriRaVersionInformationBox : Box
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GalriRaVersionInformationBox"/> class.
        /// </summary>
        /// <param name="FormatVersion">The GalriRa indexed format version, which must always be the same. (But only required to be the same for the files added to a single Outing.</param>
        /// <param name="MMPSourceVersion">The version info of GalriRa installation that generated the source MMP file.</param>
        /// <param name="VIPSourceVersion">The version info of GalriRa installation that generated the source VIP file.</param>
        /// <param name="AppSourceVersion">The version info of GalriRa installation that generated the source MP4/CMD/DRT file.</param>
        /// <param name="SourceTag">The video unique tag of the source MP4/CMD/DRT file. Note while you could associate an GalriRa source with another video with the same tag, GalriRa makes no promises to the accuracy or reliability of your results.</param>
        public GalriRaVersionInformationBox(System.Version FormatVersion, System.Version MMPSourceVersion, System.Version VIPSourceVersion, System.Version AppSourceVersion, string SourceTag)
            : base("advi")
        {
            // None of the arguments are checked, so any version or the tag may be null.
            this.FormatVersion = FormatVersion;
            this.MMPSourceVersion = MMPSourceVersion;
            this.VIPSourceVersion = VIPSourceVersion;
            this.AppSourceVersion = AppSourceVersion;
            this.SourceTag = SourceTag;
        }

        /// <summary>
        /// Gets the GalriRa indexed format version, which must always be the same.
        /// (But only required to be the same for the files added to a single Outing).
        /// </summary>
        public System.Version FormatVersion { get; init; }

        /// <summary>
        /// Gets the version info of GalriRa installation that generated the source MMP file.
        /// </summary>
        public System.Version MMPSourceVersion { get; init; }

        /// <summary>
        /// Gets the version info of GalriRa installation that generated the source VIP file.
        /// </summary>
        public System.Version VIPSourceVersion { get; init; }

        /// <summary>
        /// Gets the version info of GalriRa installation that generated the source MP4/CMD/DRT file.
        /// </summary>
        public System.Version AppSourceVersion { get; init; }

        /// <summary>
        /// Gets the video unique tag of the source MP4/CMD/DRT file.
        /// Note while you could associate an GalriRa source with another video with the same tag, GalriRa makes no promises to the accuracy or reliability of your results.
        /// </summary>
        public string SourceTag { get; init; }

        /// <summary>
        /// Deconstructs the box into its version information.
        /// </summary>
        public void Deconstruct(out System.Version FormatVersion, out System.Version MMPSourceVersion, out System.Version VIPSourceVersion, out System.Version AppSourceVersion, out string SourceTag)
        {
            // The order of the out parameters follows the constructor, so positional
            // deconstruction lines up with construction.
            FormatVersion = this.FormatVersion;
            MMPSourceVersion = this.MMPSourceVersion;
            VIPSourceVersion = this.VIPSourceVersion;
            AppSourceVersion = this.AppSourceVersion;
            SourceTag = this.SourceTag;
        }
    }
}
