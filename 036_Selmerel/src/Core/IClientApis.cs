namespace Selmerel.Core
{
    /// <summary>
    /// Controls how often the client connection polls the API.
    /// </summary>
    public interface IClientApis
    {
        // Instructs the client connection instance to make API calls more often
        void SetFasterInterval();
    }
}
