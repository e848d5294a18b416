using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Adds a new code lookup mapping to a empty space
    /// and converts an existing map to a code lookup
    /// </summary>
    public class CommandAddListLookupMapping : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandAddListLookupMapping()
        {
            Descriptor = Localizable.Commands.CommandAddListLookupMapping;

            MenuImage = ToolbarImage =
                IconManager.GetImage(Localizable.Images.lookup16);
        }

        /// <summary>
        /// Determins sub-command availability for context menus
        /// </summary>
        public override bool PopupEnabled
        {
            // Hidden when the current map is already a code lookup.
            get { return base.PopupEnabled && !(MapViewManager.CurrentMapper is CodeLookupMapper); }
        }

        /// <summary>
        /// Runs the sub command
        /// </summary>
        protected override void Perform()
        {
            // Adds a code lookup map, or converts the current map to one.
            AddNewMapping(typeof(CodeLookupMapper));
        }
    }
}
