/*
 * Approval states, each described by its own name.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts.Server;

public enum Status
{
    [EnumDescription("Approved")]
    Approved,
    [EnumDescription("Pending")]
    Pending,
    [EnumDescription("Rejected")]
    Rejected
}
