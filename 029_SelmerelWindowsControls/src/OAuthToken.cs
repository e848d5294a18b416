namespace Selmerel.UserInterface
{
    // An OAuth 1 token pair as read from a request-token or access-token reply.
    public class OAuthToken
    {
        public string Token { get; set; }

        public string Secret { get; set; }
    }
}
