/*
 * Holds a single settable query string, with no validation or defaults.
 */
namespace Selmerel.DataContracts.CommonAIModels;

public class QueryResult
{
    public string Query { get; set; }
}
