/*
 * Destination kinds for a database batch: database, Excel or delimited file.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum DbBatchDestinationType
{
    Database,
    Excel,
    Delimited
}
