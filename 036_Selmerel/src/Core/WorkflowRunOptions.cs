using System;

namespace Selmerel.Core
{
    [Serializable]
    public class WorkflowRunOptions
    {
        public WorkflowRunType RunType { get; set; }
        public string ActionName { get; set; }

        /// <summary>
        /// If false, current appdomain will be used to execute the project.
        /// </summary>
        public bool OutOfProc { get; set; }
    }
}
