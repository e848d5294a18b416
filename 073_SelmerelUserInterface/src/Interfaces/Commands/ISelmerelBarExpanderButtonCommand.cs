/*
 * Command holding its own command links, which FindMainMenuCommandLink descends into, plus how
 * those links are populated.
 */
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Collections;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.Commands;

public interface ISelmerelBarExpanderButtonCommand : ISelmerelBarCommand
{
    ISelmerelBarCommandLinkCollection                    CommandLinks    { get; }
    SelmerelBarExpanderButtonCommandPopulationStyle PopulationStyle { get; set; }
}
