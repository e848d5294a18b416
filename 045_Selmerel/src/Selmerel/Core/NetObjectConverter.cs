using System.Data;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using System.Collections;

namespace Selmerel.Core
{
    public abstract class NetObjectConverter
    {
        /// <summary>
        /// Core conversion that subclasses implement; nested objects must go through
        /// ToLorlaviaInternal so that seenBefore keeps tracking the path.
        /// </summary>
        public abstract CDataObject ToLorlavia(object obj, NetMetaObject meta, Stack<object> seenBefore);

        /// <summary>
        /// The root object is not pushed. A cycle back to the root is therefore caught one step
        /// later: with root A referencing B and B referencing A, B is pushed, then A, and reaching
        /// B again throws.
        /// </summary>
        public CDataObject ToLorlavia(object obj, NetMetaObject meta)
        {
            var seenBefore = new Stack<object>();
            return ToLorlavia(obj, meta, seenBefore);
        }

        protected CDataObject ToLorlaviaInternal(object obj, NetMetaObject meta, Stack<object> seenBefore)
        {
            // Only objects on the current path are checked, because each one is popped when done.
            // An object shared by two sibling branches is converted twice without throwing.
            if (seenBefore.Contains(obj))
            {
                throw new CPException(
                   string.Format(
                       Messages.LorlaviaDoesNotSupportObjectsWithRecursions_ObjectP0IsRecursive
                           .Text,
                       obj.GetType().Name));
            }

            seenBefore.Push(obj);
            var result = ToLorlavia(obj, meta, seenBefore);
            // Popping here lets later siblings reuse the same object. If the inner call throws,
            // this pop is skipped.
            seenBefore.Pop();

            return result;
        }

        /// <summary>
        /// Null gives null; any other object throws, so a converter that supports the reverse
        /// direction must override this.
        /// </summary>
        public virtual object ToDotNet(IDataObject obj)
        {
            if (obj == null)
            {
                return null;
            }

            throw new NotImplementedException(string.Format(Messages.ConvertToDotNetWasNotDefinedForClassP0.Text,
               obj.GetType().FullName));
        }

        public static SingleValueConverter SingleValueConverter = new SingleValueConverter();
    }

    public class SingleValueConverter : NetObjectConverter
    {
        /// <summary>
        /// Always returns a data object. Null input, or a value that cannot be converted, leaves
        /// slot 0 unset.
        /// </summary>
        public override CDataObject ToLorlavia(object obj, NetMetaObject meta, Stack<object> seenBefore)
        {
            var data = new CDataObject(meta);
            if (obj == null) return data;

            try
            {
                // For example, "12" with DotNetType Int32 stores 12, while "abc" throws
                // FormatException, which the catch below swallows.
                var value = Convert.ChangeType(obj, meta.DotNetType);
                data.SetValue(0, value);
            }
            catch (Exception ex)
            {
                //do nothing leave field value blank
            }

            return data;
        }

        public override object ToDotNet(IDataObject obj)
        {
            // Returns the stored value without converting it back.
            return obj.GetValue(0);
        }
    }

    public class NetObjectConverter3 : NetObjectConverter
    {
        public override CDataObject ToLorlavia(object obj, NetMetaObject meta, Stack<object> seenBefore)
        {
            var dataObject = new CDataObject(meta);

            // Stores the object as given, with no ChangeType, unlike SingleValueConverter.
            if (meta.IsSingleValue)
            {
                dataObject.SetValue(0, obj);
                return dataObject;
            }

            for (var i = 0; i < meta.Elements.Count; i++)
            {
                var valueObj = meta.Elements[i].GetValue(obj);
                dataObject.SetValue(i, valueObj);
            }

            for (var i = 0; i < meta.Referenced.Count; i++)
            {
                ToLorlaviaSetReferencedData(obj, i, dataObject, seenBefore);
            }

            for (var i = 0; i < meta.Children.Count; i++)
            {
                // The sequence is lazy, so the children are converted inside this foreach while
                // the parent's entry is still on the stack.
                var children = ToLorlaviaNetChild(obj, i, dataObject, seenBefore);
                foreach (var child in children)
                {
                    dataObject.Children[i].Add(child);
                }
            }

            return dataObject;
        }

