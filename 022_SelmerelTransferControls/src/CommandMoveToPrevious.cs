using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Moves to the previous map in the current layout
    /// </summary>
    public class CommandMoveToPrevious : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandMoveToPrevious()
        {
            Descriptor = Localizable.Commands.CommandMoveToPrevious;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.left16);
        }

        /// <summary>
        /// Determines command availability in toolbars
        /// </summary>
        public override bool Enabled
        {
            // The view decides whether a previous map exists.
            get { return MapViewManager.CurrentMapEditorView.CanMoveToPreviousMap; }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // The view handles the move through the event.
            MapViewManager.RaiseMoveToPreviousMapper();
        }
    }
}
