/*
 * Base for the preview commands. It sets their category and a default image, which the derived
 * commands overwrite because their constructors run after this one. It also finds the preview
 * control by its dockable window name.
 */
namespace Selmerel.TransferControls
{
    using Selmerel.IDE;
    using Selmerel.Localization;
    using Selmerel.Transfer;
    using Selmerel.WindowsControls;

    public abstract class RawDataPreviewCommands : CommandBase
    {
        public RawDataPreviewCommands()
        {
            Category = "Preview";
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.TransferNew16);
        }

        public override bool Enabled
        {
            get
            {
                var control = GetPreviewControl();

                // Needs a preview control, a transfer window as the selected document with a
                // setting and a mapper, and no preview running.
                return control != null &&
                       IdeManager.Instance.SelectedDocument is ITransferWindow &&
                       Setting != null &&
                       Setting.Mapper != null && !control.IsPreviewRunning;
            }
        }

        protected TransferSetting Setting => (IdeManager.Instance.SelectedDocument as ITransferWindow)?.Setting;

        protected RawDataPreviewControlWPF GetPreviewControl()
        {
            // A direct cast: null passes through as null, but a control of another type throws.
            return (RawDataPreviewControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("RawDataPreview");
        }
    }
}
