/*
 * Collects the document's output parameters and writes values into the variables object while a
 * job runs. Initialization finds the variables action and builds a meta of the paths that output
 * parameters may target. It then groups each valid output parameter under the action named at the
 * top of its path, as a counter, a job status field or a path into that action's output record.
 * During the run, completing a chain item or workflow work item copies values from its output
 * record. UpdateMonitoringInfo fills status fields from the $Job entry and, once the job has run,
 * per-action counters. Nothing is written when the document has no variables action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    internal class RuntimeOutputParameterManager : ProcessorBase
    {
        private FlowDocument _document;
        /// <summary>
        /// Keyed by action name, and each entry lists the parameter paths fed by that action.
        /// UpdateMonitoringInfo reads job status entries from the $Job key.
        /// </summary>
        internal readonly NamedObjectList<RuntimeActionParameterInfo> Actions;        
        internal Job Job;
        private MetaObject? OutboundParameterMeta;

        public RuntimeOutputParameterManager(FlowDocument document)
        {
            _document = document;            
            this.Actions = new NamedObjectList<RuntimeActionParameterInfo>();
        }
        
        public CDataObject DataObject { get; private set; }
        public FlowDocumentItemAction ParameterAction { get; private set; }
        public DataflowItemDataParameter Parameter { get; private set; }

        MetaObject BuildOutboundMeta()
        {
            var builder = new OutputParameterMetaBuilder(_document);
            return builder.BuildMeta();
        }

        protected override void OnInitialize()
        {
            // Without a variables action the manager stays empty: DataObject and Parameter remain
            // null, and every later update returns without writing.
            this.ParameterAction = _document.GetVariablesAction();

            if (ParameterAction == null)
                return;

            this.Parameter = (DataflowItemDataParameter)ParameterAction.ItemData;
            this.DataObject = (CDataObject)_document.GetVariables(TraceWriter, null);
            this.OutboundParameterMeta = BuildOutboundMeta();

            // Only single-value parameters with Output direction and a non-empty path are
            // considered.
            var parameterInfos = this.Parameter.Parameters.OfType<ParameterInfoSingleValue>()
                .Where(item=> item.Direction == ParameterDirection.Output && !string.IsNullOrEmpty(item.ParameterPath));

            foreach (var parameterInfo in parameterInfos)
            {
                ProcessParameter(parameterInfo);
            }

            foreach (RuntimeActionParameterInfo action in this.Actions)
            {
                // Cached per action so UpdateMonitoringInfo can skip actions whose variables are
                // all plain value paths.
                action.Hascounters = action.Variables.Any(item => item.CounterType != CounterType.None);
            }
        }

        public NameValue[] GetNameValues(ParameterDirection direction)
        {
            // Returns an empty array instead of null when initialization found no variables
            // action.
            if (DataObject == null || Parameter == null)
                return Array.Empty<NameValue>();

            return Parameter.GetNameValues(DataObject, direction);
        }

        private void ProcessCounters(ActionMonitoringInfo monitor, RuntimeActionParameterInfo action)
        {
            var items = action.Variables.Where(item => item.CounterType != CounterType.None);

            foreach (var item in items)
            {
                SetCounter(monitor, item);
            }
        }

        private void SetCounter(ActionMonitoringInfo monitor, ActionParameterPath item)
        {
            if (DataObject == null)
                return;

            // Each counter type copies the matching count from the action's monitoring info into
            // the variable's parameter slot, and None writes nothing.
            switch (item.CounterType)
            {
                case CounterType.InputCount:
                    item.SetValue(monitor.InputCount, DataObject);
                    break;

                case CounterType.ProcessedCount:
                    item.SetValue(monitor.ProcessedCount, DataObject);
                    break;

                case CounterType.WarningCount:
                    item.SetValue(monitor.WarningCount, DataObject);
                    break;

                case CounterType.ErrorCount:
                    item.SetValue(monitor.ErrorCount, DataObject);
                    break;

                default:
                    break;
            }
        }

        private void SetJobStatusInfo(IJobMonitoringInfo info, ActionParameterPath item)
        {
            if (DataObject == null)
                return;

            // Status is stored as its ToString text. Message and ErrorDetail come from the error
            // info and are null when there is none.
            switch (item.StatusInfo)
            {
                case JobStatusInfoType.JobId:
                    item.SetValue(info.Id, DataObject);
                    break;
                case JobStatusInfoType.ParentId:
                    item.SetValue(info.ParentId, DataObject);
                    break;
                case JobStatusInfoType.Status:
                    item.SetValue(info.Status.ToString(), DataObject);
                    break;
                case JobStatusInfoType.Message:
                    item.SetValue(info.ErrorInfo?.Message, DataObject);
                    break;
                case JobStatusInfoType.ErrorDetail:
                    item.SetValue(info.ErrorInfo?.StackTrace, DataObject);
                    break;
                default:
                    break;
            }
        }

        public void UpdateMonitoringInfo(IJobMonitoringInfo info)
        {
            if (this.Actions.TryGet("$Job", out var parameters))
            {
                var items = parameters.Variables.Where(item => item.StatusInfo != JobStatusInfoType.None);

                foreach (var item in items)
                {
                    SetJobStatusInfo(info, item);
                }
            }

            // Counters are copied only for dataflow monitoring info whose status shows the job has
            // run, and only for actions that have counter variables.
            if (info is DataflowMonitoringInfo taskInfo && taskInfo.Status.HasRun())
            {
                foreach (var actionInfo in taskInfo.Actions)
                {
                    if (this.Actions.TryGet(actionInfo.Name, out var actionParams) && actionParams.Hascounters)
                    {
                        ProcessCounters(actionInfo, actionParams);
                    }
                }
            }
        }

        public void UpdateInputAndCompletion(DataflowChainItemBase item, IDataObject processed)
        {
            UpdateCompletion(item, processed);
        }

        public void UpdateCompletion(DataflowChainItemBase chainItem, IDataObject processed)
        {
            // Returns early when the item's action has no registered output variables, so most
            // chain items cost a single lookup.
            if (!this.Actions.TryGet(chainItem.Name, out var runtimeInfo) || runtimeInfo.Variables.Count == 0)
                return;

            UpdateVariables(processed, runtimeInfo);
        }

        private void UpdateVariables(IDataObject processed, RuntimeActionParameterInfo action)
        {
            if (DataObject == null)
                return;

            // Counter variables are skipped here because they are filled from monitoring info.
            // Status variables pass this filter but write nothing, since they have no action path.
            foreach (var item in action.Variables.Where(item => item.CounterType == CounterType.None))
            {
                item.SetValue(processed, DataObject);
            }
        }

        public void UpdateWorkflowTask(Workflow.WorkItem item, IDataObject output)
        {
            if (!this.Actions.TryGet(item.Name, out var action) || action.Variables.Count == 0)
                return;

            UpdateVariables(output, action);
        }

        private void ProcessParameter(ParameterInfoSingleValue pi)
        {
            var path = new ObjectPath(pi.ParameterPath);

            // A path that does not resolve against the output-parameter meta is dropped, so that
            // parameter never receives a value.
            if (!path.IsValid(this.OutboundParameterMeta, this.OutboundParameterMeta.Name, true))
                return;

            var actionName = path.NonDefaultTopMetaName;

            if (!this.Actions.TryGet(actionName, out var actionInFo))
            {
                actionInFo = new RuntimeActionParameterInfo() { Name = actionName };
                this.Actions.Add(actionInFo);
            }

            var variable = new ActionParameterPath()
            {
                ParameterIndex = this.Parameter.Parameters.IndexOf(pi.Name),
                DocMetaPath = path,
            };
            var element = (MetaElement)path.MetaElement;
            // The element's tag decides the kind. A CounterType tag makes a counter and a
            // JobStatusInfoType tag a status field. Anything else becomes a value path, which is
            // validated again against the named action's outbound meta so it can read that
            // action's output records.
            switch (element.Tag)
            {
                case CounterType ct:
                    variable.CounterType = ct;
                    break;
                case JobStatusInfoType jsi:
                    variable.StatusInfo = jsi;
                    break;
                default:
                    var strPath = variable.DocMetaPath.ToStringWithoutDefault();
                    var actionPath = new ObjectPath(strPath);
                    // The action is looked up by the first node of the path with its default nodes
                    // removed.
                    var action = _document.Actions[strPath.GetFirstNode()];
                    actionPath.Validate(action.OutboundMeta, action.OutboundMeta.Name);
                    variable.ActionMetaPath = actionPath;
                    break;
            }
            actionInFo.Variables.Add(variable);
        }       
    }

    internal class RuntimeActionParameterInfo : NamedBase
    {
        public List<ActionParameterPath> Variables { get; set; } = new List<ActionParameterPath>();
        public bool Hascounters { get; set; }        
    }

    public class ActionParameterPath
    {
        public ObjectPath DocMetaPath { get; set; }
        public ObjectPath? ActionMetaPath { get; set; }
        public int ParameterIndex { get; set; }
        public CounterType CounterType { get; set; }
        public JobStatusInfoType StatusInfo { get; set; }

        /// <summary>
        /// Writes a raw value; counters and job status fields use this overload.
        /// </summary>
        internal void SetValue(object value, IEditableObject paramObject)
        {
            paramObject.SetValue(ParameterIndex, value);
        }

        internal void SetValue(IDataObject processed, IEditableObject paramObject)
        {
            // Resolves the object the action path points to inside the processed record and copies
            // the value at the path's element index. A null path or an unresolved object leaves
            // the parameter unchanged.
            var actionMeta = ActionMetaPath?.GetObject(processed);
            if (actionMeta == null)
                return;

            var value = actionMeta.GetValue(ActionMetaPath.ElementIndex);
            paramObject.SetValue(ParameterIndex, value);
        }
    }
}