        private IEnumerable<IDataObject> ToLorlaviaNetChild(object obj, int index, CDataObject container,
            Stack<object> seenBefore)
        {
            var childMeta = (NetMetaObject)container.Meta.Children[index];
            var collection = childMeta.GetValue(obj);
            // A null collection gives no children, the same result as an empty one.
            if (collection == null) return Array.Empty<IDataObject>();

            // Each item goes through ToLorlaviaInternal, so path tracking applies, and it uses
            // childMeta itself as its meta.
            return ((IEnumerable)collection).Cast<object>().Select(childItem => ToLorlaviaInternal(childItem, childMeta, seenBefore));
        }

        private void ToLorlaviaSetReferencedData(object obj, int index, CDataObject container, Stack<object> seenBefore)
        {
            var referencedMeta = (NetMetaObject)container.Meta.Referenced[index];

            // Any role other than the two wrappers, including None, takes the plain referenced
            // path.
            if (referencedMeta.PolymorphicRole == PolymorphicRole.CollectionWrapper)
            {
                ToLorlaviaPolymorphicCollectionWrapper(obj, index, container, referencedMeta);
            }
            else if (referencedMeta.PolymorphicRole == PolymorphicRole.ReferencedWrapper)
            {
                ToLorlaviaPolymorphicReferencedWrapper(index, container, referencedMeta);
            }
            else
            {
                ToLorlaviaReferenced(obj, index, container, seenBefore, referencedMeta);
            }
        }

        private void ToLorlaviaReferenced(object obj, int index, CDataObject container, Stack<object> seenBefore,
            NetMetaObject referencedMeta)
        {
            var referencedObj = referencedMeta.GetValue(obj);
            if (referencedObj != null)
            {
                var lorlaviaReferenced =
                    ToLorlaviaInternal(referencedObj, container.Meta.Referenced[index] as NetMetaObject, seenBefore);
                container.SetReferenced(lorlaviaReferenced, index);
            }
        }

        private void ToLorlaviaPolymorphicReferencedWrapper(
           int index, CDataObject container, NetMetaObject referencedMeta)
        {
            var obj = referencedMeta.GetValue(container);

            if (obj != null)
            {
                // The runtime type picks one member slot of the wrapper; the other slots stay
                // empty.
                var memberIndex = referencedMeta.GetPolymorphicMemberIndex(obj.GetType());
                var lorlaviaData =
                    ToLorlavia(obj, referencedMeta.Referenced[memberIndex] as NetMetaObject);

                var polymorphicData = new CDataObject(referencedMeta);
                container.SetReferenced(polymorphicData, index);
                polymorphicData.SetReferenced(lorlaviaData, memberIndex);
            }
        }

        private void ToLorlaviaPolymorphicCollectionWrapper(object obj, int index, CDataObject container,
            NetMetaObject referencedMeta)
        {
            var collection = referencedMeta.GetValue(obj);
            var polymorphicData = new CDataObject(referencedMeta);

            container.SetReferenced(polymorphicData, index);

            foreach (var setting in (IEnumerable)collection)
            {
                var memberIndex = referencedMeta.GetPolymorphicMemberIndex(setting.GetType());
                var lorlaviaData =
                    ToLorlavia(setting, referencedMeta.Children[memberIndex] as NetMetaObject);
                polymorphicData.Children[memberIndex].Add(lorlaviaData);
            }
        }

