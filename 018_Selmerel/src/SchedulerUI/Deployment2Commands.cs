/*
 * Commands for the Deployment2 control's toolbars: add, save, delete and refresh. Each command
 * acts on the DeploymentControl field and is enabled only while that field is set;
 * Deployment2ToolbarBuilder sets it when it creates the command. Every Perform or PerformAsync
 * catches any exception and shows it through InfoBox instead of letting it propagate. The save and
 * delete commands chain several control calls, and a failure in one of them skips the calls after
 * it.
 */
#region Using Directives

using System;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Threading.Tasks;

#endregion

namespace Selmerel.SchedulerUI
{
    public abstract class Deployment2CommandBase : CommandBase
    {
        #region Fields (1)

        /// <summary>
        /// Must be assigned before use; while it is null the command reports itself disabled, and
        /// Perform would dereference null.
        /// </summary>
        public WindowsControls.ScheduleUI.Deployment2Control DeploymentControl;

        #endregion Fields

        public override bool Enabled
        {
            get { return DeploymentControl != null; }
        }

        public override bool PopupEnabled
        {
            // Context-menu availability follows the same rule as the toolbar button.
            get { return Enabled; }
        }

        #region Constructors (1)

        public Deployment2CommandBase()
        {
            Category = "Deployment2";
            // GetType() gives the runtime subclass, so each command is named after its own class
            // unless a constructor overrides it, as DeleteDeployment2Command does.
            Name = GetType().Name;
        }

        #endregion Constructors
    }

	public class AddNewDeployment2Command : Deployment2CommandBase
	{
		#region Constructors (1)

		public AddNewDeployment2Command()
		{
			Descriptor = Localizable.Commands.RestApiDeploymentCommandAddDeployment;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Task16);
		}

		#endregion Constructors

		#region Methods (1)

		// Protected Methods (1) 

		protected override void Perform()
		{
			try
			{
				DeploymentControl.CommandAddNew();
			}
			catch (Exception exc)
			{
				InfoBox.ShowError(exc);
			}
		}

		#endregion Methods
	}

    public class SaveDeployment2Command : Deployment2CommandBase
    {
        #region Constructors (1)

        public SaveDeployment2Command()
        {
            Descriptor = Localizable.Commands.Deployment2CommandSaveDeployment;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Save16_Image);
            // Marks the command as asynchronous, so its work is done in PerformAsync rather than
            // Perform.
            IsAsync = true;
        }

        #endregion Constructors

        #region Methods (1)

        // Protected Methods (1)

        protected override async Task PerformAsync()
        {
            try
            {
                // Order matters: save first, then reload the list so it shows the saved entry,
                // then reset the editor to a new blank entry. If the save throws, the refresh and
                // the reset do not run.
                await DeploymentControl.CommandSaveAsync();
                await DeploymentControl.CommandRefreshAsync();
                // CommandAddNew is synchronous, so it is wrapped in Task.Run to run on the thread
                // pool.
                await Task.Run(() => DeploymentControl.CommandAddNew());
            }
            catch (Exception e)
            {
                InfoBox.ShowError(e);
            }
        }

        #endregion Methods
    }

    public class DeleteDeployment2Command : Deployment2CommandBase
    {
        #region Constructors (1)

        public DeleteDeployment2Command()
        {
            // Overrides the type-derived name that the base constructor set.
            Name = "RemoveApiDeployment";
            Descriptor = Localizable.Commands.Deployment2CommandRemoveDeployment;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Remove);
            IsAsync = true;
        }

        #endregion Constructors

        #region Methods (1)

        // Protected Methods (1)

        protected override async Task PerformAsync()
        {
            try
            {
                // The list is refreshed only after the delete completes; a failed delete skips the
                // refresh.
                await DeploymentControl.CommandDeleteAsync();
                await DeploymentControl.CommandRefreshAsync();
            }
            catch (Exception e)
            {
                InfoBox.ShowError(e);
            }
        }

        #endregion Methods
    }
    
    public class Deploymment2RefreshListCommand : Deployment2CommandBase
    {
	    #region Constructors (1) 

	    public Deploymment2RefreshListCommand()
		{
			Descriptor = Localizable.Commands.Deployment2ListCommandRefresh;
            // Only a toolbar image is set here; this command gets no menu image.
            ToolbarImage = IconManager.GetImage(Localizable.Images.Refresh16);
            IsAsync = true;
		}

		#endregion Constructors

		#region Methods (1) 

		// Protected Methods (1) 

        protected override async Task PerformAsync()
        {
            try
            {
                await DeploymentControl.CommandRefreshAsync();
            }
            catch (Exception e)
            {
                InfoBox.ShowError(e);
            }
        }

		#endregion Methods
	}
}
