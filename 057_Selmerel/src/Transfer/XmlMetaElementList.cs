/*
 * A named list of XmlMetaElement items that can also be used through the IMetaElementList
 * interface. Lookup by name returns the item typed as IMetaElement.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	[KnownType(typeof(XmlMetaElement))]
	[XmlInclude(typeof(XmlMetaElement))]
	public class XmlMetaElementList : NamedObjectList<XmlMetaElement>, IMetaElementList, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable
	{
		public XmlMetaElementList()
		{
		}

		public XmlMetaElementList(IEnumerable<XmlMetaElement> list)
		{
			base.AddRange(list);
		}

		/// <summary>
		/// Hides the base indexer so that callers going through this type get an IMetaElement.
		/// </summary>
		public new IMetaElement this[string name] => base[name];
    }
}
