/*
 * Declares a wizard page titled LLM Parameters that hosts LLMDeploymentOptionsControlWpf and keeps
 * every inherited navigation check.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.ControlsWPF;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "LLM Parameters", Tooltip = "LLM Parameters")]
    public class WizardPageLLMDeploymentOptions : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(LLMDeploymentOptionsControlWpf);
    }
}
