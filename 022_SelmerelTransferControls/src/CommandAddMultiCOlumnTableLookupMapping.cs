using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Adds a new one-to-many table lookup mapping in an empty spaec
    /// converts the current map to a multi column table lookup mapping
    /// </summary>
    public class CommandAddMultiCOlumnTableLookupMapping : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandAddMultiCOlumnTableLookupMapping()
        {
            Descriptor = Localizable.Commands.CommandAddMultiCOlumnTableLookupMapping;

            MenuImage = ToolbarImage =
                IconManager.GetImage(Localizable.Images.MultiColumnLookup16);
        }

        /// <summary>
        /// Determines the command availability for context menus
        /// </summary>
        public override bool PopupEnabled
        {
            get
            {
                // Also hidden for tree mappers, where multi-column lookups are not offered.
                return base.PopupEnabled
                    && !(MapViewManager.CurrentMapper is MultiColumnLookupMapper)
                    && !(MapViewManager.Mapper is TreeMapper);
            }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Adds a multi-column lookup map, or converts the current map to one.
            AddNewMapping(typeof(MultiColumnLookupMapper));
        }
    }
}
