/*
 * Expands the "**" select item into one select item per element. It covers each meta object
 * reached by the paths from GetBottomToTopPathsExcludingCollection. Elements of defaultMeta become
 * bare identifiers, and the rest become validated object-path expressions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

[Serializable]
public class AqlSelectItemDoubleWildCard : AqlSelectItemWildCard
{
	public override string Token => "**";

	public override AqlSelectItem[] ExpandWildCard(ObjectPath path, IMetaObject defaultMeta)
	{
		var items = new List<AqlSelectItem>();

		path.Meta.GetBottomToTopPathsExcludingCollection().ForEach(metaPath =>
		{
			var metaObject = defaultMeta.GetMetaFromPath(metaPath) as IMetaObject;
			// A path that does not resolve to an IMetaObject throws. The error range spans the
			// first to the last item built so far.
			if (metaObject is null)
			{
				throw new AqlException(EditorTextRange.CreateRange(items.FirstOrDefault()?.TextRange, items.LastOrDefault()?.TextRange), "Invalid Identifier");
			}
			
			items.AddRange(metaObject.Elements.OfType<IMetaElement>().Select(element =>
			{
				// Elements of the default object need no path prefix.
				if (metaObject == defaultMeta)
				{
					return new AqlSelectItem
					{
						Expression = new AeIdentifier(element.Name)
					};
				}
				
				// The path is validated against defaultMeta before it is combined with the element
				// name.
				var obj = new ObjectPath(metaPath);
				obj.Validate(defaultMeta);

				return new AqlSelectItem
				{
					Expression = AeExpression.Build(new ObjectPath(obj, element.Name))
				};
			}));
		});

		return items.ToArray();
	}
}
