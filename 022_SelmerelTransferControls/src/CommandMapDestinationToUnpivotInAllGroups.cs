using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Updates all mapping sets, where sources are this 
    /// mapping source, with this mapping destiantion
    /// </summary>
    public class CommandMapDestinationToUnpivotInAllGroups : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandMapDestinationToUnpivotInAllGroups()
        {
            Descriptor = Localizable.Commands.CommandMapDestinationToUnpivotInAllGroups;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ApplyMapToAll16);
        }

        /// <summary>
        /// Determines the availability in popup menus
        /// </summary>
        public override bool PopupEnabled
        {
            get
            {
                // Offered only when the current direct map reads the set's driver field, built as
                // destination name plus "." plus driver field name.
                return MapViewManager.CurrentMapper is DirectMapperBase
                    && MapViewManager.CurrentMappingSet != null
                    && MapViewManager.CurrentMappingSet.RecordMapper is OneToManyMapper
                    && ((DirectMapperBase)MapViewManager.CurrentMapper).SourceFieldPath
                        == MapViewManager.Setting.Destination.Name + "." + MapViewManager.CurrentMappingSet.DriverFieldName;
            }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Pushes this mapper's destination into every set that uses the same source.
            MapDestinationToUnpivotFieldInAllSets(
                MapViewManager.CurrentMapper as DirectMapperBase, MapViewManager.CurrentMappingSet.RecordMapper
            );
        }
    }
}
