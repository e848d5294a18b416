/*
 * Extension methods that read, write, copy, search and describe tree-shaped data objects. Each
 * object's meta object lays out its members as indexed elements, single referenced objects and
 * child collections. Most methods turn a name into an index through the meta lists and then call
 * the object's index-based accessors. When a required name is missing they throw CPException with
 * a localized message, while the "Safe" and "OrNull" variants return null or skip instead.
 * Recursive helpers walk the same three member kinds to count nodes, clear messages, test values,
 * fill defaults and copy trees. Other helpers map elements onto CLR properties by name, test
 * reflected types for serializability, and render records as JSON or an HTML table row.
 */
using Selmerel.Core.Localization;
using Selmerel.Localization;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Reflection.Metadata.Ecma335;
using System.Runtime.Serialization;
using System.Text;
using System.Text.Json.Serialization;
using System.Xml;
namespace Selmerel.Core
{
    public static class ObjectExtensionMethods
    {
        /// <summary>
        /// Delegates to ObjectPath.GetValue, so the path rules and any failures come from
        /// ObjectPath.
        /// </summary>
        public static object GetValue(this IDataObject obj, ObjectPath path)
        {
            return path.GetValue(obj);
        }

        /// <summary>
        /// Only paths whose IsElement is true are accepted; anything else throws before any object
        /// is touched. The walk then starts at node 1, so the node at index 0 is never inspected
        /// here.
        /// </summary>
        public static void SetValue(this IEditableObject obj, ObjectPath path, object value)
        {
            if (!path.IsElement)
                throw new CPException(string.Format(Localizable.Messages.PathP0DoesNotEvaluateToAnElement.Text, path));
            SetValue(obj, path, value, 1);
        }
        /// <summary>
        /// Set value for a given path.
        /// </summary>
        /// <param name="obj">Root object</param>
        /// <param name="path">Path for value</param>
        /// <param name="value">Value to set</param>
        /// <param name="startAt">Represents previously processed nodes of a path</param>
        private static void SetValue(IEditableObject obj, ObjectPath path, object value, int startAt)
        {
            // Each call handles one node and recurses with startAt+1. The walk ends when an
            // Element node writes the value, or when a missing parent or a Messages node stops it
            // without writing.
            var node = path.Nodes[startAt];
            switch (node.MemberType)
            {
                case MemberType.Referenced:
                    
                    IEditableObject  referencedObject;
                    // A missing referenced object is created from the meta's referenced entry,
                    // with obj passed to the constructor, and stored in its slot before
                    // descending. This means setting a deep path builds any absent intermediate
                    // objects. A name not in Referenced makes IsReferencedNull throw.
                    if (IsReferencedNull(obj, node.Name))
                    {
                        int refInd = obj.Meta.GetReferencedIndex(node.Name);
                        referencedObject = new CDataObject(obj.Meta.GetReferencedAt(refInd), obj);
                        obj.SetReferenced(referencedObject, refInd);
                    }
                    else
                    {
                        referencedObject = (IEditableObject) GetReferenced(obj, node.Name);
                    }
                    SetValue(referencedObject, path, value, startAt+1);
                    break;
                case MemberType.Parent:
                    var parentObject = (IEditableObject) obj.Parent;
                    // With no parent object the value is dropped silently rather than raising an
                    // error.
                    if(parentObject == null) return;
                    SetValue(parentObject, path, value, startAt+1);
                    break;
                case MemberType.Element:
                    // node.Index is the element position within the object reached through the
                    // preceding nodes.
                    obj.SetValue(node.Index, value);
                    break;
                // Messages nodes and unknown member types end the walk without writing anything.
                case MemberType.Messages:
                default:
                    break;
            }
        }

        /// <summary>
        /// Unlike GetValue(string), a missing element name yields null instead of throwing, so a
        /// null result can mean either an absent element or a stored null.
        /// </summary>
        public static object GetValueSafe(this IDataObject obj, string elementName)
        {
            var index = obj.Meta.Elements.IndexOf(elementName);
            if (index < 0) return null;
            return obj.GetValue(index);
        }

        /// <summary>
        /// A missing element name is ignored and nothing is written.
        /// </summary>
        public static void SetValueSafe(this IEditableObject obj, string elementName, object value)
        {
            var index = obj.Meta.Elements.IndexOf(elementName);
            if (index >= 0) obj.SetValue(index, value);
        }

        /// <summary>
        /// Throws CPException naming the member and the object's meta when childName is not a
        /// referenced member.
        /// </summary>
        public static IDataObject GetReferenced(this IDataObject obj, string childName)
        {
            var ind = GetReferencedIndex(obj, childName);
            return obj.GetReferenced(ind);
        }

        /// <summary>
        /// An empty slot gives null instead of an exception; the index itself must still be valid
        /// for the object.
        /// </summary>
        public static IDataObject GetReferencedOrNull(this IDataObject obj, int referencedIndex)
        {
            return !obj.IsReferencedNull(referencedIndex) ? obj.GetReferenced(referencedIndex) : null;
        }

        /// <summary>
        /// Resolves the name through Meta.GetReferencedIndex and returns null both for an unknown
        /// name and for an empty slot.
        /// </summary>
        public static IDataObject GetReferencedOrNull(this IDataObject obj, string referencedName)
        {
            var ind = obj.Meta.GetReferencedIndex(referencedName);
            if (ind < 0) return null;
            return obj.GetReferencedOrNull(ind);
        }

