/*
 * Selects whether a database provider is reached through ADO.NET or ODBC.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public enum DbProviderInterfaceType
{
    Ado,
    Odbc
}
