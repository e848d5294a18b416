/*
 * A persisted event subscriber, which links an event listener by id to a flow file. It carries MQ,
 * storage and error-handler settings, transaction options and a concurrency limit. The listener
 * file path and the polling interval are not stored. ToString and DisplayDetails give a localized
 * one-line summary.
 */
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    [Serializable]
    [PersistableTable(TableName = "EventSubscriber")]
    public class EventSubscriber : PersistableTableBase
    {
        public long EventListenerId { get; set; }

        /// <summary>
        /// EventListenerFilePath is not stored, so it is empty after loading unless it is filled in
        /// separately.
        /// </summary>
        [PersistableColumnIgnore]
        public string EventListenerFilePath { get; set; }

        public EventSubscriberType SubscriberType { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public string FlowFilePath { get; set; } = null!;

        public string ParameterInfo { get; set; } = null!;

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public MqInfo MqInfo { get; set; } = null!;

        [PersistableColumn(EnumStorage = EnumStorage.Name)]
        public EventStorateType StorageType { get; set; }

        public string ErrorHandlerAction { get; set; } = null!;

        public bool UseDistributedTransaction { get; set; }
        
        public int MaxConcurrentTransactions { get; set; }

        /// <summary>
        /// PollingIntervalSeconds is not stored and starts at 5 on every new instance.
        /// </summary>
        [PersistableColumnIgnore]
        public int PollingIntervalSeconds { get; set; } = 5;

        public DateTime LastStatusUpdate { get; set; }

        [PersistableColumnIgnore]
        public string DisplayDetails => ToString();

        /// <summary>
        /// The localized format receives Id, EventListenerId, FlowFilePath and IsActive as
        /// placeholders 0 to 3.
        /// </summary>
        public override string ToString() =>
            string.Format(
                Strings.IdP0ListenerIdP1FilePathP2ActiveP3
                , Id, EventListenerId, FlowFilePath, IsActive);
    }
}
