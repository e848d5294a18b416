/*
 * Reports an updated record count for a server and user as a Debug-level ServerActivity event,
 * adding the count, record type and user as name/value items after the base items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Events.BaseEvents;
using Selmerel.Transfer;
using ServerEvent = Selmerel.Events.BaseEvents.ServerEvent;

namespace Selmerel.Events.ServerEvents
{
    public class RecordsCountEvent : ServerEvent
    {
        public override EventType EventType => EventType.ServerActivity;
        /// <summary>
        /// Not set by the constructor; being init-only, only an object initializer can give it a
        /// value, otherwise it keeps the enum's default.
        /// </summary>
        public RecordType RecordType { get; init; }
        public UserInfo UserInfo { get; init; }
        public long UpdatedRecordsCount { get; init; }
        public override EventVerbosity Verbosity { get; set; } = EventVerbosity.Debug;


        [Obsolete("Only for reflection. Do not use.", true)]
        public RecordsCountEvent()
        {
        }

        public RecordsCountEvent(long updatedRecordsCount, string serverName, UserInfo userInfo)
            : base(serverName)
        {
            UpdatedRecordsCount = updatedRecordsCount;
            UserInfo = userInfo;
            TenantName = serverName;
        }

        /// <summary>
        /// Items follow the base items in the order count, record type, user.
        /// </summary>
        public override IEnumerable<(string Name, string Value)> GetEventDataItems() => base.GetEventDataItems().Concat(new[]
           {
                Item(UpdatedRecordsCount, nameof(UpdatedRecordsCount)),
                Item(RecordType, nameof(RecordType)),
                Item(UserInfo, nameof(UserInfo))
            });
    }
}
