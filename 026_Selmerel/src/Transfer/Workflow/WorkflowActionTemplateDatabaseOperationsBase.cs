using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow
{

    /// <summary>
    /// Stub class that helps to construct template types
    /// </summary>
    public abstract class WorkflowActionTemplateDatabaseOperationsBase : WorkflowActionTemplateBase
    {
        /// <summary>
        /// Base constructors run first, so this overwrites the WorkflowTask category. TemplateType
        /// stays WorkflowTask.
        /// </summary>
        protected WorkflowActionTemplateDatabaseOperationsBase()
        {
            Category = Localizable.Strings.DatabaseOperations;
        }
    }
}
