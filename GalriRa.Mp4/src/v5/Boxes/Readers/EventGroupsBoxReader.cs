/*
 * Reads the event-groups box as an id-to-tag dictionary through the shared dictionary box reader
 * and wraps the result in an EventGroupsBox.
 */
using System.Collections.Generic;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen.Attributes;
using Qualefen.Logging;

namespace GalriRa.Mp4.v5.Boxes.Readers
{
    public class EventGroupsBoxReader : DictionaryBoxReaderBase<EventGroupsBox>, IEventGroupsBoxReader
    {
        public EventGroupsBoxReader(ILogger logger)
            : base(logger)
        {
        }

        protected override EventGroupsBox Create(
            [ValidatedNotNull]
            IReadOnlyDictionary<ushort, string> dictionary)
        {
            return new EventGroupsBox(dictionary);
        }
    }
}
