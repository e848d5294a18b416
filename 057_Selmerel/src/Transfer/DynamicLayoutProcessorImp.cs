/*
 * Drives dynamic layout processing for one dataflow document within a job. Process compiles the
 * condition expressions, picks the dynamic-layout sources, refreshes database destinations that
 * use an existing table, reconciles each source and resolves conditional maps. It then notifies
 * every action, resets meta objects, drops invalid maps and writes a trace and a debug copy. The
 * other partial files read the condition dictionaries and use the designer contexts built here.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public partial class DynamicLayoutProcessorImp
    {
        private readonly DataflowDocument Document;
        private readonly Job Job;
        /// <summary>
        /// Used to find the maps along a removed field's lineage.
        /// </summary>
        private readonly IntraDocumentLineage2 Lineage;
        /// <summary>
        /// Both dictionaries are keyed by a map's End path, and a later map with the same End
        /// overwrites the earlier entry.
        /// </summary>
        private readonly Dictionary<string, ExpressionTransformation> EndConditions = [];
        private readonly Dictionary<string, ExpressionTransformation> StartConditions = [];

        public DynamicLayoutProcessorImp(Job job, DataflowDocument document)
        {
            Job = job;
            Document = document;
            Lineage = new IntraDocumentLineage2(document);
        }

        public void Process()
        {
            // Must run first, because condition lookups during source and conditional map
            // processing read these dictionaries.
            BuildExpressions();

            Sources = [.. Document.Actions
                .Where(item => item.ItemData is ISupportsDynamicLayout dyn && dyn.IsDynamicLayout)];

            // Runs before the sources so that field additions are checked against destination
            // layouts that were just rebuilt.
            RefreshDatabaseDestinationLayouts();

            foreach (var source in Sources)
            {
                ProcessSource(source);
            }

            // Runs after the sources, so conditions are evaluated against the new layouts.
            ProcessConditionalMaps();

            var designerContext = CreateDesignerContext();
            Document.Actions.ForEach(item =>
            {
                item.ItemData.ActionModified(designerContext);
            });

            Document.ResetMetaObjects();
            Document.RemoveInvalidMaps();

            Job.TraceWriter.WriteJobTrace(string.Format(
                Localizable.Messages.DynamicLayoutsWereProcessedForSourcesP0.Text
                , Sources.Select(item => item.Name).ToDelimitedString()), TraceSeverity.Info);

            FlowDocumentProcessors.WriteFlowForDebug(Document, Job, Localizable.Strings.DynLayoutProcessed,
                Localizable.Strings.DocumentAfterProcessingDynamicLayouts);
        }

        private void BuildExpressions()
        {
            // One design-time interpreter compiles every expression, and a map that carries both
            // expressions goes into both dictionaries.
            var interpreter = CreateDesignTimeInterpreter();

            Document.Maps.ForEach(map =>
            {
                if (string.IsNullOrWhiteSpace(map?.DynamicMapProperties?.StartConditionExpression)) return;
                var transformation = new ExpressionTransformation(map.End, map.DynamicMapProperties.StartConditionExpression);
                transformation.Initialize(interpreter);
                StartConditions[map.End] = transformation;
            });

            Document.Maps.ForEach(map =>
            {
                if (string.IsNullOrWhiteSpace(map?.DynamicMapProperties?.EndConditionExpression)) return;
                var transformation = new ExpressionTransformation(map.End, map.DynamicMapProperties.EndConditionExpression);
                transformation.Initialize(interpreter);
                EndConditions[map.End] = transformation;
            });
        }

        private void RefreshDatabaseDestinationLayouts()
        {
            // Only destinations that write to an existing table are rebuilt; destinations that
            // create a new table keep their layout.
            Document.Actions.Where(item =>
                    item.ItemData is DataflowItemDataDestinationDatabase destination &&
                    !destination.DbLayout.WriterOptions.DbInfo.CreateNewTable)
                .ForEach(RefreshLayout);
        }

        private void RefreshLayout(FlowDocumentItemAction dbDestination)
        {
            var destination = (DataflowItemDataDestinationDatabase)dbDestination.ItemData;
            var designerContext = CreateDesignerContext();
            destination.BuildLayout(designerContext, LayoutBuildingModes.Default);

            destination.ActionModified(designerContext);
        }

        // context for designer, etc.
        private DesignerContext CreateDesignerContext()
        {
            // Each call creates a fresh context that names this processor and carries the job.
            return new DesignerContext
            {
                DocumentContext = new FlowDocumentContext(Document, nameof(DynamicLayoutProcessorImp), Job)
            };
        }
    }
}
