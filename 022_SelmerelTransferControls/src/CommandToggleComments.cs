using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Adds or removes comments from the view
    /// </summary>
    public class CommandToggleComments : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandToggleComments()
        {
            Descriptor = Localizable.Commands.CommandToggleComments;
            IsCheckable = true;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Description16);
        }

        /// <summary>
        /// Returns the current map view shows comments or not
        /// </summary>
        public override bool Checked
        {           
            // The checked state comes from the view, so it always matches what is actually shown.
            get { return MapViewManager.CurrentMapEditorView.ShowComments; }
        }

        /// <summary>
        /// Toggles the comment visibility
        /// </summary>
        protected override void Perform()
        {
            // Flips the current view's setting; Checked reads it back.
            MapViewManager.CurrentMapEditorView.ShowComments =
                !MapViewManager.CurrentMapEditorView.ShowComments;          
        }
    }
}
