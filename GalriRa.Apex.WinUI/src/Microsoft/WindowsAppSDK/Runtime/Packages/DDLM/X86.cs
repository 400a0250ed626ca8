/*
 * Builds the x86 package family name from the runtime version's dotted string.
 */
namespace Microsoft.WindowsAppSDK.Runtime.Packages.DDLM
{
    internal class X86
    {
        internal const string PackageFamilyName = "Microsoft.WinAppRuntime.DDLM." + Version.DotQuadString + "-x8_8wekyb3d8bbwe";
    }
}
