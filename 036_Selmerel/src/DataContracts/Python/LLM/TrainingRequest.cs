/*
 * Bundles the language-model properties, container details and model name for a training call.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts.Python.LLM
{
    public class TrainingRequest
    {
        public ILLMProperties LLMProperties { get; set; }

        public ContainerInfo ContainerInfo { get; set; }

        public string LlmModelName { get; set; }
    }
}
