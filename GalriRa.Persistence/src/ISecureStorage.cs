/*
 * Key-value string store with asynchronous reads and writes and synchronous removal.
 */
using System.Threading.Tasks;

namespace GalriRa.Persistence
{
	public interface ISecureStorage
	{
		Task<string> GetAsync(string key);
		bool Remove(string key);
		void RemoveAll();
		Task SetAsync(string key, string value);
	}
}
