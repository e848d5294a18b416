/*
 * Reuses SQL Server trigger generation for Azure SQL without changes.
 */
namespace Selmerel.Core;

class TriggerGeneratorAzureSqlServer : TriggerGeneratorSql
{
    public TriggerGeneratorAzureSqlServer(CdcTriggerOptions2 cdc) : base(cdc)
    {
    }
}
