using System;

namespace Qualefen.Data
{
    /// <summary>
    /// Legacy quantity codes. The values are explicit and not in declaration order, so they must
    /// stay fixed; reordering members is safe but renumbering is not.
    /// </summary>
    [Obsolete("Use database tags instead.")]
    public enum Quantity
    {
        /// <summary>
        /// Each code is an explicit stored value, for example Length is 1 and Volume is 2; never
        /// renumber an existing member.
        /// </summary>
        Acceleration = 10,
        Angle = 7,
        AngularAcceleration = 23,
        AngularVelocity = 8,
        Area = 24,
        Current = 12,
        Energy = 19,
        Force = 14,
        Frequency = 22,
        FuelConsumption = 17,
        Length = 1,
        Mass = 13,
        Power = 18,
        Pressure = 9,
        RelativeTemperature = 5,
        Resistance = 21,
        Temperature = 4,
        Time = 6,
        Torque = 15,
        UnitOne = 16,
        UnixTime = 20,
        /// <summary>
        /// UserType is 0, so a zero or unset stored code reads as a user-defined quantity.
        /// </summary>
        UserType = 0,
        Velocity = 3,
        Voltage = 11,
        Volume = 2,
        VolumetricFlowRate = 25,

        /// <summary>
        /// No quantity: the counterpart of the none quantity tag. Negative, so no stored code reads as it.
        /// </summary>
        None = -1
    }
}
