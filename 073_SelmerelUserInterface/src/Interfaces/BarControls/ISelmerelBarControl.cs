/*
 * Common surface of bar controls: their command links and invalidation, either of everything or by
 * chosen SelmerelInvalidationLevels and SelmerelInvalidationTypes.
 */
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Collections;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.BarControls;

public interface ISelmerelBarControl
{
    ISelmerelBarCommandLinkCollection CommandLinks { get; }
    void Invalidate(SelmerelInvalidationLevels levels, SelmerelInvalidationTypes types);

    void Invalidate();
}
