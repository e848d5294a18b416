/*
 * Two command-bound toolbar button contracts with enable and check refresh; only IToolBarButton
 * derives from IToolbarButtonBase.
 */
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;

#nullable enable

namespace Selmerel.UserInterface.Interfaces;

public interface IToolBarButton : IToolbarButtonBase
{
    ICommand? Command { get; set; }
    void      SetEnabled();
    void      SetChecked();
}

public interface ISelmerelToolBarButton
{
    ICommand? Command { get; set; }
    void      SetEnabled();
    void      SetChecked();
}
