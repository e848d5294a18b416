/*
 * Holds the action role and checks whether a given role is allowed.
 */
namespace Selmerel.Transfer
{
    public interface ISupportsActionRoleChange
    {
        FlowActionRole ActionRole { get; set; }

        bool IsActionRoleAllowed(FlowActionRole role);
    }
}