        public override object ToDotNet(IDataObject obj)
        {
            var meta = (NetMetaObject)obj.Meta;

            if (meta.IsSingleValue)
            {
                // A null slot stays null; otherwise the value is converted to DotNetType.
                return obj.GetValue(0) == null ? null : Convert.ChangeType(obj.GetValue(0), meta.DotNetType);
            }

            // Activator.CreateInstance(Type) needs a public parameterless constructor.
            var data = Activator.CreateInstance(meta.DotNetType);
            for (var i = 0; i < meta.Elements.Count; i++)
            {
                var element = meta.Elements[i];
                var value = obj.GetValue(i);

                element.SetValue(data, value);
            }

            for (int i = 0; i < meta.Referenced.Count; i++)
            {
                // Null referenced slots are skipped, so the member keeps whatever value the
                // constructor gave it.
                if (!obj.IsReferencedNull(i))
                {
                    var referencedMeta = (NetMetaObject)obj.Meta.GetReferencedAt(i);
                    if (referencedMeta.PolymorphicRole == PolymorphicRole.None)
                    {
                        var value = ToDotNet(obj.GetReferenced(i));
                        referencedMeta.SetValue(data, value);
                    }
                    else if (referencedMeta.PolymorphicRole == PolymorphicRole.ReferencedWrapper)
                    {
                        ToDotNetPolymorphicReferencedWrapper(obj, data, i, referencedMeta);
                    }
                    else if (referencedMeta.PolymorphicRole == PolymorphicRole.CollectionWrapper)
                    {
                        ToDotNetPolymorphicCollectionWrapper(obj.GetReferenced(i), referencedMeta, data, referencedMeta);
                    }
                }
            }

            for (int i = 0; i < meta.Children.Count; i++)
            {
                // Each child meta gets a fresh list, which is filled and then assigned to the
                // matching member.
                var list = new List<object>();
                ToDotNetChildCollection(i, obj, list);
               
                ToDotNetSetCollection(data, meta.Children[i] as NetMetaObject, list);   
            }

            return data;
        }

        private void ToDotNetPolymorphicCollectionWrapper(IDataObject obj, NetMetaObject meta, object data,
            NetMetaObject referencedMeta)
        {
            var list = new List<object>();

            // The children of every member are appended into one list in member-index order.
            for (int j = 0; j < meta.Children.Count; j++)
            {
                ToDotNetChildCollection(j, obj, list);
            }

            ToDotNetSetCollection(data, referencedMeta, list);
        }

        private void ToDotNetPolymorphicReferencedWrapper(IDataObject obj, object data, int i,
            NetMetaObject referencedMeta)
        {
            //Polymorphics
            var referenced = obj.GetReferenced(i);
            // The first non-null member slot is taken; the writer fills only one.
            for (int j = 0; j < referenced.Meta.Referenced.Count; j++)
            {
                if (!referenced.IsReferencedNull(j))
                {
                    var value2 = ToDotNet(referenced.GetReferenced(j));
                    referencedMeta.SetValue(data, value2);
                    break;
                }
            }
        }

        private void ToDotNetSetCollection( object data, NetMetaObject meta, List<object> list)
        {
            // A read-only member cannot be replaced, so items are added to the IList its getter
            // returns.
            if (meta.MemberInfo.IsReadonlyMember())
            {
                var o = (IList)meta.GetValue(data);
                foreach (var item in list)
                {
                    o.Add(item);
                }
            }
            else if (meta.MemberInfo.GetMemberClass().IsArray)
            {
                // One array element per item, typed by meta.DotNetType; three items give an array
                // of length 3. Because the array is assigned before it is filled, the member sees
                // the filled values.
                var o2 = Array.CreateInstance(meta.DotNetType, list.Count);
                meta.SetValue(data, o2);
                for (int j = 0; j < o2.Length; j++)
                {
                    o2.SetValue(list[j], j);
                }
            }
            else
            {
                var o3 = meta.GetValue(data);
                if (o3 == null)
                {
                    // An absent collection is created from the member's declared class, which
                    // needs a parameterless constructor and must implement IList.
                    o3 = Activator.CreateInstance(meta.MemberInfo.GetMemberClass());
                }
                // The collection is assigned even when it already existed. Items are added after
                // any it already held.
                meta.SetValue(data, o3);
                var o2 = (IList)o3;
                foreach (var item in list)
                {
                    o2.Add(item);
                }
            }
        }


        /// <summary>
        /// Appends rather than replaces, so repeated calls collect the children of several members
        /// into one list.
        /// </summary>
        private void ToDotNetChildCollection(int childIndex, IDataObject obj, ICollection<object> list)
        {
            foreach (IDataObject item in obj.GetChild(childIndex))
            {
                    var value = ToDotNet(item);
                    list.Add(value);
            }
        }
    }
}
