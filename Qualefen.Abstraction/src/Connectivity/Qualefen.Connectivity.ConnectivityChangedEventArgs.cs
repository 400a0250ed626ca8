/*
 * Carries one connectivity change to event handlers: the connection types and internet flag as
 * passed in, plus two flags that the constructor derives once by scanning the types. The flags are
 * fixed after construction, so later changes to the passed sequence do not update them.
 */
#nullable enable
namespace Qualefen.Connectivity
{
    public class ConnectivityChangedEventArgs : global::System.EventArgs
    {
        public ConnectivityChangedEventArgs(global::System.Collections.Generic.IEnumerable<global::Qualefen.Connectivity.ConnectionType> connectionTypes, bool hasInternetConnectivity)
        {
            ConnectionTypes = connectionTypes ?? throw new global::System.ArgumentNullException(nameof(connectionTypes));
            HasInternetConnectivity = hasInternetConnectivity;
            foreach(var connectionType in connectionTypes)
            {
                if(connectionType == global::Qualefen.Connectivity.ConnectionType.Bluetooth) HasBluetoothConnectivity = true;
                else
                {
                    // WiFi and Ethernet only set HasWiredOrWifiConnectivity when internet is
                    // reported, so [WiFi] with hasInternetConnectivity false leaves it false.
                    // Bluetooth sets its flag whatever the internet flag is.
                    if(hasInternetConnectivity && (connectionType == global::Qualefen.Connectivity.ConnectionType.WiFi || connectionType == global::Qualefen.Connectivity.ConnectionType.Ethernet)) HasWiredOrWifiConnectivity = true;
                }
            }
        }
        public global::System.Collections.Generic.IEnumerable<global::Qualefen.Connectivity.ConnectionType> ConnectionTypes { get; }
        public bool HasInternetConnectivity { get; }
        public bool HasWiredOrWifiConnectivity { get; }
        public bool HasBluetoothConnectivity { get; }
    }
}
