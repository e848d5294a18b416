using Selmerel.IDE;
using System.Collections.Generic;

namespace Selmerel.TransferControls.Data_Preview_Commands
{
    public class DataPreviewCommandClose : DataPreviewCommandBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="DataPreviewCommandClose"/> class.
        /// </summary>
        public DataPreviewCommandClose()
        {
            Name = Localization.Localizable.Commands.Close.MenuItemText;
            Descriptor = Localization.Localizable.Commands.Close;
        }

        /// <summary>
        /// Gets a value that indicates whether the command is enabled.
        /// </summary>
        /// <returns></returns>
        public override bool Enabled => true;

        /// <summary>
        /// This command closes the selected tab.
        /// </summary>
        protected override void Perform()
        {

            // Does nothing when no tab is selected.
            var currentitem = PreviewControl.SelectedItem;
            if (currentitem == null)
                return;
            // Closing the only tab clears the strip through ClearAllTabs; otherwise just the
            // selected tab is removed and the others stay.
            if (PreviewControl.Items.Count == 1)
            {
                PreviewControl.ClearAllTabs();
            }
            else
            {
                PreviewControl.Items.Remove(currentitem);
            }

        }
    }
}
