/*
 * Lists the database infos in use and replaces them through a map collection.
 */
namespace Selmerel.Core;

public interface ISupportsReplaceDbInfo
{
    DatabaseInfo[] GetDbInfos();

    void ReplaceDbInfos(DatabaseInfoMapCollection maps);
}
