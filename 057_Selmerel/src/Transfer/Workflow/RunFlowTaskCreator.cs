/*
 * Builds a server job from a flow document. The subclass's LoadDocument loads or reuses the
 * document, which is stored back on the item data. The document is then wrapped in a Server.Job
 * that takes the parent process, session, user, trace and regression settings from the runtime
 * context.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Workflow
{
    internal abstract class RunFlowTaskCreator : RunflowJobCreator
    {
        protected RunFlowTaskCreator(IFlowRuntimeContext context, WorkflowItemDataStartFlowJobBase data)
            : base(context, data)
        {
        }

        public override Server.Job CreateJob()
        {
            string GetMappedParameterXml(WorkflowItemDataStartFlowJobBase data) => data.MappedParametersToXml();

            // Takes the parent job's archive first and falls back to the document context's; the
            // same repository is used to load the document and to set ArchivePath.
            IProjectContext repository = Context.Job.Archive ?? Context.DocumentContext.Archive;
            // Storing the result on Data lets the subclasses' LoadDocument return it on later
            // calls instead of loading again.
            Data.Document = LoadDocument(Data.JobFilePath.ToString(), repository);

            //Filter out old values for the dataflow only (not the notification and email task flows)
            FlowDocumentParameterInfo paramInfo = Data.ParameterInfo;
            if (Data is WorkflowItemDataStartDataflowJob)
            {
                // Only for plain WorkflowItemDataStartDataflowJob items are the parameters cut
                // down to new values; if filtering returns null, the unfiltered set is used.
                paramInfo = FlowDocumentParameterInfo.FilterToNewValuesOnly(paramInfo) ?? paramInfo;
            }

            var job = new Server.Job(Data.Document, Data.JobFilePath.ToString(), paramInfo,
                true)
            {
                FilePathResolved = new FilePath(Data.JobFilePath),
                ParentId = Context.ProcessId,
                SessionId = Context.SessionId,
                UserInfo = Context.DocumentContext.UserInfo ?? new UserInfo(true),
                MappedParametersXml = GetMappedParameterXml(Data),
                ConfigFilePath = Context.Job?.ConfigFilePath,
                ArchivePath = repository?.Path,
                TraceFilePath = TraceWriter.FilePath,
                TraceLevel = TraceWriter.TraceLevel,
                RegressionType = Context.Job?.RegressionType ?? RegressionType.Assert,
                RegressionProperties = Context.Job?.RegressionProperties,
                Host = Context.Host
            };

            job.UserInfo = Context.DocumentContext.UserInfo ?? new UserInfo(true);
            job.FilePathResolved.Archive = Context.Job?.Archive ?? repository;

            if (Data is WorkflowItemDataStartDataflowJob)
            {
                // Set for the same item type whose parameters were filtered above; other item
                // types leave the flag unset.
                job.LegacyChildDataflowOnlyNewValues = true;
            }
            
            InheritServerNameIfNeeded(job);

            return job;
        }
    }
}
