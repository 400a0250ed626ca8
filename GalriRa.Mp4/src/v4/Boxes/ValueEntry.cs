/*
 * Holds an immutable named value tagged with a DataTypeCode. A null name or value throws
 * ArgumentNullException, but an empty name is accepted and TypeCode is stored as given.
 */
using System;

namespace GalriRa.Mp4.v4.Boxes
{
    public class ValueEntry : IValueEntry
    {
        public ValueEntry(
            string name,
            DataTypeCode typeCode,
            object value)
        {
            Name = name
                ?? throw new ArgumentNullException(nameof(name));

            TypeCode = typeCode;

            Value = value
                ?? throw new ArgumentNullException(nameof(value));
        }

        public string Name { get; }

        public DataTypeCode TypeCode { get; }

        public object Value { get; }
    }
}
