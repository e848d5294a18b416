/*
 * Configures a destination stage that writes fixed-length records through a FixedLayout, where
 * each field has a start position and a length, and the layout has a record length. Adding fields,
 * one at a time or in bulk, is followed by a recalculation of lengths and positions. AddElement
 * can target a nested layout by walking an object path through child and referenced layouts, and
 * skips a file-wrapper node when writing to multiple files. BuildLayout rescans an existing file
 * or uses the stored spec, and keeps the original writer options.
 */
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("FixedDest")]
    public class DataflowItemDataDestinationFixed : DataflowItemDataDestinationFileFlat,
        IHasVirtualModelEntityType
    {
        public DataflowItemDataDestinationFixed()
        {
            Layout = new FixedLayout();
        }

        protected override RecordType RecordType => RecordType.FixedLength;

        public override bool SupportsTreeLayout => Layout.IsHierarchicalFile;

        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                return new[]
                {
                    FieldPropertyTypes.Name,
                    FieldPropertyTypes.Header,
                    FieldPropertyTypes.DataType,
                    FieldPropertyTypes.StartPosition,
                    FieldPropertyTypes.Length,
                    FieldPropertyTypes.Alignment,
                    FieldPropertyTypes.Format,
                    FieldPropertyTypes.FilePath,
                    FieldPropertyTypes.Description
                };
            }
        }

        /// <summary>
        /// Adds FromSpec to whatever the base class allows.
        /// </summary>
        public override LayoutBuildingModes SupportedLayoutBuildingModes => base.SupportedLayoutBuildingModes | LayoutBuildingModes.FromSpec;

        public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.FixedLength;

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            if (WriteToMultipleFiles)
            {
                return new MultiFileWriter(this, context);
            }
            return new FixedWriter(Layout as FixedLayout, context);
        }

        /// <summary>
        /// Returns null when the converter cannot make a field from the template. Each field made
        /// here is marked both readable and writable.
        /// </summary>
        protected override BaseField CreateField(IMetaElement template)
        {
            var field = LayoutConverter.CreateField(template, RecordType, ((FixedLayout) Layout).WriterOptions.FirstRowContainsHeaders);
            if (field == null)
            {
                return null;
            }
            field.CanRead = field.CanWrite = true;
            return field;
        }

        public override BaseWriter CreateWriterForNewFile(string filePath, IFlowRuntimeContext context, params object[] additionalData)
        {
            var destLayout = (FixedLayout)Layout;
            return new FixedWriter(destLayout, filePath, destLayout.WriterOptions, context);
        }

        public override IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
        {
            var field = LayoutConverter.CreateFixedLayoutField(template, ((FixedLayout) Layout).WriterOptions.FirstRowContainsHeaders);
            if (field == null)
            {
                return null;
            }

            var layOutInstance = GetCorrectLevelLayout(objectPath);
            // Name and Header both get the prefixed name, made unique within the target layout's
            // meta. For example, prefix Src_ and field Id give Src_Id before the uniqueness check.
            // After each single add, positions and record length are recalculated for that layout.
            var fieldName = prefix == null ? field.Name : prefix + field.Name;
            field.Name = field.Header = layOutInstance.Meta.GetUniqueName(fieldName);
            layOutInstance.Fields.Add(field);
            LayoutConverter.SetLengthsAndPositions((FixedLayout)layOutInstance);
            ((FixedLayout)layOutInstance).CalculateAndSetRecordLength();
            return field;
        }

        /// <summary>
        /// Gets the right Layout instance by walking along the object path.
        /// </summary>
        private BaseLayout GetCorrectLevelLayout(string objectPath)
        {
            var _objectPath = new ObjectPath(objectPath);
            return GetCorrectLevelLayout(_objectPath, Layout);
        }

        /// <summary>
        /// Returns the layout at the level the path names, or null. The path's node list is edited
        /// in place and is put back on every null return, so a caller can keep using it. Traced
        /// with nodes [Root, Order, Line]: Root is dropped and children are tried with [Order,
        /// Line]. A child then drops Order and tries its own children with [Line], and a child
        /// named Line is returned.
        /// </summary>
        private BaseLayout GetCorrectLevelLayout(ObjectPath objectPath, BaseLayout layout, bool skippingFileWrapper = false)
        {
            // A single node must equal this layout's name; the first node of a longer path is
            // dropped below without being compared.
            if (objectPath.Nodes.Count == 1)
            {
                return (objectPath.FirstNode.Name == layout.Name) ? layout : null;
            }

            // With multiple files, the node at index 1 is removed as a wrapper and the search
            // first runs without it, flagged so that it is not removed again. On failure the node
            // goes back to index 1 and the search continues with the full path.
            if (WriteToMultipleFiles && !skippingFileWrapper)
            {
                var skippedNode = objectPath.Nodes[1];
                objectPath.Nodes.RemoveAt(1);

                var resultingLayout = GetCorrectLevelLayout(objectPath, layout, true);

                if (resultingLayout != null)
                {
                    return resultingLayout;
                }

                objectPath.Nodes.Insert(1, skippedNode);
            }
            
            var removedNode = objectPath.Nodes[0];
            objectPath.Nodes.RemoveAt(0);

            // This is the same instance as the path, not a copy; a failed child search puts
            // back the nodes it removed before the next child is tried.
            var copyObjPath = objectPath;
            foreach (BaseLayout childLayout in layout.Children)
            {
                var _layout = GetCorrectLevelLayout(copyObjPath, childLayout, skippingFileWrapper);

                if (_layout != null)
                {
                    return _layout;
                }
            }

            // Referenced layouts are searched only after every child has failed.
            foreach (BaseLayout childLayout in layout.Referenced)
            {
                var _layout = GetCorrectLevelLayout(copyObjPath, childLayout, skippingFileWrapper);

                if (_layout != null)
                {
                    return _layout;
                }
            }

            objectPath.Nodes.Insert(0, removedNode);
            return null;
        }

        /// <summary>
        /// The base class's bulk add is followed by one recalculation of lengths and positions, on
        /// the root layout only.
        /// </summary>
        public override void AddElements(IMetaObject sourceMeta, ObjectPath endPath, string prefix = null)
        {
            base.AddElements(sourceMeta, endPath,prefix);
            LayoutConverter.SetLengthsAndPositions((FixedLayout)Layout);
        }

        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            if (mode == LayoutBuildingModes.Default)
            {
                BuildDefaultLayout(context);
                return;
            }

            if (mode == LayoutBuildingModes.FromSpec)
            {
                CreateLayoutUsingLayoutSpecInfo(context);
            }
        }

        private void BuildDefaultLayout(IFlowContext context)
        {
            var layout = (FixedLayout)Layout;
            var writerOptions = layout.WriterOptions;

            // Gated on the writer path, which the existence check and the builder's options also
            // use.
            if (string.IsNullOrEmpty(writerOptions.FilePathResolved.UncPath))
            {
                return;
            }

            // Null is passed as the document context here, whatever context was given.
            if (!Selmerel.Core.FilePath.FileExists(writerOptions.FilePathResolved.UncPath, null))
            {
                return;
            }

            // The reading options take their path, record length and record delimiter from the
            // writer options, and their scan count from NumberOfRecordsToScanForDataTypes.
            var readerOptions = new FixedReaderOptions
            {
                NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes,
                FilePathResolved = writerOptions.FilePathResolved,
                RecordLength = writerOptions.RecordLength,
                RecordDelimiter = writerOptions.RecordDelimiter
            };
            var fixedWidthLayoutBuilder = new FixedLayoutBuilder(writerOptions.FilePathResolved.UncPath, readerOptions);
            writerOptions.NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes;
            layout = (FixedLayout)fixedWidthLayoutBuilder.Build(context);
            // This line reads the flag before Layout is replaced, so it comes from the old layout.
            layout.IsHierarchicalFile = Layout.IsHierarchicalFile;
            Layout = layout;
            Layout.WriterOptions = writerOptions;
            // Runs last, after the original writer options are back in place.
            layout.CalculateAndSetRecordLength();
        }

        private void CreateLayoutUsingLayoutSpecInfo(IFlowContext context)
        {
            var orgLayout = (FixedLayout)Layout;
            var orgWriterOptions = orgLayout.WriterOptions;
            // Set on the kept options before the spec build, so the scan count also carries over
            // to the new layout.
            orgWriterOptions.NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes;

            var fixedWidthLayoutBuilder = new FixedLayoutBuilderFromSpec(orgLayout.LayoutSpecInfo);
            var newLayout = (FixedLayout)fixedWidthLayoutBuilder.Build(context);
            newLayout.WriterOptions = orgWriterOptions;
            Layout = newLayout;
        }

        /// <summary>
        /// Shifts field positions only when the layout is a FixedLayout, and returns false in every
        /// case.
        /// </summary>
        public override bool RefreshDependent()
        {
            if (Layout is FixedLayout fixedLayout)
            {
                fixedLayout.MoveFieldPositions();
            }

            return false;
        }
    }
}