        private static int GetReferencedIndex(IDataObject obj, string childName)
        {
            // Shared by GetReferenced and IsReferencedNull so that both fail with the same
            // localized message.
            var ind = obj.Meta.Referenced.IndexOf(childName);
            if (ind < 0)
                throw new CPException(string.Format(Localizable.Messages.MemberP0NotFoundInObjectP1.Text, childName, obj.Meta.Name));
            return ind;
        }

        public static bool IsReferencedNull(this IDataObject obj, string referencedName)
        {
            return obj.IsReferencedNull(GetReferencedIndex(obj, referencedName));
        }

        /// <summary>
        /// Looks the name up in Meta.Children and throws CPException for an unknown collection; the
        /// returned sequence is untyped and holds the child records.
        /// </summary>
        public static IEnumerable GetChild(this IDataObject obj, string childName)
        {
            var ind = obj.Meta.Children.IndexOf(childName);
            if (ind < 0)
                throw new CPException(string.Format(Localizable.Messages.CollectionP0NotFoundInObjectP1.Text, childName, obj.Meta.Name));
            return obj.GetChild(ind);
        }

        /// <summary>
        /// Climbs Parent links recursively until it reaches an object with no parent; GetTopObject
        /// below follows the same steps.
        /// </summary>
        public static IDataObject GetTop(this IDataObject obj)
        {
            if (obj.Parent != null) return GetTop(obj.Parent);
            return obj;
        }

        /// <summary>
        /// Matches by reference equality of the meta object, starting with obj itself, and returns
        /// null once the parent chain ends without a match.
        /// </summary>
        public static IDataObject GetAncestor(this IDataObject obj, IMetaObject ancestorMeta)
        {
            if (obj.Meta == ancestorMeta) return obj;
            if (obj.Parent == null) return null;
            return GetAncestor(obj.Parent, ancestorMeta);
        }

        /// <summary>
        /// Joins meta names from the top down with dots. For example, an object of meta "C" under
        /// "B" under root "A" gives "A.B.C".
        /// </summary>
        public static string CreatePathString(this IDataObject obj)
        {
            if (obj.Parent == null) return obj.Meta.Name;
            return CreatePathString(obj.Parent) + "." + obj.Meta.Name;
        }

        /// <summary>
        /// Counts this object, every non-null referenced subtree and every record in each child
        /// collection, recursively. Example: a root with one non-null referenced leaf and a child
        /// collection of two leaf records returns 1 + 1 + 2 = 4.
        /// </summary>
        public static int GetTotalNodeCount(this IDataObject topObject)
        {
            var total = 1;
            for (var i = 0; i < topObject.Meta.Referenced.Count; ++i)
            {
                if (topObject.IsReferencedNull(i)) continue;
                total += GetTotalNodeCount(topObject.GetReferenced(i));
            }
            for (var i = 0; i < topObject.Meta.Children.Count; ++i)
            {
                total += topObject.GetChild(i).Cast<IDataObject>().Sum(GetTotalNodeCount);
            }
            return total;
        }

        /// <summary>
        /// Set values starting from given element index. If the collection values contain a
        /// value at an index, then they are applied to object otherwise nothing happens.
        /// So, for nonexistent values old ones stay.
        /// For partial reset values use <see cref="ViewModelExtensionMethods.ResetValues(IEditableObject,IReadOnlyCollection{object}, int)"/>
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="values"></param>
        /// <param name="startElementIndex"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public static void SetValues(
            this IEditableObject obj,
            IReadOnlyCollection<object> values,
            int startElementIndex = 0)
        {
            if (values == null)
                throw new ArgumentNullException();
            // Elements before startElementIndex are left alone, and values are shifted so that
            // values[0] lands at startElementIndex. Example: with startElementIndex 2, three
            // values and six elements, elements 2, 3 and 4 get values 0, 1 and 2. Element 5 keeps
            // its old value because elementIndex 3 is not below Count.
            for (int i = startElementIndex; i < obj.Meta.Elements.Count; i++)
            {
                // 24.06.19: changed to adjust indexes so that we can override them
                var elementIndex = i - startElementIndex;
                if (values.Count > elementIndex)
                    obj.SetValue(i, values.GetAt(elementIndex));
            }
        }

        /// <summary>
        /// Strict variant: an unknown element name throws CPException from GetElementIndex rather
        /// than being skipped as in SetValueSafe.
        /// </summary>
        public static void SetValue(this IEditableObject obj, string elementName, object value)
        {
            var index = GetElementIndex(obj.Meta, elementName);
            obj.SetValue(index, value);
        }

        private static int GetElementIndex(IMetaObject meta, string elementName)
        {
            var index = meta.Elements.IndexOf(elementName);
            if (index < 0)
                throw new CPException(string.Format(Localizable.Messages.ElementP0NotFoundInP1.Text, elementName, meta.Name));
            return index;
        }

        /// <summary>
        /// Strict read: an unknown element name throws, unlike GetValueSafe.
        /// </summary>
        public static object GetValue(this IDataObject obj, string elementName)
        {
            var index = GetElementIndex(obj.Meta, elementName);
            return obj.GetValue(index);
        }

        /// <summary>
        /// Works on any CLR object by reflecting a public property of that name. It returns null
        /// when no such property exists, so null does not tell a missing property from a null
        /// value.
        /// </summary>
        public static object GetValue(this object T, string elementName)
        {
            return T.GetType().GetProperty(elementName)?.GetValue(T, null);
        }
        /// <summary>
        /// The as-cast gives null for a stored value that is not a string, so non-string values
        /// never throw here.
        /// </summary>
        public static string GetString(this IDataObject obj, string elementName)
        {
            return obj.GetValue(elementName) as string;
        }

