using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Moves to the next map in the current layout
    /// </summary>
    public class CommandMoveToNext : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandMoveToNext()
        {
            Descriptor = Localizable.Commands.CommandMoveToNext;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.right16);
        }

        /// <summary>
        /// Determines command availability to toolbars
        /// </summary>
        public override bool Enabled
        {
            // The view decides whether a next map exists.
            get { return MapViewManager.CurrentMapEditorView.CanMoveToNextMap; }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // The view handles the move through the event.
            MapViewManager.RaiseMoveToNextMapper();
        }
    }
}
