namespace GalriRa.Apps.Settings
{
    /// <summary>
    /// Plain holder of a secret type and its value; either may be null.
    /// </summary>
    public class AppSecret : IAppSecret
    {
        /// <summary>
        /// Gets or sets the type of the secret.
        /// </summary>
        public string? AppSecretType { get; set; }

        /// <summary>
        /// Gets or sets the secret.
        /// </summary>
        public string? Secret { get; set; }
    }
}
