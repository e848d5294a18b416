/*
 * Client-side cache returning data model info for a database.
 */
namespace Selmerel.Core;

public interface IAdemClientModelInfoCache: IAppContextComponent
{
    IDataModelInfo GetModelInfo(DatabaseInfo dbInfo);
}
