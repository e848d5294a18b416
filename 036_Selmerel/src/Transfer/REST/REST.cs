/*
 * Contracts for a logging toggle and a settable GraphQL query string.
 */
namespace Selmerel.Transfer.REST
{
    public interface ISupportLogging
    {
        bool EnableLogging { get; set; }
    }
    public interface ISupportsGraphQL
    {
        string GraphQLQuery { get; set; }
    }
}
