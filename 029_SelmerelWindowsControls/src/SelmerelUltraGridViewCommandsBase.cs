/*
 * Base for the grid's menu commands. It puts each command in one category and names it after its
 * runtime type, so each subclass gets its own name.
 */
using Selmerel.IDE;

namespace Selmerel.WindowsControls
{
    public abstract class SelmerelUltraGridViewCommandsBase : CommandBase
    {
        public SelmerelUltraGridViewCommandsBase()
        {
            Category = "SelmerelUltraGridView";
            Name = GetType().ToString();
        }

		/// <summary>
		/// Null when the context control is not a SelmerelUltraGridWPF.
		/// </summary>
		protected SelmerelUltraGridWPF Grid => ContextControl as SelmerelUltraGridWPF;
    }
}
