namespace GalriRa.Tags
{
    [System.CodeDom.Compiler.GeneratedCode("GalriRa Code Generator", "2.0.1")]
    public static class TimingEventTags
    {
        public const string Started = "com.qualefen.timingevent.started";
        public const string Finished = "com.qualefen.timingevent.finished";
        public const string Aborted = "com.qualefen.timingevent.aborted";
    }
}
