/*
 * Builds the toolbar for AI lookup results, which holds one refresh command wired to the results
 * control. AiLookupResultsControl must be assigned before BuildCommands, because the control is
 * copied into the command when the command is created.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using System;
using System.Collections.Generic;

namespace Selmerel.Controls
{
    public class AiLookupResultsToolbarBuilder : ToolBarBuilderBase
    {
        public AiLookupResultsControlWpf AiLookupResultsControl { get; set; }

        public IEnumerable<ISelmerelBarCommandLink> BuildCommands()
            => new List<ISelmerelBarCommandLink>
            {
                    GetCommandLink(typeof(RefreshAiLookupResultsCommand), true),
            };

       

        private ISelmerelBarCommandLink GetCommandLink(Type commandClass, bool beginAGroup)
        {
            // Every created command is cast to RefreshAiLookupResultsCommand, so passing any other
            // command type throws InvalidCastException.
            var command = (RefreshAiLookupResultsCommand)CreateCommand(commandClass);
            command.AiLookupResultsControl = AiLookupResultsControl;
            var link = MakeLink(command);
            // When BeginAGroup is true, the link starts a new group in the bar.
            link.BeginAGroup = beginAGroup;

            return link;
        }

        private CommandBaseWPF CreateCommand(Type commandClass)
        {
            // Activator needs a public parameterless constructor on the command type.
            return (CommandBaseWPF)Activator.CreateInstance(commandClass);
        }
    }
}
