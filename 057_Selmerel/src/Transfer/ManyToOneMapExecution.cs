/*
 * Chooses which mapping group handles each inbound record of a denormalize step and runs that
 * group's mapping. Group 0 yields the pivot record, and every record returned by Map references
 * that pivot at index 0. Sequence-based mode picks the group by counting consecutive records that
 * share a pivot, and keeps that count in the caller's ManyToOneContextBase. Value-based mode picks
 * the group by the pivot's value.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

using System.Linq;

internal class ManyToOneMapExecution
{
    private readonly DataflowItemDataDenormalize Denormalize;

    private readonly object _Locker = new object();

    public ManyToOneMapExecution(DataflowItemDataDenormalize denormalize)
    {
        Denormalize = denormalize;
    }

    public RecordList Map(MapGroupList groups, IDataflowTask task, ManyToOneContextBase context)
    {
        // One lock per instance serializes both modes, because sequence-based mode reads and
        // writes the counters in the shared context.
        lock (_Locker)
        {
            return Denormalize.DenormalizeType == DenormalizeType.PivotValueBased
                                  ? ProcessPivotValueBased(groups, task, context)
                                  : ProcessSequenceBased(groups, task, context);
        }
    }

    public int GetMapGroupIndex(ObjectPath path, MapGroupList mapGroups)
    {
        // Only group 0, the pivot group, is recognized here; any other path yields -1.
        return mapGroups[0].Anchor == path ? 0 : -1;
    }

    RecordList ProcessSequenceBased(MapGroupList groups, IDataflowTask task, ManyToOneContextBase context)
    {
        var result = new RecordList();
        var pivotObject = GetPivotObject(groups, task);
        if (pivotObject == null) return result;

        // A new pivot, or the very first record, restarts the count so that the next record goes
        // to group 1.
        if (context.PreviousMappedInput == null ||
            Denormalize.PivotObjectComparer.Compare(pivotObject, context.PreviousMappedInput) != 0)
        {
            context.NextMapIndex = 0;
            context.PreviousMappedInput = pivotObject;
        }
        // The count runs per pivot and is capped at the last group: with MappingGroupCount 3,
        // records sharing one pivot use groups 1, 2, 3, 3, 3 and so on.
        var groupNo = System.Math.Min(++context.NextMapIndex, Denormalize.MappingGroupCount);
        var mapProcessor = groups[groupNo].MapProcessor;
        if (mapProcessor != null)
        {
            mapProcessor.Process(task.Processed, result, task);
            foreach (RecordObject output in result)
                output.SetReferenced(pivotObject, 0);
        }
        return result;
    }

    RecordList ProcessPivotValueBased(MapGroupList groups, IDataflowTask task, ManyToOneContextBase context)
    {
        var result = new RecordList();
        var pivotObject = GetPivotObject(groups, task);
        if (pivotObject == null) return result;
        
        // The pivot value is read from the element just after the key fields: with two key fields
        // it comes from index 2.
        var pivotValue = pivotObject.GetValue(Denormalize.KeyFieldNames.Count);
        if (pivotValue == null) return result;

        var mapper = GetMapper(groups, pivotValue);  // The mapper that will perform the mapping
        if (mapper != null)
        {
            // PivotFieldValues[i] is compared as a string and selects group i+1, because group 0
            // holds the pivot.
            var groupIndex = GetGroupIndex(groups, pivotValue);
            var group = groups[groupIndex];
            if (group.Anchor != null)    // no anchor, no mapper to perform
            {
                // recurse through the source, any outbound records from the mapper are added to the result
                var inputs = group.Anchor.GetObjects(task.Processed).Cast<RecordObject>();
                foreach (RecordObject input in inputs)
                    mapper.Process(input, result); // mapping splits here

                // add the pivot record to all outbound records
                foreach (RecordObject output in result)
                    output.SetReferenced(pivotObject, 0);
            }
        }
        return result;
    }

    static RecordObject GetPivotObject(MapGroupList groups, IDataflowTask task)
    {
        RecordObject pivotObject = null;
        var temp = new RecordList();
        // With fewer than two groups, temp stays empty and the method returns null, so both modes
        // return an empty list.
        if (groups.Count >= 2)
        {
            var mapProcessor = groups[0].MapProcessor;
            if (mapProcessor != null)
                mapProcessor.Process(task.Processed, temp);
        }
        if (temp.Count > 0)
            pivotObject = (RecordObject)temp[0].GetReferenced(0);
        return pivotObject;
    }

    IMapProcessor GetMapper(MapGroupList groups, object pivotValue)
    {
        var value = pivotValue.ToString();
        for (var i = 0; i < Denormalize.PivotFieldValues.Count; ++i)
        {
            if (value == Denormalize.PivotFieldValues[i])
                return groups[i + 1].MapProcessor;
        }
        return null;
    }

    private int GetGroupIndex(MapGroupList groups, object pivotValue)
    {
        var value = pivotValue.ToString();
        for (var i = 0; i < Denormalize.PivotFieldValues.Count; ++i)
        {
            if (value == Denormalize.PivotFieldValues[i])
                return i + 1;
        }
        return -1;
    }
}
