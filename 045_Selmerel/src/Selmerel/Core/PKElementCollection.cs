using System;
using System.Collections;
using System.Xml.Serialization;

namespace Selmerel.Core
{
	/// <summary>
	/// Used to iterate/set/get <see cref="PKElement">primary key elements</see>.
	/// It is a collection derived class.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(PKElement))]
	public class PKElementCollection : CollectionBase
	{
		public PKElement this[int index] => (PKElement)List[index];


		public event ElementAdded Added;


		/// <summary>
		/// Raises Added after the element is stored, with the element as sender and null arguments.
		/// </summary>
		public int Add(PKElement pkelement)
		{

			var index = List.Add(pkelement);
			var handler = Added;

			if (handler is null) return index;


			handler(pkelement, null);
			return index;
		}
	}
}
