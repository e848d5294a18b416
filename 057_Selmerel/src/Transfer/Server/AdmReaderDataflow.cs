/*
 * Supplies the DataflowReader base with an ADM query's server-side dataflow. The query text and
 * metadata come from the AdmRuntimeContext, pushdown is requested at source and target, and the
 * job uses the deployed model's archive and config files. The document is loaded from DataflowPath
 * when one is given, otherwise built by AdmSqlDataflowBuilder. A build failure is raised as an
 * unhandled exception and null is returned, which stops base initialization before any job starts.
 */
#nullable enable
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using System.Diagnostics;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Represents a dataflow reader that can read records from any source.
    /// </summary>
    [DebuggerDisplay("{GetType().Name} {AqlText}")]
    public class AdmReaderDataflow : DataflowReader
    {
        private readonly AdmRuntimeContext AdmContext;

        /// <summary>
        /// Passing a null host means the base never sets a host on the job or monitoring info.
        /// </summary>
        public AdmReaderDataflow(AdmRuntimeContext context, string? dataflowPath = null) : base(null)
        {
            AdmContext = context;
            AqlText = context.QueryText;
            Meta = context.AqlNodeInfo.Meta;
            DataflowPath = dataflowPath;
        }

        protected override JobOptions JobOptions
        {
            get
            {
                // A fresh JobOptions is created on every read of the property.
                return new JobOptions
                {
                    PushdownOption = PushdownOption.SourceAndTarget
                };
            }
        }

        private DataModelInfo DataModelInfo => AdmContext.ModelInfo;

        private string AqlText { get; }

        protected override (string? ArchivePath, string? ConfigPath) GetArchiveAndConfigPaths()
        {
            return (DataModelInfo.DeployedInfo.ArchiveFilePath.UncPath,
                DataModelInfo.DeployedInfo.ConfigFilePath.UncPath);
        }

        protected override DataflowDocument BuildDataflow()
        {
            // Meta is read again here, so it reflects the context at build time rather than at
            // construction.
            Meta = AdmContext.AqlNodeInfo.Meta;

            try
            {
                if (!string.IsNullOrWhiteSpace(DataflowPath))
                {
                    var doc = (DataflowDocument)FlowDocument.Load(DataflowPath);
                    // The base reader names its preview settings and pipeline after PreviewAction,
                    // so the loaded document must expose an "$Output" action.
                    doc.PreviewAction = doc.Actions["$Output"];
                    return doc;
                }

                var builder = new AdmSqlDataflowBuilder(AdmContext);
                var model = builder.Build();
                return model;
            }
            catch (Exception exception)
            {
                RaiseUnhandledException(exception);
                return null;
            }
        }
    }
}
