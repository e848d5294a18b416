/*
 * A menu command with a localized descriptor; running it does nothing.
 */
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    class MapLinkCommandChangeMapType : LinkCommandBase
    {
        public MapLinkCommandChangeMapType()
            : base()
        {
            Descriptor = Localizable.Commands.MapLinkCommandChangeMapType;
        }

        protected override void Perform()
        {
        }
    }
}
