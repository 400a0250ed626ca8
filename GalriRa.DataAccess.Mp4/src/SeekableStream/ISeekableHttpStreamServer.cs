/*
 * Serves files from a root folder on a port and address, started and stopped explicitly. The
 * address defaults to "*".
 */
using System;

namespace GalriRa.DataAccess.Mp4.SeekableStream
{
	public delegate ISeekableHttpStreamServer SeekableHttpStreamServerFactory(
		string rootFolder,
		int port,
		string ipAddress = "*");

	public interface ISeekableHttpStreamServer : IDisposable
	{
		void StartServer();
		void StopServer();
	}
}
