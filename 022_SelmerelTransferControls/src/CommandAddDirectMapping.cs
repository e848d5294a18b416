using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Adds a new direct mapping if nothing is selected
    /// and converts an existing map to a direct mapping
    /// </summary>
    public class CommandAddDirectMapping : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandAddDirectMapping()
        {
            Descriptor = Localizable.Commands.CommandAddDirectMapping;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.fieldToField16);
        }

        /// <summary>
        /// Determines sub-command availability for context menus
        /// </summary>
        public override bool PopupEnabled
        {
            // Hidden when the current map is already direct, since converting would change
            // nothing.
            get { return base.PopupEnabled && !(MapViewManager.CurrentMapper is DirectFieldMapper); }
        }

        /// <summary>
        /// Runs the sub command
        /// </summary>
        protected override void Perform()
        {
            // Adds a direct map in an empty slot or converts the current map.
            AddNewMapping(typeof(DirectFieldMapper));
        }
    }
}
