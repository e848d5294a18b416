/*
 * Groups flow actions by the schema name of their table, for Tree_BuildBySchema. Add creates an
 * action list the first time a schema appears and appends to it after that. Schemas returns a new
 * list of the keys on every access, in the dictionary's enumeration order.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal class DataModelTablesBySchema
    {
        public List<string> Schemas => ActionsBySchema.Keys.ToList();

        public Dictionary<string, FlowDocumentActionList> ActionsBySchema { get; private set; } = new Dictionary<string, FlowDocumentActionList>();

        public void Add(string schemaName, FlowDocumentItemAction action)
        {
            FlowDocumentActionList actions = null;
            if (!ActionsBySchema.TryGetValue(schemaName, out actions))
            {
                actions = ActionsBySchema[schemaName] = new FlowDocumentActionList();
            }

            actions.Add(action);
            ActionsBySchema[schemaName] = actions;
        }
    }
}
