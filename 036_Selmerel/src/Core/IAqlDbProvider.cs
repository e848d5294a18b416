/*
 * Database provider exposing settable AQL properties alongside driver settings.
 */
namespace Selmerel.Core;

public interface IAqlDbProvider:IDbProvider,IDbDriverSetting
{
    AqlProperties AqlProperties { get; set; }

}
