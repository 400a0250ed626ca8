namespace Qualefen.Device {
    /// <summary>
    /// Provides information about the device on which the application runs.
    /// </summary>
    public enum Idiom {
        /// <summary>Indicates that the platform is not supported.</summary>
        Unsupported,
        /// <summary>The phone user interface idiom.</summary>
        Phone,
        /// <summary>The tablet user interface idiom.</summary>
        Tablet,
        /// <summary>The desktop user interface idiom.</summary>
        Desktop,
        /// <summary>The TV user interface idiom.</summary>
        TV,
        /// <summary>The watch user interface idiom.</summary>
        Watch
    }

    /// <summary>
    /// Flipped values stand for the portrait and landscape orientations turned upside down.
    /// </summary>
    public enum Orientation {
        Undefined,
        Portrait,
        Landscape,
        PortraitFlipped,
        LandscapeFlipped
    }
}
