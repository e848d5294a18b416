/*
 * Preview command fixed to DataPreviewType.Input, with everything else taken from
 * FlowCommandPreviewBase.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class FlowCommandPreviewInput:FlowCommandPreviewBase
    {
        public FlowCommandPreviewInput()
        {
            Name = "PreviewActionItemInput";
            Descriptor = Localizable.Commands.FlowCommandPreviewInput;
        }

        protected override DataPreviewType PreviewType => DataPreviewType.Input;
    }
}
