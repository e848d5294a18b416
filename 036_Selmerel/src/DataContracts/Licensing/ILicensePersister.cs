/*
 * Holds the current License and saves or loads it.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts.Licensing;

public interface ILicensePersister
{
    License License { get; set; }
    void Save();
    void Load();
}
