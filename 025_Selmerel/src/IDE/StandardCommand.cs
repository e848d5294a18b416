/*
 * Base for IDE commands: popup items are enabled exactly when the command is.
 */
namespace Selmerel.IDE;

public abstract class StandardCommand : CommandBaseWPF
{
    public override bool PopupEnabled => Enabled;
}
