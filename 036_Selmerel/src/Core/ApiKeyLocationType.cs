namespace Selmerel.Core
{
    public enum ApiKeyLocationType
    {
        Header,
        Query
    }
}
