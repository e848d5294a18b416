/*
 * A shared action is a lineage node identified only by its shared-item path, which serves as its
 * name.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class LineageSharedAction : LineageItem
	{
		/// <summary>
		/// Only the name is copied; the clone's dependency lists start empty.
		/// </summary>
		public LineageSharedAction CloneWithoutDependencies()
		{
			var clonedAction = new LineageSharedAction
			{
				Name = Name,
			};

			return clonedAction;
		}
	}

	public class LineageSharedActionList : NamedObjectList<LineageSharedAction>
	{
		public LineageSharedActionList() : base(false) { }

		public LineageSharedAction Get(string sharedActionPath)
		{
			if (TryGet(sharedActionPath, out var sharedAction))
			{
				return sharedAction;
			}

			sharedAction = new LineageSharedAction
			{
				Name = sharedActionPath
			};

			Add(sharedAction);
			return sharedAction;
		}

		/// <summary>
		/// Does nothing when no node has this path; otherwise it removes the node and appends it to
		/// itemsRemoved.
		/// </summary>
		public void RemoveDocument(string sharedActionPath, List<LineageItem> itemsRemoved)
		{
			if (TryGet(sharedActionPath, out var sharedAction))
			{
				Remove(sharedAction);
				itemsRemoved.Add(sharedAction);
			}
		}
	}
}
