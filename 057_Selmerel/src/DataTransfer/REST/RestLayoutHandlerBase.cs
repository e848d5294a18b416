/*
 * Edits the metadata tree of a REST item (adding and removing elements and objects) where each
 * target is named by a dot-separated path that may begin with the item's name. Each request is
 * routed to parameters, headers, the input layout or the output layout. Derived classes decide
 * which region a path belongs to through the abstract In* predicates and
 * RemoveParentNodesForLayout, and they supply parameter and header storage by overriding hooks
 * that do nothing here. Object additions rebuild the affected layout and assign it back. Layout
 * changes call AfterInputLayoutChanged or AfterOutputLayoutChanged so subclasses can react.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.DataTransfer.REST
{
    public abstract class RestLayoutHandlerBase
    {
        /// <summary>
        /// Supplies the item Name that is stripped from the start of paths, the input and output
        /// layouts that are edited, and the inbound and outbound meta trees used for lookups.
        /// </summary>
        protected readonly IRestLayout ItemData;

        protected virtual string AObjectTopName => "Body";

        protected RestLayoutHandlerBase(IRestLayout itemData)
        {
            ItemData = itemData;
        }

        /// <summary>
        /// Builds a new MetaObject from sourceMeta and places it under the container; the input
        /// layout is checked first, and if the path is in neither layout the new object is returned
        /// without being attached.
        /// </summary>
        public IMetaObject AddObject(string containerPath, IMetaObject sourceMeta, AddObjectOptions options)
        {
            MetaObject metaObject = sourceMeta.CreateMetaObject();

            string metaPath = RemoveItemName(containerPath);
            if (InInputLayout(metaPath))
            {
                // Receives the unstripped containerPath; the private helper converts it with
                // RemoveParentNodesForLayout.
                AddObjectToInputLayout(containerPath, metaObject, options);
            }
            else  if (InOutputLayout(metaPath))
            {
                AddObjectToOutputLayout(containerPath, metaObject, options);
            }

            return metaObject;
        }

        /// <summary>
        /// Looks the path up in both trees using the full path, but classifies it using the path
        /// with the item name removed. Parameters and headers are handled only for elements; if no
        /// branch matches, nothing is removed.
        /// </summary>
        public void RemoveFromLayout(string metaPath, bool isObject)
        {
            var inboundElement = ItemData.InboundMeta?.GetMetaFromPath(metaPath);
            var outboundElement = ItemData.OutboundMeta?.GetMetaFromPath(metaPath);

            string name = RemoveItemName(metaPath);

            if (!isObject && inboundElement is not null && InParameters(name))
            {
                RemoveElementFromParameters(inboundElement.Name);
            }
            else if (inboundElement is not null && InInputLayout(name))
            {
                RemoveFromInbound(metaPath, isObject);
            }
            else if (inboundElement is not null && InHeaders(name) && isObject == false)
            {
                RemoveElementFromHeaders(inboundElement.Name);
            }
            else if (outboundElement is not null && InOutputLayout(name))
            {
                RemoveFromOutbound(metaPath, isObject);
            }
        }

        /// <summary>
        /// Refuses removal of fixed structural nodes: a lone Input or Output root, a JSON_Body node
        /// at the second position in two- or three-node paths, and ResponseInfo, Parameters or
        /// Headers as the second node of a two-node path. For example, "Input.Headers" gives false,
        /// while "Input.Headers.X" gives true.
        /// </summary>
        public bool RemoveObjectCommandEnabled(string objectPath)
        {
            string name = RemoveItemName(objectPath);
            ObjectPath path = new ObjectPath(name);
            if (HasNodeOnIndex(name, "Input", 0) && path.Nodes.Count == 1)
            {
                return false;
            }
            else if (HasNodeOnIndex(name, "Output", 0) && path.Nodes.Count == 1)
            {
                return false;
            }
            else if (HasNodeOnIndex(name, "JSON_Body", 1))
            {
                if (path.Nodes.Count == 2 || path.Nodes.Count == 3)
                {
                    return false;
                }
            }
            else if (HasNodeOnIndex(name, "ResponseInfo", 1))
            {
                if (path.Nodes.Count == 2)
                {
                    return false;
                }
            }
            else if (HasNodeOnIndex(name, "Parameters", 1))
            {
                if (path.Nodes.Count == 2)
                {
                    return false;
                } 
            }
            else if (HasNodeOnIndex(name, "Headers", 1))
            {
                if (path.Nodes.Count == 2)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Drops every node before the first node equal to the item name and keeps that node. For
        /// an item named R, "Flow.R.Input.X" yields the nodes R, Input and X.
        /// </summary>
        protected string RemoveNodesTillObjectName(string objectPath)
        {
            ObjectPath path = new ObjectPath(objectPath);
            ObjectPath newPath = new ObjectPath();
            int index = 0;
            for (; index < path.Nodes.Count && path.Nodes[index].Name != ItemData.Name; index++)
            {
            }

            // No node matched the item name, so the whole path is copied unchanged.
            if (index == path.Nodes.Count)
            {
                index = 0;
            }

            for (; index < path.Nodes.Count; index++)
            {
                newPath.Add(new ObjectPathNode(path.Nodes[index].Name));
            }

            return newPath.ToString();
        }

        /// <summary>
        /// Strips the first segment only when it equals the item name: for item R, "R.Input.Body"
        /// becomes "Input.Body", while "Input.Body" is returned as is.
        /// </summary>
        protected string RemoveItemName(string objectPath)
        {
            string[] objectPathArr = objectPath.Split('.');
            if (objectPathArr.FirstOrDefault() != ItemData.Name)
            {
                return objectPath;
            }

            return objectPathArr.Skip(1).ToDelimitedPath(".");
        }

        /// <summary>
        /// Splits on '.' and compares one segment. A null or empty path, or a path too short to
        /// reach the index, gives false; ("Input.Headers", "Headers", 1) gives true.
        /// </summary>
        protected static bool HasNodeOnIndex(string objectPath, string nodeName, int index)
        {
            if (string.IsNullOrEmpty(objectPath))
            {
                return false;
            }

            string[] objectPathArr = objectPath.Split('.');
            if (objectPathArr.Length <= index)
            {
                return false;
            }

            return objectPathArr[index] == nodeName;
        }

        /// <summary>
        /// Returns the name itself if it is free; otherwise appends the first free numeric suffix
        /// starting at 1. With {"Id", "Id_1"}, asking for "Id" yields "Id_2".
        /// </summary>
        protected static string GetUniqueName(IEnumerable<string> names, string name)
        {
            string buildName(string n, int d) => $"{n}_{d}";

            int d = 1;

            var list = names.ToList();

            if (!list.Contains(name)) return name;

            string n1 = name;
            while (list.Contains(buildName(n1, d)))
            {
                d++;
            }

            return buildName(n1, d);
        }

        /// <summary>
        /// Uses the same routing as RemoveFromLayout, but the headers branch also applies to
        /// objects; each branch returns, so at most one removal happens.
        /// </summary>
        public virtual void RemoveMeta(string metaPath, bool isObject)
        {
            var inboundElement = ItemData.InboundMeta?.GetMetaFromPath(metaPath);
            var outboundElement = ItemData.OutboundMeta?.GetMetaFromPath(metaPath);

            string name = RemoveItemName(metaPath);

            if (!isObject && inboundElement is not null && InParameters(name))
            {
                RemoveElementFromParameters(inboundElement.Name);
                return;
            }

            if (inboundElement is not null && InInputLayout(name))
            {
                RemoveFromInbound(metaPath, isObject);
                return;
            }

            if (inboundElement is not null && InHeaders(name))
            {
                RemoveElementFromHeaders(inboundElement.Name);
                return;
            }

            if (outboundElement is not null && InOutputLayout(name))
            {
                RemoveFromOutbound(metaPath, isObject);
            }
        }

        /// <summary>
        /// Converts the path to a layout-relative one and ignores it if empty. Objects with more
        /// than two nodes go through RemoveObject; elements and shallower objects go through
        /// RemoveElement. The change notification then fires.
        /// </summary>
        protected virtual void RemoveFromInbound(string elementPath, bool isObject)
        {
            string metaPath = RemoveParentNodesForLayout(elementPath);
            if (string.IsNullOrEmpty(metaPath))
                return;

            var meta = new ObjectPath(metaPath);
            if (isObject && meta.Nodes.Count > 2)
            {
                ItemData.InputLayout.Meta.RemoveObject(metaPath);
            }
            else
            {
                ItemData.InputLayout.Meta.RemoveElement(metaPath);
            }

            AfterInputLayoutChanged();
        }

        protected virtual void RemoveFromOutbound(string elementPath, bool isObject)
        {
            string metaPath = RemoveParentNodesForLayout(elementPath);
            if (string.IsNullOrEmpty(metaPath))
                return;

            var meta = new ObjectPath(metaPath);
            if (isObject && meta.Nodes.Count > 2)
            {
                ItemData.OutputLayout.Meta.RemoveObject(metaPath);
            }
            else
            {
                ItemData.OutputLayout.Meta.RemoveElement(metaPath);
            }

            AfterOutputLayoutChanged();
        }

        /// <summary>
        /// Parameter and header storage hooks are empty in this base class, so removal from
        /// parameters or headers has an effect only when a derived class overrides them.
        /// </summary>
        protected virtual void RemoveElementFromParameters(string elementName)
        {
        }

        protected virtual void RemoveParam(RestParameterProperties param)
        {
        }

        protected virtual void RemoveElementFromHeaders(string elementName)
        {
        }

        /// <summary>
        /// Builds a meta tree from the current input layout, finds the container by its
        /// layout-relative path, adds the object, and rebuilds InputLayout from the tree. If no
        /// container is found, nothing is added, but the layout is still rebuilt and the
        /// notification still fires.
        /// </summary>
        private void AddObjectToInputLayout(string containerPath, IMetaObject sourceMeta, AddObjectOptions options)
        {
            var meta = MetaObjectBuilder.Build(ItemData.InputLayout, null, true);
            var container = (IMetaObject)meta.GetMetaFromPath(RemoveParentNodesForLayout(containerPath));

            AddObjectToLayout(container, sourceMeta, options);
            
            ItemData.InputLayout = RestClientLayoutBuilder.BuildLayout(meta);

            AfterInputLayoutChanged();
        }

        private void AddObjectToOutputLayout(string containerPath, IMetaObject sourceMeta, AddObjectOptions options)
        {
            var meta = MetaObjectBuilder.Build(ItemData.OutputLayout, null, true);
            var container = (IMetaObject)meta.GetMetaFromPath(RemoveParentNodesForLayout(containerPath));

            AddObjectToLayout(container, sourceMeta, options);

            ItemData.OutputLayout = RestClientLayoutBuilder.BuildLayout(meta);

            AfterOutputLayoutChanged();
        }

        /// <summary>
        /// Clones the template through XML serialization so the caller's instance is never
        /// attached. The checks run in the order parameters, headers, input, output; if none
        /// matches, the unattached clone is returned.
        /// </summary>
        public IMetaElement AddElement(string objectPath, IMetaElement template)
        {
            string path = RemoveItemName(objectPath);
            var newTemplate = template.CloneWithXmlSerialization();

            if (InParameters(path))
            {
                return (AddElementToParameters(newTemplate));
            }

            if (InHeaders(path))
            {
                return (AddElementToHeaders(newTemplate));
            }

            if (InInputLayout(path))
            {
                return AddElementToInputLayout(path, newTemplate);
            }

            if (InOutputLayout(path))
            {
                return AddElementToOutputLayout(path, newTemplate);
            }

            return newTemplate;
        }

        /// <summary>
        /// When the inbound object is named Parameters or Headers and elements are requested, the
        /// clear hooks replace per-element removal. The outbound tree is consulted only when the
        /// inbound lookup is not a MetaObject.
        /// </summary>
        public void RemoveAll(string objectPath, bool elements, bool objects)
        {
            IMetaObject inboundMeta = (IMetaObject)ItemData.InboundMeta?.GetMetaFromPath(objectPath);
            IMetaObject outboundMeta = (IMetaObject)ItemData.OutboundMeta?.GetMetaFromPath(objectPath);

            if (inboundMeta is MetaObject metaObject)
            {
                if (metaObject.Name == "Parameters" && elements)
                {
                    ClearParameters();
                    return;
                }
                if (metaObject.Name == "Headers" && elements)
                {
                    ClearHeaders();
                    return;
                }

                ClearMeta(objectPath, elements, objects, inboundMeta, RemoveFromInbound);
            }
            else if (outboundMeta is MetaObject)
            {
                ClearMeta(objectPath, elements, objects, outboundMeta, RemoveFromOutbound);
            }
        }

        /// <summary>
        /// Builds each child path as objectPath + "." + name. Elements are removed as non-objects,
        /// then referenced objects and children are removed as objects; passing objects false stops
        /// after the elements.
        /// </summary>
        private void ClearMeta(string objectPath, bool elements, bool objects, IMetaObject meta, System.Action<string, bool> remove)
        {
            if (elements)
            {
                foreach (MetaElement element in meta.Elements)
                {
                    remove(objectPath + "." + element.Name, false);
                }
            }

            if (!objects)
            {
                return;
            }

            foreach (MetaObject child in meta.Referenced)
            {
                remove(objectPath + "." + child.Name, true);
            }

            foreach (MetaObject child in meta.Children)
            {
                remove(objectPath + "." + child.Name, true);
            }
        }

        protected virtual void ClearParameters()
        {
        }

        /// <summary>
        /// A null container or null object makes this a no-op. The object is renamed to a name that
        /// is unique within the container, then added to Children when options mark it as a
        /// collection, or to Referenced otherwise.
        /// </summary>
        private static void AddObjectToLayout(IMetaObject container, IMetaObject toBeAdded, AddObjectOptions options)
        {
            if (container == null || toBeAdded == null)
            {
                return;
            }

            string name = container.GetUniqueName(toBeAdded.Name);
            toBeAdded.Name = name;
            if (options.IsCollection)
            {
                container.Children.Add(toBeAdded);
            }
            else
            {
                container.Referenced.Add(toBeAdded);
            }
        }

        public IMetaObject GetFromInputLayout(string objectPath)
        {
            return GetFromlayouts(objectPath, true);
        }

        public IMetaObject GetFromOutputLayout(string objectPath)
        {
            return GetFromlayouts(objectPath, false);
        }

        /// <summary>
        /// Strips the parent nodes before the lookup, so the path is resolved relative to the
        /// chosen layout.
        /// </summary>
        private IMetaObject GetFromlayouts(string objectPath, bool isInput)
        {
            string correctPath = RemoveParentNodesForLayout(objectPath);

            if (isInput)
            {
                return (IMetaObject)ItemData.InputLayout.GetMetaFromPath(correctPath);
            }

            return (IMetaObject)ItemData.OutputLayout.GetMetaFromPath(correctPath);
        }

        /// <summary>
        /// Tells whether a node is part of input or output layout. Verifies for the purpose of add, that if a node is
        /// in the input or output then it can be added further (i.e. can't add child to string etc.)
        /// </summary>
        public bool CanAdd(string metaPath, bool allowInParameters)
        {
            // Normalizes the path so it starts at the item name before looking it up in both
            // trees.
            metaPath = RemoveNodesTillObjectName(metaPath);
            
            var inboundElement = GetFromInboundMeta(metaPath);
            var outboundElement = GetFromOutboundMeta(metaPath);

            string name = RemoveItemName(metaPath);
            var path = new ObjectPath(name);

            // An inbound match inside parameters or headers is allowed only when allowInParameters
            // is set. Otherwise the path needs more than one node inside a layout, so a bare root
            // such as "Input" is refused. The outbound tree is checked only when the inbound
            // lookup finds nothing.
            if (inboundElement is not null)
            {
                if (InParameters(name) && allowInParameters)
                {
                    return true;
                }
                else if (InHeaders(name) && allowInParameters)
                {
                    return true;
                }
                else if (path.Nodes.Count > 1 && (InInputLayout(name) || InOutputLayout(name)))
                {
                    return true;
                }
            }
            else if (outboundElement is not null && InOutputLayout(name))
            {
                return true;
            }

            return false;
        }

        protected virtual void ClearHeaders()
        {
        }

        protected virtual void RemoveFromRestParameters()
        {
        }

        public virtual void AfterInputLayoutChanged()
        {
        }

        public virtual void AfterOutputLayoutChanged()
        {
        }

        protected IMetaElement AddElementToParameters(IMetaElement template)
        {
            return AddElement(template, RestParameterLocationType.Params);
        }

        protected INamed GetFromInboundMeta(string objectPath)
        {
            return ItemData.InboundMeta?.GetMetaFromPath(objectPath);
        }

        protected INamed GetFromOutboundMeta(string objectPath)
        {
            return ItemData.OutboundMeta?.GetMetaFromPath(objectPath);
        }

        protected IMetaElement AddElementToHeaders(IMetaElement template)
        {
            return AddElement(template, RestParameterLocationType.Header);
        }

        protected virtual IMetaElement AddElement(IMetaElement template, RestParameterLocationType parameterType)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Adapts an element list to the string-based overload by taking each element's Name.
        /// </summary>
        protected static string GetUniqueName(IMetaElementList elements, string name) =>
            GetUniqueName(elements.Cast<IMetaElement>().Select(x => x.Name), name);

        /// <summary>
        /// The abstract members decide which region a path belongs to and how it maps into a
        /// layout; every routing decision above depends on them.
        /// </summary>
        public abstract bool CanChangeCardinality(string objectPath);
        protected abstract bool InParameters(string objectPath);
        protected abstract string RemoveParentNodesForLayout(string path);

        protected abstract IMetaElement AddElementToInputLayout(string metaPath, IMetaElement sourceMeta);
        protected abstract IMetaElement AddElementToOutputLayout(string metaPath, IMetaElement sourceMeta);

        public abstract bool InInputLayout(string objectPath);

        protected abstract bool InHeaders(string objectPath);
        public abstract bool InOutputLayout(string objectPath);
    }
}
