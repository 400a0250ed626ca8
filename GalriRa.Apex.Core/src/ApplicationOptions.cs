/*
 * Holds the command-line options that the CommandLine library parses into this type.
 */
using CommandLine;

namespace GalriRa.Apex.Core;

public class ApplicationOptions : IApplicationOptions
{
    /// <summary>
    /// Given as -f or --filePath; stays null when omitted.
    /// </summary>
    [Option('f', "filePath", Required = false, HelpText = "The path to the MP4 file to open, if any.")]
    public string? FilePath { get; set; }
}
