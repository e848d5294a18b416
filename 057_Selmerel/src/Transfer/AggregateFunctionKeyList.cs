/*
 * Holds aggregate function keys and yields their object paths or field names in list order. A key
 * without a Path gets one built from its FieldName and validated against the containing object's
 * meta.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class AggregateFunctionKeyList : List<AggregateFunctionKey>
	{
		public ObjectPath[] GetPaths(ObjectPath containingObjectPath)
		{
			return this.Select(item => item.Path ?? GetPath(containingObjectPath, item)).ToArray();
		}

		private ObjectPath GetPath(ObjectPath container, AggregateFunctionKey key)
		{
			var path = new ObjectPath(key.FieldName);
			path.Validate(container.Meta, container.Meta.Name, true);
			return path;
		}

		public string[] GetFieldNames()
		{
			return this.Select(item => item.FieldName).ToArray();
		}
	}
}
