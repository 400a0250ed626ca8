namespace Qualefen.Data
{
    /// <summary>
    /// Example:
    ///  - {text=>"On", color=>"#f0d0d0", value: "Positive"}
    ///  - {text=>"On", color=>"#80ff80"}
    ///  - {text=>"Off", color=>"#f0f0f0"}
    ///  - {text=>"Off", color=>"#f0f0f060", value: "None"}
    ///  - {text=>"On", color=>"#00df00", value: "Ok"}
    ///  - {text=>"Unknown", color=>"#FFFF00", value: "Unknown"}
    ///  - {text=>"Over Current", color=>"#FF0000", value: "Error"}
    ///  - {text=>"Over Temp", color=>"#FFA500", value: "Warn"}
    /// </summary>
    public interface IBitFieldEntry
    {
        /// <summary>
        /// The main display text for the bitfield entry. Should be very short contraction if a compact display mode
        /// exists in the UI.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// The display color to use for the bitfield (hexadecimal ARGB format)
        /// </summary>
        string Color { get; set; }

        /// <summary>
        /// The value of the bitfield entry. This will be +2^index of it.
        /// </summary>
        int Value { get; set; }
    }
}
