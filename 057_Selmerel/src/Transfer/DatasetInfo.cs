/*
 * Records one named dataset's commands and the actions built for it. The last added action is the
 * one later steps continue from.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer;

using Core;

public class DatasetInfo : NamedBase
{
    public readonly List<AtlCommand>  Commands = new List<AtlCommand>();
    public readonly NamedObjectList<FlowDocumentItemAction> Actions = new NamedObjectList<FlowDocumentItemAction>();

    public DatasetInfo(FlowDocumentItemAction action, string name)
    {
        Name = name;
        // A null action leaves the list empty, so CurrentAction is null until an action is added.
        if (action != null)
        {
            Actions.Add(action);
        }
    }

    public FlowDocumentItemAction CurrentAction => Actions.LastOrDefault();
}
