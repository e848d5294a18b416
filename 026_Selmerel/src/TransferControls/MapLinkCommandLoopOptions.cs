/*
 * Edits the loop options of the selected link's connector in a modal dialog. The dialog gets a
 * copy, made with the copy constructor, so cancelling leaves the stored options unchanged. Options
 * are created with default values first if the connector has none, and those defaults stay even
 * when the dialog is cancelled. The connector is assigned back and the link refreshed on either
 * outcome.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using System.Windows;
using Selmerel.UserInterface.WPF;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.Diagram.Link;

namespace Selmerel.TransferControls
{
    class MapLinkCommandLoopOptions : LinkCommandBase
    {
        public MapLinkCommandLoopOptions()
            : base()
        {
            Descriptor = Localizable.Commands.MapLinkCommandLoopOptions;
        }

        public override bool Enabled => base.Enabled && SelectedLink != null;
        public override bool PopupEnabled => base.PopupEnabled && Enabled;

        protected override void Perform()
        {
            var itemLink = SelectedLink.Connector;
            
            if (itemLink.LoopOptions == null)
            {
                itemLink.LoopOptions = new WorkflowLoopOptions();
            }

            var loopOptions = new FormLoopOptionsWPF { LoopOptions = new WorkflowLoopOptions(itemLink.LoopOptions) };
			
			loopOptions.WindowStartupLocation = WindowStartupLocation.CenterScreen;

			// ShowDialog returns null or false on cancel, and GetValueOrDefault treats both as
			// false.
			if (loopOptions.ShowDialog().GetValueOrDefault())
			{
				itemLink.LoopOptions = loopOptions.LoopOptions;
			}

			SelectedLink.Connector = itemLink;
            SelectedLink.Refresh();
        }
    }
}
