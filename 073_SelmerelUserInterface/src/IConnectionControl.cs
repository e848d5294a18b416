/*
 * Contract for controls exposing a database connection and table object types.
 */
using Selmerel.Core;

namespace Selmerel.UserInterface;

public interface IConnectionControl
{
    DatabaseInfo? DbInfo { get; set; }
    TableObjectTypes TableObjectTypes { get; set; }
}
