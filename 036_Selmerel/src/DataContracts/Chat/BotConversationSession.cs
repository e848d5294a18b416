/*
 * Persisted record of a bot conversation, keyed by SessionId. It holds the ConversationId,
 * channel, status, user and app identifiers, plus audit columns whose flags mark them as create
 * and update timestamps and users. The filter selects sessions from this table by equality on
 * conversation id, channel, status and IsActive.
 */
using Selmerel.Core;
using System;

namespace Selmerel.DataContracts.Chat
{
    [Serializable]
    [PersistableTable]
    public class BotConversationSession
    {
        /// <summary>
        /// Required and limited to 512 characters, which is wider than the 100-character UserId and
        /// AppId columns.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull, Length = 512)]
        public string ConversationId { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.Guid)]
        public Guid SessionId { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public BotChannel Channel { get; set; }

        [PersistableColumn(Length = 100)]
        public string UserId { get; set; }

        [PersistableColumn(Length = 100)]
        public string AppId { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public AiSessionStatus Status { get; set; }

        public bool IsActive { get; set; } = true;

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
        public DateTime CreateDtTm { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
        public DateTime UpdateDtTm { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreatedBy)]
        public string CreatedBy { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdatedBy)]
        public string UpdatedBy { get; set; }
    }

    [PersistableTable("BotConversationSession")]
    public class BotConversationSessionFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string ConversationId { get; set; }

        /// <summary>
        /// BotChannel and AiSessionStatus are value types, so these filter members always hold a
        /// value, which is the enum's default when unset.
        /// </summary>
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public BotChannel Channel { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public AiSessionStatus Status { get; set; }

        /// <summary>
        /// Defaults to true, so a new filter carries IsActive = true unless the caller sets it to
        /// false.
        /// </summary>
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public bool IsActive { get; set; } = true;
    }
}
