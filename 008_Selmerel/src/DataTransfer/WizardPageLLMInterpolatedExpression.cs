/*
 * Wizard page whose only behavior is to host the LLM interpolated expression editor control.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.DataTransfer
{
    [PageProperties(Title = "LLM Interpolated Expression", ImageName = "MapPage", Tooltip = "LLM Interpolated Expression")]
    public class WizardPageLLMInterpolatedExpression : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(LLMInterpolatedExpressionControlWpf);
    }
}
