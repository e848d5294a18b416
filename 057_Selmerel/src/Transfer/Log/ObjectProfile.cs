/*
 * Profiles a stream of data objects. Each Update walks an object's tree and records node counts
 * and per-field entries, keyed by object path. BuildMeta later infers a MetaObject schema from the
 * field paths, and BuildDisplayProfile fits both lists onto it. ProfileListBase holds the locked
 * get-or-create lookup and the recursive walk that both lists share.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Log;

public class ObjectProfile
{
	private readonly object _Locker = new object();

	public ObjectProfile()
	{
	}

	/// <summary>
	/// NoStatistics keeps a plain ProfilePathList; other types use a FieldStatList built for that
	/// type. The distinct-item limit is only stored here and is passed on to DisplayProfile.
	/// </summary>
	public ObjectProfile(FieldLevelStatisticsType statsType, int maxDistinctItemCount = 100000)
	{
		FieldLevelStatisticsType = statsType;
		MaxDistinctItemsCount = maxDistinctItemCount;

		if (statsType == FieldLevelStatisticsType.NoStatistics)
		{
			FieldProfileList = new ProfilePathList();
		}
		else
		{
			FieldProfileList = new FieldStatList(statsType);
		}
	}

	public NodeProfileList NodeProfileList { get; } = new NodeProfileList();

	/// <summary>
	/// The two item types let XmlSerializer write entries of either type in this list; the
	/// parameterless constructor leaves a default FieldStatList.
	/// </summary>
	[XmlArrayItem(Type = typeof(FieldStats))]
	[XmlArrayItem(Type = typeof(MetaElement))]
	public ProfilePathList FieldProfileList { get; } = new FieldStatList();

	public FieldLevelStatisticsType FieldLevelStatisticsType { get; set; }

	public int MaxDistinctItemsCount { get; set; }

	public void Update(IDataObject obj)
	{
		NodeProfileList.Update(obj);
		FieldProfileList.Update(obj);
	}

	public DisplayProfile BuildDisplayProfile()
	{
		// The schema is built first so that every field and node path can be validated against it.
		var meta = BuildMeta();
		var profile = new DisplayProfile(meta, FieldLevelStatisticsType, MaxDistinctItemsCount);

		// Only FieldStats entries are added; entries of another type, such as those built for
		// NoStatistics, are skipped.
		foreach (var fieldProfile in FieldProfileList.OfType<FieldStats>())
		{
			var path = new ObjectPath(fieldProfile.Name);

			path.Validate(meta);

			// A field is attached to the profile of the node that holds it, so its path without
			// the element.
			var currentProfile = profile.Find(path.GetPathWithoutElement());

			currentProfile.Elements.Add(fieldProfile);
		}

		foreach (NodeProfile nodeProfile in NodeProfileList)
		{
			var path = new ObjectPath(nodeProfile.Path);

			// BuildMeta creates only nodes that some field path passes through, so a node path may
			// not resolve and is then skipped.
			if (!path.IsValid(meta)) continue;

			var currentProfile = profile.Find(path);

			UpdateObjectProfile(currentProfile, nodeProfile);
		}

		return profile;
	}

	private void UpdateObjectProfile(DisplayProfile currentProfile, NodeProfile nodeProfile)
	{
		// The counters are copied as one group under the instance lock.
		lock (_Locker)
		{
			currentProfile.TotalRecords = nodeProfile.TotalRecords;
			currentProfile.ErrorRecords = nodeProfile.ErrorRecords;
			currentProfile.WarningRecords = nodeProfile.WarningRecords;
			currentProfile.InsertedCount = nodeProfile.InsertedCount;
			currentProfile.UpdatedCount = nodeProfile.UpdatedCount;
			currentProfile.DeletedCount = nodeProfile.DeletedCount;
			currentProfile.SkippedCount = nodeProfile.SkippedCount;
			currentProfile.SkippedUpdateConditionFailedCount = nodeProfile.SkippedUpdateConditionFailedCount;
			currentProfile.SkippedFilterFailed = nodeProfile.SkippedFilterFailed;
			currentProfile.SkippedDbRecordIdenticalCount = nodeProfile.SkippedDbRecordIdenticalCount;
		}
	}

	public MetaObject BuildMeta()
	{
		var meta = new MetaObject();

		// The root name comes from the first segment of the first field path. For
		// "Order.Lines.Qty", GetMeta creates or reuses the child Lines, and Qty is added to it
		// once, typed from the recorded .NET type.
		foreach (IMetaElement fieldProfile in FieldProfileList)
		{
			var path = new ObjectPath(fieldProfile.Name);

			meta.Name ??= path[0].Name;

			var fieldMeta = GetMeta(meta, path, 1);

			if (!fieldMeta.Elements.Contains(path[^1].Name))
			{
				fieldMeta.Elements.Add(new MetaElement(path[^1].Name, fieldProfile.Type.GetDataTypeForNetType()));
			}
		}

		// Falls back to the first node profile's name when no field path has named the root.
		if (string.IsNullOrEmpty(meta.Name) && NodeProfileList.Count > 0)
		{
			meta.Name = NodeProfileList[0].Name;
		}

		return meta;
	}

	private MetaObject GetMeta(MetaObject currentMeta, ObjectPath fieldPath, int startAt)
	{
		if (fieldPath.Nodes.Count == startAt + 1) return currentMeta;

		MetaObject? newMeta;

		// An existing child object of that name is reused; otherwise a new one is created and
		// attached, so repeated paths share nodes.
		if (currentMeta.GetMemberType(fieldPath[startAt].Name) == MemberType.Object)
		{
			newMeta = (MetaObject?)currentMeta.Children[fieldPath[startAt].Name]!;
		}
		else
		{
			newMeta = new MetaObject { Name = fieldPath[startAt].Name }; 
			currentMeta.Children.Add(newMeta);
		}

		return startAt + 2 >= fieldPath.Count ? newMeta : GetMeta(newMeta, fieldPath, startAt + 1);
	}
}

public abstract class ProfileListBase<T> : NamedObjectList<T>
	where T : INamed
{
	/// <summary>
	/// The recursion policy lets a thread take this lock again while it already holds it.
	/// </summary>
	private readonly ReaderWriterLockSlim _CollectionLock = new(LockRecursionPolicy.SupportsRecursion);

	protected T Get(ObjectPath path)
	{
		// Only one thread can hold the upgradeable read lock at a time, so the lookup and any
		// insert that follows cannot race with another Get.
		_CollectionLock.EnterUpgradeableReadLock();

		try
		{
			if (TryGet(path.ToString(), out var node)) return node;

			_CollectionLock.EnterWriteLock();

			try
			{
				// Under the write lock the lookup is retried with the path's form without the
				// default, and only a second miss creates and adds a new entry.
				if (!TryGet(path.ToStringWithoutDefault(), out node))
				{
					node = CreateNew(path);
					Add(node);
				}
			}
			finally
			{
				_CollectionLock.ExitWriteLock();
			}

			return node;
		}
		finally
		{
			_CollectionLock.ExitUpgradeableReadLock();
		}
	}

	protected abstract void UpdateNode(ObjectPath path, IDataObject obj);

	protected abstract T CreateNew(ObjectPath path);

	private static ObjectPath GetPath(IDataObject obj)
	{
		// A CDataObject's stored path is used when present; any other object gets a path built
		// from the object itself.
		if (obj is CDataObject { Path: not null } cDataObject)
		{
			return cDataObject.Path;
		}

		return new ObjectPath(obj);
	}

	public void Update(IDataObject obj)
	{
		var path = GetPath(obj);

		Update(obj, path);
	}

	private void Update(IDataObject obj, ObjectPath objectPath)
	{
		// Each node is updated before its descendants, so a parent entry exists before its
		// children are recorded.
		UpdateNode(objectPath, obj);
		UpdateDescendents(obj, objectPath);
	}

	private void UpdateDescendents(IDataObject obj, ObjectPath objectPath)
	{
		for (var i = 0; i < obj.Meta.Children.Count; i++)
		{
			var enumerable = obj.GetChild(i).Cast<IDataObject>().ToArray();

			if (enumerable.Length != 0)
			{
				// One child path serves every item of the list, so all items of a child list are
				// recorded under the same path key; empty lists add nothing.
				var childPath = new ObjectPath(objectPath, obj.Meta.Children[i]!);

				foreach (var item in enumerable)
				{
					Update(item, childPath);
				}
			}
		}

		for (var i = 0; i < obj.Meta.Referenced.Count; i++)
		{
			// Null referenced members are skipped; the others are walked with a path extended by
			// the referenced meta.
			if (!obj.IsReferencedNull(i))
			{
				var refPath = new ObjectPath(objectPath, obj.Meta.Referenced[i]!);

				Update(obj.GetReferenced(i), refPath);
			}
		}
	}
}
