/*
 * Licensed product edition; DataIntegrator is 0, the default.
 */
namespace Selmerel.Core;

public enum LicenseProductEdition
{
    DataIntegrator,
    ReportMiner,
    Edi,
    Dwa,
    Server,
}
