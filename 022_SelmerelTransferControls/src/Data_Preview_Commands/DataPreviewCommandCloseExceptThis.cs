using QuaneniaSoftware.Windows.Controls.Docking;
using Selmerel.IDE;
using System.Linq;


namespace Selmerel.TransferControls.Data_Preview_Commands
{
    public class DataPreviewCommandCloseExceptThis : DataPreviewCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataPreviewCommandCloseExceptThis" /> class.
        /// </summary>
        public DataPreviewCommandCloseExceptThis()
        {
            Name = Localization.Localizable.Commands.CloseAllButCurrent.MenuItemText;
            Descriptor = Localization.Localizable.Commands.CloseAllButCurrent;
        }

        /// <summary>
        /// Gets a value that indicates whether the command is enabled.
        /// </summary>
        /// <returns></returns>
        public override bool Enabled => true;

        /// <summary>
        /// This command closes all the tabs except the selected one.
        /// </summary>
        protected override void Perform()
        {
            // The filtered list is copied with ToList first, because removing from Items while
            // enumerating it would throw. Every item must be an AdvancedTabItem or the cast
            // throws.
            foreach (AdvancedTabItem tab in  PreviewControl.Items.Cast<AdvancedTabItem>().Where(page => page != PreviewControl.SelectedItem).ToList())
            {
                PreviewControl.Items.Remove(tab);
            }
        }

        public const string NewKey = "IconKey";
    }
}
