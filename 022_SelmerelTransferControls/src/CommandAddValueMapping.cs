using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Adds a new value mapping in an empty area and to switch any
    /// other mapping to be a value mapping
    /// </summary>
    public class CommandAddValueMapping : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandAddValueMapping()
        {
            Descriptor = Localizable.Commands.CommandAddValueMapping;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.constant16);
        }

        /// <summary>
        /// Determines sub-command availability for popup menus
        /// </summary>
        public override bool PopupEnabled
        {
            // Hidden when the current map is already a value map.
            get { return base.PopupEnabled && !(MapViewManager.CurrentMapper is ValueMapper); }
        }

        /// <summary>
        /// Executes the selected sub-command
        /// </summary>
        protected override void Perform()
        {
            // Adds a value map, or converts the current map to one.
            AddNewMapping(typeof(ValueMapper));
        }
    }
}
