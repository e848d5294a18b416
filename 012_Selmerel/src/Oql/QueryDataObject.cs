using System;
using System.Collections.Generic;
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Oql
{
	/// <summary>
	/// Contains a "current" version of data for each element within a meta object.
	/// Meta Objects schema does not change between QueryDataObject instances, but the current value does.
	/// The DataObject also contains references to direct descendants and parent.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("{GetType().Name} {Meta.Name}")]
	public class QueryDataObject : IEditableObject, IDataObject
	{
		/// <summary>
		/// One list per child relationship of the meta, indexed the same way as Meta.Children.
		/// </summary>
		List<QueryDataObject>[] _Children;
		/// <summary>
		/// Maps each meta element index to its column index in the dependency list and value array,
		/// or -1 when no dependency path names that element.
		/// </summary>
		int[] _ElementIndexMap;
		bool _IsTempParent;
		IMetaObject _Meta;
		/// <summary>
		/// Names from the base object down to this object; position 0 is the base meta name and is
		/// never compared in MatchesPath.
		/// </summary>
		string[] _ObjectPath;

		/// <summary>
		/// One slot per referenced meta, indexed as Meta.Referenced; a null slot reads as that
		/// meta's NullObject.
		/// </summary>
		QueryDataObject[] _Referenced;

		/// <summary>
		/// One value per dependency path, so every object in the tree reads its own elements from
		/// the same row.
		/// </summary>
		object[] _ValueArray;

		public QueryDataObject()
		{
		}

		public QueryDataObject(IMetaObject meta, ObjectPath[] dependencies)
		{
			_ObjectPath = new[] { meta.Name };
			DependencyList = dependencies;
			Init(meta, DependencyList);
		}

		private QueryDataObject(IMetaObject meta, ObjectPath[] dependencies, string[] objectPath)
		{
			_ObjectPath = objectPath;
			DependencyList = dependencies;
			Init(meta, dependencies);
		}

		public ObjectPath[] DependencyList { get; private set; }

		public object[] ValueArray
		{
			get => _ValueArray;

			// All objects built from one dependency list share the same row array, so setting it
			// here pushes it down to referenced objects and up to a temporary parent.
			set
			{
				_ValueArray = value;
				for (var i = 0; i < Meta.Referenced.Count; i++)
				{
					if (_Referenced[i] != null) _Referenced[i].ValueArray = value;
				}

				if (Parent != null && ((QueryDataObject) Parent)._IsTempParent)
					((QueryDataObject) Parent).ValueArray = value;
			}
		}

		#region IEditableObject members
		void IEditableObject.SetReferenced(IDataObject obj, int referencedIndex) => SetReferenced(
			referencedIndex, obj as QueryDataObject);
		#endregion

		/// <summary>
		/// Expansion must happen before the child and referenced counts are read, or the arrays
		/// would be sized too small.
		/// </summary>
		private void Init(IMetaObject meta, ObjectPath[] dependencies)
		{
			_Meta = meta;
			if (_Meta is INeedsExpanding needsExpanding) needsExpanding.Expand();

			_Children = new List<QueryDataObject>[_Meta.Children.Count];
			for (var i = 0; i < _Children.Length; i++)
				_Children[i] = new List<QueryDataObject>();

			_Referenced = new QueryDataObject[_Meta.Referenced.Count];

			// The element map is built before referenced objects so this object is complete before
			// children are attached under it.
			CreateElementMap(dependencies);
			ProcessReferencedObjects(dependencies);
		}

		private void CreateElementMap(ObjectPath[] dependencies)
		{
			_ElementIndexMap = new int[Meta.Elements.Count];
			for (var i = 0; i < _ElementIndexMap.Length; i++) _ElementIndexMap[i] = -1;

			for (var i = 0; i < _ElementIndexMap.Length; i++)
			{
				var element = Meta.Elements[i];
				_ElementIndexMap[i] = GetElementIndexInDependencies(dependencies, element.Name);
			}
		}

		/// <summary>
		/// Collects the distinct names one level below this object's path that are referenced or
		/// child members, in the order the dependencies first use them.
		/// </summary>
		private string[] GetReferencedObjects(ObjectPath[] dependencies)
		{
			var referenceList = new List<string>();
			foreach (var dependency in dependencies)
			{
				if (MatchesPath(dependency) &&
				    dependency.Nodes.Count > _ObjectPath.Length)
				{
					if (dependency.Nodes[_ObjectPath.Length].MemberType == MemberType.Referenced ||
					    dependency.Nodes[_ObjectPath.Length].MemberType == MemberType.Child)
					{
						if (!referenceList.Contains(dependency.Nodes[_ObjectPath.Length].Name))
							referenceList.Add(dependency.Nodes[_ObjectPath.Length].Name);
					}
				}
			}

			return referenceList.ToArray();
		}

		/// <summary>
		/// Only positions 1 onward are compared, because every dependency path starts at the same
		/// base object.
		/// </summary>
		private bool MatchesPath(ObjectPath path)
		{
			if (_ObjectPath.Length > path.Nodes.Count) return false;

			for (var i = 1; i < _ObjectPath.Length; i++)
			{
				if (_ObjectPath[i] != path.Nodes[i].Name) return false;
			}

			return true;
		}

		private void ProcessReferencedObjects(ObjectPath[] dependencies)
		{
			var referenced = GetReferencedObjects(dependencies);
			foreach (var reference in referenced)
			{
				// The new object's path is this path plus the reference name, e.g. {"Order",
				// "Customer"}.
				var tempReferenced = new List<string>(_ObjectPath) { reference };
				QueryDataObject referencedObject;
				var refIndex = Meta.GetReferencedIndex(reference);
				if (refIndex >= 0)
				{
					referencedObject = new QueryDataObject(
						Meta.Referenced[reference],
						dependencies,
						tempReferenced.ToArray())
					{
						Parent = this
					};
					_Referenced[refIndex] = referencedObject;
				}
				else
				{
					// A name that is not a referenced member is accepted only as this meta's
					// parent, by name or as "__Parent"; the parent becomes a temporary object that
					// is not stored in _Referenced.
					if (_Meta.Parent != null && (_Meta.Parent.Name == reference || reference == "__Parent"))
					{
						referencedObject = new QueryDataObject(Meta.Parent, dependencies, tempReferenced.ToArray())
						{
							_IsTempParent = true
						};
						Parent = referencedObject;
					}
					else
						throw new CPException(string.Format(Localizable.Messages.ObjectP0IsNotRelatedToP1.Text, Meta.Name,
							reference));
				}
			}
		}

		/// <summary>
		/// Returns the first dependency whose node just below this path carries the element name,
		/// so that dependency's position is also the column position in the row.
		/// </summary>
		private int GetElementIndexInDependencies(ObjectPath[] dependencies, string elementName)
		{
			for (var i = 0; i < dependencies.Length; i++)
			{
				var path = dependencies[i];
				if (MatchesPath(path) && path.Nodes.Count > _ObjectPath.Length &&
				    path.Nodes[_ObjectPath.Length].Name == elementName) return i;
			}

			return -1;
		}

		public void AddChild(int childIndex, QueryDataObject child)
		{
			if (_Children[childIndex] == null)
				_Children[childIndex] = new List<QueryDataObject>();

			_Children[childIndex].Add(child);

			child.Parent = this;
		}

		/// <summary>
		/// The copy shares the meta, path and element map but gets empty value arrays of the same
		/// length, so the reader can fill each row without touching the template.
		/// </summary>
		public QueryDataObject Clone()
		{
			var clone = new QueryDataObject
			{
				DependencyList = DependencyList,
				_ElementIndexMap = _ElementIndexMap,
				_ObjectPath = _ObjectPath,
				_Meta = _Meta,
				_Referenced = new QueryDataObject[_Meta.Referenced.Count],
				_Children = new List<QueryDataObject>[_Meta.Children.Count]
			};

			// A temporary parent is copied along so the clone can still reach its parent values
			// once a row is assigned.
			if (Parent != null && ((QueryDataObject) Parent)._IsTempParent)
			{
				var tempParent = ((QueryDataObject) Parent).Clone();
				tempParent._IsTempParent = true;
				if (tempParent.ValueArray != null)
				{
					tempParent._ValueArray = new object[tempParent.ValueArray.Length];
				}

				clone.Parent = tempParent;
			}

			// Don't expand out the temp parent
			if (!_IsTempParent)
			{
				for (var i = 0; i < _Referenced.Length; i++)
				{
					if (_Referenced[i] != null) clone.SetReferenced(i, _Referenced[i].Clone());
				}
			}

			if (ValueArray != null)
			{
				clone._ValueArray = new object[ValueArray.Length];
			}

			return clone;
		}

		internal void SetReferenced(int i, QueryDataObject referenced)
		{
			referenced.Parent = this;
			_Referenced[i] = referenced;
		}

		/// <summary>
		///     Whether the referenced object at the given index is not set.
		/// </summary>
		/// <param name="referencedIndex"></param>
		/// <returns></returns>
		public bool IsReferencedNull(int referencedIndex) => _Referenced[referencedIndex] == null;

		/// <summary>
		///     Meta Object that contains meta for this rule object and points to
		///     rule objects this one is connected to.
		/// </summary>
		public IMetaObject Meta
		{
			get => _Meta;
			set => _Meta = value;
		}

		/// <summary>
		///     Gets the value of an element based on its element index,
		///     converted to the element's data type.
		/// </summary>
		/// <param name="elementIndex"></param>
		/// <returns></returns>
		public object GetValue(int elementIndex)
		{
			// Negative indexes are not checked here and fail on the array access instead.
			if (elementIndex >= Meta.Elements.Count) throw new ArgumentOutOfRangeException();

			// Elements that no dependency uses, and objects with no row yet, read as null rather
			// than failing.
			if (_ElementIndexMap[elementIndex] == -1 || _ValueArray == null) return null;

			var value = ValueArray[_ElementIndexMap[elementIndex]];
			var destinationType = _Meta.Elements[elementIndex].Type;

			if (value == null) return null;
			if (value.GetType() == destinationType) return value;

			if (destinationType == typeof(string))
				return value.ToString();

			// Blank strings read as null for every non-string type, before a conversion could fail
			// on them.
			if (value is string valueAsString && string.IsNullOrWhiteSpace(valueAsString))
				return null;

			if (destinationType == typeof(bool))
				return ValueConverter.ConvertBoolean(value);

			// Conversion failures are raised again as a RuleQueryException that names the element,
			// the value and the target data type.
			try
			{
				var val = Convert.ChangeType(value, destinationType);

				return val;
			}
			catch (Exception ex)
			{
				throw new RuleQueryException(
					string.Format(Localizable.Messages.ElementP0CannotConvertP1ToDataTypeP2.Text, Meta.Elements[elementIndex],
						value, destinationType.GetDataTypeForNetType()), ex);
			}
		}

		/// <summary>
		///     Get the value of an element based on its element index
		/// </summary>
		/// <param name="elementIndex"></param>
		/// <returns></returns>
		public object this[int elementIndex]
		{
			get => GetValue(elementIndex);
			set => SetValue(elementIndex, value);
		}

		/// <summary>
		///     Set the value of an element based on its element index
		/// </summary>
		/// <param name="elementIndex"></param>
		/// <param name="val"></param>

		public void SetValue(int elementIndex, object val)
		{
			if (elementIndex >= Meta.Elements.Count) throw new ArgumentOutOfRangeException();
			// The array is sized to the dependency count so that it lines up with the element map.
			if (_ValueArray == null) _ValueArray = new object[DependencyList.Length];

			// Writing needs a column slot, so unmapped elements throw here while reads of them
			// just return null.
			if (_ElementIndexMap[elementIndex] == -1)
				throw new RuleQueryException(string.Format(Localizable.Messages.ElementP0WasNotUsedInAnyExpression.Text,
					Meta.Elements[elementIndex]));

			ValueArray[_ElementIndexMap[elementIndex]] = val;
		}

		/// <summary>
		///     Get a collection of data objects connected to this data object via the child
		///     at the given index.
		/// </summary>
		/// <param name="childIndex"></param>
		/// <returns></returns>
		public System.Collections.IEnumerable GetChild(int childIndex) => _Children[childIndex] ??
		                                                                  (_Children[childIndex] =
			                                                                  new List<QueryDataObject>());

		/// <summary>
		///     Retrieve a data object connected to this data object via the referenced object
		///     at the given index, or the referenced meta's null object if it is not set.
		/// </summary>
		/// <param name="referencedIndex"></param>
		/// <returns></returns>
		public IDataObject GetReferenced(int referencedIndex)
		{
			var referenced = _Referenced[referencedIndex];
			return referenced ?? Meta.Referenced[referencedIndex].NullObject;
		}

		public IDataObject Parent { get; set; }
	}
}
