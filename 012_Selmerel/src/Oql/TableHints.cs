/*
 * DbTableHints flags combine, as in NOLOCK | ROWLOCK = 3. TableHints holds matching hint names,
 * and HOLDLOCK has a name but no flag.
 */
using System;

namespace Selmerel.Oql
{
    [Flags]
    public enum DbTableHints
    {
        NONE = 0,
        NOLOCK = 1,
        ROWLOCK = 2,
        UPDLOCK = 4,
        READPAST = 8,
        READUNCOMMITTED = 16
    }

    public static class TableHints
    {
        public const string READPAST = "READPAST";
        public const string UPDLOCK = "UPDLOCK";
        public const string HOLDLOCK = "HOLDLOCK";
        public const string NOLOCK = "NOLOCK";
        public const string ROWLOCK = "ROWLOCK";
        public const string READUNCOMMITTED = "READUNCOMMITTED";

    }
}
