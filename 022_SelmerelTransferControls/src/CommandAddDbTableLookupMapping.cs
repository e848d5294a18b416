using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Switches an empty space to be a one-to-one table lookup going against a database
    /// and converts any other map to a one-to-one table lookup going against a database
    /// </summary>
    public class CommandAddDbTableLookupMapping : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandAddDbTableLookupMapping()
        {
            Descriptor = Localizable.Commands.CommandAddDbTableLookupMapping;

            MenuImage = ToolbarImage =
                IconManager.GetImage(Localizable.Images.databaselookup16);
        }

        /// <summary>
        /// Determines the availability in popup menus
        /// </summary>
        public override bool PopupEnabled
        {
            // Hidden when the current map is already a table lookup.
            get { return base.PopupEnabled && !(MapViewManager.CurrentMapper is TableLookupMapper); }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Adds a table lookup map, or converts the current map to one.
            AddNewMapping(typeof(TableLookupMapper));
        }
    }
}
