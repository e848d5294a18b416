/*
 * Splits text into chunks by sending the split options to the host's proxy and deserializing its
 * JSON reply into a string array. The call blocks on the proxy result, and semantic splitting also
 * sends a bearer API key taken from a shared connection.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.PythonServer;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Newtonsoft.Json;
using SplitOptions = Selmerel.DataContracts.PythonServer.SplitOptions;

namespace Selmerel.Transfer
{
	public class TextSplitter : ITextSplitter
	{
		public string[] SplitText(SplitTextOptions options, string text, CancellationToken cancellationToken, IFlowRuntimeContext context)
		{
			var request = new SplitTextRequest
			{
				SplitOptions = new SplitOptions
				{
					Text = text,
					ChunkSize = options.ChunkSize,
					ChunkOverlap = options.ChunkOverlap,
					SplitMethod = options.SplitMethod.GetDescription(),
					Separator = options.Separator,
					ListOfSeparators = options.ListOfSeparators,
					NumberOfChunks = options.NumberOfChunks,
					TokensPerChunk = options.TokensPerChunk,
				}
			};

			try
			{
				// Headers are built inside the try, so a missing API key is also rethrown as a
				// CPException that carries only the message.
				var headers = ConfigureHeaders(options, context);
				var response = context.Host.ProxyAsync.SplitText(request, cancellationToken, headers).Result;
				var result = JsonConvert.DeserializeObject<string[]>(response);

				// A JSON null reply gives an empty array instead of null.
				return result ?? Array.Empty<string>();
			}
			catch (Exception e)
			{
				throw new CPException("Request failed: " + e.Message);
			}
		}

		public Dictionary<string, string> ConfigureHeaders(SplitTextOptions options, IFlowRuntimeContext context)
		{
			// Only semantic splitting needs credentials; other methods send no headers.
			if (options.SplitMethod != SplitMethod.SemanticSplitting)
			{
				return null;
			}

			var llmGateway = CloudActionExtractor.GetCloudAction(context, options.SplitterSharedConnection);
			var apiKey = llmGateway.AuthenticationInfo.ApiKeyValue.Value;

			if (string.IsNullOrWhiteSpace(apiKey))
			{
				throw new Exception(Localizable.Messages.AccessTokenNotFound.Text);
			}

			return new Dictionary<string, string>
			{
				{ "ApiKey", "Bearer " + apiKey },
			};
		}
	}
}
