using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Brings up the diagram overview dock window.
	/// </summary>
	public class FlowCommandDiagramShowOverview : DataflowCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlowCommandDiagramShowOverview"/> class.
        /// </summary>
        public FlowCommandDiagramShowOverview()
        {
            Descriptor = Localizable.Commands.FlowCommandDiagramShowOverview;

            var image = IconManager.GetImage(Localizable.Images.ShowDiagramOverview);
            ToolbarImage = image;
            MenuImage = image;
        }

        /// <summary>
        /// Performs the command.
        /// </summary>
        protected override void Perform()
        {
            // Activates the window registered under this exact key; the string must match the
            // dockable window's registered name.
            IdeManager.Instance.ActivateDockableWindow("DiagramOverview", false);
        }
    }
}
