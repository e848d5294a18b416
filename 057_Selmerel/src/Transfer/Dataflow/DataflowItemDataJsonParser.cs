/*
 * Configures a JSON step whose tree-shaped JsonLayout can be generated from a sample document and
 * then edited element by element. GenerateLayout takes the sample from the first value of the
 * first data row, rebuilds the layout from it and sets IsMultipleRecords when the JSON is a
 * collection. Element removal validates a path, picks the input layout or the parsed layout, then
 * walks down child and referenced layouts one node at a time until it reaches the field to delete.
 * The item creates a JsonParser processor at run time.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("JsonParser")]
    [PreviousType(typeof(DataflowItemDataJsonParser), typeof(ParserConverter5To6), false, ForceConversion = true)]
    public class DataflowItemDataJsonParser : DataflowItemDataParserTree, IGeneratesLayout, IJsonCommandBuilder
    {
        /// <summary>
        /// Defaults to the UTF-8 web name, "utf-8".
        /// </summary>
        public string EncodingName { get; set; } = Encoding.UTF8.WebName;

        public DataflowItemDataJsonParser()
        {
            Layout = new JsonLayout();
        }

        public override TextOperationType TextOperationType => TextOperationType.Parse;

        public override bool SupportsTreeLayout => true;

        protected override RecordType RecordType => RecordType.Json;

        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                return new[]
                {
                    FieldPropertyTypes.Name,
                    FieldPropertyTypes.DataType,
                    FieldPropertyTypes.DefaultValue
                };
            }
        }

        /// <summary>
        /// Kept out of XML serialization because it is only a typed view over Layout, which is
        /// stored already.
        /// </summary>
        [XmlIgnore]
        public JsonLayout JsonLayout => (JsonLayout)Layout;

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new JsonParser(this, context);
        }

        #region IGeneratesLayout

        public void GenerateLayout(AObject data)
        {
            // A null row list fails the first test (null compared with 0 is false) and is then
            // caught by the second, so both null and empty rows leave the layout unchanged.
            if (data.rows?.Count == 0 || data.rows == null) return;

            // Only the first value of the first row is used as sample JSON; a null value there
            // throws NullReferenceException.
            var json = data.rows[0].values[0].value.ToString();

            BuildLayoutWithJson(json);

            // Set after the layout is rebuilt, because IsCollection describes the newly generated
            // layout.
            IsMultipleRecords = JsonLayout.IsCollection;
        }

        public void BuildLayoutWithJson(string json)
        {
            // The layout is cleared before the build, so the result reflects only the sample text
            // passed in.
            JsonLayout.ClearJsonLayout();
            JsonLayout.BuildMetaObjectFromText(json, null);
        }

        #endregion

        #region ICanAddElement

        public override bool CanAddElement(string objectPath)
        {
            return true;
        }

        #endregion

        #region ICanRemoveElement

        public override void RemoveElement(string elementPath)
        {

            var path = new ObjectPath(elementPath);
            // The full path is validated against DisplayMeta before any layout is chosen.
            path.Validate(DisplayMeta);

            var layout = GetTreeLayout(path);
            // Paths that belong to neither the input layout nor the parsed layout remove nothing.
            if (layout == null) return;

            // The first node is removed so that the path handed down starts at the layout level;
            // listeners are then notified with the input layout's name.
            RemoveTreeElement(layout, elementPath.RemoveNode(0));
            OnRenamed(null, InputLayout.Name);
        }

        private BaseLayout GetTreeLayout(ObjectPath path)
        {
            // The text part of the path starts one node later under a leading "Document" node; for
            // "Document/A/B" the index is 2, for "A/B" it is 1.
            var textStartIndex = path.Nodes[0].Name == "Document" ? 2 : 1;

            // Only in parse mode does a path that ends at the text node, or one element below it,
            // map to the input layout.
            if (TextOperationType == TextOperationType.Parse && (path.Nodes.Count == textStartIndex || (path.Nodes.Count == textStartIndex + 1 && path.IsElement)))
            {
                return InputLayout;
            }

            // Any deeper path whose node at the text index carries the parsed meta name belongs to
            // the parsed layout.
            if (path.Nodes.Count > textStartIndex && path.Nodes[textStartIndex].Name == ParsedMetaName)
            {
                return Layout;
            }
            return null;
        }

        public void RemoveTreeElement(BaseLayout Layout, string elementPath)
        {
            ObjectPath path = new ObjectPath(elementPath);
            path.Validate(Layout.Meta);
            // Chooses the node just above the last one; with three nodes the index is 1, and with
            // one node it is 0.
            int treeNodeIndex = path.Count >= 2 ? path.Count - 2 : path.Count - 1;

            // When that node is this layout, the last node names one of its fields, which is
            // removed unless the element is "Text"; a name not found in Fields is ignored.
            if (path.Nodes[treeNodeIndex].Name == Layout.Name)
            {
                if (path.MetaElement.Name != "Text")
                {
                    var index = Layout.Fields.IndexOf(path.LastNode.Name);

                    if (index >= 0)
                    {
                        Layout.Fields.RemoveAt(index);
                    }
                }
            }
            else if (Layout.Children.Contains(path.Nodes[1].Name))
            {
                // Recurses into the matching child layout with the first node removed, so each
                // level consumes one node of the path.
                var index = Layout.Children.IndexOf(path.Nodes[1].Name);
                if (index >= 0)
                {
                    RemoveTreeElement(Layout.Children[index], elementPath.RemoveNode(0));
                }
            }
            else if (Layout.Referenced.Contains(path.Nodes[1].Name))
            {
                // Referenced layouts are searched only when no child layout has the name, and they
                // use the same one-node-per-level recursion.
                var index = Layout.Referenced.IndexOf(path.Nodes[1].Name);
                if (index >= 0)
                {
                    RemoveTreeElement(Layout.Referenced[index], elementPath.RemoveNode(0));
                }
            }
        }

        public override void RemoveObject(string objectPath)
        {
            // Drops the node at index 1 before delegating, matching the path shape used by the
            // base removal.
            base.RemoveObject(objectPath.RemoveNode(1));
        }

        #endregion

        public override bool IsSingleProcessor => false;
    }
}
