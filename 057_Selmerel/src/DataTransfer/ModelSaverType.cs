/*
 * Where a model saver stores its output: locally or in the cloud.
 */
namespace Selmerel.DataTransfer;

public enum ModelSaverType
{
    Local,
    Cloud
}
