/*
 * Base exception that carries optional extra text, AdditionalDetails, beside the message. That
 * text is settable only through an object initializer and is inherited by the app's more specific
 * exceptions.
 */
namespace GalriRa.Apex.Core.Exceptions
{
    public class HelpfulException : Exception
    {
        public HelpfulException()
        {
        }

        public HelpfulException(string message) : base(message)
        {
        }

        public HelpfulException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public string? AdditionalDetails { get; init; }
    }
}
