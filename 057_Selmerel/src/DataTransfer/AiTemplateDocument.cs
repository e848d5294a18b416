/*
 * Holds an editable AI prompt template and a workspace for trying out prompts. The workspace is a
 * PromptTemplate that is created when first needed and collects prompt versions, LLM entries, test
 * messages, tool names and evaluation results. Most mutating methods first clone the affected
 * object through XML serialization, then change the live object, then pass the snapshot and the
 * live object to NotifyObservers in an AiTemplateDocumentTransaction. Evaluation runs in two
 * concurrent phases. First, Python test code resolves each version and test pair into a prompt
 * text; then each resolved prompt goes to each chosen LLM and is scored by a Python script. The
 * scores are grouped per LLM and version, averaged, and stored through AddEvaluation.
 */
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.AiAgent.Utils;
using Selmerel.Transfer.PromptBuilder;
using Newtonsoft.Json;
using Selmerel.DataTransfer.AIFeatures;
using Python.Runtime;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Prompt = Selmerel.Transfer.AiAgent.Prompt;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.DataTransfer;

/// <summary>
/// State is split across two objects. Template holds the text, LLM and tools in use.
/// CurrentPromptTemplate is the workspace, and many methods create it when it is null.
/// </summary>
public class AiTemplateDocument : ObservedDocument, IHasTemplateText, IProvidesDocumentDescription
{
    /// <summary>
    /// Backing cache for AvailableTools. It stays null until the getter first runs and is only ever
    /// assigned inside that getter.
    /// </summary>
    private List<FunctionDefinition> _availableTools;
    public override string Name
    {
        get => base.Name;
        set
        {
            // Template.Name is written before the base name, so the template and the document keep
            // the same name.
            Template.Name = value;
            base.Name = value;
        }
    }

    /// <summary>
    /// Always reports Template, and the setter discards any value; because the property is virtual,
    /// a subclass can return another value.
    /// </summary>
    public virtual AiTemplateType TemplateType { get => AiTemplateType.Template; set { } }
    public PromptTemplate CurrentPromptTemplate { get; set; }
    
    /// <summary>
    /// Starts as a template named "Template" built from empty text; the constructors then change
    /// only its SystemPrompt.
    /// </summary>
    public AiTemplate Template { get; set; } = AiTemplate.FromText("Template", "");
    public PromptGeneratorConfig PromptBuilderSettings { get; set; } = new PromptGeneratorConfig();
    /// <summary>
    /// Both constructors replace this initial instance through BuildTestGeneratedPrompt.
    /// </summary>
    public PromptGeneratorExecutionInfo GeneratedPrompts { get; set; } = new PromptGeneratorExecutionInfo();


    /// <summary>
    /// Puts the given system prompt on the default Template and seeds GeneratedPrompts with sample
    /// data.
    /// </summary>
    public AiTemplateDocument(string systemPrompt)
    {
        Template.SystemPrompt = systemPrompt;
        BuildTestGeneratedPrompt();
    }

    /// <summary>
    /// Same as the string constructor, but uses AiTemplate.DefaultSystemTemplateText as the system
    /// prompt.
    /// </summary>
    public AiTemplateDocument()
    {
        Template.SystemPrompt = AiTemplate.DefaultSystemTemplateText;
        BuildTestGeneratedPrompt();
    }

    /// <summary>
    /// Builds a fixed sample execution record and assigns it to GeneratedPrompts: one generation
    /// holding one LLM entry, which holds two named, empty prompts.
    /// </summary>
    private void BuildTestGeneratedPrompt()
    {
        PromptGeneratorExecutionInfo generatedPrompts = new PromptGeneratorExecutionInfo { Name = "Generation " };
        LlmInfo llm1 = new LlmInfo() { Name = "GPT-4" ,config  = new LlmConfig() { Name = "GPT-4"} };
        Prompt p1 = new Prompt { Name = "Prompt 1" };
        Prompt p2 = new Prompt { Name = "Prompt 2" };

        // Add the prompts to llm1's GeneratedPrompts
        llm1.GeneratedPrompts.Add(p1);
        llm1.GeneratedPrompts.Add(p2);

        // Add llm1 to the execution LLMs
        generatedPrompts.ExecutionLlms.Add(llm1);

        // Overwrites the name set in the initializer, so the final name is "Generation" without
        // the trailing space.
        generatedPrompts.Name = "Generation";
        // Assign the generated prompts to GeneratedPrompts
        GeneratedPrompts = generatedPrompts;
    }


