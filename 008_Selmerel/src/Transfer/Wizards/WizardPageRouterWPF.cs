/*
 * Declares the wizard page for route transformation properties; it exposes the router editor's
 * commands as page command links, converting each ICommand through ToolBarBuilderBase.MakeLink.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "Rules16", Title = "Route Transformation Properties", Tooltip = "Route Transformation Properties")]
    public class WizardPageRouterWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(RouterControlWPF);

        public override List<ISelmerelBarCommandLink> GetPageCommands()
        {
            var routerControl = editorControl as RouterControlWPF;
            var links = new List<ISelmerelBarCommandLink>();

            // Produces one link per command, in the control's order; an empty Commands collection
            // gives an empty list.
            foreach (ICommand command in routerControl.Commands)
            {
                links.Add(CreateCommandLink(command));
            }

            return links;
        }

        protected ISelmerelBarCommandLink CreateCommandLink(ICommand command)
        {
            return ToolBarBuilderBase.MakeLink(command);
        }
    }
}
