/*
 * Gives one dataflow chain item its runtime view. The constructor takes the chain item and
 * optional job monitoring info, and most properties read through to the chain item, its document
 * context or its dependency graph on each access instead of caching a value. When monitoring info
 * is present, it supplies the event subscriber, process and session ids, job options and host. The
 * static event-reader factory picks its listener id from this context, so a preview run with a
 * subscriber uses the subscriber's id. Reset swaps in a fresh cancellation source and resets the
 * shared Excel file manager so the context can run again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class DataflowRuntimeContext : FlowRuntimeContextBase, IDataflowDocumentContext
    {
        internal DataflowRuntimeContext(DataflowChainItemBase item, IJobMonitoringInfo monitoringInfo)
        {
            ChainItem = item;
            MonitoringInfo = monitoringInfo;
            // The cancellation source starts as the chain item's job source, so cancelling the job
            // cancels this context until Reset replaces it.
            CancellationTokenSource = item.JobCancellationTokenSource;

            // Without monitoring info, the subscriber, ids, job options and host keep their
            // default values.
            if (MonitoringInfo == null)
                return;

            this.Subscriber = monitoringInfo.Subscriber;
            this.ProcessId = monitoringInfo.Id;
            this.SessionId = monitoringInfo.SessionId;
            this.JobOptions = monitoringInfo.JobOptions;

            this.Host = monitoringInfo.Host;
        }
        public EventSubscriber Subscriber;

        public bool PipelineTerminating => SharedResources.PipelineTerminating;
        public bool IsInnerSubflow { get; set; }
        internal DataflowChainItemBase ChainItem { get; set; }
        public override FlowDocumentItemAction Action => ChainItem.Action;
        /// <summary>
        /// A new DocumentInstance is built on every read, so a caller that needs the same instance
        /// twice should keep the returned reference.
        /// </summary>
        public override DocumentInstance DocumentInstance => new DocumentInstance(ChainItem);
        public override bool IsScopedTransformation => ChainItem.IsScopedTransformation;
        public bool IsSingleton => Action.IsSingleton;        
        public FlowDocumentItemAction[] DependsOnActions => ChainItem.PrecedingSetProcessors.Actions;
        public override bool IsPreviewing => DocumentContext.IsPreviewDocument;
        /// <summary>
        /// True only when the document's preview action name equals this action's name.
        /// </summary>
        public bool IsPreviewAction => DocumentContext.PreviewActionName == Action.Name;
        public IEnumerable<FlowDocumentItemMap> LinkMaps => ChainItem.Dependency.Maps.ScopeMaps;
        public FlowDocumentItemMap[] Maps { get; set; }
        public ObjectPath Anchor => ChainItem.Anchor;
        public NetInterpreter Interpreter => DocumentContext.Interpreter;                
        public override FlowDocumentContext DocumentContext => ChainItem.DocumentContext;

        public void TerminatePipeline(string message)
        {
        }

        public bool AnyFollowerRequiresOrderedInput()
        {
            // True as soon as one following set processor declares an input order other than None,
            // and false when there are no followers.
            return ChainItem.FollowingSetProcessors.Any(item => item.Action.InputOrder != InputOrderType.None);
        }

        public static IProcessor CreateEventReader(DataflowItemDataBase itemData, DataflowRuntimeContext context)
        {
            if(itemData is not ISupportsEventListener withEventListener)
                throw new TransferException
                    (string.Format(Localization.Localizable.Messages.CannotCreateEventReaderForP0.Text, itemData.Name), null);

            // In a preview that has a subscriber, the subscriber's id is used. Otherwise the
            // item's own listener id is used.
            var id = context is { IsPreviewing: true, Subscriber: not null } ? context.Subscriber.Id : withEventListener.ListenerId;

            return EventReaderFactory.Create(itemData, context?.Host.DbInfo, context, id);
        }

        public IEnumerable<ExpressionParamInfo> GetExpressionParamInfos(string actionName)
        {
            var expressionParams = new List<ExpressionParamInfo>();
            var maps = DocumentContext.Document.Maps.GetAllOutgoingForAction(actionName);
            maps.ForEach(map =>
            {
                // Maps without a start path are skipped. Each remaining map gives one parameter
                // named after the last node of its start path, with that element's data type and
                // the raw start string, so a start path ending in Name yields a parameter called
                // Name.
                if (map.StartPath == null)
                    return;

                var expressionParam = new ExpressionParamInfo
                {
                    Name = map.StartPath.NodeNames.Last(),
                    DataType = map.StartPath.MetaElement.DataType,
                    ObjectPathStr = map.Start
                };

                expressionParams.Add(expressionParam);
            });

            return expressionParams;
        }

        public void Reset()
        {
            // A new cancellation source replaces the current one, so a cancellation from an
            // earlier run does not carry over. The shared Excel file manager is reset only if one
            // exists.
            CancellationTokenSource = new System.Threading.CancellationTokenSource();
            SharedExcelFileManager?.Reset();
        }

        public IMetaObject? SourceMeta => DocumentContext.SourceMeta;

        public IEnumerable<ObjectPath> GetDependsOnSetPaths(ObjectPath elementPath)
        {
            // Both graph lookups go through the chain item's dependency graph, so their results
            // reflect the whole document and not only this item.
            return ChainItem.Graph.GetDependsOnSetElements(elementPath);
        }

        public IEnumerable<FlowDocumentItemMap> GetMapsForAction(string actionName)
        {
            return ChainItem.Graph.GetMaps(actionName);
        }
    }
}
