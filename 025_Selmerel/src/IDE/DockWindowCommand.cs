/*
 * Base for commands that move the focused tool window into one docking state. Each subclass
 * supplies State. Enabled and Checked both require a valid focused tool window, and Checked is
 * true when that window is already in State. The shared "DockWindow" check group ties the items
 * together.
 */
using Selmerel.Localization;


namespace Selmerel.IDE;

/// <summary>
/// Implements the base class of the Dock Window commands.
/// </summary>
public abstract class DockWindowCommand : StandardCommand
{
    public override bool Enabled => base.Enabled && IdeManager.Instance.FocusToolWindowIsValid();
    public override bool Checked => IdeManager.Instance.FocusToolWindowIsValid() && IdeManager.Instance.FocusToolWindowIsState(State);
    protected abstract ToolWindowState State { get; }

    protected DockWindowCommand()
    {
        IsCheckable = true;
        CheckGroupName = "DockWindow";
    }

    protected virtual void SetFlag(ToolWindowState state)
    {
        IdeManager.Instance.FocusToolWindowChangeState(state);
    }

    protected override void Perform()
    {
        // Perform may be reached without Enabled being checked, so it repeats the focus test and
        // does nothing without a valid focused tool window.
        if (!IdeManager.Instance.FocusToolWindowIsValid())
        {
            return;
        }
        
        SetFlag(State);
    }
}
