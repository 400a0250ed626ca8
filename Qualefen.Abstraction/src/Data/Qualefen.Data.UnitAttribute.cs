/*
 * Marks a field with a physical quantity, a gain, an offset and a storage value, and reports the
 * field as SI when the storage value is 0. The shorter constructors chain into the full one with
 * gain 1 and offset 0. Unit and UnitName are only set through named attribute arguments.
 */
#nullable enable
namespace Qualefen.Data
{
    [global::System.Obsolete("Use database tags instead.")]
    [global::System.AttributeUsage(global::System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class UnitAttribute : global::System.Attribute
    {
        private const double s_identityGain = 1d;
        private const double s_identityOffset = 0d;
        private const int s_siStorageValue = 0;

        /// <summary>
        /// Used alone, this constructor leaves Quantity at its default value and Gain and Offset at
        /// 0, not at the identity values 1 and 0.
        /// </summary>
        public UnitAttribute(int storageValue)
        {
            StorageValue = storageValue;
        }
        public UnitAttribute(global::Qualefen.Data.Quantity quantity, double gain, double offset, int storageValue) : this(storageValue)
        {
            Quantity = quantity;
            Gain = gain;
            Offset = offset;
        }
        public UnitAttribute(global::Qualefen.Data.Quantity quantity, double gain, int storageValue) : this(quantity, gain, s_identityOffset, storageValue)
        {
        }
        public UnitAttribute(global::Qualefen.Data.Quantity quantity, int storageValue) : this(quantity, s_identityGain, s_identityOffset, storageValue)
        {
        }
        public global::Qualefen.Data.Quantity Quantity { get; }
        public int StorageValue { get; }
        public double Gain { get; }
        public double Offset { get; }
        public global::Qualefen.Data.Unit Unit { get; set; }
        public string? UnitName { get; set; }
        /// <summary>
        /// The result depends only on StorageValue; Quantity, Unit and the factors are not
        /// consulted.
        /// </summary>
        public bool IsSI
        {
            get
            {
                return StorageValue == s_siStorageValue;
            }
        }
    }
}
