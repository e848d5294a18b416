using System.ComponentModel.Design;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Converts the current mapping to a value mapping, 
    /// making any changes needed or requested
    /// </summary>
    public class CommandConvertToValueMapping : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandConvertToValueMapping()
        {
            Descriptor = Localizable.Commands.CommandConvertToValueMapping;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.constant16);
        }

        /// <summary>
        /// Determines the command availability in the popup menus
        /// </summary>
        public override bool PopupEnabled
        {
            // Popup also requires the base conditions on top of the type check.
            get { return base.PopupEnabled && !(MapViewManager.CurrentMapper is ValueMapper); }
        }

        /// <summary>
        /// Determiens the command availability in the toolbar
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Converting needs an existing mapper that is not already a value map.
                return MapViewManager.CurrentMapper!= null
                    && !(MapViewManager.CurrentMapper is ValueMapper);
            }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Replaces the current mapper with a value mapper.
            ConvertMap(typeof(ValueMapper));
        }
    }
}
