/*
 * Fills the deployment control's two toolbars: a list-level bar with refresh, log and user-access
 * commands, and an item bar with add, save, remove and a documentation split button. Each command
 * is created by reflection from its type, cast to DataModelDeploymentControlCommandBase and given
 * the control as ContextControl before it is wrapped in a link. Both methods assign
 * IdeManager.BarManager to the toolbar after adding their links.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.ServerManager
{
    public class DataModelDeploymentToolbarBuilderWPF : ToolBarBuilderBase
    {
        /// <summary>
        /// The context given to every command this builder creates.
        /// </summary>
        private readonly DataModelDeploymentControlWPF _Control;

        public DataModelDeploymentToolbarBuilderWPF(DataModelDeploymentControlWPF control)
        {
            _Control = control;
        }

        /// <summary>
        /// The type needs a public parameterless constructor and must derive from
        /// DataModelDeploymentControlCommandBase; otherwise Activator or the cast throws.
        /// </summary>
        private Selmerel.UserInterface.Interfaces.CommandLinks.ISelmerelBarCommandLink CreateSchedulerLink(System.Type commandClass, Selmerel.UserInterface.Interfaces.ISelmerelBarManager barManager)
        {
            var schedulerCommand = (DataModelDeploymentControlCommandBase)System.Activator.CreateInstance(commandClass);
            schedulerCommand.ContextControl = _Control;
            return MakePopupMenuLink(schedulerCommand, barManager);
        }

        public void BuildToolbar(Selmerel.UserInterface.Interfaces.BarControls.ISelmerelToolBar toolBar)
        {
            var selmerelManager = IdeManager.BarManager;           

            toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(DeploymentControlCommandRefreshDeploymentControlList), selmerelManager));
            toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(DeploymentControlCommandShowDeploymentControlLog), selmerelManager));
            toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(DataModelDeploymentControlUsersAccess), selmerelManager));

            toolBar.BarManager = selmerelManager;
        }

        public void BuildItemToolbar(Selmerel.UserInterface.Interfaces.BarControls.ISelmerelToolBar toolBar)
        {
            var selmerelManager = IdeManager.BarManager;

            toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(DataModelDeploymentControlCommandAddDeploymentControl), selmerelManager));
            toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(DataModelDeploymentControlCommandSaveDeploymentControl), selmerelManager));
            toolBar.CommandLinks.Add(CreateSchedulerLink(typeof(DataModelDeploymentControlCommandRemoveDeploymentControl), selmerelManager));

            // The documentation generator is the split button's own command; the two generate
            // variants below are added to its default links.
            var documentationButton = new ToolBarSplitButtonCommand(CreateCommand(typeof(DataModelDeploymentControlCommandDocumentationGenerator)));

            AddLink(documentationButton.DefaultCommandLinks, CreateSchedulerLink(typeof(DataModelDeploymentControlCommandGenerateDocumentation), selmerelManager));
            AddLink(documentationButton.DefaultCommandLinks, CreateSchedulerLink(typeof(DataModelDeploymentControlCommandGenerateBusinessDocumentation), selmerelManager));
            toolBar.CommandLinks.Add(documentationButton.CreateCommandLink());
            
            toolBar.BarManager = selmerelManager;
        }

        /// <summary>
        /// Does the same instantiation and binding as CreateSchedulerLink but returns the bare
        /// command, not a link.
        /// </summary>
        private DataModelDeploymentControlCommandBase CreateCommand(System.Type commandType)
        {
            var command = (DataModelDeploymentControlCommandBase)System.Activator.CreateInstance(commandType);
            command.ContextControl = _Control;
            return command;
        }        
    }
}
