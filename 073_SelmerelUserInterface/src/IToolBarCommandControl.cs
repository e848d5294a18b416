/*
 * Contract for a toolbar control bound to a core ICommand, refreshed through SetEnabled.
 */
using Selmerel.UserInterface.Interfaces;

#nullable enable

namespace Selmerel.UserInterface;

public interface IToolBarCommandControl : IToolbarButtonBase
{
    Selmerel.Core.ICommand? Command { get; set; }
    void SetEnabled();
}
