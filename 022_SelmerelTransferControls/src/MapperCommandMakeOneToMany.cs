using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Converts mapper to one to many (needs to be approved by the user)
    /// </summary>
    public class MapperCommandMakeOneToMany : MapPropertiesCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MapperCommandMakeOneToMany()
        {
            Descriptor = Localizable.Commands.MapperCommandMakeOneToMany;
            IsCheckable = true;
            CheckGroupName = "MappingType";
            
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.OneToMany16);

        }

        /// <summary>
        /// Determines whether the current recordmapper is one to many
        /// </summary>
        public override bool Checked
        {
            get { return Setting != null && Setting.Mapper is OneToManyMapper; }
        }

        /// <summary>
        /// Determines command availability for the toolbar
        /// </summary>
        public override bool Enabled
        {
            // Unpivoting is not available for tree layouts on either side.
            get { return Setting != null && !Setting.Source.IsTreeLayout && 
                        !Setting.Destination.IsTreeLayout && !Checked; }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Switching replaces the whole record mapper, so every existing mapping is lost.
            if (!IsConfirmed(Form, "You are changing mapping to unpivot (one-to-many). All your current mappings will be erased. Do you want to continue?")) return;

            TransferSetting setting = Setting;

            if (setting == null)
                return;

            OneToManyMapper newMapper = new OneToManyMapper();
            // An unpivot starts with two mapping sets.
            newMapper.MappingSets.Add(new RecordMappingSet());
            newMapper.MappingSets.Add(new RecordMappingSet());
            
            setting.Mapper = newMapper;

            // The properties window opens so the unpivot can be configured.
            ActivatePivotProperties();
        }
    }
}
