using System;
using System.Collections.Generic;
using Qualefen.Connectivity;

namespace Qualefen.Services {
	/// <summary>
	/// Represents a service to determine if the device has an internet connection.
	/// </summary>
	public interface IConnectivityService {
		/// <summary>
		/// Gets the connection types that are available for the device.
		/// </summary>
		IEnumerable<ConnectionType> ConnectionTypes { get; }
		/// <summary>
		/// Gets a value indicating whether the device has access to Wi-Fi or Ethernet.
		/// </summary>
		bool HasWiredOrWifiConnectivity { get; }
		/// <summary>
		/// Gets a value indicating whether the device has internet access.
		/// </summary>
		bool HasInternetConnectivity { get; }
		/// <summary>
		/// Occurs when the internet connectivity of the device changes.
		/// </summary>
		event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

		/// <summary>
		/// Determines whether internet connectivity is available and shows a toast message if not.
		/// </summary>
		/// <returns> True if connectivity is available, otherwise false.</returns>
		bool CheckAndNotify();
	}
}
