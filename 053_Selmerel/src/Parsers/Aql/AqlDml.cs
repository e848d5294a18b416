using System;

namespace Selmerel.Parsers.Aql;

/// <summary>
/// Base for data-changing statements.
/// </summary>
[Serializable]
public abstract class AqlDml : AqlBase
{
	protected AqlDml()
	{
	}
}