        /// <summary>
        /// A null stored value maps to DateTime.MinValue. The unboxing cast requires the stored
        /// value to be a DateTime or null; any other type throws InvalidCastException.
        /// </summary>
        public static DateTime GetDate(this IDataObject obj, string elementName)
        {
            DateTime? properValue = (DateTime?)obj.GetValue(elementName);
            if (properValue is null)
                return DateTime.MinValue;
            else
                return properValue.GetValueOrDefault();
        }

        /// <summary>
        /// Null becomes 0. The stored value must be a boxed long, because unboxing to long? fails
        /// for other numeric types such as a boxed int.
        /// </summary>
        public static long GetInteger(this IDataObject obj, string elementName)
        {
            return (long?)obj.GetValue(elementName) ?? default(long);
        }

        /// <summary>
        /// Null becomes false; as with the other typed getters, the stored value must already be a
        /// bool.
        /// </summary>
        public static bool GetBoolean(this IDataObject obj, string elementName)
        {
            return (bool?)obj.GetValue(elementName) ?? default(bool);
        }

        /// <summary>
        /// Null becomes 0.0; the stored value must be a boxed double.
        /// </summary>
        public static double GetReal(this IDataObject obj, string elementName)
        {
            return (double?)obj.GetValue(elementName) ?? default(double);
        }

        /// <summary>
        /// Set values. If the list values contain a value at an index, then they are applied to
        /// object otherwise nothing happens.
        /// So, for nonexistent values old ones stay.
        /// For partial reset values use <see cref="ViewModelExtensionMethods.ResetValues(IEditableObject, IList)"/>
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="values"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public static void SetValues(this IEditableObject obj, IList values)
        {
            if (values == null)
                throw new ArgumentNullException();
            // Element i takes values[i] while i is below values.Count. Elements past the end of
            // the list keep their previous values, and extra list items are ignored.
            for (int i = 0; i < obj.Meta.Elements.Count; i++)
            {
                if (values.Count > i)
                    obj.SetValue(i, values[i]);
            }
        }

        /// <summary>
        /// Copies element values onto a CLR object by matching each element name to a public
        /// instance property. applyTo receives the element index and decides which elements are
        /// copied. Elements with no matching property are skipped without error.
        /// </summary>
        public static void SetPropertyValues(this IDataObject dataObject, object obj, Func<int, bool> applyTo)
        {
            for (int i = 0; i < dataObject.Meta.Elements.Count; i++)
            {
                if (!applyTo(i)) continue;
                var value = dataObject.GetValue(i);
                var elementName = dataObject.Meta.Elements[i].Name;
                var prop = obj.GetType().GetProperty(elementName, BindingFlags.Instance | BindingFlags.Public);
                if (prop == null) continue;
                prop.SetPropertyValue(obj, value);
            }
        }

        /// <summary>
        /// Sets property value for given property
        /// and converts it to it's equivalent; which should be same as property type.
        /// </summary>
        /// <param name="prop">Property metadata to set value to</param>
        /// <param name="obj">Object to set the property for</param>
        /// <param name="value">Value to set</param>
        public static void SetPropertyValue(this PropertyInfo prop, object obj, object value)
        {
            // EncryptedString and FilePath properties are handled before the blank-string check,
            // so even an empty or whitespace string is wrapped and assigned to them.
            if(prop.PropertyType == typeof(EncryptedString))
            {
                SetEncryptedString(value, obj, prop);
                return;
            }
            if(prop.PropertyType == typeof(FilePath))
            {
                SetFilePath(value, obj, prop);
                return;
            }

            // A null-or-whitespace string leaves the property at its current value instead of
            // overwriting it.
            if(value is string meta && string.IsNullOrWhiteSpace(meta)) return;

            // When ValueConverter cannot convert to the property type, the property is left
            // unchanged and no error is raised.
            if (!ValueConverter.TryConvertIncomingData(value, prop.PropertyType, null, out var propValue))
            {
                return;
            }
            prop.SetValue(obj, propValue);
        }

        /// <summary>
        /// An existing EncryptedString is assigned as is; any other value is turned into text with
        /// Convert.ToString and wrapped in a new EncryptedString.
        /// </summary>
        private static void SetEncryptedString(object value, object obj, PropertyInfo prop)
        {
            prop.SetValue(obj, value is EncryptedString es ? es : new EncryptedString { Value = Convert.ToString(value) });
        }
        /// <summary>
        /// Same pattern as SetEncryptedString: a FilePath passes through, and anything else becomes
        /// the Path of a new FilePath.
        /// </summary>
        private static void SetFilePath(object value, object obj, PropertyInfo prop)
        {
            prop.SetValue(obj, value is FilePath ? value : new FilePath { Path = Convert.ToString(value) });
        }

        /// <summary>
        /// CDataObject instances supply their array through GetValueArray. Other implementations
        /// get a new array filled by index in element order.
        /// </summary>
        public static IReadOnlyCollection<object> GetValues(this IDataObject obj)
        {
            if (obj is CDataObject)
                return (obj as CDataObject).GetValueArray();
            object[] values = new object[obj.Meta.Elements.Count];
            for (int i = 0; i < obj.Meta.Elements.Count; i++)
            {
                values[i] = obj.GetValue(i);
            }
            return values;
        }

