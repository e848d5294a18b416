/*
 * Hosts a template control for an LLM generation item and forwards work to it. On Loaded it links
 * the control to the layout browser, RefreshView passes it the current item, and BuildMeta and
 * SaveLayout pass straight through.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for LLMTemplateEditorControl.xaml
    /// </summary>
    public partial class LLMTemplateEditorControl : BaseDataFlowItemEditorControlWPF
    {
        public LLMTemplateEditorControl()
        {
            InitializeComponent();
            Loaded += LLMTemplateEditorControl_Loaded;
        }

        private void LLMTemplateEditorControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            TemplateControl.LlmGenerationLayoutBrowser = LayoutBrowser;
        }

        protected override void RefreshView()
        {
            // This is a direct cast, so it throws when Action is not an LLM generation item.
            TemplateControl.LlmGenerationTemplateItemData = (DataflowItemDataLlmGeneration)Action;
        }

        public void BuildMeta()
        {
            TemplateControl.BuildMeta();
        }

        public void SaveLayout()
        {
            TemplateControl.SaveLayout();
        }
    }
}
