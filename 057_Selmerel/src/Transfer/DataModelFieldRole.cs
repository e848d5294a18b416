/*
 * Roles a data model field can take, such as timestamps, keys, audit or tracking.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer;

[Serializable]
public enum DataModelFieldRole
{
    /// <summary>
    /// Unknown is 0, so it is the default, and it displays as None.
    /// </summary>
    [EnumDescription("None")]
    Unknown = 0,
    CreateDtTm,
    UpdateDtTm,
    CdcAudit,
    TxnDate,
    SourceSystem,
    SourceSystemPrimaryKey,
    SurrogateKey,
    Audit,
    Dimension,
    Attribute,
    DateKey,
    Dummy,
    Key,
    Tracking
}
