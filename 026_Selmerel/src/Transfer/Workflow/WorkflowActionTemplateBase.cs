using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Defaults for every workflow task: the category, type WorkflowAction, and a FileStack32 icon.
    /// Subclass constructors run later and may replace that icon.
    /// </summary>
    public abstract class WorkflowActionTemplateBase : FlowActionTemplateBaseBuiltIn
    {
        public WorkflowActionTemplateBase()
        {
            Category = Localizable.Strings.WorkflowTask;
            TemplateType = FlowActionTemplateType.WorkflowAction;
            Image = IconManager.GetIcon("FileStack32");
        }

        /// <summary>
        /// All workflow tasks share the one default renderer, whatever the item data.
        /// </summary>
        public override ITreeRenderer GetRenderer(IFlowItemData itemData)
        {
            return TreeRenderer.DefaultRenderer;
        }
    }
}
