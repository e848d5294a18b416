/*
 * Builds the server job for a dataflow item on top of the job from RunFlowTaskCreator, copying the
 * parent job's archive, config and regression settings onto it and applying the pushdown flag and
 * session parameters.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Workflow
{
    internal class RunDataflowTaskCreator : RunFlowTaskCreator
    {
        public RunDataflowTaskCreator(IFlowRuntimeContext context, WorkflowItemDataStartDataflowJobBase data) : base(context, data)
        {
        }

        protected override ServerJobType JobType => ServerJobType.Dataflow;


        protected override FlowDocument LoadDocument(string filePath, IProjectContext repository)
        {
            Context.DocumentContext.UserInfo = Context.Job?.UserInfo;

            var data = Data;

            // The held document is reused only when its Name equals filePath exactly, under an
            // ordinal, case-sensitive comparison; any other name loads the file again.
            if (data?.Document != null && data.Document.Name.Equals(filePath))
            {
                return data.Document;
            }
            else
            {
                return FlowDocument.Load(filePath, repository, true, FileType.Df, Context.DocumentContext, Context);
            }
        }

        public override Server.Job CreateJob()
        {
            var data = (WorkflowItemDataStartDataflowJobBase)Data;
            var job = base.CreateJob();
            job.ParentId = Context.ProcessId;
            job.SessionId = Context.SessionId;
            // Requires Context.Job, and overwrites the ArchivePath that the base derived from the
            // repository.
            job.ArchivePath = Context.Job.ArchivePath;
            job.ConfigFilePath = Context.Job.ConfigFilePath;
            job.Archive = Context.Job.Archive;
            job.RegressionType = Context.Job.RegressionType;
            job.RegressionProperties = Context.Job.RegressionProperties;

            // The base can leave JobOptions null, so options are created here before the pushdown
            // flag is set.
            if ((job.JobOptions) == null)
            {
                job.JobOptions = new JobOptions();
            }

            if (data.IsPushdown)
            {
                // Only a pushdown item changes the option; any other item keeps the PushdownOption
                // already in the options.
                job.JobOptions.PushdownOption = PushdownOption.KeepData;
            }

            // Session parameters come from the item's full ParameterInfo, not from the filtered
            // set the base passed to the Job constructor.
            job.SetSessionParameters(data.ParameterInfo);

            InheritServerNameIfNeeded(job);
            return job;
        }
    }
}
