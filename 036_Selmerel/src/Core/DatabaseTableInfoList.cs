/*
 * A TableInfoList that also carries a DatabaseInfo object.
 */
namespace Selmerel.Core;

public class DatabaseTableInfoList : TableInfoList
{
    public DatabaseInfo DbInfo { get; set; }
}
