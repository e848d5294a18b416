using System.ComponentModel.Design;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Converts the current mapping to a code lookup mapping, 
    /// making any changes needed or requested
    /// </summary>
    public class CommandConvertToListLookupMapping : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandConvertToListLookupMapping()
        {
            Descriptor = Localizable.Commands.CommandConvertToListLookupMapping;

            MenuImage = ToolbarImage =
                IconManager.GetImage(Localizable.Images.lookup16);
        }

        /// <summary>
        /// Determines availability for popup menus
        /// </summary>
        public override bool PopupEnabled
        {
            // Popup also requires the base conditions on top of the type check.
            get { return base.PopupEnabled && !(MapViewManager.CurrentMapper is CodeLookupMapper); }
        }

        /// <summary>
        /// Determines command availability for toolbars
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Converting needs an existing mapper that is not already a code lookup.
                return MapViewManager.CurrentMapper != null
                    && !(MapViewManager.CurrentMapper is CodeLookupMapper);
            }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Replaces the current mapper with a code lookup mapper.
            ConvertMap(typeof(CodeLookupMapper));
        }
    }
}
