using System.ComponentModel.Design;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Converts the current mapping to a table lookup mapping, 
    /// making any changes needed or requested
    /// </summary>
    public class CommandConvertToDbTableLookupMapping : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandConvertToDbTableLookupMapping()
        {
            Descriptor = Localizable.Commands.CommandConvertToDbTableLookupMapping;

            ToolbarImage = MenuImage =
                IconManager.GetImage(Localizable.Images.databaselookup16);
        }

        /// <summary>
        /// Determines the availability in the popup menus
        /// </summary>
        public override bool PopupEnabled
        {
            // Popup also requires the base conditions on top of the type check.
            get { return base.PopupEnabled && !(MapViewManager.CurrentMapper is TableLookupMapper); }
        }

        /// <summary>
        /// Determines the availability in the toolbar
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Converting needs an existing mapper that is not already a table lookup.
                return MapViewManager.CurrentMapper != null
                    && !(MapViewManager.CurrentMapper is TableLookupMapper);
            }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Replaces the current mapper with a table lookup mapper.
            ConvertMap(typeof(TableLookupMapper));
        }
    }
}
