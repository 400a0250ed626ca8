namespace GalriRa.Tags
{
    [System.CodeDom.Compiler.GeneratedCode("GalriRa Code Generator", "2.0.1")]
    public static class OutingTypeTags
    {
        public const string None = "com.qualefen.outingtype.none";
        public const string Circuit = "com.qualefen.outingtype.circuit";
        public const string Autocross = "com.qualefen.outingtype.autocross";
        public const string Rally = "com.qualefen.outingtype.rally";
        public const string DragRace = "com.qualefen.outingtype.dragrace";
    }
}
