/*
 * Same auto-expand behaviour as FlowCommandAutoExpandNode, with only its descriptor replaced for
 * elements.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls;

public class FlowCommandAutoExpandElement : FlowCommandAutoExpandNode
{
    public FlowCommandAutoExpandElement()
    {
        Descriptor = Localizable.Commands.FlowCommandAutoExpandElement;
    }
}
