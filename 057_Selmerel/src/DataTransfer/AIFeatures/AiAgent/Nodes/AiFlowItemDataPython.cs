/*
 * Base for flow nodes that carry template text and Python code. Derived types supply both
 * defaults, and assigning a new Template calls OnTemplateChanged.
 */
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes
{
    public abstract class AiFlowItemDataPython : AiFlowItemData, IHasTemplateTextAndPythonCode
    {
        private AiTemplate template;

        protected AiFlowItemDataPython()
        {
            template = AiTemplate.FromText("Template", "");
            // CanTemplateBeEmpty is virtual, so a derived override runs here before the derived
            // constructor body does. The Template setter does not copy this flag onto a
            // replacement template.
            template.CanTemplateBeEmpty = CanTemplateBeEmpty;
        }

        public virtual bool NeedsSeparateTemplateEditorPage => true;
        public virtual bool CanTemplateBeEmpty => false;


        public abstract string DefaultPythonCode { get; }

        public AiTemplate Template
        {
            get => template;
            set
            {
                template = value;
                OnTemplateChanged();
            }
        }


        public abstract string DefaultTemplateText { get; }
    }
}
