/*
 * Kinds of shared connection a server can hold, with None first so it is the default value.
 */
namespace Selmerel.DataContracts;

public enum ServerSharedConnectionType
{
    None,
    Database,
    CloudFile,
    NoSql,
    RestApi,
    Email,
    Erp,
    LLM,
    Mcp,
}
