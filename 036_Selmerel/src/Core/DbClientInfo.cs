/*
 * Serializable session record holding an Id, a session Guid and a provider type. The two-argument
 * constructor leaves Id as Guid.Empty.
 */
namespace Selmerel.Core
{
    [Serializable]
    public class DbClientInfo
    {
        public DbClientInfo()
        {
        }

        public Guid Id { get; set; }

        public DbClientInfo(Guid sessionId, DataProviderType providerType)
        {
            SessionId = sessionId;
            ProviderType = providerType;
        }

        public Guid SessionId { get; set; }

        public DataProviderType ProviderType { get; set; }
    }
}
