/*
 * Command that calls SetCurlInfo on the raw data preview control.
 */
namespace Selmerel.TransferControls
{
    using Selmerel.IDE;
    using Selmerel.Localization;
    using Selmerel.WindowsControls;

    public class CurlCommandCopy : RawDataPreviewCommands
    {
        public CurlCommandCopy()
        {
            Name = "CurlCommandCopy";
            Descriptor = Localizable.Commands.CurlCommandCopy;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.CopyCurl);
        }

        /// <summary>
        /// Replaces the base rule entirely: it depends only on the control existing and having curl
        /// text, not on the transfer window or on a running preview.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                var control = GetPreviewControl();

                return control != null && control.HasCurlCopyAbleText;
            }
        }

        protected override void Perform()
        {
            GetPreviewControl().SetCurlInfo();
        }
    }
}
