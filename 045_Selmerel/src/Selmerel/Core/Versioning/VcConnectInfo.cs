/*
 * Describes a version-control server connection and builds its address from protocol, server, port
 * and path.
 */
namespace Selmerel.Core.Versioning
{
    public class VcConnectInfo
    {
        public VcConnectInfo()
        {
        }

        /// <summary>
        /// Copies every member from source; UserId is rebuilt through new UserInfo, the rest are
        /// assigned directly. A null source throws.
        /// </summary>
        public VcConnectInfo(VcConnectInfo source)
        {
            Server = source.Server;
            Port = source.Port;
            Path = source.Path;
            Protocol = source.Protocol;
            UserId = new UserInfo(source.UserId);
            UserName = source.UserName;
            Password = source.Password;
            AuthenticationType = source.AuthenticationType;
        }

        public string Server { get; set; }
        public int Port { get; set; } = 8080;
        public string Path { get; set; }
        public Protocol Protocol { get; set; }
        public VcConnectInfoAuthenticationType AuthenticationType { get; set; }
        public UserInfo UserId { get; set; } = UserInfo.CurrentUser;
        public string UserName { get; set; }
        public EncryptedString Password { get; set; } = new();

        public virtual string UriString
        {
            get
            {
                var proto = (Protocol == Protocol.Http) ? "http" : "https";
                var p = (Port == 0) ? string.Empty : $":{Port}";
                return $"{proto}://{Server}{p}/{Path}";
            }
        }

        public virtual string UriStringWithoutPort
        {
            get
            {
                // Same as UriString but never includes the port.
                var proto = (Protocol == Protocol.Http) ? "http" : "https";
                return $"{proto}://{Server}/{Path}";
            }
        }
    }
}
