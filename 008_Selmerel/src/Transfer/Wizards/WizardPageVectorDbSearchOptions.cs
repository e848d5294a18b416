/*
 * Declares the wizard page for vector search options, with
 * QueryVectorSearchOptionsEditorControlWpf as its editor and the inherited navigation behaviour.
 */
using System;

using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "PickTablePage", Title = "Search Properties", Tooltip = "Search Options for Vector Search")]
    public class WizardPageVectorDbSearchOptions : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(QueryVectorSearchOptionsEditorControlWpf);
    }
}
