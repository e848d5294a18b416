/*
 * Variables page. It shows the parameters editor and fills the wizard bar with toolbar commands
 * built for that editor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.TransferControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Variables Properties", Tooltip = "Variables Properties")]
    public class WizardPageParametersWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(ParametersEditorControlWPF);

        public override List<ISelmerelBarCommandLink> GetPageCommands()
        {
            // This local shadows the field; it is null if the editor is not a
            // ParametersEditorControlWPF, and the builder receives that value as is.
            var editorControl = this.editorControl as ParametersEditorControlWPF;
            var builder = new ParametersToolbarBuilder
            {
                ParametersEditorControl = editorControl
            };
            
            var pageCommands = new List<ISelmerelBarCommandLink>();
            var commands = builder.BuildCommands();
            
            // The built commands are copied into a new list, so the caller gets a List instance it
            // can modify.
            pageCommands.AddRange(commands);
            return pageCommands ;
        }
    }
}
