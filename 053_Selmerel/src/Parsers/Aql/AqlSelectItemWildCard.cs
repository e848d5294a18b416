/*
 * The "*" select item, which may have a prefix. ExpandWildCard returns one select item per element
 * of the path's meta object. With a prefix and a meta that is not defaultMeta, each item is a full
 * object-path expression; otherwise it is a bare element name. Accept visits the prefix expression
 * before SelectItemWildCard.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

[Serializable]
public class AqlSelectItemWildCard : AqlSelectItemBase
{
	public AeExpression Prefix;
	
	public override string Token => "*";

	public virtual AqlSelectItem[] ExpandWildCard(ObjectPath path, IMetaObject defaultMeta)
	{
		return path.Meta.Elements.Cast<IMetaElement>().Select(element =>
		{
			if (Prefix != null && path.Meta != defaultMeta)
			{
				return new AqlSelectItem
				{
					Expression = AeExpression.Build(new ObjectPath(path, element.Name))
				};
			}

			return new AqlSelectItem
			{
				Expression = new AeIdentifier(element.Name)
			};
		}).ToArray();
	}

	public override void Accept(AqlVisitorBase visitor)
	{
		Prefix?.Accept(visitor.ExpressionVisitor);
		visitor.SelectItemWildCard(this);
	}
}
