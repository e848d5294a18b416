/*
 * A named list of XmlMetaObject items that tracks the object owning it. Inserted items and, when
 * the owner changes, all existing items get that owner as their Parent.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class XmlMetaObjectList : NamedObjectList<XmlMetaObject>, IMetaObjectList, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable
	{
		private XmlMetaObject _Container;

		[XmlIgnore]
		public XmlMetaObject Container
		{
			get
			{
				return _Container;
			}
			// Reassigning the container re-parents every item already in the list, and not only
			// the ones added afterward.
			set
			{
				_Container = value;
				foreach (XmlMetaObject item in this)
				{
					item.Parent = value;
				}
			}
		}

		public XmlMetaObjectList()
		{
		}

		public XmlMetaObjectList(IEnumerable<XmlMetaObject> list)
		{
			base.AddRange(list);
		}

		/// <summary>
		/// Runs after each insert and sets the new item's Parent to the current container, which is
		/// null if no container has been set.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			((XmlMetaObject)value).Parent = Container;
		}

		public string GetAlias(int index)
		{
			return base[index].Name;
		}

		public new IMetaObject this[string objectName] => base[objectName];
    }
}
