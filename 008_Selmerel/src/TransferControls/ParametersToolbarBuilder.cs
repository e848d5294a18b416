/*
 * Builds move-up and move-down links for a parameters editor. Commands are created from their
 * types, given the editor, and wrapped in links, and only the first link starts a group.
 * ParametersEditorControl must be set before BuildCommands, because its value is copied into each
 * command at creation.
 */
using MongoDB.Driver;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.BaseControls.IDE;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.TransferControls
{
    public class ParametersToolbarBuilder : ToolBarBuilderBase
    {
        #region Properties

        public ParametersEditorControlWPF ParametersEditorControl { get; set; }

        #endregion

        #region Public methods

        public IEnumerable<ISelmerelBarCommandLink> BuildCommands()
        {
            return new List<ISelmerelBarCommandLink>()
            {
                GetCommandLink(typeof(ParametersCommandMoveElementUp), true),
                GetCommandLink(typeof(ParametersCommandMoveElementDown), false)
            };
        }

        #endregion

        #region Methods

        /// <summary>
        /// commandClass must derive from ParametersCommandMoveElementBase as well as
        /// CommandBaseWPF, or the cast throws. The command captures the editor as it is at this
        /// moment.
        /// </summary>
        private ISelmerelBarCommandLink GetCommandLink(Type commandClass, bool beginAGroup)
        {
            var command = (ParametersCommandMoveElementBase)CreateCommand(commandClass);
            command.ParametersEditorControl = ParametersEditorControl;

            var link = MakeLink(command);
            link.BeginAGroup = beginAGroup;

            return link;
        }

        private CommandBaseWPF CreateCommand(Type commandClass)
        {
            // Activator needs a public parameterless constructor; a type without one makes
            // CreateInstance throw.
            return (CommandBaseWPF)Activator.CreateInstance(commandClass);
        }

        #endregion
    }
}
