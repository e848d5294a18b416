/*
 * Declares the wizard page for file system action properties; its only member names
 * FileSystemActionControlWPF as the editor, and the flow base page handles navigation.
 */
using System;


using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls.FileSystemControl;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage",
                    Title = "File System Action Properties",
                    Tooltip = "File System Action Properties")]
    public class WizardPageFileSystemActionWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(FileSystemActionControlWPF);
    }
}
