/*
 * Chooses between all transactions and rejected ones only, where All is the default value 0.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer;

[Serializable]
public enum AckTransactionStatus
{
    All,
    RejectedOnly
}
