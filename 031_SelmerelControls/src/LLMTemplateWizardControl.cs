/*
 * A wizard variant of the template editor that places its own options editor in the holder panel
 * and hands it the interpreter and template meta. Each prompt becomes a child meta object with
 * System, User and Properties fields rather than a single element.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls.LLM;

namespace Selmerel.Controls
{
    /// <summary>
    /// Wizard-specific control that overrides methods to work with PromptOptionsControl
    /// in the right panel instead of the interpolated prompt in the editor
    /// </summary>
    public class LLMTemplateWizardControl : LLMGenerationTemplateControl
    {
        /// <summary>
        /// The base constructor has already run; the options editor is placed here, so it exists
        /// before Loaded triggers BuildMeta.
        /// </summary>
        public LLMTemplateWizardControl()
        {
            ContentControl.Content = new PromptOptionsControl();
        }
        protected override void AssignNetInterpreters()
        {
            base.AssignNetInterpreters();
            if (ContentControl.Content is PromptOptionsControl promptOptions)
                promptOptions.Interpreter = NetInterpreter;
           
        }
        /// <summary>
        /// Does not call the base method, so only the options editor in the holder receives the
        /// template meta.
        /// </summary>
        protected override void AssignMetaToPromptControl()
        {
            if (ContentControl.Content is PromptOptionsControl promptOptions)
                promptOptions.LlmTemplateMeta = LlmTemplateMeta;
            
        }
        /// <summary>
        /// Clears the Prompts node's referenced list rather than its elements, because the prompt
        /// objects built by AddPrompt are stored there.
        /// </summary>
        protected override void AddPromptsInTree(PromptList prompts)
        {
            var promptsMeta = GetPromptsMetaObject();
            promptsMeta?.Referenced.Clear();

            for (var i = 0; i < prompts.Count; i++)
            {
                AddPrompt(prompts[i], i, promptsMeta);
            }
        }
        protected override void AddPrompt(Prompt prompt, int promptNum, MetaObject parentMeta)
        {
            if (parentMeta == null)
                return;

            if (string.IsNullOrEmpty(prompt.Name))
            {
                prompt.Name = parentMeta?.GetUniqueName("Prompt");
            }

            var promptMeta = new MetaObject(prompt.Name);
            promptMeta.Elements.Add(new MetaElement("System"));
            promptMeta.Elements.Add(new MetaElement("User"));
            promptMeta.Elements.Add(new MetaElement("Properties"));
            parentMeta.Referenced.Add(promptMeta);
        }
    }
}
