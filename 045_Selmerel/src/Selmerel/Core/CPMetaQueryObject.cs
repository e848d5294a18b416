/*
 * Holds a persisted query definition. The base object name, ID, name and default where clause are
 * written as XML attributes. The filter and result element lists are written as nested elements,
 * and both start empty.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Selmerel.Core
{

	/// <summary> A metaobject for persisting MetaQueryObjects. </summary>
	[Serializable]
	[DebuggerDisplay("{Name}")]
	public class CPMetaQueryObject
	{
		[XmlAttribute]
		public string BaseObject;
		[XmlAttribute]
		public int ID;
		[XmlAttribute]
		public string Name;           

		public CPMetaQueryElementList FilterElements
		{
			get { return _FilterElements; }
			set { _FilterElements = value; }
		}        
		public CPMetaQueryElementList ResultElements
		{
			get { return _ResultElements; }
			set { _ResultElements = value; }
		}

		/// <summary>
		/// Returns the position of the first result element with IsValidationType set. For example,
		/// it gives 2 when flags sit at positions 2 and 4, and -1 when no element is flagged.
		/// </summary>
		public int ValidationColumnIndex
		{
			get
			{
				for (int i = 0; i < ResultElements.Count; i++)
				{
					if (ResultElements[i].IsValidationType)
						return i;
				}
				return -1;
			}
		}

		[XmlAttribute]
		public string DefWhereClause = string.Empty; 
    
		private CPMetaQueryElementList _FilterElements = new CPMetaQueryElementList();
		private CPMetaQueryElementList _ResultElements = new CPMetaQueryElementList();
	}
}