        /// <summary>
        /// Same walk as GetTop: follows Parent links until it reaches an object with none.
        /// </summary>
        public static IDataObject GetTopObject(this IDataObject obj)
        {
            if (obj.Parent != null)
                return GetTopObject(obj.Parent);

            return obj;
        }

        /// <summary>
        /// Appends obj's messages to dest without clearing dest, so calling it twice adds the
        /// messages twice. Nothing happens when HasMessages is false.
        /// </summary>
        public static void CopyMessages(this IDataObjectWithMessages obj, IDataObjectWithMessages dest)
        {
            if (!obj.HasMessages)
                return;
            foreach (var item in obj.Messages)
                dest.Messages.Add(item);
        }

        /// <summary>
        /// Clears this object's messages, then recurses into every child record and every non-null
        /// referenced object. Each nested object is cast to IDataObjectWithMessages, so a nested
        /// object that does not implement it throws InvalidCastException.
        /// </summary>
        public static void ClearMessages(this IDataObjectWithMessages obj)
        {
            obj.Messages.Clear();
            for (int i = 0; i < obj.Meta.Children.Count; i++)
            {
                foreach (var dataObject in obj.GetChild(i))
                    ((IDataObjectWithMessages)dataObject).ClearMessages();
            }
            for (int i = 0; i < obj.Meta.Referenced.Count; i++)
            {
                if (!obj.IsReferencedNull(i))
                    ((IDataObjectWithMessages)obj.GetReferenced(i)).ClearMessages();
            }
        }

        /// <summary>
        /// Only null or a zero-length string counts; a non-null value of any other type, such as 0
        /// or false, does not.
        /// </summary>
        private  static bool IsNullOrEmpty(object value)
        {
            return value == null || (value is string s && s.Length == 0);
        }

        /// <summary>
        /// Like IsNullOrEmpty, but also accepts strings made only of whitespace.
        /// </summary>
        public static bool IsNullOrWhitespace(object value)
        {
            return value == null || (value is string s && string.IsNullOrWhiteSpace(s));
        }

        /// <summary>
        /// Every value must be null, including those in nested referenced objects and child
        /// records.
        /// </summary>
        public static bool AreAllValuesNull(this IDataObject obj)
        {
            return obj.DoAllValuesMeetCondition(item => item == null);
        }

        public static bool AreAllValuesNullOrEmpty(this IDataObject obj)
        {
            return obj.DoAllValuesMeetCondition(IsNullOrEmpty);
        }

        public static bool AreAllValuesNullOrWhitespace(this IDataObject obj)
        {
            return obj.DoAllValuesMeetCondition(IsNullOrWhitespace);
        }

