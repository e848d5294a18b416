using Selmerel.Localization;
using Selmerel.UserInterface.WPFWrappers.Commands;

namespace Selmerel.WindowsControls.ScheduleUI;

/// <summary>
/// Represents the find label command located in the main menu.
/// </summary>
public class SchedulerCommandSearchLabel : WPFBarLabelCommand
{
    /// <summary>
    /// Label shown before the job search box in the Views category.
    /// </summary>
    public SchedulerCommandSearchLabel()
        : base("Views", "Search:", Localizable.Menu.Search)
    {
    }
}
