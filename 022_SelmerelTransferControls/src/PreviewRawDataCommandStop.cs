/*
 * Command that stops a running raw data preview through the control's Stop.
 */
namespace Selmerel.TransferControls
{
    using Selmerel.IDE;
    using Selmerel.Localization;
    using Selmerel.WindowsControls;

    public class PreviewRawDataCommandStop : RawDataPreviewCommands
    {
        public PreviewRawDataCommandStop()
        {
            Name = "PreviewRawDataCommandStop";
            Descriptor = Localizable.Commands.PreviewCommandStop;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Stop16);
        }

        /// <summary>
        /// Enabled only while a preview is running, the opposite of the base rule that blocks the
        /// other preview commands during a run.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                var control = GetPreviewControl();

                return control != null && control.IsPreviewRunning;
            }
        }

        protected override void Perform()
        {
            GetPreviewControl()?.Stop();
        }
    }
}
