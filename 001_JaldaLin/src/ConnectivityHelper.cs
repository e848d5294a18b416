/*
 * Reports whether the device currently has internet access, using MAUI's Connectivity network
 * state.
 */
using Microsoft.Maui.Networking;

namespace JaldaLin;

public static class ConnectivityHelper
{
    public static bool CheckInternetConnection()
    {
        bool hasInternetConnection = Connectivity.NetworkAccess == NetworkAccess.Internet;
        return hasInternetConnection;
    }
}
