using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Converts mapper to many to one (needs to be approved by the user)
    /// </summary>
    public class MapperCommandMakeManyToOne : MapPropertiesCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MapperCommandMakeManyToOne()
        {
            Name = GetType().Name;
            Descriptor = Localizable.Commands.MapperCommandMakeManyToOne;
            IsCheckable = true;
            // Shares a check group with the other mapping-type commands, so only one of them shows
            // as checked.
            CheckGroupName = "MappingType";

            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ManyToOne16);
        }

        /// <summary>
        /// Determines if the current recorder mapper is many-to-one
        /// </summary>
        public override bool Checked
        {
            get { return Setting != null && Setting.Mapper is ManyToOneMapper; }
        }

        /// <summary>
        /// Determines command availability
        /// </summary>
        public override bool Enabled
        {
            // Pivoting is not available for tree layouts on either side.
            get { return Setting != null && !Setting.Source.IsTreeLayout && 
                        !Setting.Destination.IsTreeLayout && !Checked; }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Switching replaces the whole record mapper, so every existing mapping is lost.
            // Confirmation is asked first.
            if (!IsConfirmed(Form, "You are changing mapping to pivot (many-to-one). All your current mappings will be erased. Do you want to continue?")) return;

            TransferSetting setting = Setting;

            ManyToOneMapper newMapper = new ManyToOneMapper();
            // A pivot starts with two mapping sets, one per group.
            newMapper.MappingSets.Add(new RecordMappingSet());
            newMapper.MappingSets.Add(new RecordMappingSet());

            // Assigning the new mapper discards the old mapper and all its mappings.
            setting.Mapper = newMapper;

            // The properties window opens so the pivot can be configured.
            ActivatePivotProperties();
        }
    }
}
