/*
 * Base class for file actions that need the publishing upload directory. Process returns a
 * directory-not-configured result when that setting is null, empty or whitespace. Otherwise it
 * hands the deserialized HTTP context and the message's file path to the subclass's StartTask.
 */
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Oql.MessageQueue;
using Selmerel.Transfer.Server;

namespace Selmerel.ApiFramework;

public abstract class FileActionProcessorBase : EndpointRequestPreprocessorBase
{
	protected readonly FileSystemProviderPublishingDirectory PubFileProvider;

	protected FileActionProcessorBase(IServerComponentHost host) : base(host)
	{
		// The publishing directory provider is created once per processor instance from the host.
		PubFileProvider = new FileSystemProviderPublishingDirectory(host);
	}

	protected PublishingProperties Properties => ((TransferServer)Host).ServerProfile.PublishingProperties;

	public override async Task<EndpointResult> Process(HttpRequestQueueMessage httpRequestQueueMessage, PreprocessorContext info)
	{
		var result = new EndpointResult();

		if (string.IsNullOrWhiteSpace(Properties.FileUploadSettings.FileUploadDirectory))
		{
			result.SetDirectoryNotConfigured();
			return result;
		}

		// StartTask runs synchronously on the calling thread; Task.FromResult only wraps its
		// result for the async signature.
		return await Task.FromResult(StartTask(httpRequestQueueMessage.GetObject(info.Host), httpRequestQueueMessage.FilePath));
	}

	protected abstract EndpointResult StartTask(SerializableHttpContext context, string filePath);
}
