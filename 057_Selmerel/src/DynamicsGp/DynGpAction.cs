/*
 * Lists the DynGp action kinds: record create, update, delete, query and lookup, plus creating or
 * removing a transaction.
 */
using System;

namespace Selmerel.DynamicsGp;

[Serializable]
public enum DynGpAction
{
    Create,
    Update,
    Delete,
    Query,
    Lookup,
    CreateTransaction,
    RemoveTransaction
}
