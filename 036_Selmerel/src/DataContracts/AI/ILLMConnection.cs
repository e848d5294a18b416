/*
 * Supplies what an LLM request needs to connect: encrypted auth token, base URL, organization,
 * default model, API version and provider options.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Selmerel.Core;

namespace Selmerel.DataContracts.AI;

public interface ILLMConnection
{
    EncryptedString AuthToken { get; }
    string BaseUrl { get;  }
    string OrganizationId { get;  }
    string DefaultModelId { get; }
    string ApiVersion { get; }
    Dictionary<string, object> ProviderOptions { get; }
}
