/*
 * Describes an equality query over the AiSessionInfo table. Each property names the column it
 * matches. SessionType and AgentType are nullable here, unlike on the entity, so they can be left
 * unset. Id is a non-nullable Guid flagged SystemGenerated rather than PrimaryKey.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable("AiSessionInfo")]
public class AiSessionInfoFilter : PersistableFilterBase
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.SystemGenerated)]
    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public Guid Id { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string? User { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string? AgentName { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public Guid? ClientId { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public string? Status { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public AiSessionType? SessionType { get; set; }

    [PersistableFilterColumn(Operator = FilterOperator.Equal)]
    public AiAgentType? AgentType { get; set; }
}
