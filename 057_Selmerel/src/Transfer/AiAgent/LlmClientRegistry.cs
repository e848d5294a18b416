/*
 * Keeps LlmClient instances in a dictionary keyed by name. Unless built for verification, it first
 * creates one client per LlmClientType through the factory. It then adds clients from the cluster
 * configurations of the tenant or the current server, and these replace core clients that have the
 * same name. A name with no entry falls back to the CompletionLlm client.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.DataTransfer.AIFeatures;
using Betalgo.Ranul.OpenAI.Interfaces;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Python.Runtime;

namespace Selmerel.Transfer.AiAgent;

public class LlmClientRegistry
{
    private readonly LlmClientFactory _factory;
    private readonly Dictionary<string, LlmClient> _clients = new();

    public LlmClientRegistry(CancellationTokenSource cancellationTokenSource, bool forVerification = false)
    {
        CancellationTokenSource = cancellationTokenSource;
        _factory = new LlmClientFactory(cancellationTokenSource);

        // With forVerification the dictionary starts empty, so GetClient throws until a client
        // named "CompletionLlm" or the requested name is registered.
        if (!forVerification)
        {
            InitializeCoreClients();
        }
    }

    /// <summary>
    /// Setting this property does not change the source that _factory captured in the constructor.
    /// </summary>
    public CancellationTokenSource CancellationTokenSource { get; set; }

    public LlmClient CompletionClient => GetClient(LlmClientType.CompletionLlm);
    public LlmClient ClassificationClient => GetClient(LlmClientType.ClassificationLlm);
    public LlmClient ThinkingClient => GetClient(LlmClientType.ThinkingLlm);
    public LlmClient GenerationClient => GetClient(LlmClientType.GenerationLlm);
    public LlmClient SummarizationClient => GetClient(LlmClientType.SummarizationLlm);
    public LlmClient OcrClient => GetClient(LlmClientType.OcrLlm);
    public LlmClient CodingClient => GetClient(LlmClientType.CodingLlm);

    public LlmClient GetClient(LlmClientType type) => GetClient(type.ToString());

    public LlmClient GetClient(string name)
    {
        if (_clients.TryGetValue(name, out var client))
            return client;

        // An unknown name returns the completion client instead of failing; it throws only when
        // that client is missing as well.
        if (!_clients.TryGetValue(LlmClientType.CompletionLlm.ToString(), out var defaultClient))
            throw new InvalidOperationException("Completion client not initialized");

        return defaultClient;
    }

    public LlmClient GetClient(LlmModel llmModel)
    {
        var client = GetClient(llmModel.Name);
        // The parameters are written into the shared options of the returned client. When the name
        // fell back, that is the completion client, and every later user of it gets the same
        // parameters.
        client.UpdateParameters(llmModel.Parameters);

        return client;
    }

    // For registering custom clients from cluster configs
    public void RegisterClient(string name, LlmClient client)
    {
        // Overwrites any existing client with the same name.
        _clients[name] = client;
    }

    // For registering from configuration
    public void RegisterClient(string name, AiProviderType provider, string model, double temperature = 0.3)
    {
        var client = _factory.CreateClient(name, provider, model, temperature);
        RegisterClient(name, client);
    }

    public bool HasClient(string name) => _clients.ContainsKey(name);

    public IEnumerable<string> GetClientNames() => _clients.Keys;

    private void InitializeCoreClients()
    {
        foreach (var type in Enum.GetValues<LlmClientType>())
        {
            // Only the name is passed, so a type without its own configuration gets OpenAi, gpt-4o
            // and temperature 0.3.
            var client = _factory.CreateClient(type.ToString());
            _clients[type.ToString()] = client;
        }

        // Load cluster-specific clients from configuration
        var clusterConfigs = GetClusterConfigurations();
        if (clusterConfigs != null)
        {
            foreach (var config in clusterConfigs)
            {
                // There is no blank-text check here; null, empty or unknown provider text fails
                // TryParse and becomes OpenAi.
                var provider = ParseProvider(config.SelectedProvider);
                // The cluster model is only the default: the factory looks up config.Name again in
                // the global configurations, and a match there takes precedence.
                var client = _factory.CreateClient(config.Name, provider, config.SelectedModel);
                _clients[config.Name] = client;
            }
        }
    }

    private static AiProviderType ParseProvider(string providerText)
    {
        return Enum.TryParse<AiProviderType>(providerText, out var provider)
            ? provider
            : AiProviderType.OpenAi;
    }

    private IEnumerable<LlmConfiguration>? GetClusterConfigurations()
    {
        // Uses the configurations of the current tenant's instance when they exist, and otherwise
        // those of the current server.
        var config = JaldaLinContext.GetInstance(TenantContext.TenantName)?.GeneralConfigurations ??
                     JaldaLinContext.Client.Servers.Current?.GeneralConfigurations;
        return config?.LlmConfigurations;
    }
}
