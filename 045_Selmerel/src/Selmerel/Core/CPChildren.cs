/*
 * Keeps one CPChildObjectList per child meta object of a parent CPObject, in the order of
 * Meta.Children, so a child name maps to a list through its position there. Reads and replacements
 * by index go past the top object, which can veto them. Setting Parent cascades to every list.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace Selmerel.Core
{
	[Serializable]
	public class CPChildren : CollectionBase
	{
		public CPObject		_Parent;

		public CPChildren()
		{
		}

		public CPChildren(CPObject parent)
		{
			Parent		= parent;

			foreach (CPMetaObject mObj in parent.Meta.Children)
			{
				Add(new CPChildObjectList(mObj.Name));
			}
		}
		public CPObject Parent
		{
			get{return _Parent;}
			set 
			{
				_Parent = value;

				foreach (CPChildObjectList list in this)
				{
					list.Parent = value;
				}
			}
		}

		/// <summary>
		/// Returns null when the top object vetoes access. The setter asks about the list being
		/// replaced, then gives the new list this parent.
		/// </summary>
		public CPChildObjectList this[int index] 
		{ 
			get 
			{
				CPObject	top	= Parent;

				if (top != null && top.TopObject != null && Parent.TopObject.NotifyChildAccessing((CPChildObjectList)List[index]) == true)
				{
					return null;
				}

				return (CPChildObjectList)List[index]; 
			}
			set
			{
				if (Parent.TopObject != null && Parent.TopObject.NotifyChildSetting(this[index]) == true)
				{
					return;
				}

                List[index] = value;

                value.Parent = Parent;

				Parent?.TopObject?.NotifyChildSet(value);
            }
		}

		public CPChildObjectList this[string name] 
		{
			get 
			{
                int index = Parent.Meta.Children.IndexOf(name);
                if (index < 0)
                {
                    throw new CPInvalidChildException(string.Format(Selmerel.Localization.Localizable.Messages.P0DoesNotHaveAChildNamedP1.Text, Parent.Meta.Name, name));
                }
                return this[index];
			}
		}

		/// <summary>
		/// Reads the list directly, so no access notification is raised.
		/// </summary>
		public bool IsChildLoaded(int childIndex)
		{
			return ((CPChildObjectList)List[childIndex]).IsLoaded;
		}

		public void Add(CPChildObjectList collection)
		{
			List.Add(collection);
			collection.Parent = Parent;
		}
	}
}
