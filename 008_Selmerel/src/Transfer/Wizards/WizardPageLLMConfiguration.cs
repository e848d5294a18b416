/*
 * Declares the wizard page for LLM configuration, with LLMGenerationConfigurationEditorControl as
 * its editor and the inherited navigation behaviour.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "LLM Configuration", Tooltip = "LLM Configuration")]
    public class WizardPageLLMConfiguration : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(LLMGenerationConfigurationEditorControl);
    }
}
