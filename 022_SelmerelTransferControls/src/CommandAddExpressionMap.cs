using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Adds a new expression mapper in an empty area and to
    /// switch any other map to be an expression mapping
    /// </summary>
    public class CommandAddExpressionMap : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandAddExpressionMap()
        {
            Descriptor = Localizable.Commands.CommandAddExpressionMap;

            MenuImage = ToolbarImage =
                IconManager.GetImage(Localizable.Images.Function16);
        }

        /// <summary>
        /// Determines the availability in the popup menus
        /// </summary>
        public override bool PopupEnabled
        {
            // Hidden when the current map is already an expression map.
            get { return base.PopupEnabled && !(MapViewManager.CurrentMapper is ExpressionMapper); }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Adds an expression map, or converts the current map to one.
            AddNewMapping(typeof(ExpressionMapper));
        }
    }
}
