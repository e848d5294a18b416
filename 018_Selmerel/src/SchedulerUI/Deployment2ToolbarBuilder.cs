/*
 * Builds the two Deployment2 toolbars. The main toolbar has only a refresh button, and the
 * settings toolbar has add, save and delete. Each button comes from CreateLink, which instantiates
 * the command type, binds it to the control given to the constructor, and wraps it in a link owned
 * by that toolbar's BarManager.
 */
namespace Selmerel.SchedulerUI
{
	using QuaneniaSoftware.UIStudio.Bar;
	using Selmerel.IDE;
	using Selmerel.WindowsControls.ScheduleUI;
	using System;
	using System.Windows.Forms;
	using ToolBar = QuaneniaSoftware.UIStudio.Bar.ToolBar;

	public class Deployment2ToolbarBuilder : ToolBarBuilderBase
	{
		#region Fields (1) 

		/// <summary>
		/// The control that every created command operates on; binding it is what turns the
		/// commands' Enabled on.
		/// </summary>
		private readonly Deployment2Control _Control;

		#endregion Fields 

		public Deployment2ToolbarBuilder(Deployment2Control control)
		{
			_Control = control;
		}

		private BarCommandLink CreateLink(Type commandClass, BarManager barManager)
		{
			// commandClass must derive from Deployment2CommandBase and have a public parameterless
			// constructor, otherwise Activator or the cast throws.
			var command = (Deployment2CommandBase)Activator.CreateInstance(commandClass);
			command.DeploymentControl = _Control;
			command.ContextControl = _Control;
			return MakePopupMenuLink(command, barManager);
		}

		#region Methods (2) 

		// Public Methods (2) 

		public void BuildToolbar(ToolBar toolBar)
		{
			// Each toolbar gets its own BarManager, shared by all of the links added to it.
			var barManager = new BarManager();
			toolBar.CommandLinks.Add(CreateLink(typeof(Deploymment2RefreshListCommand), barManager));
			toolBar.BarManager = barManager;
		}


        public void BuildSettingsToolbar(ToolBar toolBar)
        {
            var barManager = new BarManager();
            toolBar.CommandLinks.Add(CreateLink(typeof(AddNewDeployment2Command), barManager));
            toolBar.CommandLinks.Add(CreateLink(typeof(SaveDeployment2Command), barManager));
            toolBar.CommandLinks.Add(CreateLink(typeof(DeleteDeployment2Command), barManager));
            toolBar.BarManager = barManager;
        }
        #endregion Methods 
	}
}
