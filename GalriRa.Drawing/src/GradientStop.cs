/*
 * Pairs a gradient offset with a colour and exposes the colour as a packed 32-bit ARGB number.
 */
using System.Drawing;

namespace GalriRa.Drawing
{
    public class GradientStop : IGradientStop
    {
        private Color m_color;

        public GradientStop(float offset, Color color)
        {
            Offset = offset;
            m_color = color;
        }

        public float Offset { get; }

        /// <summary>
        /// ToArgb returns a signed int; the cast reinterprets its bits, so an opaque colour (alpha
        /// 255) turns from a negative int into a large uint.
        /// </summary>
        public uint Color => (uint)m_color.ToArgb();
    }
}
