/*
 * Declares an empty internal class with no members or behaviour.
 */
using System.Text.Json;

namespace Selmerel.DataTransfer.AIFeatures.Helper_Classes;

internal class BearerTokenRequestBuilder
{
    
}
