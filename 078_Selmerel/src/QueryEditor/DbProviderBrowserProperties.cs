/*
 * Settings holder that pairs a provider type with its batch terminator and a flag for showing a
 * schema level.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor;

class DbProviderBrowserProperties
{
    public DataProviderType ProviderType { get; set; }
    public string BatchTerminator { get; set; }
    public bool HasSchemaNode { get; set; }
}
