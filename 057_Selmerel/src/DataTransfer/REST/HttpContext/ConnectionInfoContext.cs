/*
 * Copies the local and remote IP addresses (as text) and ports of an ASP.NET Core connection into
 * settable properties. The empty constructor lets a deserializer create an instance before filling
 * the properties.
 */
using Microsoft.AspNetCore.Http;

namespace Selmerel.DataTransfer.REST.HttpContext
{
    [Serializable]
    public class ConnectionInfoContext
    {
        public ConnectionInfoContext()
        {
        }

        public ConnectionInfoContext(Microsoft.AspNetCore.Http.HttpContext context)
        {
            LocalIpAddress = context.Connection.LocalIpAddress.ToString();
            LocalPort = context.Connection.LocalPort;
            RemoteIpAddress = context.Connection.RemoteIpAddress.ToString();
            RemotePort = context.Connection.RemotePort;
        }

        public string LocalIpAddress { get; set; }
        public int LocalPort { get; set; }
        public string RemoteIpAddress { get; set; }
        public int RemotePort { get; set; }
    }
}
