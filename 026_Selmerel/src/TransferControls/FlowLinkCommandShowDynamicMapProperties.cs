/*
 * Opens the view's editor for the dynamic properties of the selected link's map, then refreshes
 * that link's data. It needs a view of type DiagramViewFlowBaseWpf and a link that implements
 * IMapLink.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{
	class FlowLinkCommandShowDynamicMapProperties : LinkCommandBase
	{
		public FlowLinkCommandShowDynamicMapProperties()
			: base()
		{
            Descriptor = Localizable.Commands.FlowLinkCommandShowDynamicMapProperties;
		}

        public override bool Enabled => base.Enabled && SelectedLink != null;
        public override bool PopupEnabled => base.PopupEnabled && Enabled;

        protected override void Perform()
        {
            ((DiagramViewFlowBaseWpf)DiagramView).EditMapDynamicProperties(((IMapLink)SelectedLink).Map);
            ((BaseLinkControl)SelectedLink).Data.Refresh();
        }
	}
}
