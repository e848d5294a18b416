/*
 * Queue message carrying a SerializableHttpContext payload together with an async job id, file
 * path, processor list type and prefix.
 */
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.REST.HttpContext;

[Serializable]
public class HttpRequestQueueMessage : QueueMessageWithPayload<SerializableHttpContext>
{
    public long AsyncJobId { get; set; }
    public string FilePath { get; set; }
    public RequestProcessorListType ProcessorListType { get; set; }
    public string Prefix { get; set; }
}
