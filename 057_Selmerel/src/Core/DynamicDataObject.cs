/*
 * Wraps a CDataObject and exposes its meta members by name: scalar elements, referenced single
 * objects and child collections. Access works through `dynamic` (via GetMetaObject), the string
 * indexer, Get/Set, and TryGetMember/TrySetMember. Name lookup always tries elements, then
 * referenced, then children, so the first list containing the name wins. The class also writes
 * Python class stubs that mirror the meta tree. It also turns an object tree into a recursive
 * AgentStateData snapshot.
 */
using System.Collections;
using System.ComponentModel;
using System.Dynamic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Core
{
    [TypeDescriptionProvider(typeof(DataObjectTypeDescriptionProvider))]
    public class DynamicDataObject : DynamicObject, IDynamicMetaObjectProvider
    {
        private readonly CDataObject _dataObject;

        public DynamicDataObject(CDataObject dataObject)
        {
            // A null data object is rejected here, so every other member can use _dataObject
            // without checking.
            _dataObject = dataObject ?? throw new ArgumentNullException(nameof(dataObject));
        }

        public DynamicDataObject(IMetaObject meta) : this(new CDataObject(meta))
        {
        }

        /// <summary>
        /// Get and Set are name-based wrappers over the indexer, with the same exceptions.
        /// </summary>
        public object Get(string name)
        {
            return this[name];
        }

        public void Set(string name, object value)
        {
            this[name] = value;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            bool success = TryGetResult(binder.Name, out var methodResult);
            result = methodResult;
            return success;
        }

        /// <summary>
        /// This method is shared by TryGetMember and the indexer getter. It returns false only when
        /// the name is in none of the three meta lists.
        /// </summary>
        private bool TryGetResult(string name, out object result)
        {
            var elementIndex = _dataObject.Meta.GetElementIndex(name);
            if (elementIndex != -1)
            {
                result = _dataObject.GetValue(elementIndex);
                return true;
            }

            var referencedIndex = _dataObject.Meta.GetReferencedIndex(name);
            if (referencedIndex != -1)
            {
                // Reading an empty reference has a side effect. A new blank CDataObject of the
                // referenced meta is created and stored, so later reads return that same object.
                var referenced = (CDataObject)_dataObject.GetReferencedOrNull(referencedIndex);
                if (referenced == null)
                {
                    referenced = new CDataObject(_dataObject.Meta.Referenced[referencedIndex]);
                    _dataObject.SetReferenced(referenced, referencedIndex);
                }

                result = new DynamicDataObject(referenced);
                return true;
            }
            
            var childIndex = _dataObject.Meta.GetChildIndex(name);
            if (childIndex != -1)
            {
                // Each read creates a new collection wrapper, but all of them share the parent's
                // one child list.
                result = new DynamicDataCollection(_dataObject, childIndex);
                return true;
            }

            result = null;
            return false;
        }
        
        public object this[string memberName]
        {
            get
            {
                if (!TryGetResult(memberName, out object result))
                    throw new KeyNotFoundException($"Member '{memberName}' not found.");

                return result;
            }
            set
            {
                var elementIndex = _dataObject.Meta.GetElementIndex(memberName);
                if (elementIndex != -1)
                {
                    // Python.NET objects can only be read while holding the GIL. Only Python ints
                    // and strings are converted, to int and string; any other Python type throws,
                    // and non-Python values are stored as given.
                    if (value is global::Python.Runtime.PyObject)
                    {
                        using (global::Python.Runtime.Py.GIL())
                        {
                            if (value is global::Python.Runtime.PyInt)
                            {
                                value = ((global::Python.Runtime.PyObject)value).As<int>();
                            }
                            else if (value is global::Python.Runtime.PyString)
                            {
                                value = ((global::Python.Runtime.PyObject)value).As<string>();
                            }
                            else
                                throw new Exception($"Cannot store this python type in Member '{memberName}'");
                        }
                    }

                    _dataObject.SetValue(elementIndex, value);
                    return;
                }

                var referencedIndex = _dataObject.Meta.GetReferencedIndex(memberName);
                if (referencedIndex != -1)
                {
                    // References accept a wrapper, a raw CDataObject or null; any other value is
                    // ignored without an error.
                    if (value is DynamicDataObject dynamicReferenced)
                    {
                        _dataObject.SetReferenced(dynamicReferenced._dataObject, referencedIndex);
                    }
                    else if (value is CDataObject cDataObjectReferenced)
                    {
                        _dataObject.SetReferenced(cDataObjectReferenced, referencedIndex);
                    }
                    else if (value == null)
                    {
                        _dataObject.SetReferenced(null, referencedIndex);
                    }
                    return;
                }

                // Child collections cannot be replaced through the indexer, so child names end up
                // here with unknown names.
                throw new KeyNotFoundException($"Member '{memberName}' not found.");
            }
        }

        /// <summary>
        /// Unlike the indexer, this stores element values without Python conversion and returns
        /// false instead of throwing when the name is neither an element nor a reference. For
        /// references it ignores unsupported values and still returns true.
        /// </summary>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            var elementIndex = _dataObject.Meta.GetElementIndex(binder.Name);
            if (elementIndex != -1)
            {
                _dataObject.SetValue(elementIndex, value);
                return true;
            }

            var referencedIndex = _dataObject.Meta.GetReferencedIndex(binder.Name);
            if (referencedIndex == -1) 
                return false;

            if (value is DynamicDataObject r)
            {
                _dataObject.SetReferenced(r._dataObject, referencedIndex);
            }
            else if (value is CDataObject cDataObjectReferenced)
            {
                _dataObject.SetReferenced(cDataObjectReferenced, referencedIndex);
            }
            else if (value == null)
            {
                _dataObject.SetReferenced(null, referencedIndex);
            }

            return true;
        }

        /// <summary>
        /// Lists names in the same order as DataObjectMetaObject.GetDynamicMemberNames: elements,
        /// then referenced, then children.
        /// </summary>
        public override IEnumerable<string> GetDynamicMemberNames()
        {
            var members = new List<string>();
            for (var i = 0; i < _dataObject.Meta.Elements.Count; i++)
            {
                var element = _dataObject.Meta.Elements[i];
                members.Add(element.Name);
            }

            for (var i = 0; i < _dataObject.Meta.Referenced.Count; i++)
            {
                var referenced = _dataObject.Meta.Referenced[i];
                members.Add(referenced.Name);
            }

            for (var i = 0; i < _dataObject.Meta.Children.Count; i++)
            {
                var child = _dataObject.Meta.Children[i];
                members.Add(child.Name);
            }

            return members;
        }

        /// <summary>
        /// Returning DataObjectMetaObject means `dynamic` access is bound by that class, using
        /// index-based calls for elements.
        /// </summary>
        public DynamicMetaObject GetMetaObject(Expression parameter)
        {
            return new DataObjectMetaObject(parameter, this, _dataObject.Meta);
        }

        public CDataObject UnderlyingObject => _dataObject;
        
        
        /// <summary>
        /// Maps "String" to "str" and otherwise only removes spaces, so "Date Time" becomes
        /// "DateTime".
        /// </summary>
        private string ToPythonDataType(string dataType)
        {
            if (dataType == "String")
                return "str";

            return dataType.Replace(" ", "");
        }

        /// <summary>
        /// Writes a Python list-wrapper stub named after the item type, so "Order" gives class
        /// OrderList with indexed access, append, CreateNew and ToAiDataResult.
        /// </summary>
        public string CollectionStub(string type)
        {
            var sb = new StringBuilder();
            sb.AppendLine($@"class {type}List:
    def __init__(self): ...

    def __getitem__(self, index : int) -> {type}:
        return self.data[index]

    def __setitem__(self, index : int, value : {type}):
        self.data[index] = value

    def __len__(self) -> None:
        return len(self.data)

    def append(self, value : {type}) -> None:
        self.data.append(value)

    def CreateNew(self) -> {type}:...

    def ToAiDataResult(self) -> AiDataResult:...

    def __repr__(self):
        return repr(self.data)");
            return sb.ToString();
        }
        
        /// <summary>
        /// Recursive. Referenced and child classes (with their List stubs) are written before the
        /// class that uses them, so every name is defined before use. CreatedClasses is shared
        /// through the recursion so names stay unique, and finalName reports the name actually
        /// chosen so the caller can refer to it.
        /// </summary>
        public string ToPythonClass(out string finalName, IMetaObject meta = null, bool isCollection = false, List<string> CreatedClasses = null)
        {
            if (CreatedClasses == null)
            {
                CreatedClasses = new List<string>();
            }

            if (meta == null)
            {
                meta = UnderlyingObject.Meta;
            }

            var className = meta.Name.Replace(" ", "");
            var classNameCounter = 1;

            // Repeated names get a counter suffix: a second "Customer" becomes Customer1, and a
            // third becomes Customer2.
            while (CreatedClasses.Contains(className))
            {
                className = $"{meta.Name.Replace(" ", "")}{classNameCounter++}";
            }

            CreatedClasses.Add(className);

            var sb = new StringBuilder();

            var referencedClasses = new List<string>();

            foreach (var referenced in meta.Referenced.OfType<IMetaObject>())
            {
                sb.AppendLine(
                    ToPythonClass(out var expanded_name, referenced, false, CreatedClasses)
                );

                // Names are recorded in enumeration order, so the i-th referenced meta matches
                // referencedClasses[i] in the loop below.
                referencedClasses.Add(expanded_name);
            }

            var childClasses = new List<string>();

            foreach (var child in meta.Children.OfType<IMetaObject>())
            {
                sb.AppendLine(
                    ToPythonClass(out var expanded_name, child, true, CreatedClasses)
                );

                sb.AppendLine(
                    CollectionStub(expanded_name)
                );

                childClasses.Add(expanded_name);
            }

            // The class body is indented with tabs; each element becomes a typed attribute with
            // the default from GetPythonTypeInfo.
            sb.AppendLine($"class {className}:");
            sb.AppendLine($"\tdef __init__(self) -> None :");

            foreach (var element in meta.Elements.OfType<IMetaElement>())
            {
                var elementName = element.Name.Replace(" ", "");
                var (pyType, initValue) = GetPythonTypeInfo(element);
                sb.AppendLine($"\t\tself.{elementName}: {pyType} = {initValue}");
            }

            var i = 0;

            // Uses the same OfType enumeration as the generating loop above, so i lines up with
            // the class name recorded for each reference.
            foreach (var referenced in meta.Referenced.OfType<IMetaObject>())
            {
                sb.AppendLine($"\t\tself.{referenced.Name.Replace(" ", "")} = {referencedClasses[i]}()");
                i++;
            }

            i = 0;

            foreach (var child in meta.Children.OfType<IMetaObject>())
            {
                // Each child attribute is set to a new instance of the generated List stub, not of
                // the item class.
                sb.AppendLine($"\t\tself.{child.Name.Replace(" ", "")} = {childClasses[i]}List()");
                i++;
            }

            finalName = className;
            return sb.ToString();
        }

        // Helper function to map DataTypes to Python types and initial values
        private static (string PythonType, string InitValue) GetPythonTypeInfo(IMetaElement element)
        {
            // Date and Guid are both written as str with an empty-string default; any other
            // DataType becomes object with None.
            return element.DataType switch
            {
                DataType.Boolean => ("bool", "False"),
                DataType.Integer => ("int", "0"),
                DataType.Real => ("float", "0.0"),
                DataType.String => ("str", "\"\""),
                DataType.Date => ("str", "\"\""),
                DataType.Guid => ("str", "\"\""),
                _ => ("object", "None") // Fallback for unknown types
            };
        }

        /// <summary>
        /// GetValue and SetValue are the targets of DataObjectMetaObject's compiled element access;
        /// SetValue returns the value so the dynamic assignment has its result.
        /// </summary>
        public object GetValue(int elementIndex)
        {
            return _dataObject.GetValue(elementIndex);
        }

        public object SetValue(int elementIndex, object value)
        {
            _dataObject.SetValue(elementIndex, value);

            return value;
        }
        

        public AgentStateData ToSerializableState()
        {
            return ConvertDataObjectToStateObject(UnderlyingObject);
        }

        /// <summary>
        /// Recurses through referenced objects and child items. A null input gives an
        /// AgentStateData with no name set and nothing added, which is how an empty reference slot
        /// shows up in the snapshot.
        /// </summary>
        public AgentStateData ConvertDataObjectToStateObject(IDataObject dataObject)
        {
            var stateObject = new AgentStateData();

            if (dataObject == null)
                return stateObject;

            stateObject.Name = dataObject.Meta.Name;

            for (int i = 0; i < dataObject.Meta.Elements.Count; i++)
            {
                var element = dataObject.Meta.Elements[i];

                // Null element metas are skipped; a stored null value is kept as a null string,
                // and anything else is recorded as its ToString text.
                if (element == null) continue;
                stateObject.Fields.Add(new KVPair()
                {
                    Key = element.Name, Value = dataObject[i]?.ToString()
                });
            }

            for (int i = 0; i < dataObject.Meta.Referenced.Count; i++)
            {
                var referenced = dataObject.GetReferenced(i);
                var refStateObject = ConvertDataObjectToStateObject(referenced);
                stateObject.Referenced.Add(refStateObject);
            }

            for (int i = 0; i < dataObject.Meta.Children.Count; i++)
            {
                var child = dataObject.Meta.Children[i];
                var childCollection = new AgentStateCollection();
                
                // If a child meta is null the collection has no name, but its items are still
                // converted and added.
                if (child != null)
                {
                    childCollection.Name = child.Name;
                }

                foreach (var item in dataObject.GetChild(i).OfType<IDataObject>())
                {
                    var childState = ConvertDataObjectToStateObject(item);
                    childCollection.Data.Add(childState);
                }

                stateObject.Children.Add(childCollection);
            }

            return stateObject;
        }
    }
}
