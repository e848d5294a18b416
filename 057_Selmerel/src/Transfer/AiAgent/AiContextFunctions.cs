/*
 * Offers one static helper that removes whitespace from both ends of a string.
 */
using Selmerel.Persistence;

namespace Selmerel.Transfer.AiAgent;

public class AiContextFunctions
{
    
    public static string Trim(string input) => input.Trim();
}
