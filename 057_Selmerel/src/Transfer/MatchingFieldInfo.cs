/*
 * Pairs a field name and its entity with that field's KeyCounts; each instance starts with its own
 * empty counts.
 */
using System.Collections.Immutable;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
	public class MatchingFieldInfo : NamedBase
	{
		public string EntityName { get; set; }
		public KeyCounts Counts { get; set; } = new KeyCounts();

		public MatchingFieldInfo()
		{
		}

		public MatchingFieldInfo(string entityName, DbLayoutField foreignKey)
		{
			EntityName = entityName;
			this.Name = foreignKey.Name;
		}
	}
}
