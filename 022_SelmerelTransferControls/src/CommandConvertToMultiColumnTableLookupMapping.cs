using System.ComponentModel.Design;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Converts the current mapping to a multi column table lookup mapping, 
    /// making any changes needed or requested
    /// </summary>
    public class CommandConvertToMultiColumnTableLookupMapping : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandConvertToMultiColumnTableLookupMapping()
        {
            Descriptor = Localizable.Commands.CommandConvertToMultiColumnTableLookupMapping;

            ToolbarImage = MenuImage =
                IconManager.GetImage(Localizable.Images.MultiColumnLookup16);
        }

        /// <summary>
        /// Determines the availability in the popup menus
        /// </summary>
        public override bool PopupEnabled
        {
            // Popup reuses the toolbar rule, so the tree-mapper exclusion applies here too.
            get { return base.PopupEnabled && Enabled; }
        }

        /// <summary>
        /// Determines the availability in the toolbares
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Requires an existing mapper, excludes tree mappers and skips maps that are
                // already multi-column lookups.
                return MapViewManager.CurrentMapper != null
                    && !(MapViewManager.Mapper is TreeMapper)
                    && !(MapViewManager.CurrentMapper is MultiColumnLookupMapper);
            }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Replaces the current mapper with a multi-column lookup mapper.
            ConvertMap(typeof(MultiColumnLookupMapper));
        }
    }
}
