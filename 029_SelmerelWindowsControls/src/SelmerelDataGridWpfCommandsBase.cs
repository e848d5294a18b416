using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.WindowsControls.Selmerel_Grid;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Base for the grid's WPF commands; Grid is null unless the context control is a
	/// SelmerelDataGridWpf.
	/// </summary>
	public abstract class SelmerelDataGridWpfCommandsBase : CommandBaseWPF
	{
		public SelmerelDataGridWpfCommandsBase()
		{
			Category = "SelmerelDataGridView";
		}

		public SelmerelDataGridWpf Grid => ContextControl as SelmerelDataGridWpf;
	}
}
