/*
 * Moves dataflow transformations into database queries, one successful step at a time. Build runs
 * the whole process twice, and in the first pass sources backed by staging tables are not
 * considered. Each round rebuilds the chain of flow items from the document and first forks any
 * source that feeds several set processors. It then finds the first eligible source whose
 * following processor pushes down, and regenerates the query of every action that carries pushdown
 * information. The PushdownContext is recreated on every rebuild, while the two dictionaries
 * persist across rounds and passes.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class PushdownDataflowBuilder : DisposableBase
    {

        private readonly IJobMonitoringInfo MonitoringInfo;
        private readonly PushdownVerifier Verifier;
        public PushdownContext Context;
        public FlowDocument Document => Verifier.Document;

        /// <summary>
        /// Names whose processor messages have been written. Any name present, whatever its value,
        /// suppresses later messages for it.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, bool> CanPushdowns = new System.Collections.Generic.Dictionary<string, bool>();
        private readonly System.Collections.Generic.Dictionary<string, bool> Excluded = new System.Collections.Generic.Dictionary<string, bool>();

        public PushdownDataflowBuilder(PushdownVerifier verifier, IJobMonitoringInfo monitoringInfo)
        {
            Verifier = verifier;
            Context = new PushdownContext(verifier, monitoringInfo);
            MonitoringInfo = monitoringInfo;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Context?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// 1 while staging-table sources are skipped, 2 when they are included; read by
        /// IsPushdownEligibleSource.
        /// </summary>
        private int Pass;

        public void Build()
        {
            Pass = 1;
            RunBuild();

            Pass = 2;
            RunBuild();
        }

        public void RunBuild()
        {
            // Tries eligible sources in chain order and stops at the first one for which a
            // processor pushed down. The query is then rebuilt on the source itself when it is a
            // computed pushdown source. Otherwise it is rebuilt on the action recorded for the
            // source's name in ActionsPushedDown.
            bool ProcessPushdownEligibleSources()
            {
                var result = false;
                foreach (var source in Context.Chain.AllItems.Where(IsPushdownEligibleSource))
                {
                    result = ProcessSource(source);

                    if (result)
                    {
                        FlowDocumentItemAction action = source.Action.IsPushdownComputedSource() ? source.Action : Context.ActionsPushedDown[source.Name];
                        action.GetPushdownInfo()
                            .BuildQueryAction(action, source.Action.GetDbInfo());
                        break;
                    }
                }

                return result;
            }

            // ToArray fixes the list of sources before BuildChain replaces Context and its chain,
            // and the chain is rebuilt after every fork.
            bool ForkSourcesIfNeeded()
            {
                var result = false;
                foreach (var source in Context.Chain.AllItems.Where(NeedsToFork).ToArray())
                {
                    ForkSource(source);
                    BuildChain();

                    result = true;
                }

                return result;
            }

            // Each iteration either forks and starts over, or pushes down one more step. The loop
            // ends only when no eligible source pushes down.
            while (true)
            {
                BuildChain();
                if (ForkSourcesIfNeeded())
                    continue;

                if (!ProcessPushdownEligibleSources())
                    break;

                // Queries of all actions that now hold pushdown information are rebuilt before the
                // next round.
                var destinations = Document.Actions.Where(action => action.GetPushdownInfo() != null);
                foreach (var action in destinations)
                {
                    action.GetPushdownInfo().BuildQueryAction(action, action.GetDbInfo());
                }

                BuildChain();
            }
        }

        /// <summary>
        /// Drops the metadata and the context built for the old flow and creates fresh ones. Path
        /// aliases and the path suffix (0 if there was no context) are carried over from the old
        /// context. Detached processors are created only on the first call.
        /// </summary>
        private void BuildChain()
        {
            Document.ResetMetaObjects();
            var pathAliases = Context?.PathAliases;
            var pathSuffix = Context?.PathSuffix;
            Context?.Dispose();
            Context = new PushdownContext(Verifier, MonitoringInfo) { PathSuffix = pathSuffix ?? 0 };
            if (pathAliases != null)
            {
                Context.PathAliases = pathAliases;
            }
            if (FirstTime)
            {
                FirstTime = false;
                Verifier.CreateDetachedProcessors(Context.Chain.AllItems.Where(item => item.Action.IsDetached).ToArray());
            }
        }
        private bool FirstTime = true;

        /// <summary>
        /// Tries the source's following single processors in order, then the single processors
        /// upstream of its set processors that have no set processor anywhere above them, and
        /// finally set processors fed directly. Any stops at the first success, so later candidates
        /// are not attempted in this round.
        /// </summary>
        private bool ProcessSource(DataflowChainItemBase source)
        {
            var actions = source.FollowingSingleProcessorsOrdered
                .Concat(GetFollowingSingleProcessorsWithNoIncomingSetProcessor(source)).ToArray();
            if (actions.Select(PushdownProc).Any(pushed => pushed))
                return true;

            return source.FollowingSetProcessors
                .Where(item => item.PrecedingSingleProcessors.Count == 0).Select(PushdownProc)
                .Any(pushed => pushed);
        }

        private System.Collections.Generic.IEnumerable<DataflowChainItemBase>
            GetFollowingSingleProcessorsWithNoIncomingSetProcessor(DataflowChainItemBase source)
        {
            foreach (var setProc in source.FollowingSetProcessors)
            {
                foreach (var singleProc in setProc.PrecedingSingleProcessorsOrdered.Where(item => !HasStartingSetProcessor(item)))
                {
                    yield return singleProc;
                }
            }
        }

        /// <summary>
        /// Walks upward through preceding single processors. Returns true once any item on that
        /// path has a preceding set processor.
        /// </summary>
        private bool HasStartingSetProcessor(DataflowChainItemBase item)
        {
            if (item.PrecedingSetProcessors.Count > 0)
                return true;

            return item.PrecedingSingleProcessors.Any(HasStartingSetProcessor);
        }

        /// <summary>
        /// Items marked DoNotPushdown, and items whose processor reports CanPushdown false, return
        /// false and write messages. Otherwise RunPushdown decides the result, and either a success
        /// trace or the processor's messages are written.
        /// </summary>
        private bool PushdownProc(DataflowChainItemBase setProc)
        {
            if (setProc.Action.DoNotPushdown)
            {
                AddExcludsionMessages(setProc.Action.Name, string.Format(Localizable.Strings.Action0HasEitherBeenMarkedToBeExcludedOrIsIneligible, setProc.Action.Name));
                return false;
            }

            var proc = PushdownProcFactory.Create(setProc, Context);
            if (!proc.CanPushdown)
            {
                AddMessages(setProc.Name, proc);
                return false;
            }

            var result = proc.RunPushdown();
            if (result)
            {
                proc.AddSuccessTrace();
            }
            else
            {
                AddMessages(setProc.Name, proc);
            }

            return result;
        }
        
        /// <summary>
        /// Writes a processor's messages once per name. IsItemEligible also records names here at
        /// Info severity, so once a name is recorded, later calls for it, including failures in
        /// PushdownProc, write nothing.
        /// </summary>
        private void AddMessages(string name, PushdownActionProcessorBase proc, TraceSeverity severity = TraceSeverity.Error)
        {
            if (CanPushdowns.TryGetValue(name, out _))
                return;

            proc.AddMessages(severity);

            CanPushdowns[name] = false;
        }

        private void AddExcludsionMessages(string name, string message, TraceSeverity severity = TraceSeverity.Error)
        {
            if (Excluded.ContainsKey(name))
                return;

            Context.TraceWriter.WriteJobTrace(message, severity,
                TraceEvent.PushdownFailure, null);

            Excluded[name] = true;
        }

        /// <summary>
        /// A fork is needed when a pushdownable source feeds more than one set processor. It is
        /// refused, with an error trace, when one of the source's single processors itself reaches
        /// more than one set processor downstream.
        /// </summary>
        private bool NeedsToFork(DataflowChainItemBase source)
        {
            var needsFork = source.Action.IsPushdownableSource && source.FollowingSetProcessors.Count > 1;
            if (!needsFork)
                return false;

            var procsedToMultiple = source.FollowingSingleProcessorsOrdered
                .FirstOrDefault(item => item.FollowingSetProcessorsDeep.ToArray().Length > 1);

            if (procsedToMultiple == null)
                return true;

            Context.TraceWriter.WriteJobTrace(
                $"{procsedToMultiple.Name} cannot be pushed down because it feeds two different transformations.",
                TraceSeverity.Error, TraceEvent.PushdownFailure, null);
            return false;
        }

        /// <summary>
        /// Pushes the source once and rebuilds the chain. It then gives every set processor after
        /// the first its own clone of the pushed source, with a deep-copied query and pushdown
        /// information under the clone's name.
        /// </summary>
        private void ForkSource(DataflowChainItemBase source)
        {
            var pushedSource = Context.PushdownSource(source.Action);

            BuildChain();

            // The first set processor keeps the pushed source. Each later one gets a clone with
            // "Fork" and its index appended to its name; for three set processors, two clones are added.
            for (int i = 1; i < source.FollowingSetProcessors.Count; i++)
            {
                var setProc = source.FollowingSetProcessors[i];

                var newSource = pushedSource.CloneWithXmlSerialization();
                newSource.Name += @"Fork" + i;
                Document.AddAction(newSource);

                var pushdownInfo = new PushdownActionInfo(pushedSource.GetPushdownInfo(), newSource.Name);
                var query = pushdownInfo.CurrentQuery.DeepCopy();
                pushdownInfo.SetQuery(query, newSource.Name, pushdownInfo.QueryStatus);
                newSource.SetPushdownInfo(pushdownInfo);

                // Maps from the pushed source's outputs are moved to start at the clone when they
                // end at this set processor or at a single processor that feeds it.
                var mapsBySource = Document.Maps.GetMapsBySource();

                foreach (var outgoing in Document.Maps.GetAllOutgoingForAction(pushedSource.Name, true)
                             .Select(item => new ObjectPath(item.Start).GetValidated(Document.MapStartMeta, true)))
                {
                    if (mapsBySource.TryGetValue(outgoing.ToStringWithoutDefault(), out var maps))
                    {
                        foreach (var map in maps)
                        {
                            var oldTarget = new ObjectPath(map.End).GetValidated(Document.MapEndMeta, true);
                            if (ConnectsToAction(oldTarget, setProc.Name))
                            {
                                map.Start = map.Start.ReplaceNode(0, newSource.Name);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the path's top item is the action itself, or is a single processor whose
        /// following set processors include the action.
        /// </summary>
        private bool ConnectsToAction(ObjectPath path, string actionName)
        {
            if (path.NonDefaultTopMetaName == actionName)
                return true;

            var item = Context.Chain.AllItems[path.NonDefaultTopMetaName];
            return item.Action.IsSingleProcessor && item.FollowingSetProcessors.Contains(actionName);
        }

        private bool IsPushdownEligibleSource(DataflowChainItemBase source)
        {
            // Staging-table sources are held back until the second pass.
            if (Pass is 1 && source.Action.ItemData is DataflowItemDataStagingTable)
                return false;

            // A source qualifies only if its action can be pushed down or already carries pushdown
            // information from an earlier step.
            if (!source.Action.IsPushdownableSource && source.Action.GetPushdownInfo() == null)
            {
                return false;
            }

            // for now, all staging tables must have this set
            if (source.Action.ItemData is DataflowItemDataStagingTable staging)
            {
                // A staging table without a table name gets a generated temporary name under its
                // schema before its processors are checked.
                if (staging.TableInfo == null || staging.TableInfo.IsEmpty)
                {
                    staging.TableInfo = new TableInfo(TempTable.CreateTableName(staging.TablePrefix), staging.DbInfo.Schema);
                }
            }

            // Every following single processor must be eligible and at least one set processor
            // must be; Any stops at the first ineligible single processor.
            if (source.FollowingSingleProcessors.Any(item => !IsItemEligible(item)))
                return false;

            return source.FollowingSetProcessors.Any(IsItemEligible);
        }

        /// <summary>
        /// Builds a processor only to read CanPushdown. The outcome is traced as an error or as
        /// info, subject to the once-per-name rule in AddMessages, while DoNotPushdown items return
        /// false with no message.
        /// </summary>
        private bool IsItemEligible(DataflowChainItemBase chainItem)
        {
            if (chainItem.Action.DoNotPushdown)
            {
                return false;
            }

            var proc = PushdownProcFactory.Create(chainItem, Context);
            if (!proc.CanPushdown)
            {
                AddMessages(chainItem.Name, proc, TraceSeverity.Error);
                return false;
            }

            AddMessages(chainItem.Name, proc, TraceSeverity.Info);
            return true;
        }
    }
}
