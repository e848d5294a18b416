/*
 * Declares no members, so all of its behavior comes from CdcTriggerGenerator.
 */
namespace Selmerel.Core;

class TriggerGeneratorSql(CdcTriggerOptions2 cdc) : CdcTriggerGenerator(cdc)
{
}
