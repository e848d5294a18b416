/*
 * A persistable named schedule whose Schedule starts as a new run-once schedule.
 */
namespace Selmerel.Core;

public class NamedSchedule : PersistableBase
{
    public Schedule Schedule { get; set; } = new RunOnceSchedule();
}
