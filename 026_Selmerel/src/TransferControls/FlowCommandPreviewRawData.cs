/*
 * Plain raw-data preview that sets the REST OpenAPI response flag to false. Its descriptor is
 * picked once, by GetLocCommands, from the selection at construction.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FlowCommandPreviewRawData : FlowCommandPreviewRawDataBase
    {
        public FlowCommandPreviewRawData()
        {
            Name = "FLowCommandPreviewRawData";
            Descriptor = GetLocCommands();
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.PreviewRawData);
            _IsRestOpenAPiRespone = false;
        }
    }
}
