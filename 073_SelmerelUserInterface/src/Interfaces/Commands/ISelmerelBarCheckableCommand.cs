/*
 * Check state for bar commands, with an optional group name.
 */
#nullable enable

namespace Selmerel.UserInterface.Interfaces.Commands
{
    public interface ISelmerelBarCheckableCommand
    {
        bool    Checkable     { get; set; }
        bool    Checked       { get; set; }
        string? CheckGroupName { get; set; }
    }
}
