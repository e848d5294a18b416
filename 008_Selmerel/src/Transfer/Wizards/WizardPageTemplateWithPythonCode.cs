/*
 * Wizard page for template resolution, built on the Python code page. Its advance check repeats
 * the safe-mode bypass and otherwise defers to that page.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "Template Resolution", Tooltip = "Template Resolution")]
public class WizardPageTemplateWithPythonCode : WizardPagePythonCode
{
    protected override Type EditorControlType => typeof(EditorControlTemplateWithPythonCodeWPF);
    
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
