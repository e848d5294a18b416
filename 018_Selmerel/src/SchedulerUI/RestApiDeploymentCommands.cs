/*
 * Toolbar and menu commands for a REST API deployment editor. Each command passes its action to
 * the RestApiDeploymentControl held by the shared base class, and any exception is shown in an
 * error box rather than escaping. A command stays disabled, on the toolbar and in the popup menu,
 * until DeploymentControl is assigned. Only deletion asks for confirmation first.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.ScheduleUI;

namespace Selmerel.SchedulerUI
{
    public abstract class RestApiDeploymentCommandBase : CommandBase
    {
        public RestApiDeploymentControl DeploymentControl { get; set; }

        /// <summary>
        /// This is re-evaluated on each read, so the command becomes usable as soon as
        /// DeploymentControl is set and is disabled again if it is reset to null.
        /// </summary>
        public override bool Enabled => DeploymentControl != null;

        public override bool PopupEnabled => Enabled;

        public RestApiDeploymentCommandBase()
        {
            Category = "RestApiDeployment";
            // This defaults to the runtime type name, for example RestApiSaveDeploymentCommand,
            // and a subclass constructor may overwrite it afterwards.
            Name = GetType().Name;
        }
    }

    public class RestApiAddNewDeploymentCommand : RestApiDeploymentCommandBase
    {
        public RestApiAddNewDeploymentCommand()
        {
            Descriptor = Localizable.Commands.RestApiDeploymentCommandAddDeployment;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Task16);
        }

        protected override void Perform()
        {
            try
            {
                DeploymentControl.CreateNew();
            }
            catch (Exception e)
            {
                InfoBox.ShowError(e);
            }
        }
    }
    
    public class RestApiSaveDeploymentCommand : RestApiDeploymentCommandBase
    {
        public RestApiSaveDeploymentCommand()
        {
            Descriptor = Localizable.Commands.RestApiDeploymentCommandSaveDeployment;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Save16_Image);
        }

        protected override void Perform()
        {
            try
            {
                DeploymentControl.Save();
            }
            catch (Exception e)
            {
                InfoBox.ShowError(e);
            }
        }
    }
    
    public class RestApiDeleteDeploymentCommand : RestApiDeploymentCommandBase
    {
        public RestApiDeleteDeploymentCommand()
        {
            // This replaces the type-name default set by the base constructor, so the command is
            // named RemoveApiDeployment.
            Name = "RemoveApiDeployment";
            Descriptor = Localizable.Commands.RestApiDeploymentCommandRemoveDeployment;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Remove);
        }

        protected override void Perform()
        {
            try
            {
                // Delete runs only on an explicit Yes; any other result leaves the deployment
                // untouched.
                if (InfoBox.ShowYesNo(Selmerel.Localization.Localizable.Messages.AreYouSureYouWantToDeleteRestAPIDeployment.Text) == System.Windows.Forms.DialogResult.Yes)
                {
                    DeploymentControl.Delete();
                }
            }
            catch (Exception e)
            {
                InfoBox.ShowError(e);
            }
        }
    }
    
    public class RestApiRefreshListCommand : RestApiDeploymentCommandBase
    {
        public RestApiRefreshListCommand()
        {
            Descriptor = Localizable.Commands.RestApiDeploymentListCommandRefresh;
            // Unlike the other commands, this one sets only ToolbarImage and leaves MenuImage
            // unset.
            ToolbarImage = IconManager.GetImage(Localizable.Images.Refresh16);
        }

        protected override void Perform()
        {
            try
            {
                DeploymentControl.RefreshCommand();
            }
            catch (Exception e)
            {
                InfoBox.ShowError(e);
            }
        }
    }
}
