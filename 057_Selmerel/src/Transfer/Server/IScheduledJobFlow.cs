/*
 * Internal contract exposing a flow's job parameters read-only.
 */
namespace Selmerel.Transfer.Server
{
    internal interface IScheduledJobFlow
    {
        FlowDocumentParameterInfo JobParameters { get; }
    }
}
