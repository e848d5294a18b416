/*
 * Settings read by each search: graph, scope mode, match-case and whole-word options, and project
 * open files.
 */
using Selmerel.Transfer;
using Selmerel.Versioning;

namespace Selmerel.TransferFlowUI;

public class FindProperties
{
    public LineageGraph Graph { get; set; }
    public bool IsMatchCase { get; set; }
    public bool IsMatchWholeWord { get; set; }
    public FindModes FindMode { get; set; }

    public Project Project { get; set; }
}
