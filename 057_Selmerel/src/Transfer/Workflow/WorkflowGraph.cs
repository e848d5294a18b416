/*
 * Builds an in-memory graph of work items from a workflow document's actions and links, prepares
 * it for a run, and answers completion and dependency questions about it. The constructor creates
 * one item per action, then wires preceding and following links (success, error and
 * unconditional). Unless the graph is only for verification, it then merges loop sources with
 * their loop actions, trims items to suit the job's run type, resolves decision branches and
 * caches each item's combined followers. StartingItems, the workflow items with no predecessors,
 * are the roots used both by completion checks and by cycle detection. Completion is judged by
 * walking from those roots along the branch each item actually took, and an item that can no
 * longer be reached counts as done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Workflow
{
	internal class WorkflowGraph : IWorkflowChain
    {
        /// <summary>
        /// The running job. It may be null; null-conditional access then skips run-type trimming in
        /// ProcessForRunType and deprecation traces in AddDeprecatedWarning.
        /// </summary>
        internal Job Job;
        /// <summary>
        /// Holds actions flagged IsContextParameterOrSingleton, gathered by BuildWorkItems. They
        /// still get a WorkItem in AllItems, but no links are wired for them, and the filter in
        /// RemoveFromChain never removes them.
        /// </summary>
        public readonly List<FlowDocumentItemAction> ContextAndSingleItems = new List<FlowDocumentItemAction>();
        /// <summary>
        /// Maps a loop source's name to the "$Loop_&lt;source&gt;" key that SetupWorkflowLoop gives
        /// the merged item, so the merged item can be found by the source's original name.
        /// </summary>
        internal readonly Dictionary<string, string> ResolvedLoopSourceMap = new Dictionary<string, string>();

        /// <summary>
        /// Keyed by action name, except merged loops, which are keyed by their generated name.
        /// CreateWorkItems uses Dictionary.Add, so two actions with the same name make construction
        /// throw.
        /// </summary>
        internal Dictionary<string, WorkItem> AllItems { get; } = new Dictionary<string, WorkItem>();

        /// <summary>
        /// DocumentContext must be assigned before BuildWorkItems runs, because the Document
        /// property reads it. StartingItems is only computed once the links, and any startup
        /// processing, are in place.
        /// </summary>
        public WorkflowGraph(FlowDocumentContext context, Job job, bool forVerification)
        {
            Job = job;
            DocumentContext = context;
            BuildWorkItems(Document);

            // With forVerification set, Verify sees the graph as drawn: loop sources and loop
            // actions stay separate items, and nothing is trimmed for a run type.
            if (!forVerification)
            {
                ProcessChainForStartup();
            }

            // On the normal path ProcessChainForStartup has already set StartingItems from the
            // same AllItems, so this recomputation yields the same set.
            StartingItems = GetTasksWithNoIncomingLinks(AllItems);
        }

        private FlowDocumentContext DocumentContext { get; }

        public WorkflowDocumentBase Document => DocumentContext.Document as WorkflowDocumentBase;

        /// <summary>
        /// The lookup is rebuilt from Document.Links on every access, and only Error links are
        /// included. Verify reads it once per Or item.
        /// </summary>
        private ILookup<string, FlowDocumentItemLink> ErrorLinksByStart
        {
            get => Document.Links
                .Where(link => link.LinkType == FlowDocumentLinkType.Error)
                .ToLookup(link => link.Start);
        }

        /// <summary>
        /// Every starting item must be completed deeply. If there are no starting items, All over
        /// an empty array returns true.
        /// </summary>
        public bool IsWorkflowCompleted()
        {
            var isCompleted = StartingItems.All(IsCompletedDeep);
            return isCompleted;
        }

        /// <summary>
        /// An item that has run is done only when the followers on the path it took are done. An
        /// item that has not run is done only if it can no longer be reached. Example: A has
        /// succeeded and lists B as a success follower, and B has not run; B is then reachable, so
        /// the result is false until B runs.
        /// </summary>
        private bool IsCompletedDeep(WorkItem item)
        {
            // Quick check for running items
            if (item.Status.HasRun())
            {
                return HandleRunningItem(item);
            }

            // Check if unreachable
            var reachability = DetermineReachability(item);
            if (reachability == Reachability.Unreachable)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A decision follows only the branch that matches its DecisionResult. Any other item
        /// follows its error followers if it terminated, and its success followers otherwise. An
        /// item with no followers on the chosen path yields true, because All over an empty list is
        /// true.
        /// </summary>
        private bool HandleRunningItem(WorkItem item)
        {
            if (item is WorkItemDecision decision)
            {
                return decision.DecisionResult
                    ? decision.TrueActions.All(IsCompletedDeep)
                    : decision.FalseActions.All(IsCompletedDeep);
            }

            return item.Status.HasTerminated()
                ? item.FollowingErrorItems.All(IsCompletedDeep)
                : item.FollowingSuccessItems.All(IsCompletedDeep);
        }

        /// <summary>
        /// Walks up from each predecessor (GetPrecedingDeep includes the predecessor itself) and
        /// asks whether any ancestor rules the item out. Ancestors reachable by several paths may
        /// be tested more than once.
        /// </summary>
        private bool IsCompletedDueToAncestors(WorkItem item)
        {
            return item.PrecedingItems.Any(precedingItem =>
                GetPrecedingDeep(precedingItem).Any(ancestor =>
                    IsCompletedDueToAncestor(ancestor, item)));
        }

        /// <summary>
        /// The arms are tried in order. A decision is matched first whatever its status, and
        /// HasTerminated is tested before HasRun, so a terminated ordinary item never reaches the
        /// successful-ancestor arm.
        /// </summary>
        private bool IsCompletedDueToAncestor(WorkItem ancestor, WorkItem item)
        {
            return ancestor switch
            {
                WorkItemDecision decision =>
                    IsCompletedDueToDecision(decision, item),

                _ when ancestor.Status.HasTerminated() =>
                    IsCompletedDueToTerminatedAncestor(ancestor, item),

                _ when ancestor.Status.HasRun() =>
                    IsCompletedDueToSuccessfulAncestor(ancestor, item),

                _ => false
            };
        }

        /// <summary>
        /// Once the decision has run, an item downstream of both branches is settled. Otherwise it
        /// is settled when it lies only under the branch not taken. Example: DecisionResult is true
        /// and the item appears only under FalseActions; inFalseActions is true, so the result is
        /// true.
        /// </summary>
        private bool IsCompletedDueToDecision(WorkItemDecision decision, WorkItem item)
        {
            if (!decision.Status.HasRun()) return false;

            bool inTrueActions = decision.TrueActions.SelectMany(GetFollowingDeep).Any(a => a.Name == item.Name);
            bool inFalseActions = decision.FalseActions.SelectMany(GetFollowingDeep).Any(a => a.Name == item.Name);

            if (inTrueActions && inFalseActions) return true;
            return (inTrueActions && !decision.DecisionResult) || (inFalseActions && decision.DecisionResult);
        }

        /// <summary>
        /// True when some item between the terminated ancestor and the target is reachable from the
        /// ancestor over success links but not over error links, meaning it sits on a path that the
        /// failure did not take.
        /// </summary>
        private bool IsCompletedDueToTerminatedAncestor(WorkItem ancestor, WorkItem item)
        {
            var intermediateItems = GetIntermediateItems(ancestor, item);
            return intermediateItems.Any(intermediate =>
                IsInSuccessChain(ancestor, intermediate) &&
                !IsInErrorChain(ancestor, intermediate));
        }

        /// <summary>
        /// This arm is reached only for items that have not terminated, because of the switch
        /// order, so isAncestorTerminated is false here. The result therefore reduces to: the item
        /// is reachable from the ancestor only through error links.
        /// </summary>
        private bool IsCompletedDueToSuccessfulAncestor(WorkItem ancestor, WorkItem item)
        {
            bool isAncestorTerminated = ancestor.Status.HasTerminated();
            bool isInErrorChainNotSuccessChain = IsInErrorChain(ancestor, item) && !IsInSuccessChain(ancestor, item);
            return !isAncestorTerminated && isInErrorChainNotSuccessChain;
        }

        /// <summary>
        /// Breadth-first search over success links only, with the start counting as part of its own
        /// chain. The target is compared by name when it is dequeued, before the visited check, and
        /// the visited set keyed by name stops cycles from looping forever.
        /// </summary>
        private bool IsInSuccessChain(WorkItem startItem, WorkItem targetItem)
        {
            if (startItem.Name == targetItem.Name)
                return true;

            var visited = new HashSet<string>();
            var queue = new Queue<WorkItem>();

            foreach (var item in startItem.FollowingSuccessItems)
            {
                queue.Enqueue(item);
            }

            while (queue.Count > 0)
            {
                var currentItem = queue.Dequeue();

                if (currentItem.Name == targetItem.Name)
                    return true;

                if (visited.Add(currentItem.Name))
                {
                    foreach (var item in currentItem.FollowingSuccessItems)
                    {
                        queue.Enqueue(item);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The same breadth-first search as IsInSuccessChain, but it follows FollowingErrorItems
        /// instead.
        /// </summary>
        private bool IsInErrorChain(WorkItem startItem, WorkItem targetItem)
        {
            if (startItem.Name == targetItem.Name)
                return true;

            var visited = new HashSet<string>();
            var queue = new Queue<WorkItem>();

            foreach (var item in startItem.FollowingErrorItems)
            {
                queue.Enqueue(item);
            }

            while (queue.Count > 0)
            {
                var currentItem = queue.Dequeue();

                if (currentItem.Name == targetItem.Name)
                    return true;

                if (visited.Add(currentItem.Name))
                {
                    foreach (var item in currentItem.FollowingErrorItems)
                    {
                        queue.Enqueue(item);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Trims AllItems according to the job's run type; if the run type is Normal or there are
        /// no options, the graph is left whole. This runs after loops are merged, so an action name
        /// may refer to a merged WorkItemLoop, which is keyed "$Loop_..." but whose Action is the
        /// loop action.
        /// </summary>
        private void ProcessForRunType()
        {
            var options = Job?.WorkflowStartOptions;
            if (options == null)
            {
                return;
            }

            switch (options.RunType)
            {
                case WorkflowRunType.Normal:
                    return;

                // starting point only
                case WorkflowRunType.RunThisAction:
                    // The name is tried as a key first, then as the Action.Name of a merged loop.
                    // If neither matches, First throws InvalidOperationException.
                    var startItem =
                        AllItems.TryGetValue(options.ActionName, out var action)
                            ? action
                            : AllItems.Values.OfType<WorkItemLoop>().First(item => item.Action.Name == options.ActionName);
                    // A chosen action marked Skip is switched to Normal, so that running just this
                    // action actually runs it.
                    if (startItem.Action.SourceActionRole == FlowActionRole.Skip)
                    {
                        startItem.Action.SourceActionRole = FlowActionRole.Normal;
                    }
                    // Only the chosen item survives. A loop is kept when its action name matches,
                    // and any other item when its own name matches.
                    RemoveFromChain(item =>
                        item is WorkItemLoop wL && wL.Action.Name != options.ActionName ||
                        !(item is WorkItemLoop) && item.Name != options.ActionName);
                    break;

                // all proceeding items and itself
                case WorkflowRunType.RunUptoAction:
                    var actualLoopName = AllItems.ContainsKey(options.ActionName)
                        ? options.ActionName
                        : AllItems.Values.OfType<WorkItemLoop>().First(item => item.Action.Name == options.ActionName).Name;
                    // RunUptoAction keeps the chosen item and everything upstream of it. Duplicates
                    // from shared ancestors are removed by name before building the dictionary.
                    var preceding = GetPrecedingDeep(AllItems[actualLoopName]).DistinctBy(value => value.Name)
                        .ToDictionary(value => value.Name, value => value);
                    RemoveFromChain(item => !preceding.ContainsKey(item.Name));
                    break;

                // all following items and itself
                case WorkflowRunType.StartAtAction:
                    // StartAtAction keeps the chosen item and everything downstream of it. Unlike
                    // RunUptoAction, a loop action's name is not resolved here, so the name has to be a
                    // key in AllItems.
                    var following = GetFollowingDeep(AllItems[options.ActionName]).DistinctBy(value => value.Name)
                        .ToDictionary(value => value.Name, value => value);
                    RemoveFromChain(item => !following.ContainsKey(item.Name));
                    break;
            }
        }

        /// <summary>
        /// Context and singleton items are never removed. The candidates are copied to an array
        /// first, because each removal changes AllItems while it would otherwise be enumerated.
        /// </summary>
        private void RemoveFromChain(Func<WorkItem, bool> filter)
        {
            var toRemove = AllItems.Values.Where(item => filter(item) && !item.Action.IsContextParameterOrSingleton)
                .ToArray();

            toRemove.ForEach(RemoveFromChain);
        }

        /// <summary>
        /// Unlinks the item by name from its neighbours in both directions, then drops it from
        /// AllItems. An item that is already gone is ignored, so overlapping removals are harmless.
        /// </summary>
        private void RemoveFromChain(WorkItem item)
        {
            if (!AllItems.ContainsKey(item.Name))
            {
                return;
            }

            // remove from preceding actions
            item.PrecedingItems.ForEach(pre =>
            {
                pre.FollowingSuccessItems.RemoveAll(toRemove => toRemove.Name == item.Name);
            });

            item.PrecedingItems.ForEach(pre =>
            {
                pre.FollowingErrorItems.RemoveAll(toRemove => toRemove.Name == item.Name);
            });

            // remove from following actions
            item.FollowingSuccessItems.ForEach(foll =>
            {
                foll.PrecedingItems.RemoveAll(toRemove => toRemove.Name == item.Name);
            });

            item.FollowingErrorItems.ForEach(err =>
            {
                err.PrecedingItems.RemoveAll(toRemove => toRemove.Name == item.Name);
            });

            // Items in a decision's branch lists also drop the decision from their predecessors,
            // so they no longer point back at a removed decision.
            if (item is WorkItemDecision decision)
            {
                decision.TrueActions.ForEach(ta =>
                {
                    ta.PrecedingItems.RemoveAll(toRemove => toRemove.Name == item.Name);
                });
                decision.FalseActions.ForEach(fa =>
                {
                    fa.PrecedingItems.RemoveAll(toRemove => toRemove.Name == item.Name);
                });
            }

            AllItems.Remove(item.Name);
        }

        /// <summary>
        /// Lazily yields the item, then every ancestor, recursively. An ancestor reachable by more
        /// than one path appears more than once, which is why ProcessForRunType applies DistinctBy
        /// before ToDictionary.
        /// </summary>
        private IEnumerable<WorkItem> GetPrecedingDeep(WorkItem item)
        {
            return new[] { item }.Concat(item.PrecedingItems)
                .Concat(item.PrecedingItems.SelectMany(GetPrecedingDeep));
        }

        /// <summary>
        /// Yields the item and everything downstream through FollowingItems, recursively. As with
        /// GetPrecedingDeep, items reached by several paths repeat.
        /// </summary>
        private IEnumerable<WorkItem> GetFollowingDeep(WorkItem item)
        {
            var toReturn = new[] { item }.Concat(item.FollowingItems)
                .Concat(item.FollowingItems.SelectMany(GetFollowingDeep));

            return toReturn;
        }

        /// <summary>
        /// Runs the cycle check first, then checks each loop and decision by its Action flags. The
        /// empty-document and cycle findings are informational messages, not errors.
        /// </summary>
        public void Verify(WorkflowDocumentVerifier verifier)
        {
            VerifyCircularDependencies(verifier);

            var actions = new List<FlowDocumentItemAction>(Document.FlowActions);

            if (actions.Count == 0)
            {
                verifier.AddMessage(string.Empty, Localizable.Messages.ThereAreNoWorkflowActionsInThisDocument.Text,
                    MessageType.Information);
            }

            var loops = AllItems.Values.Where(item => item.Action.IsWorkflowLoop);
            foreach (var loop in loops)
            {
                VerifyLoopTask(verifier, loop);
            }

            var decisions = AllItems.Values.Where(item => item.Action.IsDecision);
            foreach (var decision in decisions)
            {
                VerifyDecisionTask(verifier, decision);
            }

            // Or items are checked against the document's raw links, not the wired graph, so any
            // Error link that starts at an Or item is reported.
            var orSources = AllItems.Values.Where(item => item.Action.ItemData is WorkflowItemDataExplicitOr);
            foreach (var item in orSources)
            {
                if (ErrorLinksByStart.Contains(item.Name))
                {
                    verifier.AddError(
                        item.Name,
                        Localizable.Messages.OrCannotBeFollowedByErrorItems.Text
                    );
                }
            }
        }

        /// <summary>
        /// A decision needs at least one success follower and must have no error followers. Both
        /// errors can be reported for the same item.
        /// </summary>
        private void VerifyDecisionTask(WorkflowDocumentVerifier verifier, WorkItem item)
        {
            if (item.FollowingSuccessItems.Count == 0)
            {
                verifier.AddError(item.Name, Localizable.Messages.DecisionMustBeFollowedByAtLeastOneItem.Text);
            }

            if (item.FollowingErrorItems.Count > 0)
            {
                verifier.AddError(item.Name, Localizable.Messages.DecisionCannotBeFollowedByErrorItems.Text);
            }
        }

        /// <summary>
        /// A loop source must have exactly one success follower, and that follower must be a plain
        /// workflow action. Checking stops at the first problem with the follower count, and every
        /// finding here is informational.
        /// </summary>
        private void VerifyLoopTask(WorkflowDocumentVerifier verifier, WorkItem item)
        {
            if (item.FollowingSuccessItems.Count > 1)
            {
                verifier.AddMessage(
                    item.Name,
                    string.Format(Localizable.Messages
                        .LoopSourceP0HasMoreThanOneFollowingActions_OnlyOneActionIsAllowed.Text, item.Name),
                    MessageType.Information);
                return;
            }

            if (item.FollowingSuccessItems.Count == 0)
            {
                verifier.AddMessage(
                    item.Name,
                    string.Format(Localizable.Messages.LoopSourceP0MustHaveAFollowingAction.Text, item.Name),
                    MessageType.Information);
                return;
            }

            // The follower is rejected if it is a decision or an Or item, or if its template type
            // is Source or Event.
            var directDecisionOrSource = item.FollowingSuccessItems[0] is WorkItemDecision or WorkItemOr ||
                                         item.FollowingSuccessItems[0].Action.TemplateType is FlowActionTemplateType
                                             .Source or FlowActionTemplateType.Event;
            if (directDecisionOrSource)
            {
                verifier.AddMessage(item.Name,
                    string.Format(Localizable.Messages
                        .LoopSourceItemP0CanOnlyBeFollowedByAWorkflowAction_DecisionORSourceAndEventAreNotAllowed
                        .Text, item.Name),
                    MessageType.Information);
            }
        }

        /// <summary>
        /// Depth-first search from each starting item. breadCrumb holds the current path, and
        /// cleared holds items whose whole subtree was searched without finding a cycle. Only the
        /// first cycle found is reported; the method then returns.
        /// </summary>
        private void VerifyCircularDependencies(WorkflowDocumentVerifier verifier)
        {
            var breadCrumb = new NamedObjectList<WorkItem>();
            var cleared = new NamedObjectList<WorkItem>();

            if (StartingItems.Length == 0)
            {
                return;
            }

            // Where is lazy, so items added to cleared during earlier searches are taken into
            // account as the loop advances.
            var notCleared = StartingItems.Where(item => !cleared.Contains(item.Name));
            foreach (var item in notCleared)
            {
                breadCrumb.Add(item);
                var found = Find(item, breadCrumb, cleared);
                if (found != null)
                {
                    var path = BuildPath(breadCrumb, found);
                    AddErrorMessage(verifier, path);
                    return;
                }

                breadCrumb.RemoveAt(breadCrumb.Count - 1);
            }
        }

        /// <summary>
        /// Explores both success and error followers. A follower that is already on the current
        /// path closes a cycle and is returned at once. Cleared followers are skipped.
        /// </summary>
        private WorkItem Find(WorkItem workItem, NamedObjectList<WorkItem> breadCrumb, NamedObjectList<WorkItem> cleared)
        {
            var following = new NamedObjectList<WorkItem>();
            following.AddRange(workItem.FollowingSuccessItems);
            following.AddRange(workItem.FollowingErrorItems);

            foreach (var item in following)
            {
                if (breadCrumb.Contains(item))
                {
                    return item;
                }

                if (!cleared.Contains(item.Name))
                {
                    breadCrumb.Add(item);
                    var found = Find(item, breadCrumb, cleared);
                    if (found != null)
                    {
                        return found;
                    }

                    // An item is marked cleared only after its whole subtree came back without a
                    // cycle, so later paths that reach it skip the search.
                    cleared.Add(item);
                    breadCrumb.RemoveAt(breadCrumb.Count - 1);
                }
            }

            return null;
        }

        /// <summary>
        /// Names the item where the cycle starts and the item after it. BuildPath always gives at
        /// least two entries, so path[1] exists. Example: path B, C, B reports B and C.
        /// </summary>
        private void AddErrorMessage(WorkflowDocumentVerifier verifier, WorkItem[] path)
        {
            var start = path[0];
            var targetName = path[1];
            verifier.AddMessage(string.Empty,
                string.Format(Localizable.Messages.WorkflowGraphHasACircularDependencyBeginningAtP0P1.Text,
                    start.Name, targetName.Name), MessageType.Information);
        }

        /// <summary>
        /// Copies the breadcrumb from the first item whose name matches found through to the end,
        /// then appends found to close the loop. Example: crumbs A, B, C with found B give B, C, B.
        /// </summary>
        private WorkItem[] BuildPath(IEnumerable<WorkItem> breadCrumb, WorkItem found)
        {
            var path = new List<WorkItem>();
            var started = false;
            foreach (var item in breadCrumb)
            {
                if ((item.Name == found.Name) | started)
                {
                    path.Add(item);
                    started = true;
                }
            }

            path.Add(found);

            return path.ToArray();
        }

        /// <summary>
        /// Depth-first collection of every item downstream over success and error links.
        /// selfInclusive only affects the starting name, and an unknown name returns an empty
        /// dictionary.
        /// </summary>
        public Dictionary<string, WorkItem> GetDependents(string actionName, bool selfInclusive = true)
        {
            var items = new Dictionary<string, WorkItem>();
            getDependents(actionName, selfInclusive);
            return items;

            // Recursive calls use the default inc = true, so every descendant is added exactly
            // once.
            void getDependents(string name, bool inc = true)
            {
                if (!AllItems.TryGetValue(name, out var current))
                    return;

                if (inc)
                    items.Add(name, AllItems[name]);

                // The Where clause is evaluated lazily while iterating, so followers collected by
                // an earlier recursive call are skipped. This includes an unconditional target
                // that appears in both lists, and it stops cycles.
                var toDig = current.FollowingSuccessItems
                    .Concat(current.FollowingErrorItems)
                    .Where(following => !items.ContainsKey(following.Name));

                foreach (var next in toDig)
                    getDependents(next.Name);
            }
        }

        /// <summary>
        /// All items are created before any links are wired, so a link can resolve its target by
        /// name whatever order the actions come in.
        /// </summary>
        private void BuildWorkItems(WorkflowDocumentBase workflow)
        {
            CreateWorkItems(workflow);
            foreach (var task in workflow.Actions)
            {
                if (task.IsContextParameterOrSingleton)
                {
                    ContextAndSingleItems.Add(task);
                    continue;
                }

                AddWorkflowTask(workflow, task);
            }
        }

        /// <summary>
        /// Loops are merged before trimming, so run types can match merged loop items by action
        /// name. Decision branches and AllFollowingItems are computed after trimming, so they only
        /// see surviving items.
        /// </summary>
        private void ProcessChainForStartup()
        {
            MergeLoopSourcesAndActions();

            ProcessForRunType();

            AllItems.Values.OfType<WorkItemDecision>().ForEach(item => item.SetFollowingActions(AllItems));

            // An unconditional target sits in both the success and error lists; deduplicating by
            // name lists it once here.
            AllItems.Values.ForEach(item => item.AllFollowingItems = item.FollowingSuccessItems
                .Concat(item.FollowingErrorItems).DistinctBy(value => value.Name).ToArray());

            StartingItems = GetTasksWithNoIncomingLinks(AllItems);
        }

        /// <summary>
        /// Only loop sources that have a success follower are merged with that follower. Custom
        /// loops get a fresh WorkItemLoop instead. Both queries are copied to arrays because the
        /// merges change AllItems.
        /// </summary>
        private void MergeLoopSourcesAndActions()
        {
            var sources = AllItems.Values.Where(item => item.Action.IsWorkflowLoop && item.FollowingSuccessItems.Count > 0)
                .ToArray();
            foreach (var source in sources)
            {
                SetupWorkflowLoop(source);
            }

            var loops = AllItems.Values.Where(item => item.Action.IsCustomLoop).ToArray();
            foreach (var loop in loops)
            {
                SelfContainedLoop(loop);
            }
        }

        /// <summary>
        /// Points each predecessor of the loop source at the merged loop. Matching is by name, and
        /// the error list and success list are updated separately.
        /// </summary>
        private void ReplaceInItemsPrecedingLoopSource(WorkItem loopSource, WorkItemLoop loop)
        {
            foreach (var preceding in loopSource.PrecedingItems)
            {
                if (preceding.FollowingErrorItems.Contains(loopSource.Name))
                {
                    preceding.FollowingErrorItems.Remove(loopSource.Name);
                    preceding.FollowingErrorItems.Add(loop);
                }

                if (preceding.FollowingSuccessItems.Contains(loopSource.Name))
                {
                    preceding.FollowingSuccessItems.RemoveAll(item => item.Name == loopSource.Name);
                    preceding.FollowingSuccessItems.Add(loop);
                }
            }
        }

        /// <summary>
        /// Points each follower of the absorbed loop action back at the merged loop instead of the
        /// action.
        /// </summary>
        private void ReplaceInItemsFollowingLoopAction(WorkItem loopAction, WorkItemLoop loop)
        {
            void replace(WorkItem following)
            {
                if (following.PrecedingItems.Contains(loopAction.Name))
                {
                    following.PrecedingItems.Remove(loopAction.Name);
                    following.PrecedingItems.Add(loop);
                }
            }

            loopAction.FollowingSuccessItems.ForEach(replace);
            loopAction.FollowingErrorItems.ForEach(replace);
        }

        /// <summary>
        /// Strips all links from an item that has been absorbed into a merged loop, so the old item
        /// holds no stale links.
        /// </summary>
        private void ClearLinks(WorkItem item)
        {
            item.PrecedingItems.Clear();
            item.FollowingSuccessItems.Clear();
            item.FollowingErrorItems.Clear();
        }

        /// <summary>
        /// Stores a new WorkItemLoop under its own Name. If that key matches the existing item's
        /// key, the existing item is overwritten.
        /// </summary>
        private void SelfContainedLoop(WorkItem loopSource)
        {
            var loop = new WorkItemLoop(DocumentContext, loopSource.Action);
            AllItems[loop.Name] = loop;
        }

        /// <summary>
        /// Collapses a loop source and its first success follower (the loop action) into one
        /// WorkItemLoop. It runs the action, uses the source as its iterator, keeps the source's
        /// predecessors and takes on the action's followers. Example: P → S → A → N becomes P →
        /// $Loop_S → N, and ResolvedLoopSourceMap["S"] is "$Loop_S".
        /// </summary>
        private void SetupWorkflowLoop(WorkItem loopSource)
        {
            var actionSource = loopSource.FollowingSuccessItems.ToArray().First();

            var loop = new WorkItemLoop(DocumentContext, actionSource.Action);
            loop.FollowingSuccessItems.AddRange(actionSource.FollowingSuccessItems);
            loop.FollowingErrorItems.AddRange(actionSource.FollowingErrorItems);
            loop.LoopIterator = loopSource;
            loop.LoopOptions = actionSource.LoopOptions;
            // Self-links on the source are dropped, so the merged loop does not list itself as a
            // predecessor.
            loop.PrecedingItems.AddRange(loopSource.PrecedingItems.Where(item => item.Name != loopSource.Name));

            AllItems.Remove(loopSource.Name);
            AllItems.Remove(actionSource.Name);

            // The name is assigned after the original entries are removed, and the merged item is
            // then stored under this generated key.
            loop.Name = $"$Loop_{loopSource.Name}";
            ResolvedLoopSourceMap[loopSource.Name] = loop.Name;
            AllItems[loop.Name] = loop;

            ReplaceInItemsPrecedingLoopSource(loopSource, loop);
            ReplaceInItemsFollowingLoopAction(actionSource, loop);

            ClearLinks(actionSource);
            ClearLinks(loopSource);
        }

        /// <summary>
        /// Resolves the item for the action, traces a warning if it is deprecated, then wires its
        /// incoming and outgoing links from the document's link list.
        /// </summary>
        private void AddWorkflowTask(WorkflowDocumentBase workflow, FlowDocumentItemAction task)
        {
            var item = GetItem(AllItems, task);
            AddDeprecatedWarning(task);
            AddPrecedingTasks(item, workflow.Links.Where(link => link.End == task.Name));
            AddFollowingTasks(item, workflow.Links.Where(link => link.Start == task.Name));
        }

        /// <summary>
        /// Writes a warning trace only when a job with a trace writer is present.
        /// </summary>
        private void AddDeprecatedWarning(FlowDocumentItemAction action)
        {
            if (!action.ItemData.IsDeprecated)
            {
                return;
            }

            Job?.TraceWriter?.WriteJobTrace(
                $"{action.ActionTemplateName} used by {action.Name} has been deprecated and will be discontinued in a future version.",
                TraceSeverity.Warning, TraceEvent.LogicalTransferHasParserWarning, null, action.Name);
        }

        /// <summary>
        /// A missing item is treated as fatal: a TransferException is thrown, naming the task's
        /// description.
        /// </summary>
        private WorkItem GetItem(Dictionary<string, WorkItem> items, FlowDocumentItemAction task)
        {
            if (items.TryGetValue(task.Name, out var item))
            {
                return item;
            }

            throw new TransferException(
                string.Format(Localizable.Messages.TaskP0NotFoundInTheList.Text, task.Description));
        }

        /// <summary>
        /// Roots are items whose action has the WorkflowAction template type and that have no
        /// predecessors. Other template types never count as roots.
        /// </summary>
        private WorkItem[] GetTasksWithNoIncomingLinks(Dictionary<string, WorkItem> processors)
        {
            var workflowItems = processors.Values.Where(item =>
                IsWorkflowAction(item.Action) && item.PrecedingItems.Count == 0).ToArray();

            return workflowItems;
        }

        /// <summary>
        /// Links to targets that are neither workflow actions nor workflow loops are ignored. Each
        /// remaining link is classified by its LinkType.
        /// </summary>
        private void AddFollowingTasks(WorkItem processor, IEnumerable<FlowDocumentItemLink> outgoingLInks)
        {
            foreach (var link in outgoingLInks)
            {
                var task = Document.Actions[link.End];

                if (!IsWorkflowAction(task) && !task.IsWorkflowLoop)
                {
                    continue;
                }

                var item = GetItem(AllItems, task);

                // Loop options set on a link are stored on the target item, and SetupWorkflowLoop
                // later copies them onto the merged loop.
                if (link.LinkType == FlowDocumentLinkType.Loop && link.LoopOptions != null)
                {
                    item.LoopOptions = link.LoopOptions;
                }

                // Error links are not deduplicated, unlike success links.
                if (link.LinkType == FlowDocumentLinkType.Error)
                {
                    processor.FollowingErrorItems.Add(item);
                    continue;
                }

                if (!processor.FollowingSuccessItems.Contains(item.Name))
                {
                    processor.FollowingSuccessItems.Add(item);
                }

                // An unconditional link makes the target follow on both success and failure.
                if (link.LinkType == FlowDocumentLinkType.Unconditional &&
                    !processor.FollowingErrorItems.Contains(item.Name))
                {
                    processor.FollowingErrorItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Only the WorkflowAction template type counts here; loop sources are accepted separately
        /// by their IsWorkflowLoop flag.
        /// </summary>
        private bool IsWorkflowAction(FlowDocumentItemAction action)
        {
            var isWorkflowAction = action.TemplateType == FlowActionTemplateType.WorkflowAction;
            return isWorkflowAction;
        }

        /// <summary>
        /// Records each qualifying source once by name, whatever the link type, so a predecessor
        /// joined by both a success link and an error link appears only once.
        /// </summary>
        private void AddPrecedingTasks(WorkItem item, IEnumerable<FlowDocumentItemLink> incomingLinks)
        {
            foreach (var link in incomingLinks)
            {
                var task = Document.Actions[link.Start];
                if (!IsWorkflowAction(task) && !task.IsWorkflowLoop)
                {
                    continue;
                }

                var predecessorTask = GetItem(AllItems, task);
                if (!item.PrecedingItems.Contains(predecessorTask.Name))
                {
                    item.PrecedingItems.Add(predecessorTask);
                }
            }
        }

        /// <summary>
        /// Chooses the item class by template name: Decision, Or, a loop if the action IsLoop, and
        /// a plain WorkItem otherwise.
        /// </summary>
        private void CreateWorkItems(WorkflowDocumentBase workflow)
        {
            foreach (var action in workflow.Actions)
            {
                switch (action.ActionTemplateName)
                {
                    case "Decision":
                        AllItems.Add(action.Name, new WorkItemDecision(DocumentContext, action));
                        break;
                    case "Or":
                        AllItems.Add(action.Name, new WorkItemOr(DocumentContext, action));
                        break;
                    default:
                        AllItems.Add(
                            action.Name,
                            action.IsLoop
                                ? new WorkItemLoop(DocumentContext, action)
                                : new WorkItem(DocumentContext, action));
                        break;
                }
            }
        }
        /// <summary>
        /// Hands off to each item's own Reset. The graph's shape and its links are left as they
        /// are.
        /// </summary>
        public void Reset()
        {
            AllItems.Values.ForEach(item => item.Reset());
        }

        #region IWorkflowChain Members

        /// <summary>
        /// Does nothing; the graph is fully built by the constructor.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Set by the constructor, and again by ProcessChainForStartup when the graph is built for
        /// a run.
        /// </summary>
        public WorkItem[] StartingItems { get; private set; }

        #endregion

        #region Traversing

        /// <summary>
        /// Breadth-first search over success and error links, starting from the start item's
        /// followers. It collects each distinct item by name except end, and it does not continue
        /// past end.
        /// </summary>
        private IEnumerable<WorkItem> GetIntermediateItems(WorkItem start, WorkItem end)
        {
            var visited = new HashSet<string>();
            var intermediates = new HashSet<WorkItem>();
            var queue = new Queue<WorkItem>();

            var follow = start.FollowingSuccessItems.Concat(start.FollowingErrorItems);
            foreach (var item in follow)
            {
                queue.Enqueue(item);
            }

            while (queue.Count > 0)
            {
                var currentItem = queue.Dequeue();

                if (currentItem.Name == end.Name)
                    continue;

                if (visited.Add(currentItem.Name))
                {
                    intermediates.Add(currentItem);

                    var pre = currentItem.FollowingSuccessItems.Concat(currentItem.FollowingErrorItems);

                    foreach (var item in pre)
                    {
                        queue.Enqueue(item);
                    }
                }
            }

            return intermediates;
        }

        /// <summary>
        /// The result is cached on the item. Only an item still marked Unknown is calculated, which
        /// also spares repeated walks up shared ancestors.
        /// </summary>
        private Reachability DetermineReachability(WorkItem item)
        {
            if (item.Reachability != Reachability.Unknown)
            {
                return item.Reachability;
            }

            item.Reachability = CalculateReachability(item);
            return item.Reachability;
        }

        /// <summary>
        /// An item with no predecessors is a root and is always reachable.
        /// </summary>
        private Reachability CalculateReachability(WorkItem item)
        {
            if (item.PrecedingItems.Count == 0)
            {
                return Reachability.Reachable;
            }

            if (!IsReachableThroughPrecedingItems(item))
            {
                return Reachability.Unreachable;
            }

            return Reachability.Reachable;
        }

        /// <summary>
        /// Every predecessor must still allow the item, and one that rules it out makes the item
        /// unreachable. Example: after a join of A and B, A succeeded with the item as a success
        /// follower, while B terminated with the item only in its success list; the item is
        /// unreachable.
        /// </summary>
        private bool IsReachableThroughPrecedingItems(WorkItem item)
        {
            foreach (var precedingItem in item.PrecedingItems)
            {
                if (!IsReachableThroughPrecedingItem(precedingItem, item))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A predecessor that has not run passes on its own reachability, which is computed
        /// recursively and cached. A predecessor that has run is checked against the branch it
        /// actually took.
        /// </summary>
        private bool IsReachableThroughPrecedingItem(WorkItem precedingItem, WorkItem item)
        {
            if (!precedingItem.Status.HasRun())
            {
                return DetermineReachability(precedingItem) == Reachability.Reachable;
            }

            return IsInCorrectPath(precedingItem, item);
        }

        private bool IsInCorrectPath(WorkItem precedingItem, WorkItem item)
        {
            if (precedingItem is WorkItemDecision decision)
            {
                return IsInCorrectDecisionPath(decision, item);
            }

            return IsInCorrectExecutionPath(precedingItem, item);
        }

        /// <summary>
        /// The item must be in the branch list that matches the decision's result.
        /// </summary>
        private bool IsInCorrectDecisionPath(WorkItemDecision decision, WorkItem item)
        {
            if (!decision.DecisionResult)
            {
                return decision.FalseActions.Contains(item);
            }

            return decision.TrueActions.Contains(item);
        }

        /// <summary>
        /// A terminated predecessor reaches only its error followers, and any other predecessor
        /// that has run reaches only its success followers.
        /// </summary>
        private bool IsInCorrectExecutionPath(WorkItem precedingItem, WorkItem item)
        {
            if (!precedingItem.Status.HasTerminated())
            {
                return precedingItem.FollowingSuccessItems.Contains(item);
            }

            return precedingItem.FollowingErrorItems.Contains(item);
        }
        #endregion
    }
}
