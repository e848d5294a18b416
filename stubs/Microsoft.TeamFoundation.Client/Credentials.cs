// Stand-in for the credential types of Microsoft.VisualStudio.Services.Common and
// Microsoft.VisualStudio.Services.OAuth, which no registry serves; written from the calls this product makes.
// It is not the vendor's code. The credentials only hold what they are given.
namespace Microsoft.VisualStudio.Services.Common
{
    /// <summary>A credential presented to the server (basic, OAuth token, ...).</summary>
    public abstract class FederatedCredential
    {
    }

    /// <summary>The credentials a connection to a collection signs in with.</summary>
    public class VssCredentials
    {
        public VssCredentials()
        {
        }

        public VssCredentials(FederatedCredential federatedCredential)
        {
            Federated = federatedCredential;
        }

        public FederatedCredential Federated { get; }

        public static implicit operator VssCredentials(FederatedCredential credential) => new VssCredentials(credential);
    }

    /// <summary>A user name and password (or personal access token) sent as HTTP basic authentication.</summary>
    public sealed class VssBasicCredential : FederatedCredential
    {
        public VssBasicCredential(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; }

        public string Password { get; }
    }
}

namespace Microsoft.VisualStudio.Services.OAuth
{
    using Microsoft.VisualStudio.Services.Common;

    /// <summary>An OAuth access token sent as a bearer credential.</summary>
    public sealed class VssOAuthAccessTokenCredential : FederatedCredential
    {
        public VssOAuthAccessTokenCredential(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; }
    }
}
