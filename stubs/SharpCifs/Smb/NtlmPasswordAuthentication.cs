// Stand-in for SharpCifs.Smb.NtlmPasswordAuthentication, written from the product's calls
// (new NtlmPasswordAuthentication(domain, user, password) handed to an SmbFile).
namespace SharpCifs.Smb
{
    /// <summary>NTLM credentials for a share: domain (may be null), user name and password.</summary>
    public class NtlmPasswordAuthentication
    {
        public NtlmPasswordAuthentication(string domain, string username, string password)
        {
            Domain = domain;
            Username = username;
            Password = password;
        }

        public string Domain { get; }

        public string Username { get; }

        public string Password { get; }
    }
}
