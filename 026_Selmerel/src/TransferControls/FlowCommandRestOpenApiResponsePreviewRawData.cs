/*
 * Raw-data command for REST OpenAPI responses: it sets the OpenAPI flag to true, uses the REST
 * output descriptor, and returns Output as its preview type whatever is selected.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FlowCommandRestOpenApiResponsePreviewRawData : FlowCommandPreviewRawDataBase
    {
        public FlowCommandRestOpenApiResponsePreviewRawData()
        {
            Name = "FLowCommandRestOpenApiPreviewRawData";
            Descriptor = Localizable.Commands.FlowCommandPreviewRawDataRestOutput;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.PreviewRawData);
            _IsRestOpenAPiRespone = true;
        }
        protected override DataPreviewType PreviewType => DataPreviewType.Output;
    }
}
