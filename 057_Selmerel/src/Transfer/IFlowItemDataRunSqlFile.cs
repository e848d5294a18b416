/*
 * Binds a shared-resource SQL file path to database info and a reference to an action.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public interface IFlowItemDataRunSqlFile : IContainsReferenceToAction, IHasDbInfo
{
    SharedResourceFilePath FilePath { get; set; }
}
