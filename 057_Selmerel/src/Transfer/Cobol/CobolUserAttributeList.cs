/*
 * Keeps user attribute sets and attaches each one to the metadata node that its dotted path names.
 * ApplyAttributes re-roots every path at the given object's name, resolves it, and stores the
 * attributes on the matching object or element. RemoveInvalidAttributes drops entries whose
 * resolved path no longer fits the tree, and AddOrReplace keeps one entry per path string.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Cobol
{
	public class CobolUserAttributeList
	{
		public List<CobolUserAttributes> Attributes { get; } = new();

		public void ApplyAttributes(CobolMetaObject meta)
		{
			foreach (CobolUserAttributes attrib in Attributes)
			{
				// The path is re-rooted at this object's name and then parsed again, so stored
				// paths match the current root.
				string s = attrib.PathStr.RemoveFirstNode('.');
				s = meta.Name + "." + s;
				attrib.PathStr = s;
				attrib.Path = new ObjectPath(attrib.PathStr);
				// Paths that are not valid are skipped, but their rewritten path string is kept.
				if (attrib.Path.IsValid(meta))
				{
					if (attrib.Path.MetaElement == null)
					{
						((CobolMetaObject)attrib.Path.GetMeta(meta)).UserAttributes = attrib;
					}
					else
					{
						((CobolMetaElement)attrib.Path.MetaElement).UserAttributes = attrib;
					}
				}
			}
		}

		public void RemoveInvalidAttributes(CobolMetaObject meta)
		{
			// Iterates backwards so that RemoveAt does not shift entries that have not been
			// checked; each entry's Path must already be set, for example by ApplyAttributes.
			for (int index = Attributes.Count - 1; index >= 0; index--)
			{
				CobolUserAttributes attrib = Attributes[index];
				if (!attrib.Path.IsValid(meta))
				{
					Attributes.RemoveAt(index);
				}
			}
		}

		public void Clear()
		{
			Attributes.Clear();
		}

		public void AddOrReplace(CobolUserAttributes attributes)
		{
			// Removes at most the first entry with the same path, and the break is needed because
			// changing the list during enumeration would throw; the new entry goes at the end.
			foreach (var i in Attributes.Where(att => att.PathStr.Equals(attributes.PathStr)))
			{
				Attributes.Remove(i);
				break;
			}

			Attributes.Add(attributes);
		}
	}
}
