/*
 * Holds one value of a bit field with its display text and color; the parameterless constructor
 * leaves all three unset for serialization.
 */
namespace Qualefen.Data
{
    public class BitFieldEntry : IBitFieldEntry
    {
        /// <summary>
        /// Required for serialization
        /// </summary>
        public BitFieldEntry() { }

        public BitFieldEntry(string text, string color, int value)
        {            
            Text = text;
            Color = color;
            Value = value;
        }

        public string Text { get; set; }

        public string Color { get; set; }

        public int Value { get; set; }
    }
}
