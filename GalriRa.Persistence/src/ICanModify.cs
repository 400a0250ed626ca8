/*
 * Exposes a last-modified time whose type the implementer chooses.
 */
using Qualefen;

namespace GalriRa.Persistence
{
	public interface ICanModify<T>
	{
		T ModifiedTime { get; }
	}
}
