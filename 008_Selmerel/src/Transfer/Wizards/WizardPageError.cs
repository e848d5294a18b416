/*
 * Wizard page for an error node that shows the Python code editor control and adds no validation
 * of its own.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "Python Editor", Tooltip = "Python Editor")]
public class WizardPageError : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(EditorControlPythonCodeWPF);
}
