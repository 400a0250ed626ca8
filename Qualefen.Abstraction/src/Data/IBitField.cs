using System.Collections;
using System.Collections.Generic;

namespace Qualefen.Data
{
    /// <summary>
    /// Example:
    ///
    /// 
    /// name: "Power"
    /// abbreviation: "Pwr"
    /// mask: 0x28
    /// default:
    ///   text: "Unknown"
    ///   color: "Yellow"
    ///   value: 40 #Arbitrary value, the only thing significant is that this is the value written back to the unit for
    /// the default. The original ds used negative values - that makes no sense.
    /// entries:
    ///  - {text=>"Off" , color=>"#f0f0f060"}          #0 - maps from None
    ///  - {text=>"On"  , color=>"#00df00"}            #1 - maps from Ok
    ///  - {text=>"Unknown", color=>"#FFFF00"}         #2 - maps from Unknown
    ///  - {text=>"Over Current", color=>"#FF0000"}    #3 - maps from Error
    ///  - {text=>"Over Temp", color=>"#FFA500"}       #4 - maps from Warn - this one is likely wrong.
    ///
    /// the keys in the entries mapping correspond to bitfield values assuming it was bit-shifted. I.e. the flag is
    /// defined as 1 << (entry index).
    /// 
    /// </summary>
    public interface IBitField
    {
        /// <summary>
        /// The name of the bit-field. For display when listing all bitfields
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The abbreviation of the bit-field, for compact display
        /// </summary>
        string Abbreviation { get; set; }

        /// <summary>
        /// A mask to apply to any incoming values of the bitfield before decoding. Intended for situations where the
        /// unit might send extraneous information with regards to the bitfield that we want to elide, such as when the
        /// entire field has inverted state, we don't care about the initial state, or where the unit has erroneously
        /// sent a value that contains information which would otherwise match multiple states.
        /// </summary>
        /// <remarks>
        /// The mask should preferably be before the entries mapping is enumerated, so that it does not affect the value
        /// of the bitfield entries, or that these values should be considered in terms of the unmasked bitfield.
        /// </remarks>
        int Mask { get; set; }

        /// <summary>
        /// The default bitfield entry. This allows us to name arbitrary bitfields that might not be directly associated
        /// with any of our existing values. The UI should use this if it is faced with a bitfield value it does not
        /// explicitly have stored.
        /// </summary>
        IBitFieldEntry Default { get; set; }

        /// <summary>
        /// Get the number of elements in the sequence declared in the entries mapping
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Obtain a bitfield object by its value
        /// </summary>
        /// <param name="value">The value of the bitfield</param>
        /// <returns>The entry associated with this value, or the default entry if we don't have this one seen before</returns>
        IBitFieldEntry this[int value] { get; }

        /// <summary>
        /// Get the list of keys in the bitfield. This is list rather than IEnumerable intentionally to make this
        /// critical semi-public API more friendly to binding engines.
        /// </summary>
        IList Values { get; }

        /// <summary>
        /// Get the list of entries in the bitfield. This is list rather than IEnumerable intentionally to make this
        /// critical semi-public API more friendly to binding engines.
        /// </summary>
        IList<IBitFieldEntry> Entries { get; }

        /// <summary>
        /// Get an entry in the bitfield by its index
        /// </summary>
        /// <param name="index">The index of the entry in the bitfield.</param>
        /// <returns>The entry associated with the given index. If the index is outside the range of the count, the
        /// default value will be returned instead.</returns>
        IBitFieldEntry EntryAt(int index);
    }
}
