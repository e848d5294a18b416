/*
 * Declares an "Options" command with the dimension model settings descriptor and the missing-icon
 * image. It is enabled in every state, and its Perform has an empty body.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class DataModelCommandFormDimensionModelSettings : DataModelGeneralCommandBase
    {
        public DataModelCommandFormDimensionModelSettings()
        {
            Name = "Options";
            Descriptor = Commands.DatamodelCommandFormDimensionModelSettings;
            MenuImage = ToolbarImage = IconManager.MissingIconImage;
        }

        public override bool Enabled => true;

        protected override void Perform()
        {
        }
    }
}
