/*
 * An abstract workflow template base that adds nothing. Its empty constructor keeps the defaults
 * set by WorkflowActionTemplateBase.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public abstract class FileActionTemplateBase : WorkflowActionTemplateBase
    {
        protected FileActionTemplateBase()
        {
        }
    }
}
