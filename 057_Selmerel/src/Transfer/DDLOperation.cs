/*
 * DDL operations, where DROP_CREATE is the default value 0.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum DDLOperation
{
    DROP_CREATE,
    CREATE_IF,
    CREATE,
    DROP,
    ALTER,
    RENAME
}
