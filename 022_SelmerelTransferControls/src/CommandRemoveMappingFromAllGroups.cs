/*
 * Removes the mapping to the current destination field from every mapping set of a one-to-many or
 * many-to-one record mapper. It then leaves a null mapper for that destination as the current
 * mapper. The command is enabled only when a mapper other than a null mapper is selected and the
 * current set's record mapper is one of those two kinds.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Removes the mapping between fields going to the desination 
    /// field for the current mapping, and converts current mapping to null mapping
    /// </summary>
    public class CommandRemoveMappingFromAllGroups : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandRemoveMappingFromAllGroups()
        {
            Descriptor = Localizable.Commands.CommandRemoveMappingFromAllGroups;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Remove);
        }

        /// <summary>
        /// Determines command availability
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return MapViewManager.CurrentMapper != null
                    && !(MapViewManager.CurrentMapper is NullMapper)
                    && (MapViewManager.CurrentMappingSet.RecordMapper is OneToManyMapper
                    || MapViewManager.CurrentMappingSet.RecordMapper is ManyToOneMapper);
            }
        }

        /// <summary>
        /// Determines poup visibility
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
            FieldMapperBase oldMap = MapViewManager.CurrentMapper;
            // The null mapper gets no source path and is built from the current mapper's
            // destination path while that mapper is still current.
            FieldMapperBase newMap = MapConverter.CreateNewMapper(
                typeof(NullMapper), null, MapViewManager.CurrentMapper.DestinationPath);

            foreach (RecordMappingSet mappingSet in
                MapViewManager.CurrentMappingSet.RecordMapper.MappingSets)
            {
                // Other sets are matched by destination field path rather than by mapper instance,
                // since each set holds its own mapper. The current set is skipped here and handled
                // below by removing oldMap itself.
                if (MapViewManager.CurrentMappingSet != mappingSet
                    && mappingSet.FieldMappers.Contains(oldMap.DestinationFieldPath))
                {
                    FieldMapperBase map = mappingSet.FieldMappers[oldMap.DestinationFieldPath];
                    mappingSet.FieldMappers.Remove(map);
                }
            }

            MapViewManager.CurrentMappingSet.FieldMappers.Remove(oldMap);
            MapViewManager.CurrentMapper = newMap;
        }
    }
}
