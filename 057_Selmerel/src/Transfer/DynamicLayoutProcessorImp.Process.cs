/*
 * Rebuilds the layouts of dynamic-layout sources and carries the field changes through the
 * document's maps. For each source, a cloned item builds a fresh layout. Fields that are new in it
 * are cascaded along the source's guide map groups into the mapped destinations, fields that
 * disappeared are removed along their lineage, and then the source takes the new layout.
 * Afterwards, each conditional map is swapped for a concrete map whose start and end elements were
 * chosen by running its compiled condition expressions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public partial class DynamicLayoutProcessorImp
{
    /// <summary>
    /// Holds the actions whose item data has dynamic layout turned on; Process fills it before any
    /// source is handled.
    /// </summary>
    FlowDocumentItemAction[] Sources;

    private ISupportsDynamicLayout BuildItemDataForIncomingLayout(FlowDocumentItemAction source)
    {
        // Working on a clone leaves the live item's old layout intact, so the two layouts can be
        // compared afterwards.
        var newItem = (ISupportsDynamicLayout)source.ItemData.CloneWithXmlSerialization<IFlowItemData>();

        newItem.BuildLayout(CreateDesignerContext(), LayoutBuildingModes.Default);
        return newItem;
    }

    private void ProcessSource(FlowDocumentItemAction source)
    {
        ISupportsDynamicLayout newItem = BuildItemDataForIncomingLayout(source);
        var currentItem = (IHasLayout)source.ItemData;

        // Must run before the layout swap. It finds added and removed fields by comparing the
        // clone's layout with the current one, and it would find no difference once the new layout
        // is assigned.
        ApplyTemplateMaps(newItem, (ISupportsDynamicLayout)source.ItemData);

        currentItem.Layout = newItem.Layout;
    }

    private void ApplyTemplateMaps(ISupportsDynamicLayout newItem, ISupportsDynamicLayout currentItem)
    {
        var guideMaps = GetGuideFieldMapGroups(currentItem);
        // Shared across all groups, so a new field is claimed by the first group that meets it,
        // following the field order of the guide maps.
        var processed = new Dictionary<string, BaseField>();

        foreach (var maps in guideMaps)
        {
            // explicitly here we offer an API of adding newly found fields/objects to the destinations, that were not mapped somewhere via explicit maps before
            // i.e. if you did not map a field to a destination and after this your dynamic layout of the source changes, you may get a new field but no explicit maps
            // for it

            ApplyTemplateMaps(newItem, currentItem, maps, processed);
        }
    }

    private void ApplyTemplateMaps(ISupportsDynamicLayout newItem, ISupportsDynamicLayout currentItem, FlowDocumentItemMap[] guideMaps, 
        Dictionary<string, BaseField> processed)
    {
        foreach (var field in newItem.Layout.Fields.Cast<BaseField>().Where(item => !processed.ContainsKey(item.Name) && !currentItem.Layout.Fields.Contains(item.Name)))
        {
            // The field is marked before the guide and option checks, so a field claimed by a
            // group that does not cascade is not retried by later groups.
            processed[field.Name] = field;

            // Groups are never empty, because the split yields only non-empty segments; the first
            // map decides whether the group is a guide group.
            var guideMap = guideMaps[0];
            if (guideMap.DynamicMapProperties.DynamicMapType == DynamicMapType.Guide)
            {
                // cascading down from the guide map the data field
                if (newItem.DynamicLayoutOptions?.AddFieldsInSubsequentObjects == true)
                {
                    var maps = BuildThroughMapsUsingGuideMaps(field, guideMaps);
                    AddFieldAndCascade(maps, field);
                }
            }
        }

        // Null options pass this check, since null == false is false, so deletion runs unless it
        // is explicitly turned off.
        if (newItem.DynamicLayoutOptions?.DeleteFieldsInSubsequentObjects == false) return;

        // process fields to delete
        if (guideMaps[0].DynamicMapProperties.DynamicMapType != DynamicMapType.Guide) return;

        // ToArray fixes the field list before DeleteFieldAndCascade starts removing maps and
        // elements.
        foreach (var field in currentItem.Layout.Fields.Cast<BaseField>().Where(item => !newItem.Layout.Fields.Contains(item.Name)).ToArray())
        {
            var guideFieldPath = currentItem.Name + "." + field.Name;
            var maps = Lineage.GetMaps(guideFieldPath);
            DeleteFieldAndCascade(maps);
        }
    }

    private void ProcessConditionalMaps()
    {
        var conditionalMaps = Document.Maps.Where(item => item.HasDynamicMap &&
                                                     item.DynamicMapProperties.DynamicMapType == DynamicMapType.Conditional);

        // Replacements are gathered first because conditionalMaps is a lazy query over
        // Document.Maps, which the second loop changes.
        var replacementMaps = new Dictionary<FlowDocumentItemMap, FlowDocumentItemMap>();
        foreach (var conditionalMap in conditionalMaps)
        {
            var replacement = GetReplacementMapForConditions(conditionalMap);
            replacementMaps.Add(conditionalMap, replacement);
            if (replacement == null)
            {
                Job.TraceWriter.WriteJobTrace(string.Format(
                    Selmerel.Localization.Localizable.Messages
                        .ConditionalMapP0CouldNotBeProcessedAsTheConditionsWereNotMet_NoReplacementMapWasUsed.Text,
                    conditionalMap), TraceSeverity.Warning);
            }
        }

        foreach (var replacementMap in replacementMaps)
        {
            Document.Maps.Remove(replacementMap.Key);
            // A null replacement means no element met the conditions, so the conditional map is
            // removed and nothing takes its place.
            if (replacementMap.Value != null) Document.Maps.Add(replacementMap.Value);
        }
    }

    private FlowDocumentItemMap GetReplacementMapForConditions(FlowDocumentItemMap dynMap)
    {
        IMetaElement sourceElement = null;
        var sourceMeta = GetSourceMeta(dynMap);

        // With a start condition, the source element is the first one for which the expression
        // returns true; without one, it is the element named by the last node of the map's start
        // path.
        if (string.IsNullOrEmpty(dynMap.DynamicMapProperties.StartConditionExpression))
        {
            // no expr means always map
            sourceElement = sourceMeta.Elements[dynMap.Start.GetLastNode()];
        }
        else
        {
            // Start conditions are stored under the map's End path, the same key that
            // BuildExpressions used.
            StartConditions.TryGetValue(dynMap.End, out var expr);
            foreach (var element in sourceMeta.Elements)
            {
                var field = element is BaseField baseField ? baseField : new BaseField(element);
                var interpreter = CreateRuntimeInterpreter(field, null, dynMap);
                if (expr.RunBoolean(interpreter)) // interpreter returns true if source matches the maps being processed
                {
                    sourceElement = element;
                    break;
                }
            }
        }

        if (sourceElement == null) return null;

        IMetaElement targetElement = null;
        var targetMeta = GetTargetMeta(dynMap);
        if (string.IsNullOrEmpty(dynMap.DynamicMapProperties.EndConditionExpression))
        {
            targetElement = targetMeta.Elements[dynMap.End.GetLastNode()];
        }
        else
        {
            EndConditions.TryGetValue(dynMap.End, out var expr);
            foreach (var element in targetMeta.Elements)
            {
                var targetField = element is BaseField baseField ? baseField : new BaseField(element);
                // Each candidate target is tested with the chosen source bound as Source and the
                // candidate bound as Target.
                var interpreter = CreateRuntimeInterpreter(new BaseField(sourceElement), targetMeta, dynMap, targetField);
                if (expr.RunBoolean(interpreter))
                {
                    targetElement = element;
                    break;
                }
            }
        }

        if (targetElement == null) return null;

        // The new map copies the start and end paths with the chosen element names put in by
        // ReplaceNode(-1, ...), and it keeps the conditional properties.
        var replacement = new FlowDocumentItemMap(dynMap.Start.ReplaceNode(-1, sourceElement.Name), dynMap.End.ReplaceNode(-1, targetElement.Name))
        {
            DynamicMapProperties = dynMap.DynamicMapProperties
        };

        return replacement;
    }

    private bool IsMapApplicable(FlowDocumentItemMap map, BaseField sourceField)
    {
        var target = GetTargetMeta(map);

        // A map with no compiled start condition always counts as applicable.
        if (!StartConditions.TryGetValue(map.End, out var expr)) return true;

        var interpreter = CreateRuntimeInterpreter(sourceField, target, map);
        return expr.RunBoolean(interpreter);
    }

    private IMetaObject GetTargetMeta(FlowDocumentItemMap map)
    {
        return GetMetaByActionName(map.TopEndNode);
    }

    private IMetaObject GetSourceMeta(FlowDocumentItemMap map)
        => GetMetaByActionName(map.TopStartNode);

    /// <summary>
    /// A layout is preferred. An item that offers only dual metas gives its inbound meta, and any
    /// other item gives null.
    /// </summary>
    private IMetaObject GetMetaByActionName(string actionName)
    {
        IMetaObject meta = null;
        if (Document.Actions[actionName].ItemData is IHasLayout source)
        {
            meta = source.Layout;
        }
        else if (Document.Actions[actionName].ItemData is IFlowItemDataWithDualMetas dual)
        {
            meta = dual.InboundMeta;
        }

        return meta;
    }
}
