/*
 * Models TRUNCATE on the inherited Table; it adds only visitor dispatch.
 */
namespace Selmerel.Core;

[Serializable]
public class SqlTruncate : SqlDml
{
	internal override void Accept(SqlVisitorBase visitor)
	{
		visitor.Truncate(this);
	}
}
