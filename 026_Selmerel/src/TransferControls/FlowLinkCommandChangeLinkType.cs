/*
 * A link command whose constructor sets only its localized command descriptor.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls;

internal class FlowLinkCommandChangeLinkType
    : LinkCommandBase
{
    public FlowLinkCommandChangeLinkType()
    {
        Descriptor = Localizable.Commands.FlowLinkCommandChangeLinkType;
    }

    protected override void Perform()
    {

    }
}
