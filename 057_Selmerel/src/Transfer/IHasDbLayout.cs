/*
 * Named layout holder with database info, a settable TableInfo and a read-only DbLayout.
 */
using Selmerel.Core;
using System.Collections.Concurrent;

namespace Selmerel.Transfer
{
    public interface IHasDbLayout : IHasLayout, INamed, IHasDbInfo
    {
        TableInfo TableInfo { get; set; }

        DbLayout DbLayout { get; }
    }
}
