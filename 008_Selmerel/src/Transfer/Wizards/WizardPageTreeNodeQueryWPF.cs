/*
 * Declares the wizard page for tree node query transformation properties; it supplies
 * TreeNodeQueryEditorControlWPF as the editor type and inherits every navigation check.
 */
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer;
using System;
using System.Windows;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using System.Windows.Media.TextFormatting;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Tree Node Query Transformation Properties", Tooltip = "Tree Node Query Transformation Properties")]
    public class WizardPageTreeNodeQueryWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(TreeNodeQueryEditorControlWPF);
    }
}
