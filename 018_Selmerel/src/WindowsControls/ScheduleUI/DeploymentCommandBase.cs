using Selmerel.IDE;
using Selmerel.SchedulerUI;

namespace Selmerel.WindowsControls.ScheduleUI
{
	/// <summary>
	/// Base class for deployment commands; each is named after its concrete type.
	/// </summary>
	public abstract class DeploymentCommandBase : CommandBase
	{
		public DeploymentCommandBase()
		{
			Category = "Deployment";
			Name = GetType().Name;
		}

		/// <summary>
		/// Null when the context control is not a DeploymentControlWPF.
		/// </summary>
		protected DeploymentControlWPF DeploymentControl => ContextControl as DeploymentControlWPF;
	}
}
