/*
 * Declares the wizard page for file transfer action properties, with FtpActionControlWPF as its
 * editor.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Transfer.Workflow;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "File Transfer Action Properties", Tooltip = "Ftp Action Properties")]
    public class WizardPageFtpActionWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(DataTransfer.FtpActionControlWPF);

        /// <summary>
        /// Returns true without consulting base.CanMoveNext, so this page never blocks a forward
        /// move.
        /// </summary>
        public override bool CanMoveNext => true;
    }
}
