using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Applies the current mapping (including its children, if it is a container) 
    /// to all sets in the many-side of an unpivot or pivot mapping
    /// </summary>
    public class CommandApplyToAllGroups : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandApplyToAllGroups()
        {
            Descriptor = Localizable.Commands.CommandApplyToAllGroups;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ApplyMapToAll16);
        }

        /// <summary>
        /// Determines the availability in toolbars
        /// </summary>
        public override bool Enabled
        {
            get
            {               
                // Only offered for unpivot (one-to-many) or pivot (many-to-one) record mappers,
                // where there are several sets to copy into.
                return MapViewManager.CurrentMapper != null
                    && !(MapViewManager.CurrentMapper is NullMapper)
                    && MapViewManager.CurrentMapper != null
                    && MapViewManager.CurrentMappingSet != null
                    && (MapViewManager.CurrentMappingSet.RecordMapper is OneToManyMapper
                    || MapViewManager.CurrentMappingSet.RecordMapper is ManyToOneMapper);
            }
        }

        /// <summary>
        /// Determines the availability in popup menus
        /// </summary>
        public override bool PopupEnabled
        {
            get { return Enabled; }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Copies the current mapper, with children if it is a container, into every set of the
            // record mapper.
            ApplySelectedMapperToAllSets(
                MapViewManager.CurrentMapper, MapViewManager.CurrentMappingSet.RecordMapper
            );            
        }
    }
}
