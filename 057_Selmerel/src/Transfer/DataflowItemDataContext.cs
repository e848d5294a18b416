/*
 * Defines the flow action that exposes job context values (job name, ids, server, user and dropped
 * file path) and email event fields as named parameters. The item's Meta is built lazily from its
 * parameters, filling in the default set of 17 when the list is empty. That Meta is cached until
 * the action is modified or renamed. At run time ContextProcessor builds a CDataObject from that
 * Meta. It fills the object from the job's monitoring info through BuildContextDataObject or, when
 * there is no monitoring info, from the parameters' own current values.
 */
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Newtonsoft.Json;
using NJsonSchema.Generation;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    [DebuggerTypeProxy(typeof(ParameterBaseDebugView))]
    [FlowTemplateName("ContextInfo")]
    public class DataflowItemDataContext : DataflowItemDataValuesBase
    {
        /// <summary>
        /// Cached meta; null means it is rebuilt on the next read of Meta.
        /// </summary>
        private MetaObject MetaObject { get; set; }

        public override IMetaObject Meta
        {
            get
            {
                if (MetaObject == null)
                    BuildMetaObject();

                return MetaObject;
            }
        }

        public override void ActionModified(DesignerContext context)
        {
            // Clearing the cache makes the next Meta read rebuild it from the current parameters.
            MetaObject = null;
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            // The name is passed to GetParameterMeta, so the cached meta is dropped to be rebuilt
            // under the new name.
            MetaObject = null;
        }

        private void BuildMetaObject()
        {
            // An empty list is seeded with the defaults, so reading Meta can also change
            // Parameters; a non-empty list is used as it is, even if it lacks some defaults.
            if (Parameters.Count == 0)
                Parameters.AddRange(GetParametersObject());

            MetaObject = FlowDocumentParameterInfo.GetParameterMeta(Name, Parameters);
        }

        /// <summary>
        /// Returns a new list on each call: six job entries, then eleven email fields. All of them
        /// are String except JobId, ScheduledJobId and SequenceNum, which are Integer, and SentOn,
        /// which is Date.
        /// </summary>
        public static ParameterInfoList GetParametersObject()
        {
            var parameters = new ParameterInfoList();
            Add(ParameterConstants.Name);
            Add(ParameterConstants.JobId, DataType.Integer);
            Add(ParameterConstants.ScheduledJobId, DataType.Integer);
            Add(ParameterConstants.ServerName);
            Add(ParameterConstants.UserName);
            Add(ParameterConstants.DroppedFilePath);
            Add(nameof(EmailEventArgs.BodyType));
            Add(nameof(EmailEventArgs.SequenceNum), DataType.Integer);
            Add(nameof(EmailEventArgs.SentOn), DataType.Date);
            Add(nameof(EmailEventArgs.MessageId));
            Add(nameof(EmailEventArgs.UniqueId));
            Add(nameof(EmailEventArgs.From));
            Add(nameof(EmailEventArgs.To));
            Add(nameof(EmailEventArgs.Cc));
            Add(nameof(EmailEventArgs.Subject));
            Add(nameof(EmailEventArgs.Body));
            Add(nameof(EmailEventArgs.Headers));
            return parameters;

            // Local helper that appends to the list captured above; the type defaults to String.
            void Add(string name, DataType dataType = DataType.String)
            {
                var p = new ParameterInfoSingleValue()
                {
                    Name = name,
                    DataType = dataType
                };
                parameters.Add(p);
            }
        }

        /// <summary>
        /// Writes the job values into data, then, when an item is given, copies each of twelve
        /// email names from that item's parameters; a name the item has no parameter for is
        /// skipped, so SubmissionId, absent from the default list, is written only if the item has
        /// such a parameter.
        /// </summary>
        public static void BuildContextDataObject(IJobMonitoringInfo info, CDataObject data, DataflowItemDataValuesBase itemData = null)
        {
            void SetValueFromParameterIfExists(DataflowItemDataValuesBase b, string parameterName)
            {
                if (b.Parameters.Contains(parameterName))
                {
                    data.SetValue(parameterName, b.Parameters[parameterName].GetCurrentValue());
                }
            }

            // With no monitoring info nothing is written, including the email values.
            if (info == null)
                return;

            data.SetValue(ParameterConstants.Name, info.Name);
            data.SetValue(ParameterConstants.JobId, info.Id);
            data.SetValue(ParameterConstants.ScheduledJobId, info.ScheduledTaskId);
            data.SetValue(ParameterConstants.ServerName, info.ServerName);

            // UserName is left unset when there is no user info.
            if (info.UserInfo != null)
                data.SetValue(ParameterConstants.UserName, info.UserInfo.FullUserName);

            data.SetValue(ParameterConstants.DroppedFilePath, info.DroppedFilePath);

            if (itemData != null)
            {
                SetValueFromParameterIfExists(itemData, nameof(EmailEventArgs.SubmissionId));
                SetValueFromParameterIfExists(itemData, nameof(EmailEventArgs.BodyType));
                SetValueFromParameterIfExists(itemData, nameof(EmailEventArgs.SequenceNum));
                SetValueFromParameterIfExists(itemData, nameof(EmailEventArgs.SentOn));
                SetValueFromParameterIfExists(itemData, nameof(EmailEventArgs.MessageId));
                SetValueFromParameterIfExists(itemData, nameof(EmailEventArgs.UniqueId));
                SetValueFromParameterIfExists(itemData, nameof(EmailEventArgs.From));
                SetValueFromParameterIfExists(itemData, nameof(EmailEventArgs.To));
                SetValueFromParameterIfExists(itemData, nameof(EmailEventArgs.Cc));
                SetValueFromParameterIfExists(itemData, nameof(EmailEventArgs.Subject));
                SetValueFromParameterIfExists(itemData, nameof(EmailEventArgs.Body));
                SetValueFromParameterIfExists(itemData, nameof(EmailEventArgs.Headers));
            }
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new ContextProcessor(context, this);
        }
    }

    internal class ContextProcessor : ParameterProcessorBase
    {
        public ContextProcessor(DataflowRuntimeContext context, DataflowItemDataContext itemData) : base(context, itemData)
        {
            BuildDataObject(context, itemData);
        }

        protected override void BuildDataObject(DataflowRuntimeContext context, DataflowItemDataValuesBase itemData)
        {
            // Reading itemData.Meta here can trigger the lazy meta build, which may seed the
            // default parameters.
            Data = new CDataObject(itemData.Meta);
            var data = Data;

            // A null context also takes the else branch; a MonitoringInfo that is not an
            // IJobMonitoringInfo becomes null in the cast, and BuildContextDataObject then writes
            // no values.
            if (context?.MonitoringInfo is { } info)
            {
                DataflowItemDataContext.BuildContextDataObject(info as IJobMonitoringInfo, data, itemData);
            }
            else
            {
                // Each parameter's stored current value is copied under its own name, null values
                // included.
                foreach (var parameter in itemData.Parameters)
                {
                    Data.SetValue(parameter.Name, parameter.GetCurrentValue());
                }
            }
        }
    }
}
