/*
 * Exposes settable database connection info as a DatabaseInfo.
 */
using Selmerel.Core;
using System.Data.Common;

namespace Selmerel.Transfer
{
    public interface IHasDbInfo
    {
        DatabaseInfo DbInfo { get; set; }
    }
}