    /// <summary>
    /// Tells the base class which transaction class this document works with.
    /// </summary>
    protected override Type DocumentTransactionType => typeof(AiTemplateDocumentTransaction);

    /// <summary>
    /// Reports that the template text of this document type must not be empty.
    /// </summary>
    public bool CanTemplateBeEmpty => false;

    /// <summary>
    /// Kept out of XML serialization; the list is built on demand from a dummy agent session
    /// instead of being stored.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public List<FunctionDefinition> AvailableTools
    {
        get
        {
            if (_availableTools == null)
            {
                var session = AiAgentSession.BuildDummySession();
                // .Result blocks the calling thread until the async lookup finishes, so the first
                // read of this property, including the one from ValidateAndResolveTools, waits for
                // it.
                _availableTools = AiAgentFunctionHelper.GetAllAvailableFunctions(session).Result;
            }

            return _availableTools;
        }
    }

    /// <summary>
    /// Replays a recorded transaction. Only the ChangeStructuredOutput type is handled, by taking
    /// the flag from the After state. Every other change type and transaction class is ignored. The
    /// replay goes through ChangeTemplateStructuredOutput, so it sends a new notification of its
    /// own.
    /// </summary>
    public override void ApplyChanges(DocumentTransactionBase transaction)
    {
        if (transaction is AiTemplateDocumentTransaction t)
        {
            switch (t.ChangeType)
            {
                case AiTemplateDocumentTransactionType.ChangeStructuredOutput:
                    ChangeTemplateStructuredOutput(t.After.AiTemplate.Llm.ReturnsStructuredOutput);
                    break;
            }
        }
    }

    /// <summary>
    /// Creates a default AI template document persister.
    /// </summary>
    /// <returns>AI template document persister</returns>
    public override IObjectPersister CreatePersister(IProjectContext repository = null)
    {
        // The repository argument is passed through as given and may be null.
        return new AiTemplateDocumentPersister(repository);
    }

