using System.ComponentModel.Design;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Converts the current mapping to a expression mapping, 
    /// making any changes needed or requested
    /// </summary>
    public class CommandConvertToExpressionMap : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandConvertToExpressionMap()
        {
            Descriptor = Localizable.Commands.CommandConvertToExpressionMap;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Function16);
        }

        /// <summary>
        /// Determines the availability of menus in the popup menus
        /// </summary>
        public override bool PopupEnabled
        {
            // Popup also requires the base conditions on top of the type check.
            get { return base.PopupEnabled && !(MapViewManager.CurrentMapper is ExpressionMapper); }
        }

        /// <summary>
        /// Determines the availability int he toolbar
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Converting needs an existing mapper that is not already an expression map.
                return MapViewManager.CurrentMapper != null
                   && !(MapViewManager.CurrentMapper is ExpressionMapper);
            }
        }

        /// <summary>
        /// Performs the command 
        /// </summary>
        protected override void Perform()
        {
            // Replaces the current mapper with an expression mapper.
            ConvertMap(typeof(ExpressionMapper));
        }
    }
}
