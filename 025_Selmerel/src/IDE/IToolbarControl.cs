/*
 * Toolbar button bound to a command that can refresh its own enabled state.
 */
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;

namespace Selmerel.IDE
{
    public interface IToolbarControl : IToolbarButtonBase
    {
        ICommand Command { get; set; }
        void SetEnabled();
    }
}
