/*
 * Maps a bot assistant to the BotAssistant table and pairs it with a filter class on the same
 * table, whose filter properties all use equality. The entity's Id is the system-generated primary
 * key. The rest of the entity holds the assistant name, artifact path, app credentials, bot type
 * and channel.
 */
using Selmerel.Core;
using System;

namespace Selmerel.DataContracts
{
    [Serializable]
    [PersistableTable(TableName = "BotAssistant")]
    public class BotAssistant
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
        public long Id { get; set; }

        [PersistableColumn]
        public string AssistantName { get; set; } = string.Empty;

        [PersistableColumn]
        public string ArtifactPath { get; set; }

        [PersistableColumn]
        public string AppId { get; set; }

        [PersistableColumn]
        public string AppPassword { get; set; }

        /// <summary>
        /// New entities default to CustomBot, while the filter below defaults BotType to ProdBot,
        /// so a filter left unchanged asks for a different bot type than a fresh entity holds.
        /// </summary>
        [PersistableColumn]
        public BotType BotType { get; set; } = BotType.CustomBot;

        /// <summary>
        /// BotChannel carries only a filter-column attribute here, not PersistableColumn, unlike
        /// the other entity properties.
        /// </summary>
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public BotChannelEnum BotChannel { get; set; }

        /// <summary>
        /// Sets the identity, artifact path, app credentials and name; BotType keeps its CustomBot
        /// default and BotChannel its enum default value.
        /// </summary>
        public BotAssistant(long id, string artifactPath, string appId, string appPassword, string assistantName)
        {
            Id = id;
            ArtifactPath = artifactPath;
            AppId = appId;
            AppPassword = appPassword;
            AssistantName = assistantName;
        }

        public BotAssistant()
        {
        }
    }

    [PersistableTable(TableName = "BotAssistant")]
    public class BotAssistantFilter : PersistableFilterBase
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.SystemGenerated)]
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long Id { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string AssistantName { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string ArtifactPath { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string AppId { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public BotType BotType { get; set; } = BotType.ProdBot;

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public BotChannelEnum BotChannel { get; set; }
    }
}
