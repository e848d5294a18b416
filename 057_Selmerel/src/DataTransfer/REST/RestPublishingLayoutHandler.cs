/*
 * Edits the layouts of a publishing REST item from editor paths that begin with the item name.
 * Added and removed elements are routed to the parameters, the headers, the input layout or the
 * output layout. After an input or output layout change, the publishing body layout is updated to
 * match. Parameters and headers share one field list and are told apart by each field's
 * ParameterType. BodyMetaWithCursor builds a separate Body shape that wraps the outbound body's
 * root as Data beside a read-only Cursor.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    public class RestPublishingLayoutHandler : RestLayoutHandlerBase
    {
        /// <summary>
        /// This is the same item as the base ItemData, held under the publishing interface so the
        /// body layout can be set and rebuilt.
        /// </summary>
        private readonly IRestPublishingLayout PublishingItemData;

        public RestPublishingLayoutHandler(IRestPublishingLayout itemData) : base(itemData)
        {
            this.PublishingItemData = itemData;
        }

        protected override string AObjectTopName => "Body";

        public override bool CanChangeCardinality(string objectPath)
        {
            // The Headers and Parameters nodes directly under the item cannot change cardinality;
            // every other path can.
            if (objectPath == ItemData.Name + ".Headers")
            {
                return false;
            }

            if (objectPath == ItemData.Name + ".Parameters")
            {
                return false;
            }

            return true;
        }

        public IMetaElement AddElement(string objectPath, IMetaElement source, string prefix)
        {
            var metaElement = new MetaElement(source.Name, source.DataType);

            // Order matters: a path is checked against parameters, then input, then output, then
            // headers, and goes to the first match. A path matching none gets the new element back
            // without it being added anywhere.
            if (InParameters(objectPath))
            {
                return AddElementToParameters(metaElement);
            }

            else if (InInputLayout(objectPath))
            {
                return AddElementToInputLayout(objectPath, metaElement);
            }

            else if (InOutputLayout(objectPath))
            {
                return AddElementToOutputLayout(objectPath, metaElement);
            }

            else if (InHeaders(objectPath))
            {
                return AddElementToHeaders(metaElement);
            }

            return metaElement;
        }

        protected override IMetaElement AddElementToInputLayout(string metaPath, IMetaElement sourceMeta)
        {
            // The target is cast to a meta object, so the path must point at an object rather than
            // a single field.
            var target = (IMetaObject)ItemData.InputLayout.GetMetaFromPath(RemoveItemName(metaPath));

            // Renaming to a unique name keeps sibling names distinct, and the caller sees the
            // final name on the returned element.
            var uniqueName = GetUniqueName(target.Elements, sourceMeta.Name);
            sourceMeta.Name = uniqueName;

            target.Elements.Add(new RecordField(sourceMeta));

            AfterInputLayoutChanged();

            return sourceMeta;
        }

        protected override IMetaElement AddElementToOutputLayout(string metaPath, IMetaElement sourceMeta)
        {
            // Drops the first path segment before the lookup in the output layout.
            var target = (IMetaObject)ItemData.OutputLayout.GetMetaFromPath(metaPath.Split('.').Skip(1).ToDelimitedPath());

            var uniqueName = GetUniqueName(target.Elements, sourceMeta.Name);
            sourceMeta.Name = uniqueName;

            target.Elements.Add(new RecordField(sourceMeta));

            AfterOutputLayoutChanged();

            return sourceMeta;
        }

        protected override bool InParameters(string objectPath)
        {
            return HasNodeOnIndex(RemoveItemName(objectPath), "Parameters", 1);
        }

        protected override bool InHeaders(string objectPath)
        {
            return HasNodeOnIndex(RemoveItemName(objectPath), "Headers", 1);
        }

        protected override string RemoveParentNodesForLayout(string path)
        {
            return path.Split('.').Skip(1).ToDelimitedPath();
        }

        public override bool InInputLayout(string objectPath)
        {
            var path = RemoveItemName(objectPath);

            var abstractPath = new ObjectPath(path);

            // Membership depends only on whether the path resolves in the layout; a missing input
            // layout gives false.
            var meta = ItemData.InputLayout?.GetMetaFromPath(path);

            return meta != null;
        }

        public override bool InOutputLayout(string objectPath)
        {
            var path = RemoveItemName(objectPath);

            var abstractPath = new ObjectPath(path);

            var meta = ItemData.OutputLayout?.GetMetaFromPath(path);

            return meta != null;
        }

        protected override void ClearParameters()
        {
            // Because parameters and headers share one list, clearing parameters keeps only header
            // entries, and ClearHeaders does the reverse.
            ItemData.Parameters.Fields
                .RemoveAll(p => ((RecordField)p).ParameterType != RestParameterLocationType.Header);
        }

        protected override void ClearHeaders()
        {
            ItemData.Parameters.Fields
                .RemoveAll(p => ((RecordField)p).ParameterType == RestParameterLocationType.Header);
        }

        private void RemoveElement(string elementName)
        {
            var element = ItemData.Parameters.Fields.OfType<RecordField>().FirstOrDefault(p => p.Name == elementName);

            // A name that is not in the list leaves the list unchanged.
            if (element == null)
                return;

            ItemData.Parameters.Fields.Remove(element.Name);
        }

        public override void RemoveMeta(string metaPath, bool isObject)
        {
            // The element is looked up in the inbound meta with the full path, while the location
            // checks use the trimmed path. Parameters are removed only for non-object elements,
            // and headers for any element that is found.
            var element = ItemData.InboundMeta?.GetMetaFromPath(metaPath);
            var trimmedPath = RemoveItemName(metaPath);

            if (!isObject && element is not null && InParameters(trimmedPath))
            {
                RemoveElement(element.Name);
            }
            else if (element is not null && InHeaders(trimmedPath))
            {
                RemoveElement(element.Name);
            }
            else if (InInputLayout(trimmedPath))
            {
                RemoveFromInbound(metaPath, isObject);
            }
            else if (InOutputLayout(trimmedPath))
            {
                RemoveFromOutbound(metaPath, isObject);
            }
        }

        protected override IMetaElement AddElement(IMetaElement template, RestParameterLocationType parameterType)
        {
            // The new name must be unique across the whole shared list, headers included, and the
            // template is renamed to match so the caller sees the final name.
            var uniqueName = GetUniqueName(ItemData.Parameters.Fields.OfType<RecordField>().Select(p => p.Name),
                template.Name);

            var recordField =
                new RecordField
                {
                    DataType = template.DataType,
                    Name = uniqueName,
                    PaginationFieldType = PaginationFieldType.None,
                    ParameterType = parameterType
                };

            template.Name = uniqueName;

            ItemData.Parameters.Fields.Add(recordField);

            return template;
        }

        public MetaObject BodyMetaWithCursor()
        {
            IMetaObject outboundMeta = ItemData.OutboundMeta;
            // Returns null when the outbound meta has no Body or Body has no root child, so
            // callers must handle a missing shape.
            var index = outboundMeta.GetReferencedIndex("Body");

            if (index < 0) return null;

            var collectionMeta = (MetaObject)outboundMeta.GetReferencedAt(index);

            var rootIndex = collectionMeta.GetChildIndex("root");

            if (rootIndex < 0) return null;

            // The root is cloned so that renaming it to Data below works on the copy.
            var childRoot = XmlConverter.CloneWithXmlSerialization(collectionMeta.GetChildAt(rootIndex));

            return MetaWithCursor(childRoot);
        }

        private MetaObject MetaWithCursor(IMetaObject childRoot)
        {
            var body = new MetaObject(AObjectTopName);
            var newRoot = new MetaObject("root");
            childRoot.Name = "Data";

            newRoot.AddChildMeta(childRoot, "Data");
            newRoot.AddElement(new MetaElement("Cursor", DataType.String) { CanWrite = false }); //Only supporting string pagination at the moment.
            body.AddMeta(newRoot, "root");

            return body;
        }

        public override void AfterInputLayoutChanged()
        {
            PublishingItemData.BodyLayout = ItemData.InputLayout;
            // The body layout takes the input layout and is named Body before the input layout is
            // rebuilt; output changes follow the same steps with the output layout.
            PublishingItemData.BodyLayout.Name = AObjectTopName;
            PublishingItemData.BuildInputLayout(true);
        }

        public override void AfterOutputLayoutChanged()
        {
            PublishingItemData.BodyLayout = ItemData.OutputLayout;
            PublishingItemData.BodyLayout.Name = AObjectTopName;
            PublishingItemData.BuildOutputLayout(true);
        }
    }
}
