/*
 * Mutable address of a cloud instance, with BaseURL and Port combined by
 * ICloudInstanceInfo.BaseURLWithPort.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

internal class CloudInstanceInfo : ICloudInstanceInfo
{
    public CloudInstanceInfo(string baseURL, int port)
    {
        BaseURL = baseURL;
        Port = port;
    }


    public string BaseURL { get; set; }
    public int Port { get; set; }
}
