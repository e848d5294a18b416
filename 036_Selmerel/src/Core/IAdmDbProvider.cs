/*
 * Provider giving model info and starting validation that returns a long.
 */
namespace Selmerel.Core;

public interface IAdmDbProvider : ISupportsInternalDataModel
{
    IDataModelInfo GetDataModelInfo(DatabaseInfo dbInfo);
    long StartDataValidation(DatabaseInfo dbInfo, object validationOptions);

}
