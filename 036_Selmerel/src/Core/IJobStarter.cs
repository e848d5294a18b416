/*
 * Starts a job for a document under a name and monitors it, with options that may be omitted.
 */
namespace Selmerel.Core;

public interface IJobStarter
{
    void StartAndMonitorJob(object document, string name, JobOptions options = null);
}
