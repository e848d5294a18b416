
namespace Selmerel.Core
{
	/// <summary>
	/// This interface is used by users of objects that are created by data sources; specifically
	/// the ADO.NET interface.  Specifically, it is used by the DataInputControl to access
	/// columns in a particular object.  The goal is to make it easy to programmatically modify
	/// an object.
	/// </summary>
	public interface IEditableObject : IDataObject
	{
		/// <summary>
		/// The parent object is settable, so an editable object can be moved under another data
		/// object.
		/// </summary>
		IDataObject Parent {get; set;} 

		/// <summary>
		/// This represents the value in the colums of a particular row.
		/// </summary>
		object this[int elementIndex] {get; set;}

		/// <summary>
		/// Sets a value by element index, the same addressing as the indexer.
		/// </summary>
		void SetValue(int elementIndex, object val);
		/// <summary>
		/// Links the object at referencedIndex to another data object instead of storing a plain
		/// value.
		/// </summary>
		void SetReferenced(IDataObject obj, int referencedIndex);
	}
}
