/*
 * The two server transports: basic HTTP or TCP.
 */
namespace Selmerel.Transfer.Server
{
    public enum ServerBinding
    {
        BasicHttp,
        Tcp
    }
}
