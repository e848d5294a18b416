/*
 * Supplies the toolbar commands for the AI lookup results page. It hands the page's editor, typed
 * as AiLookupResultsControlWpf, to an AiLookupResultsToolbarBuilder and returns the commands that
 * builder produces.
 */
using System;
using System.Collections.Generic;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "AI Lookup Results", Tooltip = "AI Lookup Results")]
    public class WizardPageAiLookupResultsWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(AiLookupResultsControlWpf);

        /// <summary>
        /// The as cast yields null when the editor is absent or of another type, and the builder
        /// then receives that null.
        /// </summary>
        protected AiLookupResultsControlWpf AiLookupResultsControlWPF => editorControl as AiLookupResultsControlWpf;
        public override List<ISelmerelBarCommandLink> GetPageCommands()
        {
            var commandLinks = new List<ISelmerelBarCommandLink>();
            var toolbarBuilder = new AiLookupResultsToolbarBuilder
            {
                AiLookupResultsControl = AiLookupResultsControlWPF
            };
            // Builds a fresh set of commands on each call; they are copied into a new list.
            var command = toolbarBuilder.BuildCommands();
            commandLinks.AddRange(command);
            return commandLinks;
        }
    }
}
