namespace GalriRa.Tags
{
    [System.CodeDom.Compiler.GeneratedCode("GalriRa Code Generator", "2.0.1")]
    public static class AppSourceTags
    {
        public static readonly GalriRa.Tags.Schema.AppSourceTag Race = new GalriRa.Tags.Schema.AppSourceTag("com.qualefen.app.source.race");

        public static readonly GalriRa.Tags.Schema.AppSourceTag Apex = new GalriRa.Tags.Schema.AppSourceTag("com.qualefen.app.source.apex");

        public static readonly GalriRa.Tags.Schema.AppSourceTag Pdr2_5 = new GalriRa.Tags.Schema.AppSourceTag("com.qualefen.app.source.pdr2_5");

        public static readonly GalriRa.Tags.Schema.AppSourceTag Dxr = new GalriRa.Tags.Schema.AppSourceTag("com.qualefen.app.source.dxr");

        public static readonly GalriRa.Tags.Schema.AppSourceTag OemDemo = new GalriRa.Tags.Schema.AppSourceTag("com.qualefen.app.source.oemdemo");
    }
}
