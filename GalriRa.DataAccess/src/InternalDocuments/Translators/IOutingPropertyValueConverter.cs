/*
 * Turns a stored outing property into a typed value, and chooses a value-to-string formatter from
 * an outing property type tag.
 */
using GalriRa.DataAccess.InternalDocuments;
using GalriRa.Persistence.InternalDocuments.Translators;
using System;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    public interface IOutingPropertyValueConverter
    {
        object ParseToType(OutingProperty outingProperty);

        Func<object, string> GetParserToString(OutingPropertyTypeTag outingPropertyTypeTag);
    }
}
