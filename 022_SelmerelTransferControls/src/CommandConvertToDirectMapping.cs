using System.ComponentModel.Design;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Converts the current mapping to a direct mapping, 
    /// making any changes needed or requested
    /// </summary>
    public class CommandConvertToDirectMapping : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandConvertToDirectMapping()
        {
            Descriptor = Localizable.Commands.CommandConvertToDirectMapping;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.fieldToField16);
        }

        /// <summary>
        /// Determines the availability in popup menus
        /// </summary>
        public override bool PopupEnabled
        {
            // Popup also requires the base conditions, while the toolbar only checks that a mapper
            // exists and is not direct.
            get { return base.PopupEnabled && !(MapViewManager.CurrentMapper is DirectFieldMapper); }
        }

        /// <summary>
        /// Determines the availability in toolbar
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Unlike adding, converting needs an existing mapper to work from.
                return MapViewManager.CurrentMapper != null
                    && !(MapViewManager.CurrentMapper is DirectFieldMapper);
            }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Replaces the current mapper with a direct mapper.
            ConvertMap(typeof(DirectFieldMapper));
        } 
    }
}
