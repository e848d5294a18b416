/*
 * Describes one version-control entry with its server and local paths, type, pending action, date
 * and user. Name takes the last '/' segment of the server path: "$/a/b.cs" gives "b.cs", and a
 * path ending in '/' gives an empty string.
 */
using System;
using System.Linq;

namespace Selmerel.Core.Versioning
{
	public class VcItem
	{
		public string ItemServerPath { get; set; }
		public string ItemLocalPath { get; set; }
		public ProjectItemType ItemType { get; set; }
		public VcActionType VcAction { get; set; }
		public DateTime Date { get; set; }
		public string User { get; set; }
		public bool Latest { get; set; }

		public string Name
		{
			get
			{
				if (string.IsNullOrWhiteSpace(ItemServerPath)) return null;

				var split = ItemServerPath.Split('/');

				if (split.Length == 0)
					return null;

				return split.Last();
			}
		}

		/// <summary>
		/// The same rule as ProjectItem.IsCheckedOut: a pending edit, add, rename, delete or move.
		/// </summary>
		public bool IsCheckedOut()
		{
			// VcAction is a flag set, so any one of these five pending actions makes the item
			// count as checked out.
			return (VcAction & (VcActionType.Edit | VcActionType.Add | VcActionType.Rename | VcActionType.Delete | VcActionType.Move)) != 0;
		}
	}
}