        /// <summary>
        /// Returns false at the first value that fails. Example: AreAllValuesNullOrEmpty on an
        /// object whose elements are all "" returns true only if every referenced object and child
        /// record below it also holds only null or "".
        /// </summary>
        public static bool DoAllValuesMeetCondition(this IDataObject obj, Predicate<object> condition)
        {
            // The condition applies to this object's own elements and to its nested objects.
            for (int i = 0; i < obj.Meta.Elements.Count; i++)
            {
                if (!condition(obj.GetValue(i)))
                    return false;
            }
            for (int i = 0; i < obj.Meta.Referenced.Count; i++)
            {
                // Nested objects are tested with the same condition that was passed.
                if (!obj.IsReferencedNull(i) && !obj.GetReferenced(i).DoAllValuesMeetCondition(condition))
                    return false;
            }
            for (int i = 0; i < obj.Meta.Children.Count; i++)
            {
                // Any child record failing the condition fails the check; an empty collection
                // passes.
                if (obj.GetChild(i).Cast<IDataObject>().Any(child => !child.DoAllValuesMeetCondition(condition)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Get this object and all referenced and children messages
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static IEnumerable<LogMessageInfo> GetMessagesDeep(this CDataObject obj)
        {
            // Runs lazily as an iterator, so nothing is read until enumeration. Messages come in
            // this order: the object's own, then referenced objects by slot, then child records
            // collection by collection.
            if (obj.HasMessages)
            {
                foreach (var msg in obj.Messages)
                    yield return msg;
            }
            for (int i = 0; i < obj.Referenced.Length; ++i)
            {
                // Referenced objects that are null or not CDataObject are skipped, and OfType
                // below likewise skips child items of other types.
                if (obj.GetReferencedOrNull(i) is CDataObject referenced)
                {
                    foreach (var msg in referenced.GetMessagesDeep())
                        yield return msg;
                }
            }
            foreach (var childList in obj.Children)
            {
                foreach (var msg in childList.OfType<CDataObject>().SelectMany(item => item.GetMessagesDeep()))
                    yield return msg;
            }
        }

        /// <summary>
        /// Places member into parent by its meta name, and a referenced slot of that name wins over
        /// a child collection of the same name. A referenced slot is overwritten, while a child
        /// collection gets the member appended. No match throws CPException.
        /// </summary>
        public static void SetMember(this CDataObject parent, IDataObject member)
        {
            // check referenced first
            int ind;
            if ((ind = parent.Meta.GetReferencedIndex(member.Meta.Name)) >= 0)
            {
                parent.SetReferenced(member, ind);
            }
            // check children
            else if ((ind = parent.Meta.GetChildIndex(member.Meta.Name)) >= 0)
            {
                parent.Children[ind].Add(member);
            }
            else throw new CPException($"{member.Meta.Name} is not a member of {parent.Meta.Name}");
        }

        public static IEditableObject GetOrCreateAncestorObject(
            this IEditableObject obj,
            IMetaObject ancestorMeta)
        {
            // Builds a new chain of parent objects upward from the meta tree, not from obj's
            // existing Parent. Example: for obj with meta C, whose meta parents are B and then A,
            // asking for A creates a new B holding obj and a new A holding that B, then returns
            // the A. Reaching a meta with no Parent before a match throws CPException.
            if (object.Equals(obj.Meta, ancestorMeta))
                return obj;

            if (obj.Meta.Parent == null)
                throw new CPException($"{ancestorMeta.Name} is not ancestor of {obj.Meta.Name}.");
            var parent = new CDataObject(obj.Meta.Parent);
            parent.SetMember(obj);
            return parent.GetOrCreateAncestorObject(ancestorMeta);
        }

        public static IEditableObject GetOrAddObjectForMeta(this IEditableObject obj, IMetaObject meta)
        {
            // if the same meta it is this object
            if (object.Equals(obj.Meta.Name, meta.Name))
                return obj;
            // look at referenced objects
            for (int i = 0; i < obj.Meta.Referenced.Count; i++)
            {
                // Returns the first non-null referenced object with the requested meta; otherwise
                // the ancestor chain is used.
                if (!obj.IsReferencedNull(i))
                {
                    var referencedObj = (IEditableObject)obj.GetReferenced(i);
                    if (referencedObj != null && object.Equals(referencedObj.Meta.Name, meta.Name))
                        return referencedObj;
                }
            }
            return obj.GetOrCreateAncestorObject(meta);
        }

        /// <summary>
        /// Builds a new CDataObject tree with the same meta. Element values are set one by one,
        /// each non-null referenced object and each child record is deep-copied recursively, and
        /// messages are appended at the end.
        /// </summary>
        public static CDataObject DeepCopy(this IDataObject qro)
        {
            var objCopy = new CDataObject(qro.Meta);
            // copy element values
            for (int i = 0; i < qro.Meta.Elements.Count; i++)
            {
                objCopy.SetValue(i, qro.GetValue(i));
            }
            // copy referenced
            for (int i = 0; i < qro.Meta.Referenced.Count; i++)
            {
                if (!qro.IsReferencedNull(i))
                {
                    var refCopy = qro.GetReferenced(i).DeepCopy();
                    objCopy.SetReferenced(refCopy, i);
                }
            }
            // copy children
            for (int i = 0; i < qro.Meta.Children.Count; i++)
            {
                // A null child collection is skipped, leaving the copy's collection as the
                // constructor created it.
                if (qro.GetChild(i) == null)
                    continue;
                var childCopies = qro.GetChild(i).Cast<IDataObject>().Select(child => child.DeepCopy());
                foreach (var childCopy in childCopies)
                {
                    // Child copies get the new parent before they are added; referenced copies
                    // above are stored with SetReferenced only.
                    childCopy.Parent = objCopy;
                    objCopy.Children[i].Add(childCopy);
                }
            }
            if (qro is IDataObjectWithMessages withMsg && withMsg.HasMessages)
                objCopy.Messages.AddRange(withMsg.Messages);
            return objCopy;
        }

        /// <summary>
        /// Searches for a value by element name and returns the first non-null value found. It
        /// checks this object's own element first, then child records depth-first, then referenced
        /// objects. A match on an own element comes back unconverted, but a direct match on a child
        /// or referenced object is converted with ToString. Example: an object without RequestType
        /// whose first child record holds RequestType 5 returns "5".
        /// </summary>
        public static object GetValueEx(this IDataObject obj, string elementName)
        {
            // Say, 'NApiLog.RequestType' is to be accessed as 'RequestType',
            // so we need to look into children
            var value = obj.GetValueSafe(elementName);
            if (value != null) 
                return value;

            var count = 0;
            // Children may be null here, so the count defaults to 0 and the loop is skipped.
            if (obj.Meta.Children?.Count > 0)
                count = obj.Meta.Children.Count;

            for (int i = 0; i < count; i++)
            {
                var childObj = (obj.GetChild(i));
                if (childObj is not null)
                {
                    foreach (IDataObject x in childObj)
                    {
                        value = x.GetValueSafe(elementName)?.ToString();
                        if (value is not null) break;
                        // If a record lacks the element itself, its own descendants are searched
                        // before moving to the next record.
                        value = x.GetValueEx(elementName);
                        if (value is not null) break;
                    }
                }
                if(value is not null) break;
            }
            if (value is not null) return value;

            count = 0;
            if (obj.Meta.Referenced.Count > 0)
                count = obj.Meta.Referenced.Count;
            for (int i = 0; i < count; i++)
            {
                // Each referenced object is checked directly, then through its own GetValueEx
                // search, before the next slot is tried.
                var referenceObj = obj.GetReferenced(i);
                if(referenceObj is not null)
                    value = referenceObj.GetValueSafe(elementName)?.ToString() ?? referenceObj.GetValueEx(elementName);

                if (value is not null) break;
            }
            return value;
        }
        /// <summary>
        /// Flattens into one list the element definitions of this meta, then recursively those of
        /// its child metas, then those of its referenced metas. Elements appearing in several metas
        /// are listed each time.
        /// </summary>
        public static List<object> GetAllFields(this IMetaObject obj)
        {
            var allFields = new List<object>();

            foreach (var element in obj.Elements)
            {
                allFields.Add(element);
            }

            foreach (var child in obj.Children)
            {
                allFields.AddRange(child.GetAllFields());
            }

            foreach (var referenced in obj.Referenced)
            {
                allFields.AddRange(referenced.GetAllFields());
            }

            return allFields;
        }

        /// <summary>
        /// Only elements whose definition implements IHasDefaultValue are touched. A null or
        /// empty-string value is replaced by DefaultValue, while whitespace or any other value is
        /// kept.
        /// </summary>
        public static void SetDefaultValuesWhenNull(this IEditableObject dest, bool recursive = true)
        {
            for(var i = 0; i < dest.Meta.Elements.Count; ++i)
            {
                if (!(dest.Meta.Elements[i] is IHasDefaultValue withDefaultValue)) continue;
                if(dest.GetValue(i) is null or string {Length:0})
                    dest.SetValue(i, withDefaultValue.DefaultValue);
            }

            // Nested calls use the default recursive=true, so when recursion is on, every level
            // below is filled.
            if (!recursive) return;

            for (var i = 0; i < dest.Meta.Referenced.Count; ++i)
            {
                if (dest.IsReferencedNull(i)) continue;
                ((IEditableObject)dest.GetReferenced(i)).SetDefaultValuesWhenNull();
            }

            for (var i = 0; i < dest.Meta.Children.Count; ++i)
            {
                foreach (var obj in dest.GetChild(i))
                    ((IEditableObject)obj).SetDefaultValuesWhenNull();
            }

        }

        /// <summary>
        /// With includeNullValues false, elements whose value is null are left out rather than
        /// written as JSON null.
        /// </summary>
        public static string ToJson(this IDataObject record, bool setDefaultsForNullValues = false, bool isIndented = false, bool writeDescendents = true, bool includeNullValues = true)
        {
            // A null record gives an empty string rather than "null" or an exception.
            if (record == null)
                return string.Empty;
            using var stringWriter = new StringWriter();
            using var jsonWriter = new JsonTextWriter(stringWriter);
            if (isIndented)
                jsonWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
            // writeDescendents is passed only to JsonDataWriter; the null-exempting writer is
            // created without it.
            var dataWriter = includeNullValues ? new JsonDataWriter(writeDescendents: writeDescendents) : new JsonDataWriterExemptingNulls();
            // Defaults are written into the record itself before serializing, so the caller's
            // object is changed. This happens only when the record is an IEditableObject.
            if (record is IEditableObject eObj && setDefaultsForNullValues)
                eObj.SetDefaultValuesWhenNull();
            dataWriter.Write(jsonWriter, record);
            // Flush pushes buffered JSON into the StringWriter before its text is read.
            jsonWriter.Flush();
            stringWriter.Close();
            return stringWriter.GetStringBuilder().ToString();
        }

        /// <summary>
        /// Copies data by name from source object to dest.
        /// If some elements in source are not in dest they are skipped.
        /// This method does not remove any links, so dest links stay but are muted by their names.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="dest"></param>
        public static void CopyByName(this IDataObject source, IEditableObject dest, bool deepCopy)
        {
            // Elements are matched by name. Source elements missing from dest are skipped, and
            // dest elements missing from source keep their values.
            for (int elInd = 0; elInd < source.Meta.Elements.Count; elInd++)
            {
                var element =  source.Meta.GetElementAt(elInd);
                int destInd = dest.Meta.GetElementIndex(element.Name);
                if (destInd >= 0)
                    dest.SetValue(destInd, source.GetValue(elInd));
            }
            // Without deepCopy, referenced objects and child collections in dest are left as they
            // are.
            if (deepCopy)
            {
                for (int refInd = 0; refInd < source.Meta.Referenced.Count; ++refInd)
                {
                    var reference =  source.Meta.GetReferencedAt(refInd);
                    int destRefInd = dest.Meta.GetReferencedIndex(reference.Name);
                    // A null source reference clears the dest slot when the name exists in dest.
                    if (source.IsReferencedNull(refInd) && destRefInd >= 0)
                    {
                        dest.SetReferenced(null, destRefInd);
                    }
                    else if(destRefInd >= 0)
                    {
                        // A fresh object of dest's referenced meta receives the copy, so any
                        // existing referenced object in dest is replaced rather than updated.
                        var copyObj = new CDataObject(dest.Meta.GetReferencedAt(destRefInd));
                        source.GetReferenced(refInd).CopyByName(copyObj, deepCopy);
                        dest.SetReferenced(copyObj, destRefInd);
                    }
                }
                for (int childInd = 0; childInd < source.Meta.Children.Count; ++childInd)
                {
                    var child =  source.Meta.GetChildAt(childInd);
                    int destChildInd = dest.Meta.GetChildIndex(child.Name);
                    // The dest collection is emptied and refilled with new objects of dest's child
                    // meta, one per source record in source order. The collection must be an IList
                    // for Clear and Add to work.
                    if(destChildInd >= 0)
                    {
                        ((IList)dest.GetChild(destChildInd)).Clear();
                        foreach (IDataObject item in source.GetChild(childInd))
                        {
                            var copyObj = new CDataObject(dest.Meta.GetChildAt(destChildInd));
                            item.CopyByName(copyObj, deepCopy);
                            ((IList)dest.GetChild(destChildInd)).Add(copyObj);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renders one record as an HTML table row of seven cells, taken by position 0 to 6 from
        /// GetValues and wrapped in the localized trn and trn1 strings. Every value passes through
        /// HtmlText, so markup in the data is encoded.
        /// </summary>
        public static string ToHtmlTableRow(this IDataObject record)
        {
            StringBuilder html = new();
            html.Append(Localizable.Strings.trn);
            var values = record.GetValues();

            void AddCell()
            {
                // Position 1 is split on spaces. The first word is shown, the second and third go
                // in a span with class 'time', and the full text becomes the tooltip.
                var requestTypeAndUrl = values.ElementAt(1).ToString()?.Split(" ");                   
                // Example: "/api/v1/users" splits into ["", "api", "v1", "users"]. Since Length 4
                // is above 2, GetInlineUrlText joins items 1 and 2 into "/api/v1", followed by "/"
                // and the last item "users". A value without slashes gives an empty span followed
                // by "/" and the value.
                var requestUrl = values.ElementAt(4).ToString()?.Split("/");
                // If position 4's text is null, no cells are written and the row holds only the
                // wrapper strings.
                if (requestUrl == null)
                    return;
                var urlParameterCount = requestUrl.Length;
                
                string GetInlineUrlText()
                {
                    if (requestUrl.Length > 2)
                    {
                        return "/" + string.Join("/", requestUrl, 1, urlParameterCount - 2);
                    }
                    return "";
                }
                html.Append($"<td>{HtmlText(values.ElementAt(0))}</td>\n");
                html.Append($"<td><p data-toggle='tooltip' data-placement='top' title='{HtmlText(values.ElementAt(1).ToString())}'>{HtmlText(requestTypeAndUrl?[0])} <span class='time'>{HtmlText(requestTypeAndUrl?[1])} {HtmlText(requestTypeAndUrl?[2])}</span></p></td>\n");
                html.Append($"<td>{HtmlText(values.ElementAt(2))}</td>\n");
                html.Append($"<td><span class='badge badge-pill badge-success'>{HtmlText(values.ElementAt(3))}</span></td>\n");
                html.Append($"<td><p data-toggle='tooltip' data-placement='top' title='{HtmlText(values.ElementAt(4).ToString())}'><span class='d-none d-xl-inline-block'>{HtmlText(GetInlineUrlText())}</span>/{HtmlText(requestUrl[urlParameterCount - 1])}</p></td>\n");
                html.Append(GetStatusColor(values.ElementAt(5)));
                html.Append($"<td>{HtmlText(values.ElementAt(6))}</td>\n");
            }

            // The status text picks the badge style: "Internal Server Error" is warning, "Not
            // Found" is danger, and "OK" and every other value are success.
            string GetStatusColor(object status)
            {
                return status switch
                {
                    "Internal Server Error" => $"<td><span class='badge badge-pill badge-warning'>{HtmlText(values.ElementAt(5))}</span></td>\n",
                    "Not Found" => $"<td><span class='badge badge-pill badge-danger'>{HtmlText(values.ElementAt(5))}</span></td>\n",
                    "OK" => $"<td><span class='badge badge-pill badge-success'>{HtmlText(values.ElementAt(5))}</span></td>\n",
                    _ => $"<td><span class='badge badge-pill badge-success'>{HtmlText(values.ElementAt(5))}</span></td>\n"
                };
            }
            AddCell();
            html.Append(Localizable.Strings.trn1);
            return html.ToString();
        }

        /// <summary>
        /// WebUtility.HtmlEncode returns null for null input, which interpolates as empty text.
        /// </summary>
        private static string HtmlText(object value)
        {
            return WebUtility.HtmlEncode(value?.ToString());
        }

        /// <summary>
        /// Despite the name, an unknown collection yields an empty sequence, never null.
        /// </summary>
        private static IEnumerable GetChildOrNull(this IDataObject obj, string childName)
        {
            int ind = obj.Meta.Children.IndexOf(childName);
            if (ind >= 0)
                return obj.GetChild(ind);
            return Enumerable.Empty<IDataObject>();
        }

        /// <summary>
        /// A null record counts as empty. A non-null referenced object named "root" decides through
        /// AreAllValuesNullOrEmpty. Otherwise the "root" child collection must have no items, which
        /// also holds when no member named "root" exists.
        /// </summary>
        public static bool IsPaginatedNullObject(this IDataObject record)
        {
            if (record == null)
                return true;

            var root = record.GetReferencedOrNull("root");
            if (root != null)
                return root.AreAllValuesNullOrEmpty();

            return record.GetChildOrNull("root").GetCount() == 0;
        }

        /// <summary>
        /// Checks if the given object and its properties are serializable
        /// </summary>
        /// <param name="obj">Target object</param>
        /// <returns>True if serializable</returns>
        public static bool IsSerializable(this object obj, HashSet<Type> visitedTypes = null)
        {
            // Returns false when the runtime type neither carries SerializableAttribute nor
            // implements ISerializable; otherwise it checks each public property type recursively.
            // visitedTypes holds the types already entered, so a type met again, as in a cycle, is
            // treated as passing.
            if (obj == null) throw new ArgumentNullException(nameof(obj));

            visitedTypes ??= new HashSet<Type>();
            
            var objType = obj.GetType();
            if (!Attribute.IsDefined(objType, typeof(SerializableAttribute)) && !typeof(ISerializable).IsAssignableFrom(objType))
                return false;

            // HashSet.Add returns false when the type is already present.
            if (!visitedTypes.Add(objType)) // Avoid infinite loops for circular references
                return true;
            
            // Only properties returned by GetProperties are inspected; fields play no part.
            var properties = objType.GetProperties();
            foreach (var property in properties)
            {
                // The first property judged not serializable ends the whole check with false.
                if(IsPropertySerializable(property, visitedTypes, out bool isSerializable) && !isSerializable)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The return value says whether the property took part in the check, and the out value
        /// holds the verdict. Properties marked with JsonIgnore return false and so are not counted
        /// against the type.
        /// </summary>
        private static bool IsPropertySerializable(PropertyInfo property, HashSet<System.Type> visitedTypes, out bool isSerializable)
        {
            isSerializable = false;

            if (Attribute.IsDefined(property, typeof(System.Text.Json.Serialization.JsonIgnoreAttribute)))
                return false;

            var type = property.PropertyType;
            
            return IsPropertySerializable(type, visitedTypes, ref isSerializable);
        }

        private static bool IsPropertySerializable(Type propertyType, HashSet<Type> visitedTypes, ref bool isSerializable)
        {
            // Primitives, enums, strings and nullable primitives pass at once. Example: int and
            // int? pass here, while decimal is not primitive and falls through to the later
            // checks.
            if (propertyType.IsPrimitive || propertyType.IsEnum || propertyType == typeof(string) || Nullable.GetUnderlyingType(propertyType)?.IsPrimitive == true)
            {
                isSerializable = true;
                return true;
            }

            // Abstract and interface property types always fail.
            if (propertyType.IsAbstract || propertyType.IsInterface)
            {
                isSerializable = false;
                return true;
            }

            // Because IEnumerable<T> is covariant, this matches collections of reference types
            // such as List<Foo>, but not List<int>. The first generic argument is instantiated
            // with Activator.CreateInstance and checked. A non-generic collection, or one whose
            // argument is string, passes without a check.
            if (typeof(IEnumerable<object>).IsAssignableFrom(propertyType))
            {
                var argType = propertyType.IsGenericType
                    ? propertyType.GetGenericArguments().FirstOrDefault()
                    : null;

                if (argType != null && argType != typeof(string) && !IsSerializable(Activator.CreateInstance(argType), visitedTypes))
                {
                    isSerializable = false;
                    return true;
                }

                isSerializable = true;
                return true;
            }

            // Arrays check their element type the same way, by creating an instance of it.
            if (propertyType.IsArray)
            {
                var elementType = propertyType.GetElementType();
                if (elementType != null && !IsSerializable(Activator.CreateInstance(elementType), visitedTypes))
                {
                    isSerializable = false;
                    return true;
                }

                isSerializable = true;
                return true;
            }
            // Any other type, with Nullable unwrapped, is instantiated through
            // Activator.CreateInstance and checked recursively with the shared visitedTypes.
            if (!IsSerializable(Activator.CreateInstance(Nullable.GetUnderlyingType(propertyType) ?? propertyType), visitedTypes))
            {
                isSerializable = false;
                return true;
            }
            isSerializable = true;
            return true;
        }

        /// <summary>
        /// Splits the path on '.' and treats every segment but the last as a referenced member name
        /// and the last as an element name. Example: "Address.City" creates the Address object if
        /// its slot is empty, then sets City on it.
        /// </summary>
        public static void SetValueForPath(this IEditableObject dataObj, string path, object value)
        {
            SetValueForPath(dataObj, path.Split('.'), value);
        }

        private static void SetValueForPath(this IEditableObject dataObj, string[] path, object value, int startAt = 0)
        {
            // At the last segment the element must exist; otherwise CPException is thrown.
            if (startAt == path.Length - 1)
            {
                var ind = dataObj.Meta.Elements.IndexOf(path[startAt]);
                if (ind < 0)
                    throw new CPException(string.Format(Localizable.Messages.FieldP0DoesNotExist.Text, path[startAt]));
                dataObj.SetValue(ind, value);
                return;
            }
            var refInd = dataObj.Meta.Referenced.IndexOf(path[startAt]);
            if(refInd < 0)
                throw new CPException(string.Format(Localizable.Messages.FieldP0DoesNotExist.Text, path[startAt]));
            // Empty intermediate slots are filled with a new object of the referenced meta, so a
            // write fails only on an unknown name, never on a missing object.
            if (dataObj.IsReferencedNull(refInd))
            {
                var newObj = new CDataObject(dataObj.Meta.Referenced[refInd]);
                dataObj.SetReferenced(newObj, refInd);
            }
            (dataObj.GetReferenced(refInd) as IEditableObject).SetValueForPath(path, value, ++startAt);
        }

        /// <summary>
        /// Uses the same path rules as SetValueForPath, but a read never creates objects.
        /// </summary>
        public static object GetValueForPath(this IDataObject obj, string path)
        {
            return GetValueForPath(obj, path.Split('.'));
        }

        public static object GetValueForPath(IDataObject obj, string[] path, int startAt = 0)
        {
            if (startAt == path.Length - 1)
            {
                var ind = obj.Meta.Elements.IndexOf(path[startAt]);
                if (ind < 0)
                    throw new CPException(string.Format(Localizable.Messages.FieldP0DoesNotExist.Text, path[startAt]));
                return obj.GetValue(ind);
            }
            var refInd = obj.Meta.Referenced.IndexOf(path[startAt]);
            if (refInd < 0)
                throw new CPException(string.Format(Localizable.Messages.FieldP0DoesNotExist.Text, path[startAt]));
            // An empty intermediate slot ends the read with null, while an unknown name still
            // throws. A null result therefore means either an empty slot or a stored null.
            if (obj.IsReferencedNull(refInd))
            {
                return null;
            }
            return GetValueForPath(obj.GetReferenced(refInd), path, ++startAt);
        }
    }
}
