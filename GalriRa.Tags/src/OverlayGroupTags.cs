namespace GalriRa.Tags
{
    [System.Obsolete("Use GalriRa.Tags.Overlays.OverlayGroupTags instead.")]
	[System.CodeDom.Compiler.GeneratedCode("GalriRa Code Generator", "0.1.1")]
	public static class OverlayGroupTags
	{
		public const string Sport = "com.qualefen.overlaygroup.sport";
		public const string Track = "com.qualefen.overlaygroup.track";
		public const string Timing = "com.qualefen.overlaygroup.timing";
	}
}
