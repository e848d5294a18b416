/*
 * Builds the deployment editor's two toolbars. Commands are created by type, bound to one
 * RestApiDeploymentControl and wrapped as popup-menu links. BuildToolbar adds refresh only, and
 * BuildSettingsToolbar adds add, save and delete in that order. Each build uses a new BarManager,
 * which is attached to the toolbar after its links are added.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.ScheduleUI;
using QuaneniaSoftware.UIStudio.Bar;

namespace Selmerel.SchedulerUI
{
    public class RestApiDeploymentToolbarBuilder : ToolBarBuilderBase
    {
        private readonly RestApiDeploymentControl _Control;

        public RestApiDeploymentToolbarBuilder(RestApiDeploymentControl control)
        {
            _Control = control;
        }

        private BarCommandLink CreateLink(Type commandClass, BarManager barManager)
        {
            // commandClass needs a public parameterless constructor and must derive from
            // RestApiDeploymentCommandBase; otherwise creation or the cast throws.
            RestApiDeploymentCommandBase command = (RestApiDeploymentCommandBase)Activator.CreateInstance(commandClass);
            command.DeploymentControl = _Control;
            // The same control is both the command's action target and its context control.
            command.ContextControl = _Control;
            return MakePopupMenuLink(command, barManager);
        }

        public void BuildToolbar(ToolBar toolBar)
        {
            var barManager = new BarManager();
            toolBar.CommandLinks.Add(CreateLink(typeof(RestApiRefreshListCommand), barManager));
            toolBar.BarManager = barManager;
        }

        public void BuildSettingsToolbar(ToolBar toolBar)
        {
            var barManager = new BarManager();
            toolBar.CommandLinks.Add(CreateLink(typeof(RestApiAddNewDeploymentCommand), barManager));
            toolBar.CommandLinks.Add(CreateLink(typeof(RestApiSaveDeploymentCommand), barManager));
            toolBar.CommandLinks.Add(CreateLink(typeof(RestApiDeleteDeploymentCommand), barManager));
            
            toolBar.BarManager = barManager;
        }
    }
}
