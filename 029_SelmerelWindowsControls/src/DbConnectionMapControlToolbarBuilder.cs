/*
 * Fills a toolbar for the database connection map control with add, remove and edit commands. Each
 * command is made by reflection, given the builder's Control and turned into a bar link, so
 * Control must be set before BuildToolbar runs. The shared command base class puts all three in
 * one category and throws if a subclass doesn't override Perform.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.Core;
using Type = System.Type;
using System;

namespace Selmerel.WindowsControls
{
    public class DbConnectionMapControlToolbarBuilderWPF : ToolBarBuilderBase
    {
        public DbConnectionMapsControlWPF Control { get; set; }

        public void BuildToolbar(ISelmerelToolBar toolBar)
        {
            // The same bar manager makes each link and is then assigned to the toolbar.
            var barManager = IdeManager.BarManager;
            AddCommandLink(toolBar.CommandLinks, typeof(DbConnectionMapsCommandAdd), barManager);
            AddCommandLink(toolBar.CommandLinks, typeof(DbConnectionMapsCommandRemove), barManager);
            AddCommandLink(toolBar.CommandLinks, typeof(DbConnectionMapsCommandEdit), barManager);
            toolBar.BarManager = barManager;
        }

        private void AddCommandLink(ISelmerelBarCommandLinkCollection commandLinks, Type commandType,
            ISelmerelBarManager barManager)
        {
            var command = CreateCommand(commandType);
            var cmdLink = MakeLink(command, barManager);
            commandLinks.Add(cmdLink);
        }

        /// <summary>
        /// commandClass needs a parameterless constructor and must derive from
        /// DbConnectionMapsCommandsBase, or the cast throws. The command keeps the Control
        /// reference held at this moment.
        /// </summary>
        public DbConnectionMapsCommandsBase CreateCommand(Type commandClass)
        {
            var command = (DbConnectionMapsCommandsBase)Activator.CreateInstance(commandClass);
            command.Control = Control;
            return command;
        }
    }

    public class DbConnectionMapsCommandsBase : CommandBaseWPF
    {
        public DbConnectionMapsControlWPF Control;

        public DbConnectionMapsCommandsBase() : base()
        {
            base.Category = "dbConnectionMapsCommands";
        }

        /// <summary>
        /// Subclasses override this with their real action; the base throws with a localized "not
        /// implemented" message.
        /// </summary>
        protected override void Perform()
        {
            throw new Exception(Selmerel.Localization.Localizable.Messages.TheMethodOrOperationIsNotImplemented.Text);
        }
    }
}
