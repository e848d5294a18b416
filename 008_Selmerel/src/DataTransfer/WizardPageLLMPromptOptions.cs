/*
 * Wizard page that hosts the LLM prompt options editor control and adds no other behavior.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.DataTransfer
{
    [PageProperties(Title = "LLM Prompt Options", ImageName = "MapPage", Tooltip = "LLM Prompt Options")]
    public class WizardPageLLMPromptOptions : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(LLMPromptOptionsControlWpf);
    }
}
