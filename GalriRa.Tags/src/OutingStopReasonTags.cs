namespace GalriRa.Tags
{
    [System.CodeDom.Compiler.GeneratedCode("GalriRa Code Generator", "2.0.1")]
    public static class OutingStopReasonTags
    {
        public const string Completed = "com.qualefen.outing.stopreason.completed";
        public const string Aborted = "com.qualefen.outing.stopreason.aborted";
    }
}
