/*
 * How a database copy map item is matched: by name, by expression or by regular expression.
 */
using System.Xml.Serialization;

namespace Selmerel.Transfer;

public enum DbCopyMapItemType
{
    Name,
    Expression,
    RegularExpression
}
