using Selmerel.IDE;

namespace Selmerel.TransferControls.Data_Preview_Commands
{
    public class DataPreviewCommandCloseAll : DataPreviewCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataPreviewCommandCloseAll"/> class.
        /// </summary>
        public DataPreviewCommandCloseAll()
        {
            Name = Localization.Localizable.Commands.CloseAllWindows.MenuItemText;
            Descriptor = Localization.Localizable.Commands.CloseAllWindows;
        }

        /// <summary>
        /// Gets a value that indicates whether the command is enabled.
        /// </summary>
        /// <returns></returns>
        public override bool Enabled => true;

        /// <summary>
        /// This command closes all the tabs.
        /// </summary>
        protected override void Perform()
        {
            // Always enabled, so this runs even when no tabs are open.
            PreviewControl.ClearAllTabs();
        }
    }
}
