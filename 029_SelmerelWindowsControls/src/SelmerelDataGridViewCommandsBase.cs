using Selmerel.IDE;
using Selmerel.WindowsControls.Selmerel_Grid;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Base for commands in the "SelmerelDataGridView" category; Grid is null unless the context
	/// control is a SelmerelDataGridWpf.
	/// </summary>
	public abstract class SelmerelDataGridViewCommandsBase : CommandBase
	{
		public SelmerelDataGridViewCommandsBase()
		{
			this.Category = "SelmerelDataGridView";
		}

		public SelmerelDataGridWpf Grid => ContextControl as SelmerelDataGridWpf;
	}
}
