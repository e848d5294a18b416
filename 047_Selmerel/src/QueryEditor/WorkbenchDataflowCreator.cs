/*
 * Turns a query string and analytics card details into a workbench dataflow document, either with
 * one analytics action or as a model comparison flow. Both paths parse the query with the project
 * archive and a dependency tracker over its shared items, then pass the parsed script to an action
 * creator. The result is named under the test data path and saved there only for QA or
 * experimental license packages. Any exception while naming or saving is swallowed, so the built
 * document is still returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.VisualizationDashboard;

namespace Selmerel.QueryEditor
{
    public class WorkbenchDataflowCreator
    {
        private const string TestFlowName = "WorkbenchTestingFlow";
        private const string ComparisonTestFlowName = "WorkbenchComparisonTestingFlow";

        public WorkbenchDataflowCreator(string query, AnalyticsCardDetails cardDetails, StatsPreviewType previewType)
        {
            Query = query;
            CardDetails = cardDetails;
            PreviewType = previewType;
        }

        private string Query { get; }
        private AnalyticsCardDetails CardDetails { get; }
        private StatsPreviewType PreviewType { get; }

        public DataflowDocument GetDataflow()
        {
            var dataflow = GenerateFlow();

            try
            {
                dataflow.Name = FilePath.Combine(JaldaLinContext.Paths.TestData, TestFlowName + ".df");

                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
                {
                    dataflow.Save(dataflow.Name);
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return dataflow;
        }

        /// <summary>
        /// The comparison flow uses this previewType argument, not the PreviewType given to the
        /// constructor.
        /// </summary>
        public DataflowDocument GetModelComparisonFlow(List<FlowItemDataBase> list, ComparisonMetric comparisonMetric, StatsPreviewType previewType = StatsPreviewType.Visualize)
        {
            // Only the query text of this context is used below; its analytics context is not read
            // on this path.
            var context = GetQueryContext();
            var sharedItemProvider = JaldaLinContext.ProjectController.GetArchive();
            var tracker = new DependencyTracker(sharedItemProvider.GetSharedItemsProvider());
            var dataflow = new AnalyticsWorkbench.ComparisonAnalysisActionCreator(new AtlScriptInfo(new StringReader(context.Query), sharedItemProvider, tracker)).AppendActions(list, comparisonMetric, previewType);

            try
            {
                dataflow.Name = FilePath.Combine(JaldaLinContext.Paths.TestData, ComparisonTestFlowName + ".df");

                if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
                {
                    dataflow.Save(dataflow.Name);
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return dataflow;
        }

        private DataflowDocument GenerateFlow()
        {
            var context = GetQueryContext();
            var sharedItemProvider = JaldaLinContext.ProjectController.GetArchive();
            var tracker = new DependencyTracker(sharedItemProvider.GetSharedItemsProvider());
            var dataflow = new AnalyticsActionCreator(new AtlScriptInfo(new StringReader(context.Query), sharedItemProvider, tracker)).AppendAnalyticsAction(context);

            return dataflow;
        }

        /// <summary>
        /// With no card details the action name is empty, so AppendAnalyticsAction returns the
        /// parsed document without adding an action.
        /// </summary>
        private AtlContext GetQueryContext() => new("", Query)
        {
            AnalyticsContext = new AnalyticsContext
            {
                ActionName = CardDetails?.Template ?? string.Empty,
                ItemData = CardDetails?.ItemData.CloneWithXmlSerialization(),
                PreviewType = PreviewType
            }
        };
    }
}