    /// <summary>
    /// Sets the workspace description, creating the workspace if it is missing. The parameter list
    /// is replaced only when one is given, so passing null keeps the existing parameters.
    /// </summary>
    public void ChangePromptTemplate(string description, List<string> parameters = null)
    {
        // The snapshot is taken before any change so observers get the prior state; the After
        // argument is the live Template reference, not a copy.
        var oldTemplate = Template.CloneWithXmlSerialization();
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        CurrentPromptTemplate.Description = description;
        if (parameters != null) CurrentPromptTemplate.Parameters = parameters;
        
        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.UpdateTemplate, "Changed prompt template", oldTemplate, Template));
    }

    /// <summary>
    /// Switches the template LLM's structured-output flag; ApplyChanges also calls this to replay
    /// ChangeStructuredOutput transactions.
    /// </summary>
    public void ChangeTemplateStructuredOutput(bool structuredOutputCheck)
    {
        var oldTemplate = Template.CloneWithXmlSerialization();
        Template.Llm.ReturnsStructuredOutput = structuredOutputCheck;
        
        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.ChangeStructuredOutput, "Changed Structured Output", oldTemplate, Template));
    }

    /// <summary>
    /// Renames the existing Llm object in place and keeps its other settings; the LlmModel overload
    /// below replaces the whole object.
    /// </summary>
    public void ChangeLlm(string llmName)
    {
        var oldTemplate = Template.CloneWithXmlSerialization();
        
        Template.Llm.Name = llmName;
        
        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.ChangeLlm, "Changed LLM", oldTemplate, Template));
    }

    /// <summary>
    /// Swaps in a different LlmModel instance, so none of the previous model's settings carry over.
    /// </summary>
    public void ChangeLlm(LlmModel llmModel)
    {
        var oldTemplate = Template.CloneWithXmlSerialization();
        
        Template.Llm = llmModel;

        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.ChangeLlm, "Changed LLM", oldTemplate, Template));
    }

    /// <summary>
    /// Appends a new version even if one with that name already exists. Lookups by name elsewhere
    /// use FirstOrDefault, so only the first of any duplicates is ever found.
    /// </summary>
    public void AddVersion(string versionName, string content)
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        
        // The snapshot is of CurrentPromptTemplate, because the version list lives there and not
        // on Template.
        var oldTemplate = CurrentPromptTemplate.CloneWithXmlSerialization();
        var version = new PromptVersion { VersionName = versionName, Content = content };
        // The new version's template is compiled before it is added; if Compile throws, nothing is
        // added and no notification is sent.
        version.Template.Compile();
        CurrentPromptTemplate.Versions.Add(version);
        
        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.AddVersion, "Changed LLM", oldTemplate, CurrentPromptTemplate));
    }

    /// <summary>
    /// Removes the first version whose name matches exactly; string == is case-sensitive. An
    /// unknown name returns before any snapshot or notification.
    /// </summary>
    public void RemoveVersion(string versionName)
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        
        var version = CurrentPromptTemplate.Versions.FirstOrDefault(version => version.VersionName == versionName);
        
        if (version == null) return;
        
        var oldTemplate = CurrentPromptTemplate.CloneWithXmlSerialization();

        CurrentPromptTemplate.Versions.Remove(version);
        
        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.RemoveVersion, "Changed LLM", oldTemplate, CurrentPromptTemplate));
    }

    /// <summary>
    /// Replaces the content of the first version with that name; an unknown name returns without
    /// doing anything.
    /// </summary>
    public void UpdateVersion(string versionName, string content)
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        
        var version = CurrentPromptTemplate.Versions.FirstOrDefault(version => version.VersionName == versionName);
        
        if (version == null) return;
        
        var oldTemplate = CurrentPromptTemplate.CloneWithXmlSerialization();
        
        // The new content is parsed and compiled as a template before the version changes, so an
        // exception from FromText or Compile leaves the version's content as it was.
        var template = AiTemplate.FromText("Template", content);
        template?.Compile();
        
        version.Content = content;

        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.UpdateVersion, "Changed LLM", oldTemplate, CurrentPromptTemplate));
    }

    /// <summary>
    /// Returns the live list, so changes made through it reach no observer.
    /// </summary>
    public List<LlmModel> GetLlms()
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        return CurrentPromptTemplate.Llms;
    }
    
    /// <summary>
    /// Adds an LLM entry without checking for duplicate names. Parameters keep LlmModel's defaults
    /// unless properties are given.
    /// </summary>
    public void AddLlm(string llmName, LlmProperties properties = null)
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        
        var oldTemplate = CurrentPromptTemplate.CloneWithXmlSerialization();
        var llm = new LlmModel{Name = llmName};
        
        if (properties != null) llm.Parameters = properties;
        
        // Config is looked up by name on every add and update, so it reflects what LlmConfigHelper
        // returns for that name at that moment.
        llm.Config = new LlmConfigHelper().GetLlmInfo(llmName);
        
        CurrentPromptTemplate.Llms.Add(llm);
        
        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.AddLlm, "Added LLM", oldTemplate, CurrentPromptTemplate));
    }

    /// <summary>
    /// Removes the first entry with that exact name; an unknown name returns without a
    /// notification.
    /// </summary>
    public void RemoveLlm(string llmName)
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        
        var llm = CurrentPromptTemplate.Llms.FirstOrDefault(llm => llm.Name == llmName);
        
        if (llm == null) return;
        
        var oldTemplate = CurrentPromptTemplate.CloneWithXmlSerialization();
        
        CurrentPromptTemplate.Llms.Remove(llm);
        
        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.RemoveLlm, "Removed LLM", oldTemplate, CurrentPromptTemplate));
    }

    /// <summary>
    /// The name is only the lookup key and is written back unchanged, so this cannot rename an
    /// entry. It replaces Parameters only when properties are given and always fetches Config
    /// again.
    /// </summary>
    public void UpdateLlm(string llmName, LlmProperties properties = null)
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        
        var llm = CurrentPromptTemplate.Llms.FirstOrDefault(llm => llm.Name == llmName);
        
        if (llm == null) return;
        
        var oldTemplate = CurrentPromptTemplate.CloneWithXmlSerialization();

        llm.Name = llmName;
        
        if (properties != null) llm.Parameters = properties;

        llm.Config = new LlmConfigHelper().GetLlmInfo(llmName);

        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.UpdateLlm, "Updated LLM", oldTemplate, CurrentPromptTemplate));

    }

    /// <summary>
    /// Returns the live version list; changing it directly skips the snapshot and the notification.
    /// </summary>
    public List<PromptVersion> GetVersions()
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        return CurrentPromptTemplate.Versions;
    }

    
    /// <summary>
    /// Stores a test whose content is Python code. EvaluatePromptVersions runs this code and uses
    /// the dictionary it returns to resolve each version's template. Duplicate names are not
    /// checked.
    /// </summary>
    public void AddTest(string name, string content, string expectedResponse)
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        
        var oldTemplate = CurrentPromptTemplate.CloneWithXmlSerialization();
        
        CurrentPromptTemplate.TestMessages.Add( new TestMessage{Name = name, PythonCode = content, ExpectedResponse = expectedResponse});
        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.AddTest, "Changed LLM", oldTemplate, CurrentPromptTemplate));
    }

    /// <summary>
    /// Removes the first test with that exact name; an unknown name returns without a notification.
    /// </summary>
    public void RemoveTest(string name)
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        
        var test = CurrentPromptTemplate.TestMessages.FirstOrDefault(test => test.Name == name);
        
        if (test == null) return;
        
        var oldTemplate = CurrentPromptTemplate.CloneWithXmlSerialization();
        
        CurrentPromptTemplate.TestMessages.Remove(test);
        
        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.RemoveTest, "Changed Test", oldTemplate, CurrentPromptTemplate));
    }

    /// <summary>
    /// Only the code and the expected response change; the name is the lookup key and stays as it
    /// is.
    /// </summary>
    public void UpdateTest(string name, string content, string expectedResponse)
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        
        var test = CurrentPromptTemplate.TestMessages.FirstOrDefault(test => test.Name == name);
        
        if (test == null) return;
        
        var oldTemplate = CurrentPromptTemplate.CloneWithXmlSerialization();

        test.PythonCode = content;
        test.ExpectedResponse = expectedResponse;
        
        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.UpdateTest, "Removed Test", oldTemplate, CurrentPromptTemplate));
    }

    /// <summary>
    /// Returns the live test list, without notification on direct edits.
    /// </summary>
    public List<TestMessage> GetTests()
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        return CurrentPromptTemplate.TestMessages;
    }

    /// <summary>
    /// Copies the named version's template text into Template.Text, so this edit is snapshotted and
    /// notified against Template. An unknown name returns without a change.
    /// </summary>
    public void SetSelectedVersion(string versionName)
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        
        var version = CurrentPromptTemplate.Versions.FirstOrDefault(version => version.VersionName == versionName);
        
        if (version == null) return;
        
        var oldTemplate = Template.CloneWithXmlSerialization();
        
        Template.Text = version.Template.Text;
        
        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.SelectedVersionChanged, "Changed template", oldTemplate, Template));
    }

    /// <summary>
    /// Falls back to the first version when none is selected. Returns null when there is no
    /// workspace or no versions, and unlike most accessors it does not create the workspace.
    /// </summary>
    public PromptVersion GetSelectedVersion()
    {
        return CurrentPromptTemplate?.SelectedVersion ?? CurrentPromptTemplate?.Versions.FirstOrDefault();
    }

    /// <summary>
    /// Returns the first version with that exact name, or null.
    /// </summary>
    public PromptVersion GetPromptVersion(string versionName)
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();

        return CurrentPromptTemplate.Versions.FirstOrDefault(version => version.VersionName == versionName);
    }

    /// <summary>
    /// Evaluates the full cross product of all versions, tests and LLMs in the workspace. For
    /// example, 2 versions, 3 tests and 2 LLMs give 6 Python resolution runs and then 12 LLM calls.
    /// </summary>
    public async Task EvaluateAllPromptVersions()
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();

        var versionNames = CurrentPromptTemplate.Versions.Select(version => version.VersionName).ToList();
        var testNames = CurrentPromptTemplate.TestMessages.Select(test => test.Name).ToList();
        var llmNames = CurrentPromptTemplate.Llms.Select(llm => llm.Name).ToList();
        await EvaluatePromptVersions(versionNames, testNames, llmNames);
    }
    
    /// <summary>
    /// Names that match nothing are dropped without notice. If no versions or tests match, or no
    /// LLMs match, no scores are produced, and Evaluations is cleared and left empty.
    /// </summary>
    public async Task EvaluatePromptVersions(List<string> versionNames,List<string> testNames, List<string> llmNames)
    {

        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        
        try
        {

            var versions = new List<PromptVersion>();
            var testCases = new List<TestMessage>();
            
            List<LlmModel> llms = new List<LlmModel>();
            
            foreach (var versionName in versionNames)
            {
                var prompt = GetPromptVersion(versionName);
                if(prompt != null) versions.Add(prompt); 
            }
            
            foreach (var testName in testNames)
            {
                var testCase = CurrentPromptTemplate.TestMessages.FirstOrDefault(testMessage => testMessage.Name == testName);
                if(testCase != null) testCases.Add(testCase); 
            }
            
            foreach (var llmName in llmNames)
            {
                var llm = CurrentPromptTemplate.Llms.FirstOrDefault(llm => llm.Name == llmName);
                if(llm != null) llms.Add(llm); 
            }

            // One agent context with a fresh id is shared by every Python run in this evaluation.
            var agentContext = new AiAgentContext(Guid.NewGuid(), -1);

            var _allTasks = new List<Task>();


            // ConcurrentBag is used because many Task.Run bodies add to it at once. Its
            // enumeration order is unspecified, which does not matter because the results are
            // grouped later.
            var testPrompts =
                new ConcurrentBag<(EvaluationResult evaluationResult, string resolvedPrompt, string expectedResponse)>();

            var evaluations = new ConcurrentBag<EvaluationResult>();

            foreach (var promptVersion in versions)
            {
                // One template per version, built from the version's raw content; every test task
                // for this version captures and shares this same object.
                var newTemplate = new AiTemplate { Name = "Template" };
                newTemplate.Text = promptVersion.Content;
                foreach (var testCase in testCases)
                {
                    // Each version and test pair runs on the thread pool; foreach variables are
                    // fresh on each iteration, so every task sees its own promptVersion and
                    // testCase.
                    _allTasks.Add(Task.Run(async () =>
                    {
                        // Runs the test's Python code at its PythonMethodName entry point.
                        // agent_context is passed in, data_context is listed as a Python-side
                        // instance, and the template's wrapper code is added as a dependency.
                        var runSettings = PythonRunSettings.CreateAiAgentRunSettings(testCase?.PythonCode ?? string.Empty);
                        runSettings.Instances.Add("agent_context", agentContext);
                        runSettings.PyInstances.Add("data_context");
                        runSettings.EntryPoint = testCase?.PythonMethodName ?? string.Empty;
                        runSettings.ResolveTemplate = true;
                        var newTemplateText = newTemplate.GetWrapperCode(true);
                        runSettings.Dependencies.Add(newTemplateText);
                        var result = await PythonCodeHelpers.RunPythonCodeAsync(runSettings);
                        // A JSON object result is turned into a string dictionary. The cast in the
                        // Add call needs a Dictionary<string, string>, so any other result type
                        // throws InvalidCastException and fails the whole evaluation.
                        if (result is Newtonsoft.Json.Linq.JObject jObject)
                        {
                            result = jObject.ToObject<Dictionary<string, string>>();
                        }

                        // Only VersionName is set here; this record just carries the version into
                        // phase two.
                        var evaluationResult = new EvaluationResult()
                        {
                            VersionName = promptVersion.VersionName,
                        };

                        // Resolve fills the version's template with the test's returned values,
                        // and the tuple pairs that prompt with the test's expected answer.
                        testPrompts.Add((evaluationResult, newTemplate.Resolve((Dictionary<string, string>)result), testCase.ExpectedResponse));
                    }));
                }
            }

            // Phase one must finish before phase two reads testPrompts. If any task threw, WhenAll
            // rethrows into the catch below. The list is cleared so it can be reused for the
            // phase-two tasks.
            await Task.WhenAll(_allTasks.ToArray());
            _allTasks.Clear();

            foreach (var (promptResult,resolvedPrompt, expectedResponse) in testPrompts)
            {
                foreach (var llmModel in llms)
                {
                    // One task for each pair of resolved prompt and LLM; 6 prompts and 2 LLMs give
                    // 12 tasks.
                    _allTasks.Add(Task.Run(async () =>
                    {
                        var evaluationResult = new EvaluationResult { VersionName = promptResult.VersionName };

                        // A new factory and cancellation source are made for each call. The client
                        // takes the entry's name plus a fixed provider type and model argument.
                        var clientFactory = new LlmClientFactory(new CancellationTokenSource());
                        var llmClient = clientFactory.CreateClient(llmModel.Name, AiProviderType.OpenAi, "gpt-4o");
                        // The stopwatch times only the completion call, not the scoring script
                        // that runs afterwards.
                        var sw = new Stopwatch();
                        sw.Start();
                        var response = await llmClient.GetCompletionResponseAsync(resolvedPrompt);
                        sw.Stop();

                        // Builds a scoring script from the evaluation script in the interpreter
                        // scripts folder plus a generated run function. That function calls
                        // comprehensive_evaluation with the prompt, the response and the expected
                        // text.
                        var options = PythonNetEnvironmentOptions.CreatePaths();
                        var pythonContext =
                            File.ReadAllText(FilePath.Combine(options.PythonInterpreterScriptsPath.UncPath,
                                "prompt_evaluation_scores_runnable.py"));
                        // JsonConvert.SerializeObject turns each value into a double-quoted,
                        // escaped string literal that Python can read, and null values become
                        // empty strings first.
                        pythonContext +=
                            "def run(agent_context : AiAgentContext, data_context : AiDataContext) :\r\n    return comprehensive_evaluation(" +
                            JsonConvert.SerializeObject(resolvedPrompt ?? string.Empty) + ", " +
                            JsonConvert.SerializeObject(response.Result ?? string.Empty) + ", " +
                            JsonConvert.SerializeObject(expectedResponse ?? string.Empty) + ")";

                        // The decrypted vault key reaches the scoring run as a one-line Python
                        // dependency that assigns it to OPEN_API_KEY.
                        var vaultSecret = KeyVaultHelper.GetVaultSecret(AiServiceType.OpenAi);
                        var environmentVariables = PythonRunSettings.CreateAiAgentRunSettings(pythonContext);
                        environmentVariables.EntryPoint = "run";
                        environmentVariables.PyInstances.Add("data_context");
                        environmentVariables.Instances.Add("agent_context", agentContext);
                        environmentVariables.CreateDictionary = true;
                        environmentVariables.Dependencies.Add($"OPEN_API_KEY = '{KeyVaultHelper.Decrypt(vaultSecret.Key)}'");

                        var result = await PythonCodeHelpers.RunPythonCodeAsync(environmentVariables);

                        // The Python GIL is held while the result is read and the scores are
                        // stored.
                        using (Py.GIL())
                        {
                            var dict = new Dictionary<string, string>();
                            // If the result is not a JObject, dict stays empty and the first
                            // indexer throws KeyNotFoundException. Double.Parse uses the current
                            // culture, so the score strings must match its number format.
                            if (result is Newtonsoft.Json.Linq.JObject resultJObject)
                            {
                                dict = resultJObject.ToObject<Dictionary<string, string>>();
                            }
                            
                            evaluationResult.LlmName = llmModel.Name;
                            evaluationResult.ConsineSimilarity = Double.Parse(dict["cosine_similarity"]);
                            evaluationResult.Relevance = Double.Parse(dict["relevance"]);
                            evaluationResult.FactualAccuracy = Double.Parse(dict["factual_accuracy"]);
                            evaluationResult.Completeness = Double.Parse(dict["completeness"]);
                            evaluationResult.Coherence = Double.Parse(dict["coherence"]);
                            evaluationResult.HallucinationFree = Double.Parse(dict["hallucination_free"]);
                            evaluationResult.WeightedScore = Double.Parse(dict["weighted_score"]);
                            // A missing output token count counts as 0.
                            evaluationResult.OutputTokens = response.OutputTokens.GetValueOrDefault();
                            evaluationResult.ElapsedTime = TimeSpan.FromMilliseconds(sw.ElapsedMilliseconds);
                            
                            evaluations.Add(evaluationResult);
                        }

                    }));
                }
            }

            // Old evaluations are cleared only after both phases succeed, so a run that throws
            // keeps the previous results.
            await Task.WhenAll(_allTasks.ToArray());

            CurrentPromptTemplate.Evaluations.Clear();

            // The anonymous-type key compares LlmName and VersionName by value, so every test
            // result for one version on one LLM falls into one group.
            var groupedResults = evaluations.GroupBy(
                    evaluation => new { evaluation.LlmName, evaluation.VersionName })
                .Select(group => new
                {
                    LlmName = group.Key.LlmName,
                    VersionName = group.Key.VersionName,
                    Items = group.ToList()
                });

            foreach (var result in groupedResults)
            {
                if (result.Items.Count > 0)
                {
                    var evaluation = new EvaluationResult { VersionName = result.VersionName, LlmName = result.LlmName };

                    double consineSimilarity = 0;
                    double relevance = 0;
                    double factualAccuracy = 0;
                    double completeness = 0;
                    double coherence = 0;
                    double hallucinationFree = 0;
                    double weightedScore = 0;
                    double elapsedTime = 0;
                    int outputTokens = 0;

                    foreach (var item in result.Items)
                    {
                        consineSimilarity += item.ConsineSimilarity;
                        relevance += item.Relevance;
                        factualAccuracy += item.FactualAccuracy;
                        completeness += item.Completeness;
                        coherence += item.Coherence;
                        hallucinationFree += item.HallucinationFree;
                        weightedScore += item.WeightedScore;
                        elapsedTime += item.ElapsedTime.TotalMilliseconds;
                        outputTokens += item.OutputTokens;
                    }

                    // Each score is averaged over the group, multiplied by 100 and rounded to two
                    // decimals. For example, 0.8 and 0.9 give 0.85, stored as 85. Elapsed time is
                    // the unrounded mean in milliseconds. Tokens use integer division, so 101 and
                    // 100 average to 100.
                    evaluation.ConsineSimilarity = Math.Round(consineSimilarity / result.Items.Count * 100, 2);
                    evaluation.Relevance = Math.Round(relevance / result.Items.Count * 100, 2);
                    evaluation.FactualAccuracy = Math.Round(factualAccuracy / result.Items.Count * 100, 2);
                    evaluation.Completeness = Math.Round(completeness / result.Items.Count * 100, 2);
                    evaluation.Coherence = Math.Round(coherence / result.Items.Count * 100, 2);
                    evaluation.HallucinationFree = Math.Round(hallucinationFree / result.Items.Count * 100, 2);
                    evaluation.WeightedScore = Math.Round(weightedScore / result.Items.Count * 100, 2);
                    evaluation.ElapsedTime = TimeSpan.FromMilliseconds(elapsedTime / result.Items.Count);
                    evaluation.OutputTokens = outputTokens / result.Items.Count;
                    // Each averaged result goes through AddEvaluation, so observers get one
                    // notification per LLM and version group.
                    AddEvaluation(evaluation);
                }
            }
        }
        catch (Exception ex)
        {
            // Logs the full exception, then rethrows with `throw;` so the original stack trace is
            // kept.
            Trace.TraceError(ex.ToString());
            throw;
        }
    }

    /// <summary>
    /// Appends without checking duplicates; EvaluatePromptVersions clears the list before adding a
    /// new set.
    /// </summary>
    public void AddEvaluation(EvaluationResult evaluationResult)
    {
        if (CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        var oldTemplate = CurrentPromptTemplate.CloneWithXmlSerialization();
        CurrentPromptTemplate.Evaluations.Add(evaluationResult);
        
        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.UpdateEvaluation, "Updated Evaluation", oldTemplate, CurrentPromptTemplate));
    }

    /// <summary>
    /// Renames the template's LLM in place, the same as ChangeLlm(string), but reports it as
    /// SelectedLlmChanged.
    /// </summary>
    public void SetSelectedLlm(string llmName)
    {
        var oldTemplate = Template.CloneWithXmlSerialization();
        Template.Llm.Name = llmName;
        
        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.SelectedLlmChanged, "Updated Llm", oldTemplate, Template));
    }

    public string GetSelectedLlm()
    {
        return Template.Llm.Name;
    }

    /// <summary>
    /// Replaces the workspace function list with the resolved names, even when every name is
    /// invalid; invalid names are returned but not stored. For example, ["search", null, "nope"]
    /// where only search exists in category Web gives Functions ["Web.search"] and invalid ["null",
    /// "nope"].
    /// </summary>
    public async Task<(List<string> invalidToolNames, List<string> validToolFunctionNames)> AddTools(List<string> toolNames)
    {
        if(CurrentPromptTemplate == null) CurrentPromptTemplate = new PromptTemplate();
        
        var resolvedResult = await ValidateAndResolveTools(toolNames);

        var invalidToolNames = resolvedResult.invalidToolNames;
        var validToolFunctionNames = resolvedResult.validToolFunctionNames;

        // The snapshot is taken after validation, just before the list is replaced.
        var oldTemplate = CurrentPromptTemplate.CloneWithXmlSerialization();

        CurrentPromptTemplate.Functions = validToolFunctionNames;
        
        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.UpdateTools, "Updated tools for prompt template", oldTemplate, CurrentPromptTemplate));
        
        return (invalidToolNames, validToolFunctionNames);
    }

    /// <summary>
    /// Same resolution as AddTools, but it writes Template.Functions and does not create the
    /// workspace.
    /// </summary>
    public async Task<(List<string> invalidToolNames, List<string> validToolFunctionNames)> SetSelectedTools(List<string> toolNames)
    {
        var resolvedResult = await ValidateAndResolveTools(toolNames);
        
        var invalidToolNames = resolvedResult.invalidToolNames;
        var validToolFunctionNames = resolvedResult.validToolFunctionNames;

        var oldTemplate = Template.CloneWithXmlSerialization();

        Template.Functions = validToolFunctionNames;
        
        NotifyObservers(new AiTemplateDocumentTransaction(
            AiTemplateDocumentTransactionType.SelectedToolsChanged, "Updated selected tools for template", oldTemplate,
            Template));
        
        return (invalidToolNames, validToolFunctionNames);
    }
    
    /// <summary>
    /// Matches names exactly against AvailableTools; the first use triggers the blocking tool
    /// lookup. Valid names are stored as Category.Name, in input order, and duplicates pass through
    /// more than once. The method has no await, so it completes synchronously, and toolNames must
    /// not be null.
    /// </summary>
    private async Task<(List<string> invalidToolNames, List<string> validToolFunctionNames)> ValidateAndResolveTools(List<string> toolNames)
    {
        var validToolFunctionNames = new List<string>();
        var invalidToolNames = new List<string>();

        foreach (var toolName in toolNames)
        {
            // Blank names are reported as given, and a null name is reported as the text "null".
            if (string.IsNullOrWhiteSpace(toolName))
            {
                invalidToolNames.Add(toolName ?? "null");
                continue;
            }
            
            var tool = AvailableTools.FirstOrDefault(tool => tool.Name == toolName);

            if (tool != null)
            {
                validToolFunctionNames.Add(tool.Category + "." + tool.Name);
            }
            else
            {
                invalidToolNames.Add(toolName);
            }
        }
        
        return (invalidToolNames, validToolFunctionNames);
    }
    /// <summary>
    /// The description lives on Template, so it is saved with the template.
    /// </summary>
    public string GetDescription()
    {
        return Template.DocumentDescription;
    }

    public void SetDescription(string description)
    {
        // Written directly, with no snapshot and no observer notification.
        Template.DocumentDescription = description;
    }
}
