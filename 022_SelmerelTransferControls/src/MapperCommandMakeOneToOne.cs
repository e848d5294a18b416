using Selmerel.Localization;
using Selmerel.Transfer;

using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Converts mapper to one to one (needs to be approved by the user)
    /// </summary>
    public class MapperCommandMakeOneToOne : MapPropertiesCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MapperCommandMakeOneToOne()
        {
            Descriptor = Localizable.Commands.MapperCommandMakeOneToOne;
            IsCheckable = true;
            CheckGroupName = "MappingType";
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.OneToOne16);
        }

        /// <summary>
        /// Determines whether the current recordmapper is one to one
        /// </summary>
        public override bool Checked
        {
            get { return Setting != null && Setting.Mapper is OneToOneMapper; }
        }

        /// <summary>
        /// Returns the command availability for the toolbar
        /// </summary>
        public override bool Enabled
        {
            // Not offered when the current record mapper is a tree mapper.
            get { return Setting != null && !Checked && !(Setting.Mapper is TreeMapper); }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Switching erases all current mappings, so the user must confirm first.
            if (!IsConfirmed(Form, "You are changing mapping to one-to-one. All your current mappings will be erased. Do you want to continue?")) return;

            TransferSetting setting = Setting;

            if (Setting == null)
                return;

            OneToOneMapper newMapper = new OneToOneMapper();
            // One-to-one uses a single mapping set.
            newMapper.MappingSets.Add(new RecordMappingSet());
            setting.Mapper = newMapper;
        }
    }
}
