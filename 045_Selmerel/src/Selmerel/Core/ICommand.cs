/*
 * Contract for a menu or toolbar command: read-only state flags (enabled, visible, allowed,
 * checked), display text and images, nested SubCommands and shortcut keys. Each run method comes
 * in a synchronous form and a Task form, for both normal and popup use.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Localization;

namespace Selmerel.Core;

public interface ICommand : INamed
{
    bool Enabled { get; }
    bool Visible { get; }
    bool IsAllowed { get; }
    bool IsPopupAllowed { get; }
    bool Checked { get; }
    bool IsCheckable { get; }
    string CheckGroupName { get; set; }
    string MenuItemText { get; }
    string TooltipText { get; }
    string Category { get; }
    object MenuImage { get; }
    List<ICommand> SubCommands { get; }
    string Description { get; }
    bool PopupEnabled { get; }
    string FullName { get; }
    object ToolbarImage { get; }
    LocalizableCommand Descriptor { get; set; }
    bool IsAsync { get; }

    void ResetImage();

    void RunCommand();

    void RunPopupCommand();

    Task RunPopupCommandAsync();

    Task RunCommandAsync();
    void ResetIconDescriptionOnDemand();
    List<AKeys> ShortcutKeys { get; }
}
