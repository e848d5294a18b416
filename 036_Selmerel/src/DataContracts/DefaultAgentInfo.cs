/*
 * Persisted record of a default agent, mapped to the AiDefaultAgents table through the persistence
 * attributes. The key is flagged as primary and system-generated, and the two timestamps carry
 * create and update flags instead of lengths. The agent's XML sits in a column flagged
 * CompressedXml. String columns start as empty rather than null, matching their NotNull flags.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable(TableName = "AiDefaultAgents")]
public class DefaultAgentInfo
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
    public long Id { get; set; }

    [PersistableColumn(
        Length = 50,
        ColumnFlags = PersistableColumnFlags.NotNull)]
    public DefaultAgentType AgentType { get; set; }

    [PersistableColumn(
        Length = 255,
        ColumnFlags = PersistableColumnFlags.NotNull
    )]
    public string AgentName { get; set; } = string.Empty;

    [PersistableColumn(
        Length = 512,
        ColumnFlags = PersistableColumnFlags.NotNull
    )]
    public string AgentResourcePath { get; set; } = string.Empty;


    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
    public DateTime CreatedAt { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
    public DateTime UpdatedAt { get; set; }
    
    /// <summary>
    /// Xml representation of the agent, stored compressed
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CompressedXml)]
    public string XmlFileData { get; set; } = string.Empty;
}
