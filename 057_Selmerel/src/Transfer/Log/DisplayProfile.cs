using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Log;

/// <summary>
/// One object node of a profile as shown to the user: the node's record counters, the field
/// statistics of its elements and one member profile per child or referenced object. The tree
/// follows the meta it is built from; ObjectProfile.BuildDisplayProfile fills it.
/// </summary>
public class DisplayProfile
{
	public DisplayProfile()
	{
	}

	public DisplayProfile(MetaObject meta, FieldLevelStatisticsType statisticsType, int maxDistinctItemsCount)
		: this(meta, meta?.Name, statisticsType, maxDistinctItemsCount)
	{
	}

	private DisplayProfile(IMetaObject meta, string path, FieldLevelStatisticsType statisticsType, int maxDistinctItemsCount)
	{
		Meta = meta;
		Name = meta?.Name;
		Path = path;
		FieldLevelStatisticsType = statisticsType;
		MaxDistinctItemsCount = maxDistinctItemsCount;

		if (meta == null) return;

		foreach (IMetaObject child in meta.Children)
		{
			Members.Add(new DisplayProfile(child, path + "." + child.Name, statisticsType, maxDistinctItemsCount));
		}

		foreach (IMetaObject referenced in meta.Referenced)
		{
			Members.Add(new DisplayProfile(referenced, path + "." + referenced.Name, statisticsType, maxDistinctItemsCount));
		}
	}

	public IMetaObject Meta { get; }

	public string Name { get; set; }

	/// <summary>
	/// Dotted path of the node from the root object, e.g. "Order.Lines".
	/// </summary>
	public string Path { get; set; }

	public FieldLevelStatisticsType FieldLevelStatisticsType { get; set; }

	public int MaxDistinctItemsCount { get; set; }

	public List<DisplayProfile> Members { get; } = new();

	public List<FieldStats> Elements { get; } = new();

	public int TotalRecords { get; set; }

	public int ErrorRecords { get; set; }

	public int WarningRecords { get; set; }

	public int InsertedCount { get; set; }

	public int UpdatedCount { get; set; }

	public int DeletedCount { get; set; }

	public int SkippedCount { get; set; }

	public int SkippedUpdateConditionFailedCount { get; set; }

	public int SkippedFilterFailed { get; set; }

	public int SkippedDbRecordIdenticalCount { get; set; }

	/// <summary>
	/// The node that an object path (without element) names: the first node is this root, each
	/// following node a member of the one before. Null when a node is not in the tree.
	/// </summary>
	public DisplayProfile Find(ObjectPath path)
	{
		var current = this;

		for (var i = 1; i < path.Count && current != null; i++)
		{
			var name = path[i].Name;
			current = current.Members.FirstOrDefault(member => member.Name == name);
		}

		return current;
	}

	/// <summary>
	/// The statistics of the field that an element path names, or null when the path's node or
	/// field is not in the profile.
	/// </summary>
	public FieldStats GetFieldStatsForNode(ObjectPath path)
	{
		if (path == null || path.Count == 0) return null;

		var node = path.Count > 1 ? Find(new ObjectPath(path, path.Count - 1)) : this;
		var fieldName = path[path.Count - 1].Name;

		return node?.Elements.FirstOrDefault(field => field.FieldName == fieldName);
	}

	/// <summary>
	/// The meta of this node, rebuilt from the member tree and the field statistics when the
	/// profile was read back without one.
	/// </summary>
	public MetaObject BuildMetaObject()
	{
		if (Meta is MetaObject meta) return meta;

		var result = new MetaObject { Name = Name };

		foreach (var field in Elements)
		{
			result.Elements.Add(new MetaElement(field.FieldName, field.Type.GetDataTypeForNetType()));
		}

		foreach (var member in Members)
		{
			result.Children.Add(member.BuildMetaObject());
		}

		return result;
	}
}
