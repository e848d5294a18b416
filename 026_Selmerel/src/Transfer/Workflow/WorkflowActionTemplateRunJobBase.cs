using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Base class for "ExportTable" and "RunDataflow" action templates
    /// </summary>
    public abstract class WorkflowActionTemplateRunJobBase : WorkflowActionTemplateBase
    {
        /// <summary>
        /// Adds nothing of its own; the shared base for templates that start another job, workflow
        /// jobs included.
        /// </summary>
        protected WorkflowActionTemplateRunJobBase()
        {
        }
    }
}
