/*
 * Builds the map groups of one dataflow chain item when it is constructed and runs each task
 * through the group that the task's MapGroupIndex selects. If the item's data builds its own
 * groups, those are used. Otherwise an item with maps gets one default group. Lookup methods find
 * group indexes by anchor match or by action name. Run turns a task into records through the
 * group's map processor, or else through a cached outbound record, then copies record-level
 * messages and can reapply defaults. Processors made by CreateMapProcessors are initialized only
 * if that call comes before initialization, and close, terminate and dispose all pass down to
 * every group.
 */
using System.Collections;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class MapGroupList : ProcessorBase, IEnumerable<MapGroup>
{
    /// <summary>
    /// Run and ProcessMessages read the chain item's action, and verification messages are written
    /// to its trace writer.
    /// </summary>
    private readonly DataflowChainItemBase ChainItem;
    private readonly List<MapGroup> Groups = new List<MapGroup>();

    internal MapGroupList(DataflowChainItemBase item)
    {
        ChainItem = item;
        // The verifier is the document context passed to a group builder that builds its own
        // groups.
        var verifier = new DataflowVerifier(item);
        BuildGroups(item, verifier);
    }

    public int Count => Groups.Count;

    public MapGroup this[int index] => Groups[index];

    /// <summary>
    /// The task's MapGroupIndex must lie in range, or List throws ArgumentOutOfRangeException.
    /// </summary>
    protected virtual MapGroup this[IDataflowTask task] => Groups[task.MapGroupIndex];

    public IEnumerator<MapGroup> GetEnumerator()
    {
        return Groups.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return Groups.GetEnumerator();
    }

    private void BuildGroups(DataflowChainItemBase item, IDataflowDocumentContext context)
    {
        if (item.Action.ItemData is IBuildsMapGroups builder && builder.BuildMapGroups)
        {
            var messages = new VerificationMessageList();
            MapGroup[] groups = builder.GetMapGroups(context, messages);
            // Any message at all stops the build. Every message is traced, then all of them are
            // thrown together as one VerificationException, and no group is added.
            if (messages.Count > 0)
            {
                messages.ForEach(msg => ChainItem.TraceWriter.Write(msg.CreateTraceItem()));
                throw new VerificationException(messages.MessagesText);
            }

            foreach (MapGroup group in groups)
            {
                // Each group is built against the item before it is added, so a failing build adds
                // no group.
                group.Build(item);
                Groups.Add(group);
            }
            return;
        }

        // Otherwise an item with maps has exactly one group, which holds all of its maps, so index 0 is
        // valid; an item with nothing mapped to it has none (its callers then run it on the task as it is).
        if (!item.Maps.Any())
            return;

        var defaultGroup = new MapGroup { Maps = item.Maps.ToList() };
        defaultGroup.Build(item);
        Groups.Add(defaultGroup);
    }

    public IEnumerable<int> GetMapGroupIndexes(IDataObject obj, ObjectPath path)
    {
        if (Count == 0)
        {
            yield break;
        }

        for (int i = 0; i < Groups.Count; i++)
        {
            // The match result is discarded; only matching indexes are yielded, in list order.
            if (Groups[i].MatchesAnchor(obj, path, out _))
            {
                yield return i;
            }
        }
    }

    public IEnumerable<int> GetMapGroupIndexes(ObjectPath path)
    {
        for (int i = 0; i < Groups.Count; i++)
        {
            if (Groups[i].MatchesAnchor(path))
            {
                yield return i;
            }
        }
    }

    /// <summary>
    /// Returns the first group whose action has this name, using case-sensitive ordinal string
    /// equality. Groups with no action are skipped, and -1 means no match.
    /// </summary>
    public int GetMapGroupIndex(string actionName)
    {
        for (int i = 0; i < Groups.Count; i++)
        {
            if (Groups[i].Action != null && Groups[i].Action.Name == actionName)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns only the first matching index, or -1 if none matches, while GetMapGroupIndexes
    /// yields every match.
    /// </summary>
    public int GetMapGroupIndex(ObjectPath path)
    {
        for (int i = 0; i < Groups.Count; i++)
        {
            if (Groups[i].MatchesAnchor(path))
            {
                return i;
            }
        }
        return -1;
    }

    public virtual RecordList Run(IDataflowTask task)
    {
        var records = new RecordList();
        // With no groups, the task is not read and an empty list is returned.
        if (Groups.Count == 0)
        {
            return records;
        }

        IMapProcessor processor = this[task].MapProcessor;
        if (processor != null)
        {
            processor.Process(task.Processed, records, task);
        }
        else if (ChainItem.Action.OutboundMeta is not null && Context != null)
        {
            records.Add(Context.GetFromCacheOrCreate(ChainItem.Action.OutboundMeta));
        }

        // Messages are copied after the records exist, because they are attached to each
        // destination record.
        ProcessMessages(task.Processed, records);

        if (ChainItem.Action.ItemData is ISupportRecordErrorOptions errorOptions && errorOptions.DoNotOverwriteDefaultsWithNullValues)
        {
            foreach (RecordObject record in records)
            {
                record.AssignDefaults();
            }
        }
        return records;
    }

    public void ProcessMessages(IDataObject sourceRecord, RecordList destinationRecords)
    {
        // Sources without messages and sources whose HasMessages is false are skipped.
        if (sourceRecord is not IDataObjectWithMessages withMessages || !withMessages.HasMessages)
        {
            return;
        }

        // When this returns true for the item data, no messages are copied.
        if (FlowItemDataExtensionMethods.ClearErrorMessages(ChainItem.Action.ItemData))
        {
            return;
        }

        foreach (RecordObject record in destinationRecords)
        {
            // A source that has messages must be a CDataObject, or this cast throws
            // InvalidCastException.
            ProcessMessages((CDataObject)sourceRecord, record);
        }
    }

    private void ProcessMessages(CDataObject source, RecordObject destination)
    {
        if (!source.HasMessages)
        {
            return;
        }

        // Only messages with a negative field index are copied, and the same message object is
        // added to every destination record.
        foreach (LogMessageInfo message in source.Messages.Where(lmi => lmi.FieldIndex < 0))
        {
            destination.Messages.Add(message);
        }
    }

    protected override void OnInitialize()
    {
        foreach (MapGroup group in Groups)
        {
            group.MapProcessor?.Initialize();
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Groups are disposed before the base dispose runs.
        Groups.ForEach(item => item.Dispose());
        base.Dispose(disposing);
    }

    protected override void OnTerminate()
    {
        // Terminating closes the groups through Close before the base terminate step.
        Close();
        base.OnTerminate();
    }

    protected override void OnClose()
    {
        Groups.ForEach(item => item.Close());
        base.OnClose();
    }

    internal void CreateMapProcessors()
    {
        foreach (MapGroup group in Groups)
        {
            group.CreateMapProcessor();
        }
    }
}
