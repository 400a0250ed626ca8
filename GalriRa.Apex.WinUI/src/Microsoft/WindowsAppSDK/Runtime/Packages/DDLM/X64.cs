/*
 * Builds the x64 package family name from the runtime version's dotted string.
 */
namespace Microsoft.WindowsAppSDK.Runtime.Packages.DDLM
{
    internal class X64
    {
        internal const string PackageFamilyName = "Microsoft.WinAppRuntime.DDLM." + Version.DotQuadString + "-x6_8wekyb3d8bbwe";
    }
}
