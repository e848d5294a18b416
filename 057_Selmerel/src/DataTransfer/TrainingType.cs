/*
 * Where training runs: on serverless infrastructure, or on the local machine.
 */
namespace Selmerel.DataTransfer;

public enum TrainingType
{
    Serverless,
    Local
}
