/*
 * Command that copies the JSON body shown in the raw data preview, through the control's
 * CopyJsonBody.
 */
namespace Selmerel.TransferControls
{
    using Selmerel.IDE;
    using Selmerel.Localization;
    using Selmerel.WindowsControls;

    public class PreviewRawDataCommandCopy : RawDataPreviewCommands
    {
        public PreviewRawDataCommandCopy()
        {
            Name = "PreviewRawDataCommandCopy";
            Descriptor = Localizable.Commands.PreviewCommandCopyJson;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.CopyJsonBody);
        }

        /// <summary>
        /// Overrides the base rule: it needs only a preview control with copyable text, so the
        /// transfer window and preview-running checks do not apply.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                var control = GetPreviewControl();

                return control != null && control.HasCopyAbleText;
            }
        }

        protected override void Perform()
        {
            GetPreviewControl()?.CopyJsonBody();
        }
    }
}
