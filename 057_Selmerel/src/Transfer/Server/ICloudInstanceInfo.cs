/*
 * Host and port of a cloud instance, joined as "BaseURL:Port".
 */
namespace Selmerel.Transfer.Server;

internal interface ICloudInstanceInfo
{
    string BaseURL { get; set; }
    int Port { get; set; }

    public string BaseURLWithPort => $"{BaseURL}:{Port}";
}
