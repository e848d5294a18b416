/*
 * Base for the AI flow templates: sets a default category and the AI tasks template type, and
 * picks editor pages from a new action's item data. Derived constructors run afterwards, so any
 * Category they set replaces this default.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Ai
{
    public abstract class AiFlowTemplateBase : FlowActionTemplateBaseBuiltIn
    {
        public AiFlowTemplateBase()
        {
            Category = "AI Tasks";
            TemplateType = FlowActionTemplateType.AiTasks;
        }

        public override Type[] GetEditorPages()
        {
            List<Type> pages = [];

            try
            {
                // A new action is built from this template and Name only to inspect its item data;
                // data that is not AiFlowItemData yields no pages.
                var item = new FlowDocumentItemAction(this, Name)?.ItemData as AiFlowItemData;
                if (item is not null)
                {
                    if (item.NeedsLayout)
                        pages.Add(typeof(WizardPageLayoutEditorWPF));

                    if (item is AiFlowItemDataValuesBase)
                        pages.Add(typeof(WizardPageParametersWPF));
          
                    // The combined template-and-code page wins; the plain code page is added only
                    // when it does not apply.
                    if (item is IHasTemplateTextAndPythonCode pageWithTemplateAndPythonCode && pageWithTemplateAndPythonCode.NeedsSeparateTemplateEditorPage)
                        pages.Add(typeof(WizardPageTemplateWithPythonCode));
                    else if (item is IHasPythonCodeEditorControl)
                        pages.Add(typeof(WizardPagePythonCode));
                }
            }
            catch (TransferException ex)
            {
                // The error is shown and the pages gathered before the exception are still
                // returned.
                InfoBoxWPF.ShowError(ex, ex.Message);
            }

            return pages.ToArray();
        }
    }
}
