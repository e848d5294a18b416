/*
 * A base for context commands that act on the first IFlowLink in the diagram selection. It also
 * exposes that link's connector.
 */
using System.Linq;
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	abstract class LinkCommandBase : FlowCommandBase
	{
        public override bool PopupEnabled => DiagramView.Selection != null;

        protected IFlowLink SelectedLink
		{
			get
			{
				var selection = DiagramView.Selection;
				// Returns null when the selection holds no IFlowLink; Selection itself must not be
				// null here, and PopupEnabled checks for that.
				if (selection.Count >= 1 && selection.OfType<IFlowLink>().FirstOrDefault() != null)
				{
					return DiagramView.Selection.OfType<IFlowLink>().FirstOrDefault();
				}
				return null;
            }
        }

        /// <summary>
        /// Null when no link is selected.
        /// </summary>
        protected FlowDocumentItemLink SelectedConnector => SelectedLink?.Connector;
    }
}
