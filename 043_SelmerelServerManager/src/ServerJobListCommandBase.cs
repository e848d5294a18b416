using Selmerel.Core;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Base for job list commands; the list control is the one assigned, or else is reached through
    /// the grid in the context control.
    /// </summary>
    public abstract class ServerJobListCommandBase : ServerCommandBase
    {
        private JobInfoListControlWPF _JobInfoListControl;
        public JobInfoListControlWPF JobInfoListControl
        {
            // The getter prefers the assigned field and otherwise reads from the grid; it is null
            // when neither is available.
            get => _JobInfoListControl ?? JobListGrid?.JobInfoListControl;
            set => _JobInfoListControl = value;
        }

        public ITransferServerProxy ServerProxy
        {
            get
            {
                return JobInfoListControl?.Server;
            }
        }

        protected ITransferServerProxyAsync ServerProxyAsync
        {
            get { return JobInfoListControl?.ServerAsync; }
        }

        public JobListGridWPF JobListGrid => ContextControl as JobListGridWPF;

        internal JobInfo CurrentJobInfo => JobInfoListControl?.GetSelectedJobInfo();

        protected bool NotEndpointAsyncJob()
        {
            string endpointAsyncJob = ServerJobType.EndpointRequestAsync.ToString();

            // Throws when no job is selected, because CurrentJobInfo is then null.
            return CurrentJobInfo.ProcessType != endpointAsyncJob;
        }
    }
}
