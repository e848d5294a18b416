/*
 * Internal contract for a settable log data path string.
 */
namespace Selmerel.Transfer.Server;

internal interface ILogDataProvider
{
    public string LogDataPath { get; set; }
}
