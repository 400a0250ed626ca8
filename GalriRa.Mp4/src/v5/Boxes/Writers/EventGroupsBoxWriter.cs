/*
 * Writes event-group boxes using the inherited dictionary layout of 16-bit key and null-terminated
 * string pairs.
 */
using GalriRa.DataAccess.Mp4.Headers;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers
{
	public class EventGroupsBoxWriter : DictionaryBoxWriter<EventGroupsBox>, IEventGroupsBoxWriter
	{	
		public EventGroupsBoxWriter(IStandardHeaderWriter headerWriter) : base(headerWriter)
		{
		}
	}
}
