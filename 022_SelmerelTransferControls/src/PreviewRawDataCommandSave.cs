/*
 * Command that saves the JSON body shown in the raw data preview, through the control's
 * SaveJsonBody.
 */
namespace Selmerel.TransferControls
{
    using Selmerel.IDE;
    using Selmerel.Localization;
    using Selmerel.WindowsControls;

    public class PreviewRawDataCommandSave : RawDataPreviewCommands
    {
        public PreviewRawDataCommandSave()
        {
            Name = "PreviewRawDataCommandSave";
            Descriptor = Localizable.Commands.PreviewCommandSaveJson;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.JsonFile);
        }

        /// <summary>
        /// Uses the same HasCopyAbleText test as the copy command, so both are enabled together;
        /// the base class's window and running checks are replaced.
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
            GetPreviewControl()?.SaveJsonBody();
        }
    }
}
