using Selmerel.Core;
using System;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
	[Serializable]
	public class QueryLayoutField : DbLayoutFieldBase
	{
		public QueryLayoutField()
		{
		}

		public QueryLayoutField(BaseField source) : base(source)
		{
			// Copies Path and Length only from another query field; other field types get just the
			// base copy.
			QueryLayoutField queryField = source as QueryLayoutField;
			if (queryField == null)
				return;
			Path = queryField.Path;
			Length = queryField.Length;
		}

		public QueryLayoutField(IMetaElement element) : base(element)
		{
		}

		private string _Path;

		[XmlAttribute]
		public string Path
		{
			get
			{
				return _Path;
			}
			set
			{
				_Path = value;
				// A name is derived from the path only when none is set yet, so an explicit name
				// is never overwritten.
				if (String.IsNullOrEmpty(Name) && !String.IsNullOrEmpty(value))
				{
					int index = Path.LastIndexOf(".", StringComparison.Ordinal);
					// A path without a dot leaves Name empty.
					if (index < 0 || index >= value.Length)
						return;
					//Take only the name part of the path
					string name = value.Substring(index + 1);
					//Take only part before name part of full path 
					string path = value.Substring(0, index);
					//Last index of "." to check if full path has a period
					index = path.LastIndexOf(".", StringComparison.Ordinal);
					//Check if no period e.g. "Customers.ContactName" gives -1
					//Else take substring e.g. Northwind2008.Customers.ContactName gives Customers which is the object name on that path 
					name = index < 0 ? path + "_" + name : path.Substring(index + 1) + "_" + name;
					Name = name;
				}
			}
		}
	}
}
