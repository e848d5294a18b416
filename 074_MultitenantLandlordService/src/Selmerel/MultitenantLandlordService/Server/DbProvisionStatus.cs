/*
 * Three provisioning states: in progress, ready or failed.
 */
namespace Selmerel.MultitenantLandlordService.Server;

public enum DbProvisionStatus
{
    Provisioning,
    Ready,
    Failed
}
