/*
 * Wizard page that shows the COBOL source layout tree editor; advancing relies on the flow base
 * page's own checks.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Cobol;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Wizard page class for defining File layout
/// </summary>
[PageProperties(ImageName = "TreeLayoutPage", Title = "Cobol Source Layout", Tooltip = "Cobol Source Layout Tree")]
public class WizardPageLayoutCobolSourceWPF : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(PageLayoutCobolSourceWPF);
}
