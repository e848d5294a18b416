/*
 * Asks the flow view to find the source and destination of the selected link's map. The view must
 * be a DiagramViewFlowBaseWpf and the link an IMapLink, or the casts throw.
 */
using System.Windows;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    class MapLinkCommandFindMapFromAndTo : LinkCommandBase
    {
        public MapLinkCommandFindMapFromAndTo()
            : base()
        {
            Descriptor = Localizable.Commands.MapLinkCommandFindMapFromAndTo;
        }

        public override bool Enabled => base.Enabled && SelectedLink != null;
        public override bool PopupEnabled => base.PopupEnabled && Enabled;

        protected override void Perform()
        {
            ((DiagramViewFlowBaseWpf)DiagramView).FindMapSourceAndDestination(((IMapLink)SelectedLink).Map);
        }
    }
}
