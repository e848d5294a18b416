using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Reconcile step: compares two inputs that share one reconcile layout, matched on the fields
    /// marked as primary key, and writes one output row per pair telling whether the record was
    /// inserted, deleted, updated or unchanged. Slot 0 of every output record, at every level,
    /// holds that status; the fields follow in the shape OutputType asks for.
    /// </summary>
    [FlowTemplateName("Reconcile")]
    public class DataflowItemDataReconcile : DataflowItemDataMerge
    {
        /// <summary>Name of the status element in slot 0 of every output record.</summary>
        public const string STR_ReconcileResult = "ReconcileResult";

        /// <summary>Name of the child list that holds the changed fields of a record.</summary>
        public const string STR_ModifiedElements = "$ModifiedElements";

        public DataflowItemDataReconcile()
        {
            Layout = new ReconcileLayout();
        }

        public override string TransformationType => Localizable.Strings.Reconcile;

        /// <summary>
        /// Shape of the output: both values and a change flag per field, the survived value per
        /// field, or the survived values with a collection of the changed fields.
        /// </summary>
        public ReconcileOutputType OutputType { get; set; } = ReconcileOutputType.OriginalLayout;

        /// <summary>Statuses of the top-level records that are written.</summary>
        public ReconcileResultType RecordFilter { get; set; } = ReconcileResultType.All;

        /// <summary>Statuses of the nested records (referenced and children) that are kept.</summary>
        public ReconcileResultType NodeFilter { get; set; } = ReconcileResultType.All;

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new ReconcileProcessor(context, this);
        }

        protected override MetaObject BuildOutboundMeta()
        {
            return BuildResultMeta(Layout, "Output");
        }

        /// <summary>
        /// Builds the output layout of one level of the reconcile layout; referenced objects and
        /// children are built the same way, in the same order, so indexes line up with the inputs.
        /// </summary>
        private MetaObject BuildResultMeta(IMetaObject meta, string name)
        {
            var result = new MetaObject(name);
            result.AddElement(STR_ReconcileResult);

            foreach (IMetaElement element in meta.Elements)
            {
                if (OutputType == ReconcileOutputType.SideBySideElementWithChangeFlag)
                {
                    result.Elements.Add(new MetaElement(element) { Name = element.Name + "_Input_1" });
                    result.Elements.Add(new MetaElement(element) { Name = element.Name + "_Input_2" });
                    result.AddElement(element.Name + "_Changed", DataType.Boolean);
                }
                else
                {
                    result.Elements.Add(new MetaElement(element));
                }
            }

            foreach (IMetaObject referenced in meta.Referenced)
            {
                result.Referenced.Add(BuildResultMeta(referenced, referenced.Name));
            }

            foreach (IMetaObject child in meta.Children)
            {
                result.Children.Add(BuildResultMeta(child, child.Name));
            }

            if (OutputType == ReconcileOutputType.OriginalLayoutWithChangedElementCollection)
            {
                // Always the last child: name of the changed field, then the value of each input.
                var modified = new MetaObject(STR_ModifiedElements);
                modified.AddElement("Name");
                modified.AddElement("Input_1");
                modified.AddElement("Input_2");
                result.Children.Add(modified);
            }

            return result;
        }
    }
}
