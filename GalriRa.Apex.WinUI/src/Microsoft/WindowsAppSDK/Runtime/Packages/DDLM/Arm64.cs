/*
 * Builds the Arm64 package family name from the runtime version's dotted string.
 */
namespace Microsoft.WindowsAppSDK.Runtime.Packages.DDLM
{
    internal class Arm64
    {
        internal const string PackageFamilyName = "Microsoft.WinAppRuntime.DDLM." + Version.DotQuadString + "-a6_8wekyb3d8bbwe";
    }
}
