/*
 * Runs an ordered list of document processors over a flow document before it is used. Process
 * checks which processors apply to the event and job. If none do, the document comes back
 * unchanged; if some do, they work on an XML-serialized copy. Two shared instances exist: the full
 * list and a shorter one for preview resolution. Debug helpers save a document to a temp path and
 * trace where it went. A sort-optimization processor applies only on run and regression events
 * under specific job options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Parser;
namespace Selmerel.Transfer.Dataflow
{
    public class FlowDocumentProcessors : List<IDocumentProcessor>
    {
        /// <summary>
        /// Order matters because each processor sees the changes of those before it; the preview
        /// list stops after the data-model processor and leaves out layout, join, scope, sort,
        /// pushdown and regression steps.
        /// </summary>
        private FlowDocumentProcessors(bool previewResolve = false)
        {
            Add(new DocumentModificationProcessor());
            Add(new ApiFlowPreprocessor());
            Add(new AiToolFlowPreprocessor());
            Add(new AiFlowDocumentProcessor());
            Add(new DataprepPreprocessor());
            Add(new ParameterDocumentProcessor());
            Add(new SharedActionDocumentProcessor());
            Add(new SubflowExpandDocumentProcessor());
            Add(new DataModelActionsPreprocessor());
            if (previewResolve)
            {
                return;
            }

            Add(new DocumentProcessorDynamicLayout());
            Add(new JoinDocumentProcessor());
            Add(new ScopedTransformationDocumentProcessor());
            Add(new DataflowSortOptimizationDocumentProcessor());
            Add(new PushdownOptimizationProcessor());
            Add(new RegressionDocumentProcessor());
        }
        public static FlowDocumentProcessors Instance { get; } = new FlowDocumentProcessors();

        public static FlowDocumentProcessors PreviewResolverInstance { get; } = new FlowDocumentProcessors(true);
        /// <summary>
        /// Runs the parameter processors directly on the given document, with no copy and no
        /// applicability check.
        /// </summary>
        public void ProcessParameters(
           FlowDocument document, DocumentEvents documentEvent, Job job = null, IJobMonitoringInfo info = null)
        {
            foreach (var proc in this.Where(proc => proc is ParameterDocumentProcessor or ResolvableParameterDocumentProcessor))
            {
                proc.Process(document, documentEvent, job, info);
            }
        }
        public FlowDocument Process(
            FlowDocument document, DocumentEvents documentEvent, Job job = null, IJobMonitoringInfo info = null)
        {
            // Returning the same instance avoids a clone when nothing would change.
            if (!AnyApplicable(document, documentEvent, job))
            {
                return document;
            }

            // XML cloning drops members that are not serialized, so user info, host, archive,
            // preview flags and per-action contexts are copied or rebuilt by hand below.
            var copy = XmlConverter.CloneWithXmlSerialization(document);
            copy.UserInfo = document.UserInfo == null ? null : XmlConverter.CloneWithXmlSerialization(document.UserInfo);
            copy.Host = document.Host;
            copy.ArchivePath = document.ArchivePath;
            copy.Archive = document.Archive;

            copy.Actions.ForEach(action => SetFileContext(action, copy));

            copy.SharedResourcePaths.ForEach(item => item.Archive = document.Archive);
            copy.IsPreviewDocument = document.IsPreviewDocument;
            copy.PreviewType = document.PreviewType;

            if (document.PreviewAction != null)
            {
                // The preview action is looked up by name in the copy, so it points at the copy's
                // action instead of the original's.
                copy.PreviewAction = copy.Actions[document.PreviewAction.Name];
            }

            //Setting archive on action item data for access within FileBase.
            if (copy.Archive != null)
                copy.Actions.ForEach(
                    action => SetArchive(action, copy.Archive));

            // Applicability is judged on the unchanged original while each processor modifies the
            // copy, in list order.
            foreach (var proc in this.Where(proc => IsApplicable(document, documentEvent, job, proc)))
            {
                proc.Process(copy, documentEvent, job, info);
            }

            return copy;
        }

        private void SetFileContext(FlowDocumentItemAction action, FlowDocument copy)
        {
            if (action.ItemData is not IRequiresContextForMeta requiresMeta)
                return;

            // Uses the archive's project context when an archive is present, and otherwise the
            // designer's document context.
            IFileContext fileContext = copy.Archive?.GetProjectContext() ?? (IFileContext)copy.GetDesignerContext().DocumentContext;
            requiresMeta.FileContext = fileContext;
        }
        
        private void SetArchive(FlowDocumentItemAction action, IArchive archive)
        {
            if (action.ItemData is IRequiresArchiveForMetaData requiresArchive)
                requiresArchive.SetArchive(archive);
        }

        private static bool IsApplicable(FlowDocument document, DocumentEvents documentEvent, Job job, IDocumentProcessor proc)
        {
            // HasFlag needs every bit of documentEvent set in ApplicableEvents, so a combined
            // event matches only processors that accept all its parts.
            return proc.ApplicableEvents.HasFlag(documentEvent) && proc.IsApplicable(document, job);
        }

        public bool AnyApplicable(FlowDocument document, DocumentEvents documentEvent, Job job = null)
        {
            return this.Any(proc => proc.ApplicableEvents.HasFlag(documentEvent) && proc.IsApplicable(document, job));
        }

        public static void WriteFlowForDebug(FlowDocument document, Job job, string filePrefix, string description, 
            TraceWriter traceWriter = null)
        {
            if (traceWriter == null)
                traceWriter = job?.TraceWriter ?? TraceWriter.Null;

            string folder = TempFileManager.GetTempPath();
            // A new GUID names the file when there is no job or its Id is 0, so such runs do not
            // overwrite each other.
            string jobIndex = job is null || job.Id == 0 ? Guid.NewGuid().ToString() : job.Id.ToString();
            // Dots in the file name become underscores, for example "sales.flow" becomes
            // "sales_flow", so that only the added extension contains a dot.
            string prename = Path.GetFileName(filePrefix).Replace(".", "_");
            string path = FilePath.Combine(folder,
                prename + "_" + jobIndex + FileType(document));
            document.Save(FilePath.Combine(JaldaLinContext.Paths.TestData, path));
            traceWriter.WriteTraceWithFilePath(TraceEvent.Dev, description, path);
        }

        private static string FileType(FlowDocument document)
        {
            // Real-time documents get the Transform extension and all others the Df extension.
            return document is RDataflowDocument ? $".{Selmerel.Core.FileType.Transform}" : $".{Selmerel.Core.FileType.Df}";
        }

        public static void ResolveVariable(FlowDocument document, string configFile)
        {
            if (string.IsNullOrWhiteSpace(configFile))
                return;
            
            var job = new Job() { ConfigFilePath = configFile };
        }
    }

    internal class DataflowSortOptimizationDocumentProcessor : IDocumentProcessor
    {
        /// <summary>
        /// Preview is not listed, so previews keep their sorts.
        /// </summary>
        public DocumentEvents ApplicableEvents =>
            DocumentEvents.Running | DocumentEvents.RegressionBaseline | DocumentEvents.RegressionCurrent;

        public bool IsApplicable(FlowDocument document, Job job)
        {
            // Runs only when dataflow optimizations are on and pushdown is off (None), and the
            // document has in-place sorts that can be skipped.
            if(job is {JobOptions.UseDataflowOptimizations: true} && job is {JobOptions: {PushdownOption: PushdownOption.None}})
                return (document as DataflowDocument)?.HasSkippableInplaceSorts ?? false;
            else
                return false;
        }

        public void Process(FlowDocument document, DocumentEvents documentEvent, Job job,
            IJobMonitoringInfo info)
        {
            // All of the work is done by SortOptimizationDocumentProcessorImp on the copy that
            // Process passes in.
            var processor = new SortOptimizationDocumentProcessorImp(document, job);
            processor.Process();
        }
    }
}
