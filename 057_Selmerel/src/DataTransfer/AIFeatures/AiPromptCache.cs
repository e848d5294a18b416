/*
 * Base for AI prompt caches. It loads prompt definitions by name and records when each name was
 * last requested, while subclasses supply result storage through TryGetResult and SetResult.
 * Prompts come from the prompt info manager when the server's license package is QA or
 * experimental, and from embedded resources otherwise. Either way, they are then deserialized from
 * XML into AiPrompt.
 */
using System;
using Selmerel.Core;
using System.Threading;
using Selmerel.Transfer.Server;
using System.Collections.Concurrent;

namespace Selmerel.DataTransfer.AIFeatures
{
    public class ResultCacheItem
    {
        public string Tag { get; set; }
        public string Result { get; set; }
    }

    public abstract class AiPromptCache : DisposableBase
    {
        private readonly TransferServer _server;
        private readonly AiPromptsInfoManager _aiPromptsInfoManager;
        protected readonly ConcurrentDictionary<string, AiPrompt> _promptCache = new();
        protected readonly ConcurrentDictionary<string, DateTime> _lastAccessTimes = new();
        protected Timer CacheExpirationTimer;

        protected AiPromptCache(ICreatesConnection server)
        {
            // Any host that is not a TransferServer leaves _server null, which makes Load fall
            // back to the resources.
            _server = server as TransferServer;
            _aiPromptsInfoManager = new(server);
        }

        public abstract bool TryGetResult(string key, out ResultCacheItem result);
        public abstract void SetResult(string key, ResultCacheItem result);

        public AiPrompt Get(string name)
        {
            var prompt = Load(name);
            // Recorded in UTC after loading, so a failed load leaves the access time unchanged.
            _lastAccessTimes[name] = DateTime.UtcNow;
            return prompt;
        }

        private AiPrompt Load(string name)
        {
            var result = _server?.LicenseManager.CurrentPackage.IsQaOrExperimental == true ?
             _aiPromptsInfoManager.GetPromptByName(name)
             : AIPromptInfo.GetAiPromptFromResx(name);

            return result.PromptXmlInfo.XmlToClassObject<AiPrompt>();
        }
    }
}
