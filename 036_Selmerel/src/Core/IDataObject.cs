/*
 * A record described by its meta object, with values read by element index, child collections and
 * referenced objects by index, and a parent.
 */
using System.Collections;

namespace Selmerel.Core
{
	public interface IDataObject
	{
		IMetaObject Meta { get; set; }
		IDataObject Parent { get; }
		object this[int elementIndex] { get; }
		object GetValue(int elementIndex);
		IEnumerable GetChild(int childIndex);
		IDataObject GetReferenced(int childIndex);
		bool IsReferencedNull(int referencedIndex);
	}
}
