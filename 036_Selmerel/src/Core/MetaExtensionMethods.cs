/*
 * Extension methods over a metadata tree in which each IMetaObject holds three ordered lists:
 * Elements (fields), Referenced (nested single objects) and Children (nested objects that the JSON
 * schema renders as arrays and HasCollectionDeep counts as collections). The methods build, query,
 * compare, copy, flatten and describe that tree, mostly by recursing through Referenced and
 * Children. Name lookups go through GetMemberTypeAndIndex, which checks Children, then Referenced,
 * then Elements, and then the reserved names. Several filters rely on the CanRead/CanWrite flags
 * of IMetaElementWithReadWrite to choose output or input elements. Text outputs include a JSON
 * schema, a field descriptor and an indented path tree built from GetPaths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Selmerel.Core
{
    public static class MetaExtensionMethods
    {
        /// <summary>
        /// Builds a new object from the layout through MetaObjectBuilder, renames it and appends it
        /// to Referenced. The layout object itself is not attached. The new object is returned so
        /// the caller can go on filling it.
        /// </summary>
        public static MetaObject AddMeta(this MetaObject addTo, IMetaObject layout, string name)
        {
            MetaObject to = MetaObjectBuilder.Build(layout);
            to.Name = name;
            addTo.Referenced.Add(to);
            return to;
        }

        /// <summary>
        /// Same as AddMeta, but the built object is appended to Children instead of Referenced.
        /// </summary>
        public static MetaObject AddChildMeta(this MetaObject addTo, IMetaObject layout, string name)
        {
            MetaObject to = MetaObjectBuilder.Build(layout);
            to.Name = name;
            addTo.Children.Add(to);
            return to;
        }

        /// <summary>
        /// True as soon as there is one nested object of either kind; elements alone do not make a
        /// tree.
        /// </summary>
        public static bool IsTree(this IMetaObject meta)
        {
            return meta.Referenced.Count > 0 || meta.Children.Count > 0;
        }

        public static bool IsEmpty(this IMetaObject meta)
        {
            return meta.Elements.Count == 0 && meta.Children.Count == 0 && meta.Referenced.Count == 0;
        }

        /// <summary>
        /// Depth-first search that stops at the first object with elements. Any short-circuits, so
        /// Referenced branches are searched before any Children branch.
        /// </summary>
        public static bool HasElementDeep(this IMetaObject meta)
        {
            if (meta.Elements.Count > 0)
                return true;

            return meta.Referenced.Cast<IMetaObject>().Any(HasElementDeep) ||
                   meta.Children.Cast<IMetaObject>().Any(HasElementDeep);
        }

        /// <summary>
        /// A Children entry answers true at once, so recursion only needs to follow Referenced to
        /// find a deeper one.
        /// </summary>
        public static bool HasCollectionDeep(this IMetaObject meta)
        {
            if (meta.Children.Count > 0)
                return true;

            return meta.Referenced.Cast<IMetaObject>().Any(HasCollectionDeep);
        }

        /// <summary>
        /// Returns null when the object does not implement IDescribeable.
        /// </summary>
        public static string GetDescription(this IMetaObject meta)
        {
            return (meta as IDescribeable)?.Description;
        }

        public static string GetDescription(this IMetaElement element)
        {
            return (element as IDescribeable)?.Description;
        }

        /// <summary>
        /// A leaf counts as depth 1, and each level adds 1 to the deepest nested branch of either
        /// kind. Example: top references B, and B has one leaf child: the leaf is 1, B is 2, the
        /// top is 3.
        /// </summary>
        public static int GetDepth(this IMetaObject meta)
        {
            int maxChildDepth = 0;
            int maxReferenceDepth = 0;
            foreach (IMetaObject child in meta.Children)
            {
                int childDepth = child.GetDepth();
                maxChildDepth = childDepth > maxChildDepth ? childDepth : maxChildDepth;
            }
            foreach (IMetaObject reference in meta.Referenced)
            {
                int referenceDepth = reference.GetDepth();
                maxReferenceDepth = referenceDepth > maxReferenceDepth ? referenceDepth : maxReferenceDepth;
            }
            int maxDepth = maxChildDepth > maxReferenceDepth ? maxChildDepth : maxReferenceDepth;

            return maxDepth + 1;
        }

        /// <summary>
        /// Follows Parent links until one is null; an object with no parent is returned unchanged.
        /// </summary>
        public static IMetaObject GetTop(this IMetaObject meta)
        {
            IMetaObject obj = meta;
            while (obj.Parent != null)
            {
                obj = obj.Parent;
            }

            return obj;
        }

        /// <summary>
        /// Returns a new object holding copies of only the readable elements, plus a map from each
        /// original element index to its new index, or -1 where the element was dropped. Example:
        /// [A readable, B not, C readable] gives indexes [0, -1, 1]. Each element must implement
        /// IMetaElementWithReadWrite, or the cast throws InvalidCastException.
        /// </summary>
        public static (IMetaObject schema, int[] schemaColumnIndexes) GetSchema(this IMetaObject meta)
        {
            // If some columns are labeled WriteOut, we remove those columns from the schema (e.g. used as lookup columns)

            int[] schemaColumnIndexes = new int[meta.Elements.Count];
            // Next free position in the schema; it advances only for kept elements, so the kept
            // ones stay contiguous.
            int schemaColumnId = 0;
            MetaObject schemaMeta = new MetaObject(meta.Name);
            for (int i = 0; i < meta.Elements.Count; i++)
            {
                IMetaElementWithReadWrite metaElement = (IMetaElementWithReadWrite)meta.Elements[i];
                if (!metaElement.CanRead)
                {
                    schemaColumnIndexes[i] = -1;
                    continue;
                }

                schemaColumnIndexes[i] = schemaColumnId++;
                schemaMeta.Elements.Add(new MetaElement(metaElement));
            }
            return (schemaMeta, schemaColumnIndexes);
        }

        /// <summary>
        /// Returns memberName unchanged when nothing resolves to it. Otherwise it tries
        /// memberName_1, _2 and so on until no element, reference or child has that name. Example:
        /// "Id" and "Id_1" exist; the loop sets "Id_1", sees it taken, sets "Id_2" and breaks. The
        /// entry test uses GetMemberType, so the reserved names "__Parent" and "Messages" also get
        /// a suffix.
        /// </summary>
        public static string GetUniqueName(this IMetaObject meta, string memberName)
        {
            var name = memberName;
            int i = 1;
            while (meta.GetMemberType(name) != MemberType.Invalid)
            {
                name = $"{memberName}_{i++}";
                int elementIndex = meta.GetElementIndex(name);
                int refIndex = meta.GetReferencedIndex(name);
                int childIndex = meta.GetChildIndex(name);
                if (elementIndex >= 0 || refIndex >= 0 || childIndex >= 0)
                    continue;
                break;
            }
            return name;
        }

        /// <summary>
        /// Compares elements position by position, by name (case-insensitive unless requested) and
        /// DataType; nested objects are not looked at. On the first mismatch, message gets a
        /// localized explanation and false is returned. On success, message is left empty.
        /// </summary>
        public static bool AreElementsSame(this IMetaObject meta, IMetaObject other, ref string message, bool caseSensitive = false)
        {
            var comparer = caseSensitive ? JaldaLinContext.Comparers.CaseSensitiveComparer : JaldaLinContext.Comparers.CaseInsensitiveComparer;
            message = string.Empty;
            if (meta.Elements.Count != other.Elements.Count)
            {
                message = string.Format(Selmerel.Localization.Localizable.Messages.ElementCountIsDifferentBetweenP0AndP1.Text, meta.Name, other.Name);
                return false;
            }

            for (int i = 0; i < meta.Elements.Count; i++)
            {
                IMetaElement m = meta.Elements[i];
                IMetaElement o = other.Elements[i];
                if (comparer.Compare(m.Name, o.Name) != 0)
                {
                    message = string.Format(Selmerel.Localization.Localizable.Messages.ElementAtIndexP0HaveDifferentNamesP1AndP2.Text, i, m.Name, o.Name);
                    return false;
                }

                if (m.DataType != o.DataType)
                {
                    message = string.Format(Selmerel.Localization.Localizable.Messages.ElementP0HasDataTypeP1InOneObjectAndP2InTheOther.Text, m.Name, m.DataType, o.DataType);
                    return false;
                }
            }
            return true;
        }

        public static MemberType GetMemberType(this IMetaObject obj, string name)
        {
            return obj.GetMemberTypeAndIndex(name).memberType;
        }

        /// <summary>
        /// False for objects that do not implement IEmbeddedMember.
        /// </summary>
        public static bool IsPrimitiveValueCollection(this IMetaObject meta)
        {
            return (meta as IEmbeddedMember)?.IsPrimitiveValueCollection == true;
        }

        public static bool IsEmbeddedObject(this IMetaObject meta)
        {
            return (meta as IEmbeddedMember)?.IsEmbeddedMember == true;
        }

        public static bool IsEmbeddedMember(this IMetaObject meta)
        {
            return meta.IsPrimitiveValueCollection() || meta.IsEmbeddedObject();
        }

        /// <summary>
        /// Settles names shared by an element and a nested object, using what the caller expects.
        /// If a container is expected but the lookup gave Element, the referenced index and then
        /// the child index are checked. If a value is expected but the lookup gave Child or
        /// Referenced, an element with that name wins. Any other result is returned as found.
        /// </summary>
        public static MemberType GetMemberType(this IMetaObject meta, string token, bool isTokenAContainer)
        {
            var memberType = meta.GetMemberType(token);
            if (memberType == MemberType.Element && isTokenAContainer)
            {
                if (meta.GetReferencedIndex(token) >= 0) return MemberType.Referenced;
                return meta.GetChildIndex(token) < 0 ? memberType : MemberType.Child;
            }

            if (!isTokenAContainer && (memberType == MemberType.Child || memberType == MemberType.Referenced))
            {
                if (meta.GetElementIndex(token) >= 0) return MemberType.Element;
                return memberType;
            }
            return memberType;
        }

        /// <summary>
        /// Objects implementing INeedsExpanding are expanded before any lookup. Because Children
        /// are checked first, a name used by both a child and an element resolves to Child.
        /// "__Parent" and "Messages" are recognised only when no member has that name, and they
        /// come back with index -1.
        /// </summary>
        public static (MemberType memberType, int index) GetMemberTypeAndIndex(this IMetaObject obj, string name)
        {
            int index;
            (obj as INeedsExpanding)?.Expand();

            if ((index = obj.Children.IndexOf(name)) >= 0)
                return (MemberType.Child, index);

            if ((index = obj.Referenced.IndexOf(name)) >= 0)
                return (MemberType.Referenced, index);

            if ((index = obj.Elements.IndexOf(name)) >= 0)
                return (MemberType.Element, index);

            if (name == "__Parent")
                return (MemberType.Parent, -1);
            if (name == "Messages")
                return (MemberType.Messages, -1);

            return (MemberType.Invalid, -1);
        }

        /// <summary>
        /// False for objects that do not implement IMetaObjectWithMessages.
        /// </summary>
        public static bool IsReferencedCardinalityDifferent(this IMetaObject meta)
        {
            var metaWithMessages = meta as IMetaObjectWithMessages;
            return metaWithMessages != null && metaWithMessages.IsReferencedCardinalityDifferent;
        }

        public static IMetaObject GetReferencedAt(this IMetaObject meta, int index)
        {
            var value = meta.Referenced[index];
            return value;
        }

        /// <summary>
        /// Collects dotted element paths reachable only through Referenced; Children are never
        /// entered. The top object's own name is not part of the paths. Referenced paths come
        /// first, each prefixed with the referenced object's name, then the object's own element
        /// names. Example: Order with element Id, referencing Customer with element Name, gives
        /// ["Customer.Name", "Id"]. A null object gives an empty list.
        /// </summary>
        public static List<string> GetElementPathsExcludingCollection(this IMetaObject meta)
        {
            var paths = new List<string>();
            if (meta == null)
                return paths;

            foreach (IMetaObject referenced in meta.Referenced)
            {
                var refPaths = referenced.GetElementPathsExcludingCollection();
                for (var i = 0; i < refPaths.Count; i++)
                {
                    refPaths[i] = $"{referenced.Name}.{refPaths[i]}";
                    paths.Add(refPaths[i]);
                }
            }
            foreach (IMetaElement element in meta.Elements)
            {
                paths.Add(element.Name);
            }

            return paths;
        }

        public static IMetaObject GetChildAt(this IMetaObject meta, int index)
        {
            var value = meta.Children[index];
            return value;
        }

        /// <summary>
        /// Returns null instead of throwing when there are no children.
        /// </summary>
        public static IMetaObject GetLastChild(this IMetaObject meta)
        {
            if (meta.Children.Count <= 0)
                return null;

            var children = meta.Children;
            var value = children[children.Count - 1];
            return value;
        }

        public static IMetaElement GetElementAt(this IMetaObject meta, int index)
        {
            var value = meta.Elements[index];
            return value;
        }

        /// <summary>
        /// False when the path has no resolved Meta or ends at this very object. Otherwise the path
        /// nodes are scanned from last to first for one whose Meta is this same instance.
        /// </summary>
        public static bool IsAncestorOf(this IMetaObject meta, ObjectPath path)
        {
            if (path.Meta == null || path.Meta == meta)
                return false;

            for (int i = path.Nodes.Count - 1; i >= 0; i--)
            {
                ObjectPathNode node = path.Nodes[i];
                if (node.Meta != null && node.Meta == meta)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Every element must implement IDbMetaElement, or the cast fails. The result keeps element
        /// order.
        /// </summary>
        public static IDbMetaElement[] GetKeyFields(this IDbMetaObject meta)
        {
            return meta.Elements.Cast<IDbMetaElement>().Where(element => element.IsPrimaryKey).ToArray();
        }

        /// <summary>
        /// Returns the element positions of primary-key fields, in ascending order. Every element
        /// must implement IDbMetaElement.
        /// </summary>
        public static int[] GetKeyFieldIndexes(this IDbMetaObject meta)
        {
            var keys = new List<int>();

            for (int i = 0; i < meta.Elements.Count; i++)
            {
                var element = (IDbMetaElement)meta.Elements[i];
                if (element.IsPrimaryKey)
                    keys.Add(i);
            }

            return keys.ToArray();
        }

        /// <summary>
        /// Elements without read/write flags count as readable here. HasReadableElements and
        /// ReadableElementCount instead skip such elements.
        /// </summary>
        public static bool IsReadable(this IMetaElement element)
        {
            var rw = element as IMetaElementWithReadWrite;
            return rw == null || rw.CanRead;
        }

        /// <summary>
        /// Flags are checked first. An IColumn counts as writeable if it can be updated or created.
        /// Any other element counts as writeable.
        /// </summary>
        public static bool IsWriteable(this IMetaElement element)
        {
            if (element is IMetaElementWithReadWrite rw)
                return rw.CanWrite;

            if (element is IColumn column)
                return (column.IsUpdateable || column.IsCreateable);

            return true;
        }

        /// <summary>
        /// Returns a new list ordered by Name with the default string ordering; the Nodes sequence
        /// is left in its own order.
        /// </summary>
        public static IList GetNodesSortedAlphabetically(this ISupportsNodeSequence meta)
        {
            return meta.Nodes.Cast<INamed>().OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// Only elements that implement IMetaElementWithReadWrite and have CanRead set count;
        /// unflagged elements are ignored.
        /// </summary>
        public static bool HasReadableElements(this IMetaObject meta)
        {
            return meta.Elements.Cast<IMetaElement>().Any(element =>
            {
                var rw = element as IMetaElementWithReadWrite;
                return rw != null && rw.CanRead;
            });
        }

        public static int ReadableElementCount(this IMetaObject meta)
        {
            return meta.Elements.Cast<IMetaElement>().Count(element =>
            {
                var rw = element as IMetaElementWithReadWrite;
                return rw != null && rw.CanRead;
            });
        }

        /// <summary>
        /// Counts only elements that implement IMetaElementWithReadWrite and have CanWrite set.
        /// </summary>
        public static int WriteableElementCount(this IMetaObject meta)
        {
            return meta.Elements.Cast<IMetaElement>().Count(element =>
            {
                var rw = element as IMetaElementWithReadWrite;
                return rw != null && rw.CanWrite;
            });
        }

        /// <summary>
        /// Inputs are elements flagged CanWrite. The filter is lazy, so it reflects Elements as
        /// they are when it is enumerated.
        /// </summary>
        public static IEnumerable<IMetaElement> InputElements(this IMetaObject meta)
        {
            return meta.Elements.Cast<IMetaElement>().Where(element =>
            {
                var rw = element as IMetaElementWithReadWrite;
                return rw != null && rw.CanWrite;
            });
        }

        /// <summary>
        /// Iterator counterpart of InputElements that yields positions instead of elements; it is
        /// evaluated lazily as well.
        /// </summary>
        public static IEnumerable<int> InputElementIndexes(this IMetaObject meta)
        {
            for (int i = 0; i < meta.Elements.Count; i++)
            {
                if (meta.Elements[i] is IMetaElementWithReadWrite rw && rw.CanWrite) yield return i;
            }
        }

        /// <summary>
        /// Outputs are elements flagged CanRead; elements without the flags are left out.
        /// </summary>
        public static IEnumerable<IMetaElement> OutputElements(this IMetaObject meta)
        {
            return meta.Elements.Cast<IMetaElement>().Where(element =>
            {
                var rw = element as IMetaElementWithReadWrite;
                return rw != null && rw.CanRead;
            });
        }

        /// <summary>
        /// Returns -1 when no element is flagged CanRead.
        /// </summary>
        public static int FirstOutputElementIndex(this IMetaObject meta)
        {
            for (int i = 0; i < meta.Elements.Count; i++)
            {
                if (meta.Elements[i] is IMetaElementWithReadWrite rw && rw.CanRead) return i;
            }
            return -1;
        }

        /// <summary>
        /// Pre-order search by exact name: the object itself first, then every Referenced branch in
        /// full, then the Children branches. The first match found is returned, or null if there is
        /// none.
        /// </summary>
        public static IMetaObject Find(this IMetaObject meta, string name)
        {
            if (meta.Name == name)
            {
                return meta;
            }

            foreach (var found in meta.Referenced.Cast<IMetaObject>().Select(referenced => Find(referenced, name)).Where(found => found != null))
            {
                return found;
            }

            return meta.Children.Cast<IMetaObject>().Select(child => Find(child, name)).FirstOrDefault(found => found != null);
        }

        /// <summary>
        /// Uses reflection to read ParameterizeAttribute from the named property. A property
        /// without the attribute adds nothing. The element name is the attribute's label, or the
        /// property name when the label is null, and the element is added as a string.
        /// </summary>
        public static void AddProperty(this MetaObject meta, Type type, string propertyName, DataType dataType = DataType.String)
        {
            var prop = type.GetProperty(propertyName);
            var parAttrib = prop.GetCustomAttributes(typeof(ParameterizeAttribute)).FirstOrDefault() as ParameterizeAttribute;
            if (parAttrib == null) return;

            string label = parAttrib.ParameterLabel ?? prop.Name;
            meta.AddElement(label, DataType.String);
        }

        /// <summary>
        /// The path must start with this object's own name. Example: "Order.Customer.Name" matches
        /// Order, steps into the referenced or child object Customer, and then returns its element
        /// Name. It returns null as soon as a segment does not match.
        /// </summary>
        public static INamed GetMetaFromPath(this IMetaObject meta, string metaPath)
        {
            var nodeList = metaPath.Split('.').ToList();
            return !nodeList.Any() ? null : GetMetaFromPath(meta, nodeList);
        }

        /// <summary>
        /// The array is copied into a new list because the recursive worker removes the head
        /// segment at each level.
        /// </summary>
        public static INamed GetMetaFromPath(this IMetaObject meta, string[] pathNodes)
        {
            return !pathNodes.Any() ? null : GetMetaFromPath(meta, new List<string>(pathNodes));
        }

        /// <summary>
        /// Consumes nodeList from the front. At each level a segment is matched against Referenced
        /// first, then Children, and finally Elements. The element lookup ends the walk, whether or
        /// not segments remain.
        /// </summary>
        private static INamed GetMetaFromPath(IMetaObject meta, List<string> nodeList)
        {
            if (nodeList.Count == 0)
                return null;

            if (meta.Name != nodeList[0])
                return null;

            if (nodeList.Count == 1)
                return meta;

            nodeList.RemoveAt(0);

            var currentObject = meta.Referenced.Cast<IMetaObject>().FirstOrDefault(m => m.Name == nodeList[0]);
            if (currentObject != null)
                return GetMetaFromPath(currentObject, nodeList);

            currentObject = meta.Children.Cast<IMetaObject>().FirstOrDefault(m => m.Name == nodeList[0]);
            if (currentObject != null)
                return GetMetaFromPath(currentObject, nodeList);

            var currentElement = meta.Elements.Cast<IMetaElement>().FirstOrDefault(e => e.Name == nodeList[0]);

            return currentElement;
        }

        /// <summary>
        /// Builds one column per element, in element order. The provider is applied only after all
        /// columns are in the table, and only when one is given.
        /// </summary>
        public static Table CreateTable(this IMetaObject meta, IDbProvider provider, TableInfo tableInfo, bool noSpacesInColumnNames = false)
        {
            var table = new Table
            {
                Name = tableInfo.Name,
                Schema = tableInfo.Schema
            };

            foreach (IMetaElement element in meta.Elements)
            {
                var column = CreateColumn(element);

                // this is a workaround to solve issues while converting db metadata into datatable.
                // this needs to be removed once the datatable-completion issues are resolved.
                if (noSpacesInColumnNames)
                    column.Name = Common.MakeValidName(column.Name);

                table.Columns.Add(column);
            }

            if (provider != null)
                table.ChangeProvider(provider);

            return table;
        }

        /// <summary>
        /// An element that is already an IColumn is wrapped through TableColumn's constructor. Any
        /// other element gets name and type, a key flag when it implements IMetaElementWithKey, and
        /// nullability, length and generated flags when it implements IDbMetaElement.
        /// </summary>
        private static TableColumn CreateColumn(IMetaElement element)
        {
            if (element is IColumn column)
            {
                var columnCopy = new TableColumn(column);
                return columnCopy;
            }

            var col = new TableColumn { Name = element.Name, DataType = element.DataType };

            if (element is IMetaElementWithKey k)
                col.IsPrimaryKey = k.IsPrimaryKey;

            if (element is IDbMetaElement db)
            {
                col.IsSystemGenerated = db.IsSystemGenerated;
                col.AllowsNull = db.AllowsNull;
                col.Length = db.Length;
            }
            return col;
        }

        /// <summary>
        /// Mutates the tree: clears Children on this object and on every object reachable through
        /// Referenced. The visited set is keyed by Name, which stops cycles but also skips any
        /// later object that shares a name with one already handled.
        /// </summary>
        public static void RemoveCollections(this IMetaObject meta, HashSet<string> visitedBefore = null)
        {
            if (visitedBefore == null)
                visitedBefore = new HashSet<string>();

            if (!visitedBefore.Add(meta.Name))
                return;

            meta.Children.Clear();

            void cip(IMetaObject referenced)
            {
                if (!visitedBefore.Add(referenced.Name))
                    return;
                referenced.Children.Clear();
                referenced.Referenced.Cast<IMetaObject>().ForEach(cip);
            }

            meta.Referenced.Cast<IMetaObject>().ForEach(cip);
        }

        /// <summary>
        /// Produces a single-level object holding every element in the tree, named by its object
        /// path. Example: if the path text for a referenced Customer is "Order.Customer", its
        /// element Name becomes "Order__Customer__Name".
        /// </summary>
        public static IMetaObject GetFlattenedObject(this IMetaObject meta)
        {
            var flattenedObject = new MetaObject
            {
                Name = meta.Name
            };

            FlattenObject(meta, meta, flattenedObject);
            return flattenedObject;
        }

        /// <summary>
        /// Walks from this object up its Parent chain to the top, recording each object's path
        /// relative to the top. For every ancestor, though not for the starting object, it also
        /// records the paths of that ancestor's Referenced objects. The HashSet drops duplicates
        /// and does not keep insertion order. Objects whose path cannot be resolved are skipped.
        /// </summary>
        public static IEnumerable<string> GetBottomToTopPathsExcludingCollection(this IMetaObject meta)
        {
            var current = meta;
            var paths = new HashSet<string>();
            var topMeta = current.GetTop();

            var lambdaVisitor = (IMetaObject metaObject) =>
            {
                var path = ObjectPath.GetPathForObject(topMeta, metaObject);
                if (path != null)
                    paths.Add(path.ToString());
            };

            var visitCollections = (IMetaObject current) =>
            {
                current.Referenced.OfType<IMetaObject>().ForEach(child =>
                {
                    lambdaVisitor(child);
                });
            };
            do
            {
                if (!Equals(current, meta))
                    visitCollections(current);

                lambdaVisitor(current);

                current = current.Parent;

            } while (current != null);

            return paths;
        }

        /// <summary>
        /// Pre-order walk over Children, then Referenced. When no path from the top can be found,
        /// the object and its whole branch are skipped.
        /// </summary>
        private static void FlattenObject(IMetaObject top, IMetaObject current, IMetaObject flattenedObject)
        {
            var path = ObjectPath.GetPathForObject(top, current)?.ToString();

            if (path == null)
                return;

            AddFlattenedField(current, flattenedObject, path);

            foreach (IMetaObject child in current.Children)
            {
                FlattenObject(top, child, flattenedObject);
            }

            foreach (IMetaObject referenceObject in current.Referenced)
            {
                FlattenObject(top, referenceObject, flattenedObject);
            }
        }

        /// <summary>
        /// GetUniqueName is checked against elements already flattened, so repeated names get a _1,
        /// _2 suffix. Description keeps the unsuffixed name.
        /// </summary>
        private static void AddFlattenedField(IMetaObject current, IMetaObject flattenedObject, string path)
        {
            foreach (IMetaElement element in current.Elements)
            {
                var name = path + "." + element.Name;

                // added a dot since there are many cases where we have duplicate field names in an object
                // to make debugging easy in downstream, we want to have a way to trace back to the element this was sourced from
                var flattenedElementName = name.Replace(".", "__");

                var newElement = new MetaElement(element)
                {
                    Name = flattenedObject.GetUniqueName(flattenedElementName),
                    Description = flattenedElementName
                };

                flattenedObject.Elements.Add(newElement);
            }
        }

        /// <summary>
        /// The two root names are not compared, but the names of every nested object are.
        /// </summary>
        public static bool LayoutMatches(this IMetaObject first, IMetaObject second)
        {
            return LayoutMatches(first, second, checkNames: false);
        }

        /// <summary>
        /// Counts of all three lists must agree first. Then elements, referenced objects and
        /// children are compared pairwise by position, so the same members in a different order do
        /// not match.
        /// </summary>
        private static bool LayoutMatches(IMetaObject first, IMetaObject second, bool checkNames)
        {
            if (first.Elements.Count != second.Elements.Count ||
                first.Referenced.Count != second.Referenced.Count ||
                first.Children.Count != second.Children.Count)
            {
                return false;
            }

            if (checkNames && first.Name != second.Name)
                return false;

            for (int i = 0; i < first.Elements.Count; i++)
            {
                if (!AreElementsIdentical(first.GetElementAt(i), second.GetElementAt(i)))
                {
                    return false;
                }
            }

            for (int i = 0; i < first.Referenced.Count; i++)
            {
                if (!LayoutMatches(first.GetReferencedAt(i), second.GetReferencedAt(i), true))
                {
                    return false;
                }
            }

            for (int i = 0; i < first.Children.Count; i++)
            {
                if (!LayoutMatches(first.GetChildAt(i), second.GetChildAt(i), true))
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Exact, case-sensitive name match plus equal DataType; other element properties are
        /// ignored.
        /// </summary>
        private static bool AreElementsIdentical(IMetaElement first, IMetaElement second)
        {
            return (first.Name == second.Name && first.DataType == second.DataType);
        }

        /// <summary>
        /// Deep-copies the structure into plain MetaObject and MetaElement instances. Each element
        /// keeps only its name, type and any default value.
        /// </summary>
        public static MetaObject CreateMetaObject(this IMetaObject sourceMeta)
        {
                return CreateMetaObject(sourceMeta, new  Dictionary<IMetaObject,IMetaObject>());
        }

        /// <summary>
        /// Elements are copied before the visited check, so an object met a second time still gets
        /// its elements but no nested objects. Example: A references B and B references A; the copy
        /// of B then holds an A copy with elements only. The same happens for an object shared by
        /// two parents.
        /// </summary>
        private static MetaObject CreateMetaObject(this IMetaObject sourceMeta, IDictionary<IMetaObject, IMetaObject> visited)
        {
            var newMeta = new MetaObject(sourceMeta.Name);

            foreach(var element in sourceMeta.Elements)
            {
                var metaElement = element;
                if (metaElement != null)
                {
                    var metaElementCopy = new MetaElement(metaElement.Name, metaElement.DataType)
                    {
                        DefaultValue = (metaElement as IHasDefaultValue)?.DefaultValue
                    };
                    newMeta.AddElement(metaElementCopy);
                }
                else if (element is INamed named)
                {
                    var copyElement = new MetaElement(named.Name, DataType.String);
                    newMeta.AddElement(copyElement);
                }
            }

            // Recursion stops here for any object already copied with its nested members.
            if (visited.TryGetValue(sourceMeta, out var _))
                return newMeta;

            visited.Add(sourceMeta, sourceMeta);

            foreach (var referenced in sourceMeta.Referenced)
            {
                var referencedMetaCopy = CreateMetaObject(referenced, visited);
                newMeta.Referenced.Add(referencedMetaCopy);
            }

            foreach (var child in sourceMeta.Children)
            {
                var childMetaCopy = CreateMetaObject(child, visited);
                newMeta.Children.Add(childMetaCopy);
            }

            return newMeta;
        }

        /// <summary>
        /// Returns an empty array for null or for an object with no nested objects. Otherwise the
        /// first referenced object is used, or the first child if there are no references. Each of
        /// its children and references becomes "layout.operand.member". Example: Root referencing
        /// Order, which has child Lines, gives "Root.Order.Lines".
        /// </summary>
        public static string[] GetRepeatingItems(this IMetaObject layout)
        { 
            var items = new List<string>();

            if (layout == null || HasEmptyObjects(layout)) 
                return items.ToArray(); 
            
            if (layout.Referenced.Count == 0) 
                return GetRepeatingItemsFromChild(layout);

            var operand = layout.Referenced[0];
            items.AddRepeatingItems(operand, layout.Name);

            return items.ToArray();
        }

        /// <summary>
        /// Lists the operand's Children before its Referenced objects, all under the same two-part
        /// prefix.
        /// </summary>
        private static void AddRepeatingItems(this List<string> items, IMetaObject top, string name)
        {
            void lambda(INamed obj)
            {
                var item = $"{name}.{top.Name}.{obj.Name}"; items.Add(item);
            }

            top.Children.OfType<INamed>().ForEach(lambda);
            top.Referenced.OfType<INamed>().ForEach(lambda);
        }

        private static string[] GetRepeatingItemsFromChild(IMetaObject layout)
        {
            var items = new List<string>();
            if(layout.Children.Count == 0)
                return GetAllChildAndRefPaths(layout);

            var operand = layout.Children[0];
            items.AddRepeatingItems(operand, layout.Name);

            return items.ToArray();
        }

        /// <summary>
        /// Lists "layout.member" for each referenced object and then each child, skipping null
        /// entries.
        /// </summary>
        private static string[] GetAllChildAndRefPaths(IMetaObject layout)
        {
            var items = new List<string>();
            void LoopThroughObject(INamed namedObj)
            {
                if (namedObj == null)
                {
                    return;
                }

                var item = layout.Name + "." + namedObj.Name;
                items.Add(item);
            }

            layout.Referenced.OfType<INamed>().ForEach(LoopThroughObject);
            layout.Children.OfType<INamed>().ForEach(LoopThroughObject);

            return items.ToArray();
        }

        /// <summary>
        /// Returns one delimited list of element names per path, in the same order as the paths.
        /// </summary>
        public static string[] GetFieldLists(this IMetaObject meta, string[] paths, string delimiter = ",")
        {
            return paths.Select(item => meta.GetFieldList(item, delimiter)).ToArray();
        }

        /// <summary>
        /// An empty path or the object's own name means this object. Any other path is parsed as an
        /// ObjectPath, validated against this object, and its resolved Meta is used.
        /// </summary>
        private static string GetFieldList(this IMetaObject meta, string path, string delimiter = ",")
        {
            IMetaObject metaForResult = string.IsNullOrWhiteSpace(path) || path == meta.Name ? meta : GetMetaForPath();

            return metaForResult.Elements.Cast<IMetaElement>().Select(e => e.Name).ToArray().ToDelimitedString(delimiter, 0, '\0');

            IMetaObject GetMetaForPath()
            {
                var objPath = new ObjectPath(path);
                objPath.Validate(meta, meta.Name, true);
                metaForResult = objPath.Meta;
                return metaForResult;
            }
        }

        /// <summary>
        /// Builds nested dictionaries and serializes them with Newtonsoft.Json as indented text.
        /// </summary>
        public static string GetJsonSchema(this IMetaObject meta, bool includeDescendents = true)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(GetJsonSchemaImp(meta, includeDescendents), Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Elements become typed properties. If descendants are included, each child becomes an
        /// "array" whose items are its own schema, and each referenced object becomes a nested
        /// object schema. All share one properties dictionary, so a later name overwrites an
        /// earlier one: referenced wins over child, and child over element.
        /// </summary>
        private static Dictionary<string, object> GetJsonSchemaImp(this IMetaObject meta, bool includeDescendents)
        {
            var root = new Dictionary<string, object>
            {
                ["type"] = "object",
                ["description"] = meta.GetDescription(),
                ["properties"] = new Dictionary<string, object>()
            };

            var properties = (Dictionary<string, object>)root["properties"];

            foreach (IMetaElement element in meta.Elements)
            {
                properties[element.Name] = new Dictionary<string, string>
                {
                    ["type"] = GetJsonType(element.DataType),
                    ["description"] = element.GetDescription()
                };
            }

            if (!includeDescendents)
                return root;

            foreach (IMetaObject arr in meta.Children)
            {
                properties[arr.Name] = new Dictionary<string, object>
                {
                    ["type"] = "array",
                    ["items"] = arr.GetJsonSchemaImp(includeDescendents)
                };
            }

            foreach (IMetaObject obj in meta.Referenced)
            {
                properties[obj.Name] = obj.GetJsonSchemaImp(includeDescendents);
            }

            return root;
        }

        /// <summary>
        /// Produces a plain-text summary: the name, an optional description, then one line per
        /// field. Two blank lines are appended at the end. Example field line for an integer key Id
        /// without description: "  Id (\t(Integer Primary Key))".
        /// </summary>
        public static string GetDescriptor(this IMetaObject meta)
        {
            var sb = new StringBuilder();
            sb.AppendLine($"Object Name: {meta.Name}");

            if (meta is IDescribeable objWithDesc && !string.IsNullOrWhiteSpace(objWithDesc.Description))
            {
                sb.AppendLine($"Description: {objWithDesc.Description}");
            }

            sb.AppendLine("Fields: ");

            void Lambda(IMetaElement field)
            {
                // AppendType builds the type text in its own builder and returns only that text.
                sb.AppendLine($"  {field.Name} ({AppendType(field)})");
                return;

                string AppendType(IMetaElement field)
                {
                    var dataTypeName = field.DataType.ToString();

                    var sb = new StringBuilder();

                    sb.Append("\t(");

                    sb.Append(dataTypeName);

                    // Only elements that implement IMetaElementWithKey can show the key marker.
                    sb.Append(field is IMetaElementWithKey rw ? rw.IsPrimaryKey ? " Primary Key" : string.Empty : string.Empty);

                    sb.Append(')');

                    if (field is IDescribeable fieldWithDesc && !string.IsNullOrWhiteSpace(fieldWithDesc.Description))
                    {
                        sb.Append($"\tDescription: {fieldWithDesc.Description}");
                    }

                    return sb.ToString();
                }
            }

            meta.Elements.Cast<IMetaElement>().ForEach(Lambda);

            sb.AppendLine();
            sb.AppendLine();

            return sb.ToString();
        }

        /// <summary>
        /// Date and any unlisted type map to "string"; only String, Integer, Real and Boolean get
        /// their own JSON names.
        /// </summary>
        private static string GetJsonType(DataType dataType)
        {
            switch (dataType)
            {
                case DataType.String:
                    return "string";

                case DataType.Integer:
                    return "integer";

                case DataType.Real:
                    return "number";

                case DataType.Boolean:
                    return "boolean";

                case DataType.Date:
                    return "string";

                default:
                    return "string";
            }
        }
        

        /// <summary>
        /// Looks only at nested objects, so an object with elements but no references or children
        /// still counts as empty.
        /// </summary>
        private static bool HasEmptyObjects(IMetaObject layout)
        {
           return layout.Referenced.Count == 0 && layout.Children.Count == 0;                       
        }

        /// <summary>
        /// Each path is prefixed with parentPath. The list starts with the object's own path, then
        /// its elements, then the results for each child and each referenced object. Each recursive
        /// call adds its object's own path, so object paths appear even when elementsOnly is true.
        /// Example: Order{Id, child Lines{Qty}} gives Order, Order.Id, Order.Lines,
        /// Order.Lines.Qty. With isRecursive false, only the object and its own elements are
        /// listed.
        /// </summary>
        public static ObjectPath[] GetPaths(this IMetaObject meta, bool elementsOnly = true, bool isRecursive = true, string parentPath = null)
        {
            var metaPath = string.IsNullOrEmpty(parentPath) ? meta.Name : parentPath + "." + meta.Name;

            // Validate runs on a separate path built from the short name. The returned ObjectPaths
            // are new instances built from the full dotted text.
            var metaPathTemporaryObject = new ObjectPath(meta.Name);
			metaPathTemporaryObject.Validate(meta);

			var paths = new List<ObjectPath>
            {
                new ObjectPath(metaPath)
            };
            
            for (int i = 0; i < meta.Elements.Count; i++)
            {
                IMetaElement e = meta.Elements[i];
                var pathToAdd = new ObjectPath(metaPath + "." + e.Name);
				var metaPathTemporaryObjectForE = new ObjectPath(meta.Name + "." + e.Name);
				metaPathTemporaryObjectForE.Validate(meta);

				paths.Add(pathToAdd);
            }

            if (!isRecursive)
            {
                return paths.ToArray();
            }

            for (int i = 0; i < meta.Children.Count; i++)
            {
                var item = meta.Children[i];

                if (!elementsOnly)
                {
                    var pathToAdd = new ObjectPath(metaPath + "." + item.Name);
					var metaPathTemporaryObjectForE = new ObjectPath(item.Name);
					metaPathTemporaryObjectForE.Validate(meta);
					paths.Add(pathToAdd);
                }

                paths.AddRange(item.GetPaths(elementsOnly, isRecursive, metaPath));
            }
            
            for (int i = 0; i < meta.Referenced.Count; i++)
            {
                var item = meta.Referenced[i];

                if (!elementsOnly)
                {
                    var pathToAdd = new ObjectPath(metaPath + "." + item.Name);
					var metaPathTemporaryObjectForE = new ObjectPath(item.Name);
					metaPathTemporaryObjectForE.Validate(meta);
					paths.Add(pathToAdd);
                }

                paths.AddRange(item.GetPaths(elementsOnly, isRecursive, metaPath));
            }

            return paths.ToArray();
        }

       /// <summary>
       /// Merges the node names of every path from GetPaths into a nested dictionary, so shared
       /// prefixes appear once. It then renders the tree as a bullet list indented two spaces per
       /// level. Example: nodes Order and Order/Id render as "- Order" followed by "  - Id".
       /// </summary>
       public static string GetAIDescription(this IMetaObject meta)
        {
            
            // Every value in the tree is itself a dictionary, so the cast holds and recursion ends
            // at empty leaves.
            static string BuildDescription(Dictionary<string, object> node, int indent)
            {
                var sb = new StringBuilder();
                foreach (var kv in node)
                {
                    sb.AppendLine($"{new string(' ', indent * 2)}- {kv.Key}");
                    sb.Append(BuildDescription((Dictionary<string, object>)kv.Value, indent + 1));
                }
                return sb.ToString();
            }

            var paths = meta.GetPaths(true,true);
            
            var tree = new Dictionary<string, object>();

            foreach (var path in paths)
            {
                var nodes = path.Nodes;
                var current = tree;
                foreach (ObjectPathNode node in nodes)
                {
                    var name = node.Name;
                    // Existing nodes are reused, so sibling paths share one branch.
                    if (!current.ContainsKey(name))
                        current[name] = new Dictionary<string, object>();

                    current = (Dictionary<string, object>)current[name];
                }
            }
            return BuildDescription(tree,0);
        }
    }
}
