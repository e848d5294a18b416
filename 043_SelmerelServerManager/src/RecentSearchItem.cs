/*
 * Pairs a display text with the job list filter it stands for.
 */
using Selmerel.Core;

namespace Selmerel.ServerManager;

public class RecentSearchItem
{
    public string Text { get; set; }

    public JobListFilter Value { get; set; }
}
