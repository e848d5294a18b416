/*
 * Base page for Python code editing, also inherited by the AI condition, LLM and template pages.
 * On each action change it builds a verifier for item data that carries Python code. In safe mode
 * it lets the user advance without any checks.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "Python Editor", Tooltip = "Python Editor")]
public class WizardPagePythonCode : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(EditorControlPythonCodeWPF);
    private PythonAiItemDataVerifier _Verifier;

    protected override void OnActionChanged()
    {
        base.OnActionChanged();
        if (ItemData is not IHasPythonCode itemDataPythonFunction)
            return;
        _Verifier = new PythonAiItemDataVerifier(itemDataPythonFunction);
    }

    public override bool CanMoveNext
    {
        get
        {
            if (DesignerContext is { IsSafeMode: true })
                return true;

            return base.CanMoveNext;
        }
    }
}
