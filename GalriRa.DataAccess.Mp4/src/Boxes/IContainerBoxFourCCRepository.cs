/*
 * Holds the four-character codes that BoxMetadataReader treats as boxes containing child boxes.
 */
using System;

namespace GalriRa.DataAccess.Mp4.Boxes
{
	public interface IContainerBoxFourCCRepository
	{
		void Add(string fourCC);

		void Register(Type type);

		bool Contains(string fourCC);
	}
}
