/*
 * A popup toolbar button that is enabled only when it has a command reporting IsAllowed. A
 * COMException while reading that disables the button instead of propagating. SetChecked is an
 * empty virtual hook.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;

namespace Selmerel.IDE
{
    [DebuggerDisplay("{GetType().Name} {FullName}")]
    public class ResponsiveToolBarPopupButtonCommand : ToolBarPopupButtonCommand, IToolBarButton
    {
        public ResponsiveToolBarPopupButtonCommand(ICommand command) : base(command) { }

        public virtual void SetEnabled()
        {
            try
            {
                Enabled = Command is { IsAllowed: true };
            }
            catch (COMException)
            {
                Enabled = false;
            }
        }

        public virtual void SetChecked() { }
    }
}
