/*
 * Rewrites a dataflow document so that scoped actions fed by a set processor are wrapped in a
 * hidden scoped-container passthru action. Process loops over passes: each pass rebuilds and
 * verifies the chain, finds non-scoped set processors followed by scoped processors, and builds
 * one container per such processor. Map and action changes are queued in the four pending lists
 * and applied together by ApplyDocumentChanges. TntActions holds scoped actions still waiting for
 * a container, and ScopedProcessed holds those already wrapped. Passes repeat while the last one
 * added a container and some scoped action is still waiting.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Selmerel.Transfer.Server;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class ScopedTransformationDocumentProcessorImp
{
    private readonly List<FlowDocumentItemAction> ActionsToAdd = new();
    private readonly List<FlowDocumentItemAction> ActionsToRemove = new();
    private readonly List<FlowDocumentItemMap> MapsToAdd = new();
    private readonly List<FlowDocumentItemMap> MapsToRemove = new();
    private readonly Dictionary<string, string> ScopedProcessed = new();
    private readonly Dictionary<string, string> TntActions = new();
    private DataflowChain Chain;
    private DataflowDocument? Document;
    private readonly Job Job;
    /// <summary>
    /// Pre-incremented per container, so ids start at 1 and are unique within one instance.
    /// </summary>
    private int NextPassthruId = 0;

    public ScopedTransformationDocumentProcessorImp(Job job)
    {
        Job = job;
    }

    public bool IsApplicable(DataflowDocument document)
    {
        return document.HasScopedTransformation;
    }

    public void Process(DataflowDocument document, DocumentEvents documentEvent, bool isPreview)
    {
        Document = document;

        string? previewName = null;

        // Only a scoped preview action is handled here. Otherwise previewName stays null, which
        // also skips the restore step after the loop.
        if (Document.PreviewAction != null && Document.IsScopedAction(document.PreviewAction.Name))
        {
            previewName = Document.PreviewAction.Name;
            Document.Actions[previewName].DisplayName = previewName;
            Document.ObjectRenamed("$$_" + previewName, previewName);
        }

        foreach (FlowDocumentItemAction action in document.Actions)
        {
            if (document.IsScopedAction(action.Name))
            {
                TntActions.Add(action.Name, action.Name);
            }
        }

        bool restartNeeded;

        do
        {
            // The chain is rebuilt each pass, because the previous pass changed actions and maps.
            var builder = new DataflowChainBuilder(Document, Job);
            Chain = builder.Build();

            var verifier = new DataflowVerifier(Chain.DocumentContext, Job) { IsPreview = isPreview };
            verifier.Verify();

            // Verification errors abort the whole rewrite, reporting only the first error as its
            // path and message.
            if (verifier.Messages.ErrorCount > 0)
            {
                var first = verifier.Messages.ErrorMessages.GetAt(0);
                throw new TransferException(first.FullPath + ":" + first.Message);
            }

            foreach (var item in Chain.AllItems)
            {
                // Scoped items with no preceding set processor need no container, so they stop
                // counting as pending. Once nothing is pending, the loop ends.
                if (Document.IsScopedAction(item.Action.Name) && item.PrecedingSetProcessors.Count == 0)
                {
                    TntActions.Remove(item.Action.Name);
                }
            }

            restartNeeded = false;

            foreach (var item in Chain.AllItems)
            {
                if (!PrecedesTnts(item))
                    continue;

                restartNeeded = true;
                AddScopedTransformationContainer(item);
            }

            // Applied within the pass so the next chain build sees the new containers.
            ApplyDocumentChanges();
        } while (restartNeeded && TntActions.Count > 0);

        if (!string.IsNullOrWhiteSpace(previewName))
        {
            Document.ObjectRenamed(previewName, "$$Preview");
            Document.PreviewAction = Document.Actions[previewName];
        }
        document.ResetMetaObjects();
    }

    /// <summary>
    /// Maps and actions are removed before new actions are added, and new maps last, so the added
    /// maps can reference the added containers. Clearing the lists lets the next pass start empty.
    /// </summary>
    private void ApplyDocumentChanges()
    {
        Document!.Maps.Remove(MapsToRemove);
        foreach (var foo in ActionsToRemove)
        {
            Document.RemoveAction(foo.Name);
        }

        foreach (var foo in ActionsToAdd)
        {
            Document.AddAction(foo, false);
        }

        Document.Maps.AddRange(MapsToAdd);
        ActionsToRemove.Clear();
        ActionsToAdd.Clear();
        MapsToAdd.Clear();
        MapsToRemove.Clear();
    }

    private bool PrecedesTnts(DataflowChainItemBase item)
    {
        // Only non-scoped set processors with at least one following scoped processor get a
        // container.
        return !Document!.IsScopedAction(item.Name) && item.Action.IsSetProcessor && item.FollowingScopedProcessors.Count > 0;
    }


    private void AddScopedTransformationContainer(DataflowChainItemBase preceding)
    {
        var tnts = new List<ScopedTransformation>();

        foreach (var item in preceding.FollowingScopedProcessors)
        {
            // Skips scoped items already wrapped, items reached through another scoped
            // transformation, non-scoped items and items with no map groups.
            if (AlreadyProcessed(item.Name))
                continue;

            if (FollowsAnotherScopedTransformation(item))
                continue;

            if (!Document!.IsScopedAction(item.Name))
                continue;

            if (item.MapGroups.Count == 0)
                continue;

            var tnt = new ScopedTransformation(item.Name)
            {
                ChainItem = item,
                Action = item.Action,
                Scope = item.GetMultiGroupAnchor(true).ToStringWithoutDefault()
            };
            tnts.Add(tnt);
            TntActions.Remove(item.Name);
        }

        // Called even when every candidate was filtered out, so the list may be empty.
        AddScopedTransformationContainer(preceding.Action, tnts);

        foreach (var tnt in tnts)
        {
            ScopedProcessed.Add(tnt.ChainItem.Name, tnt.ChainItem.Name);
        }
    }

    private static bool FollowsAnotherScopedTransformation(DataflowChainItemBase item)
    {
        return item.PrecedingScopedProcessors.Count > 0;
    }

    private bool AlreadyProcessed(string name)
    {
        // The name must exist in the chain, since the indexer result is used with the
        // null-forgiving operator.
        var item = Chain.AllItems[name]!;

        if (ScopedProcessed.ContainsKey(name))
            return true;

        // A single processor counts as processed when its first following scoped processor does,
        // checked recursively. Example: single processor A followed by already wrapped B makes A
        // count as processed.
        return item.Action.IsSingleProcessor && item.FollowingScopedProcessors.Count > 0 &&
               AlreadyProcessed(item.FollowingScopedProcessors[0].Name);
    }


    private void AddScopedTransformationContainer(FlowDocumentItemAction preceding, List<ScopedTransformation> tnts)
    {
        var passThru = new DataflowItemDataScopedContainer(preceding, tnts, ++NextPassthruId);

        // The container's meta is built only from the paths the preceding action's maps actually
        // use.
        var meta = CreateScopedContainerMeta(passThru.Name, preceding.OutboundMeta);
        meta.Name = passThru.Name;
        meta.Parent = null; // if we pass a meta with parent to DCL (like IF with 2 actions) it can cause issues where parent links are missing
        passThru.SetMeta(meta);

        var passthruAction = new FlowDocumentItemAction("ScopedTransformationPassthru", passThru.Name);
        passthruAction.NodeBounds.NormalBounds.IsExpanded = true;
        passthruAction.NodeBounds = new NodeBoundsInfo(NodeBounds.Default);
        passthruAction.ItemData = passThru;
        // Hidden, but shown with the preceding action's display name.
        passthruAction.IsHidden = true;

        passthruAction.DisplayName = preceding.DisplayName;
        ActionsToAdd.Add(passthruAction);

        CreateInboundMapsToScopedContainer(passThru, preceding, tnts);
    }

    public MetaObject CreateScopedContainerMeta(string name, IMetaObject preceding)
    {
        var paths = new ObjectPathDictionaryNoValue();

        foreach (var map in Document.Maps.GetAllForAction(preceding.Name, false))
        {
            // Uses the start path of maps that leave the preceding action and the end path of maps
            // that arrive at it. Invalid paths are skipped and duplicates are added once.
            if (map.TopStartNode == preceding.Name)
            {
                var path = new ObjectPath(map.Start);
                if (path.IsValid(preceding))
                {
                    paths.AddIfNotPresent(path);
                }
            }
            else if (map.TopEndNode == preceding.Name)
            {
                var path = new ObjectPath(map.End);
                if (path.IsValid(preceding))
                {
                    paths.AddIfNotPresent(path);
                }
            }
        }

        var meta = MetaObjectBuilder.Build(paths.Values, name);
        return meta;
    }

    private void CreateInboundMapsToScopedContainer(DataflowItemDataScopedContainer sc,
        FlowDocumentItemAction preceding, List<ScopedTransformation> scopedTransformations)
    {
        foreach (var map in Document.Maps.GetAllOutgoingForAction(preceding.Name, false))
        {
            // Maps into already wrapped actions keep their current routing.
            if (AlreadyProcessed(map.TopEndNode))
                continue;
            
            // Each other outgoing map is replaced by a map into the container plus either a
            // container-to-destination map, when its end is one of the wrapped actions, or a copy
            // starting at the container.
            MapsToRemove.Add(map);
            CreateInboundMapToScopedContainer(sc, map);

            if (EndPointsToQuery(map, scopedTransformations))
            {
                CreateScopedContainerToDestinationMap(sc, map);
            }
            else
            {
                var newMap = new FlowDocumentItemMap
                {
                    MapLinkType = map.MapLinkType,
                    MapValueType = map.MapValueType,
                    Start = ChangeActionName(map.Start, sc.Name),
                    End = map.End
                };
                MapsToAdd.Add(newMap);
            }
        }

        foreach (var tnt in scopedTransformations)
        {
            var action = tnt.Action;

            // Every outgoing map of a wrapped action is rerouted to start from the container.
            foreach (var map in Document.Maps.GetAllOutgoingForAction(action.Name, false))
            {
                RerouteOutboundScopedTransformationMap(sc, map);
            }

            foreach (var map in Document.Maps.GetAllIncomingForAction(action.Name, false))
            {
                // Only inputs that come from the preceding action are rerouted; inputs from other
                // actions stay as they are.
                if (map.TopStartNode != preceding.Name)
                    continue;

                RerouteInboundScopedTransformationMap(sc, map);
            }

            if (Document.IsPreviewDocument && action.Name == Document.PreviewAction.Name)
            {
                 AddPreviewPassthru(sc, action);
            }
        }
    }

    private void RerouteInboundScopedTransformationMap(DataflowItemDataScopedContainer sc,
        FlowDocumentItemMap inboundToTnt)
    {
        var newMap = new FlowDocumentItemMap
        {
            MapLinkType = inboundToTnt.MapLinkType,
            MapValueType = inboundToTnt.MapValueType,
            End = inboundToTnt.End
        };

        var remainder = inboundToTnt.Start.RemoveFirstNode();
        // An empty remainder makes the new map start at the container root.
        newMap.Start = string.IsNullOrWhiteSpace(remainder) ? sc.Name : sc.Name + "." + remainder;
        MapsToRemove.Add(inboundToTnt);
        MapsToAdd.Add(newMap);
    }

    /// <summary>
    /// The automap is waited for here, so its maps are queued before the current
    /// ApplyDocumentChanges. Exceptions from it are returned to Process.
    /// </summary>
    private void AddPreviewPassthru(DataflowItemDataScopedContainer pt, FlowDocumentItemAction action)
    {
        var passthru = new FlowDocumentItemAction("Passthru", "$$Preview");

        var data = (DataflowItemDataPassthrough)passthru.ItemData;
        if (action.ItemData is IUsesReferencedForPreview referencedForPreview)
        {
            data.PreviewIndex = referencedForPreview.PreviewReferencedIndex;
        }

        FlowDocument.AutoCreateLayout(action.OutboundMeta, passthru, new ObjectPath(data.InboundMeta), true, true);
        // Added straight to the document rather than queued in ActionsToAdd, unlike the container
        // actions.
        Document.Actions.Add(passthru);

        AutoMapProperties properties = new AutoMapProperties()
        {
            SourcePath = new ObjectPath(action.OutboundMeta),
            DestinationPath = new ObjectPath(passthru.InboundMeta),
            ValidatePaths = false
        };

        //generate maps between action and passthru and add paths leaving from scoped container instead
        var autoMaps = Document.CancellableAutoMap(properties).GetAwaiter().GetResult();
        // Each automap start is rewritten through the container, so the preview reads from the
        // container instead of from the action.
        foreach (var map in autoMaps.Select(map => new FlowDocumentItemMap(map) { Start = GetScopedContainerPath(pt, map.Start) }))
        {
            MapsToAdd.Add(map);
        }
    }

    private void RerouteOutboundScopedTransformationMap(DataflowItemDataScopedContainer sc, FlowDocumentItemMap map)
    {
        var newMap = new FlowDocumentItemMap
        {
            MapValueType = map.MapValueType,
            MapLinkType = map.MapLinkType,
            End = map.End,
            EndPath = map.EndPath,
            Start = GetScopedContainerPath(sc, map.Start)
        };

        MapsToAdd.Add(newMap);
        MapsToRemove.Add(map);
    }


    private void CreateInboundMapToScopedContainer(DataflowItemDataScopedContainer sc, FlowDocumentItemMap map)
    {
        var newMap = new FlowDocumentItemMap
        {
            MapValueType = map.MapValueType,
            Start = map.Start,
            End = string.IsNullOrWhiteSpace(map.Start.RemoveFirstNode()) ? sc.Name : sc.Name + "." + map.Start.RemoveFirstNode()
        };
        MapsToAdd.Add(newMap);
    }

    private void CreateScopedContainerToDestinationMap(DataflowItemDataScopedContainer passthru, FlowDocumentItemMap map)
    {
        // In a preview document, only the map into the preview action is recreated from the
        // container.
        if (Document.IsPreviewDocument && Document.PreviewAction.Name != map.TopEndNode)
            return;
        
        var newMap = new FlowDocumentItemMap
        {
            MapValueType = map.MapValueType, Start = GetScopedContainerPath(passthru, map.End), End = map.End
        };
        MapsToAdd.Add(newMap);
    }

    public string GetScopedContainerPath(DataflowItemDataScopedContainer passthru, string path)
    {
        return passthru.GetPassthruPath(path);
    }

    private string ChangeActionName(string path, string newName)
    {
        // Example: "Sort.Out.Name" with new name "SC1" becomes "SC1.Out.Name".
        var array = path.Split('.');
        array[0] = newName;

        return array.ToDelimitedString(".");
    }

    private string GetActionName(string path)
    {
        var array = path.Split('.');
        return array[0];
    }

    private bool EndPointsToQuery(FlowDocumentItemMap map, List<ScopedTransformation> tnts)
    {
        // A null list matches nothing; otherwise the map's first path segment is compared with
        // each wrapped action's name.
        if (tnts == null)
            return false;

        var endActionName = GetActionName(map.End);

        foreach (var tnt in tnts)
        {
            if (tnt.Action.Name == endActionName)
                return true;
        }

        return false;
    }

}
