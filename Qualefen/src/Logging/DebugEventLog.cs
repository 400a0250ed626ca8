/*
 * Writes each logged event through the inherited WriteLine, as a name line followed by one
 * tab-indented key and value line per property.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Qualefen.Logging
{
    public class DebugEventLog
        : DebugLoggerBase,
          IEventLog
    {
        public void LogEvent([Localizable(false)] string name, IReadOnlyDictionary<string, string> properties = null)
        {
            WriteLine($"Event: {name}");
            // Null properties are allowed and produce only the name line.
            if (properties != null)
            {
                foreach (var kvp in properties)
                {
                    WriteLine($"\t{kvp.Key}: {kvp.Value}");
                }
            }
        }
    }
}
