/*
 * Generates prompts with a set of LLMs and tries each prompt on other LLMs against configured test
 * cases. The constructor builds a validator client, and Initialize builds one client for each
 * configured generator and execution LLM, all sharing the given cancellation source. Start walks
 * the generators in order. For each one it records an LlmInfo in ExecutionInfo, asks that
 * generator for a prompt, and runs every test case on every execution LLM. Each result is stored
 * on the prompt's TestCaseInfo, and every call is awaited one after another.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.DataTransfer.AIFeatures;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;

namespace Selmerel.Transfer.AiAgent
{
    public class PromptGenerator
    {
        private PromptGeneratorConfig Configuration { get; }
        private CancellationTokenSource CancellationTokenSource { get; }
        private LlmClient ValidatorLlm { get; }
        private List<LlmClient> GeneratorLlms { get; } = new();
        private List<LlmClient> ExecutionLlms { get; } = new();

        /// <summary>
        /// Results accumulate here across calls, so a second Start appends to the same
        /// ExecutionLlms list rather than starting fresh.
        /// </summary>
        public PromptGeneratorExecutionInfo ExecutionInfo { get; set; } = new() { Name = "Generated Prompts" };

        public PromptGenerator(PromptGeneratorConfig config, CancellationTokenSource tokenSource)
        {
            Configuration = config;
            // This must be set before the GetLlm calls below, because GetLlm falls back to this
            // source when no token source is passed.
            CancellationTokenSource = tokenSource;
            ValidatorLlm = GetLlm(config.PromptValidationSettings.ValidationLlm);
            Initialize();
        }

        private void Initialize()
        {
            foreach (var config in Configuration.PromptBuilder.GeneratorLlms)
            {
                GeneratorLlms.Add(GetLlm(config));
            }

            foreach (var config in Configuration.PromptExecutionSettings.ExecutionLlms)
            {
                ExecutionLlms.Add(GetLlm(config));
            }
        }

        public async Task<PromptGeneratorExecutionInfo> Start()
        {
            foreach (var generatorLlm in GeneratorLlms)
            {
                // Matches the client back to its configuration by name; if two configurations
                // share a name, FirstOrDefault picks the first for both.
                var llmInfo = new LlmInfo
                {
                    Name = generatorLlm.Name,
                    config = Configuration.PromptBuilder.GeneratorLlms.FirstOrDefault(llmConfig => llmConfig.Name == generatorLlm.Name)
                };

                ExecutionInfo.ExecutionLlms.Add(llmInfo);
                
                var prompt = await GeneratePrompt(generatorLlm);

                llmInfo.GeneratedPrompts.Add(prompt);

                foreach (var executionLlm in ExecutionLlms)
                {
                    foreach (var testCase in Configuration.PromptValidationSettings.TestCases)
                    {
                        // The returned result can be dropped because RunTestCase already adds it
                        // to prompt.TestCaseInfo, which llmInfo reaches through GeneratedPrompts.
                        var _ = await RunTestCase(prompt, executionLlm, testCase);
                    }
                }
            }

            return ExecutionInfo;
        }

        /// <summary>
        /// index affects only the prompt name: 0 gives "Prompt" and 3 gives "Prompt_3". Start
        /// always passes the default 0.
        /// </summary>
        private async Task<Prompt> GeneratePrompt(LlmClient generatorLlm, int index = 0)
        {
            var name = "Prompt";

            if (index > 0)
            {
                name = $"Prompt_{index}";
            }

            var prompt = new Prompt
            {
                Name = name,
                PromptText = await generatorLlm.GetCompletionAsync(Configuration.PromptBuilder.Prompt)
            };

            return prompt;
        }


        private async Task<TestCaseResult> RunTestCase(Prompt prompt, LlmClient executingLlm,
            ValidationTestCase testCase)
        {
            // inputs stays empty, so the generated prompt text is resolved as a template with no
            // parameter values supplied.
            var inputs = new Dictionary<string, string>();

            var input = PreparePrompt(prompt.PromptText, inputs);

            var testCaseResult = new TestCaseResult
            {
                Name = testCase.Name,
                Input = input,
                Result = await executingLlm.GetCompletionAsync(input),
                ExpectedResult = testCase.ExpectedOutput
            };

            prompt.TestCaseInfo.Add(testCaseResult);

            return testCaseResult;
        }

        private string PreparePrompt(string template, IReadOnlyDictionary<string, string> inputs)
        {
            var templateObj = AiTemplate.FromText("template", template);

            return templateObj.Resolve(inputs);
        }

        private async void ValidatePrompt(TestCaseResult result)
        {
            var input = string.Empty;
            
          await ValidatorLlm.GetCompletionAsync(input);
          
          result.Passed = TestCaseState.Passed;
        }

        /// <summary>
        /// Only llmConfig.Name reaches the factory; the provider and model are fixed here, so every
        /// client is created as OpenAi with "gpt-4o".
        /// </summary>
        private LlmClient GetLlm(LlmConfig llmConfig, CancellationTokenSource? tokenSource = null)
        {
            var factory = new LlmClientFactory(tokenSource ?? CancellationTokenSource);
            return factory.CreateClient(llmConfig.Name, AiProviderType.OpenAi, "gpt-4o");
        }
    }
}
