/*
 * Turns a workflow item into a Server.Job for a child dataflow or workflow. The static CreateJob
 * picks a creator subclass from the item's runtime type and calls the virtual CreateJob. It then
 * applies the runtime's trace settings and the inherited server name. Subclasses supply the job
 * type and the way the flow document is loaded.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Workflow
{
    internal abstract class RunflowJobCreator
    {
        protected readonly IFlowRuntimeContext Context;
        protected readonly WorkflowItemDataStartFlowJobBase Data;

        protected RunflowJobCreator(IFlowRuntimeContext context, WorkflowItemDataStartFlowJobBase data)
        {
            Context = context;
            Data = data;
        }

        protected abstract FlowDocument LoadDocument(string filePath, IProjectContext repository);

        protected TraceWriter TraceWriter => Context.TraceWriter;

        protected abstract ServerJobType JobType { get; }

        public virtual Server.Job CreateJob()
        {
            string GetMappedParameterXml(WorkflowItemDataStartFlowJobBase data) => data.MappedParametersToXml();

            // Built from the file path alone, without a document, and the user falls back to a new
            // UserInfo(true) when the context has none.
            var job = new Server.Job(Data.JobFilePath, Context.DocumentContext.UserInfo ?? new UserInfo(true), false, false)
            {
                ParentId = Context.ProcessId,
                SessionId = Context.SessionId,
                TransferJobType = JobType,
                ArchivePath = Context.Job.ArchivePath,
                ConfigFilePath = Context?.Job.ConfigFilePath,
                RegressionType = Context?.Job.RegressionType ?? RegressionType.Assert,
                RegressionProperties = Context?.Job.RegressionProperties,
                MappedParametersXml = GetMappedParameterXml(Data),
                Host = Context?.Host
            };

            return job;
        }

        protected void InheritServerNameIfNeeded(Server.Job job)
        {
            // The server name is copied when the schedule asks for all jobs on one server, or when
            // the parent job is itself a child (ParentId > 0) that has a server name; a job with
            // ParentId 0 and no schedule flag leaves job.ServerName unchanged.
            if ((Context.Job?.ScheduleItem?.RunAllJobsOnSameServer ?? false) ||
                (!string.IsNullOrEmpty(Context.Job?.ServerName) && Context.Job.ParentId > 0))
            {
                // The schedule flag alone does not ensure a name exists, and an empty name is
                // never copied.
                if (!string.IsNullOrEmpty(Context.Job.ServerName))
                {
                    job.ServerName = Context.Job.ServerName;
                }
            }
        }

        private Server.Job CreateJobImp()
        {
            Server.Job job = CreateJob();
            job.TraceFilePath = Context.TraceWriter.FilePath;
            job.TraceLevel = Context.TraceWriter.TraceLevel;
            // Applies the same server-name rule after any override of CreateJob; it only copies
            // Context.Job.ServerName, so repeating it gives the same result.
            InheritServerNameIfNeeded(job);

            return job;
        }

        public static Server.Job CreateJob(IFlowRuntimeContext context, WorkflowItemDataStartJobBase data)
        {
            // Arms are tested top to bottom, so the "2" variants are matched before the other
            // types; any item type not listed throws NotImplementedException.
            return data switch
            {
                WorkflowItemDataStartDataflowJob2 d => new RunDataflowTaskCreator(context, d).CreateJobImp(),
                WorkflowItemDataStartDataflowJob d => new RunDataflowTaskCreator(context, d).CreateJobImp(),
                WorkflowItemDataStartWorkflowJob2 d => new RunWorkflowTaskCreator(context, d).CreateJobImp(),
                WorkflowItemDataStartWorkflowJob d => new RunWorkflowTaskCreator(context, d).CreateJobImp(),
                _ => throw new NotImplementedException()
            };
        }
    }
}
