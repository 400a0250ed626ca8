namespace GalriRa.Tags
{
    [System.CodeDom.Compiler.GeneratedCode("GalriRa Code Generator", "2.0.1")]
    public static class OutingPropertyTypeTags
    {
        public const string NullTerminatedString = "com.qualefen.outingpropertytype.nullterminatedstring";
        public const string DateTime = "com.qualefen.outingpropertytype.datetime";
        public const string TimeZone = "com.qualefen.outingpropertytype.timezone";
        public const string EpochTicks = "com.qualefen.outingpropertytype.epochticks";
        public const string Guid = "com.qualefen.outingpropertytype.guid";
        public const string SIValue = "com.qualefen.outingpropertytype.sivalue";
        public const string Legacy = "com.qualefen.outingpropertytype.legacy";
        public const string Version = "com.qualefen.outingpropertytype.version";
        public const string Ticks = "com.qualefen.outingpropertytype.ticks";
    }
}
