using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Transfer.PromptBuilder
{
    /// <summary>
    /// Model class for the Prompt Builder module, handling all data and business logic
    /// </summary>
    public class PromptBuilderModel : DisposableBase
    {
        /// <summary>
        /// Owned by this instance and disposed in Dispose; every request shares it and the same
        /// base URL and JSON options.
        /// </summary>
        private readonly HttpClient _httpClient;
        private readonly string _apiBaseUrl;
        private readonly JsonSerializerOptions _jsonOptions;
        private PromptTemplate _template;
        private ObservableCollection<LlmModel> _availableModels = new ObservableCollection<LlmModel>();
        private ObservableCollection<TestResultGroup> _testResults = new ObservableCollection<TestResultGroup>();
        private bool _isBusy;
        private string _statusMessage = string.Empty;

        /// <summary>
        /// Gets the current template
        /// </summary>
        public PromptTemplate Template
        {
            get => _template;
            private set
            {
                // Templates are replaced with new instances through with-expressions, not changed
                // in place, so each edit gives a new value here and raises TemplateChanged once.
                if (_template != value)
                {
                    _template = value;
                    OnTemplateChanged();
                }
            }
        }

        /// <summary>
        /// Gets the available LLM models
        /// </summary>
        public IReadOnlyCollection<LlmModel> AvailableModels => _availableModels;

        /// <summary>
        /// Gets the test results
        /// </summary>
        public IReadOnlyCollection<TestResultGroup> TestResults => _testResults;

        /// <summary>
        /// Gets a value indicating whether the model is busy with an operation
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            private set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    OnBusyStatusChanged();
                }
            }
        }

        /// <summary>
        /// Gets the current status message
        /// </summary>
        public string StatusMessage
        {
            get => _statusMessage;
            private set
            {
                if (_statusMessage != value)
                {
                    _statusMessage = value;
                    OnStatusMessageChanged();
                }
            }
        }

        /// <summary>
        /// Event triggered when the template changes
        /// </summary>
        public event EventHandler TemplateChanged;

        /// <summary>
        /// Event triggered when the available models change
        /// </summary>
        public event EventHandler AvailableModelsChanged;

        /// <summary>
        /// Event triggered when the test results change
        /// </summary>
        public event EventHandler TestResultsChanged;

        /// <summary>
        /// Event triggered when the busy status changes
        /// </summary>
        public event EventHandler BusyStatusChanged;

        /// <summary>
        /// Event triggered when the status message changes
        /// </summary>
        public event EventHandler StatusMessageChanged;

        /// <summary>
        /// Event triggered when an error occurs
        /// </summary>
        public event EventHandler<ErrorEventArgs> ErrorOccurred;

        
        /// <summary>
        /// Initializes a new instance of the <see cref="PromptBuilderModel"/> class
        /// </summary>
        public PromptBuilderModel()
        {
            // The trailing slash is trimmed below, so endpoint paths that start with '/' give no
            // double slash.
            var apiBaseUrl = "https://localhost:5001/"; 

            _apiBaseUrl = apiBaseUrl.TrimEnd('/');
            _httpClient = new HttpClient();
            // Camel-case names and omitted nulls apply to every request and response, so optional
            // fields left null, such as TestMessage or ExistingPrompt, are not sent at all.
            _jsonOptions = new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
            };
        }


        /// <summary>
        /// Disposes the resources used by the model
        /// </summary>
        /// <param name="disposing">Whether disposing is in progress</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only managed disposal releases the client; the finalizer path leaves it alone.
                _httpClient?.Dispose();
            }

            base.Dispose(disposing);
        }

        #region API Interaction Methods

        /// <summary>
        /// Initializes the model by loading available models
        /// </summary>
        /// <returns>A task that represents the asynchronous operation</returns>
        public async Task InitializeAsync()
        {
            // Errors are reported and turned into a status message, not rethrown, so callers of
            // InitializeAsync never see a failed load as an exception.
            try
            {
                IsBusy = true;
                StatusMessage = "Initializing...";

                await LoadAvailableModelsAsync();
                
                StatusMessage = "Ready";
            }
            catch (Exception ex)
            {
                OnErrorOccurred("Initialization failed", ex);
                StatusMessage = "Initialization failed";
            }
            finally
            {
                // Runs on success and on failure, so the UI always leaves the busy state.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Loads available LLM models from the API
        /// </summary>
        /// <returns>A task that represents the asynchronous operation</returns>
        private async Task LoadAvailableModelsAsync()
        {
            try
            {
                // A null body leaves the current list and its event untouched, while a non-null
                // list, even an empty one, replaces every model.
                var models = await _httpClient.GetFromJsonAsync<List<LlmModel>>($"{_apiBaseUrl}/api/LlmModels", _jsonOptions);

                if (models != null)
                {
                    _availableModels.Clear();
                    foreach (var model in models)
                    {
                        _availableModels.Add(model);
                    }

                    OnAvailableModelsChanged();
                }
            }
            catch (Exception ex)
            {
                OnErrorOccurred("Failed to load available models", ex);
                // Rethrown so InitializeAsync can set its own failure status after this report.
                throw;
            }
        }

        /// <summary>
        /// Sets the current template for editing
        /// </summary>
        /// <param name="template">The template to set</param>
        public void SetTemplate(PromptTemplate template)
        {
            Template = template;
        }

        /// <summary>
        /// Gets the currently selected version
        /// </summary>
        /// <returns>The selected version, or null if none is selected</returns>
        public PromptVersion GetSelectedVersion()
        {
            // With no template there is nothing to select, so callers get null, not an exception.
            if (Template == null)
                return null;

            // An explicit SelectedVersionId always wins; if it matches no version the result is
            // null, with no fallback to the IsSelected flag or the first version.
            if (Template.SelectedVersionId.HasValue)
            {
                return Template.Versions.FirstOrDefault(v => v.Id == Template.SelectedVersionId);
            }

            // With no explicit id, the first version flagged IsSelected is used, then the first
            // version, then null for an empty list.
            return Template.Versions.FirstOrDefault(v => v.IsSelected) ?? Template.Versions.FirstOrDefault();
        }

        /// <summary>
        /// Adds a new version to the template
        /// </summary>
        /// <param name="versionName">The name of the version</param>
        /// <param name="content">The content of the version</param>
        /// <returns>The created version</returns>
        public PromptVersion AddVersion(string versionName, string content)
        {
            if (Template == null)
                throw new InvalidOperationException("No template has been set");

            var version = new PromptVersion
            {
                Id = Guid.NewGuid(),
                VersionName = versionName,
                Content = content,
                IsSelected = false,
                CreatedAt = DateTime.UtcNow
            };

            // A new list is built rather than added to, so the current template and anyone holding
            // its Versions keep the old contents.
            var versions = new List<PromptVersion>(Template.Versions) { version };
            
            // Replacing Template through its setter is what raises TemplateChanged; changing the
            // list in place would not.
            Template = Template with
            {
                Versions = versions,
                UpdatedAt = DateTime.UtcNow
            };

            return version;
        }

        /// <summary>
        /// Updates an existing version
        /// </summary>
        /// <param name="versionId">The ID of the version to update</param>
        /// <param name="versionName">The new name of the version, or null to keep the current name</param>
        /// <param name="content">The new content of the version, or null to keep the current content</param>
        public void UpdateVersion(Guid versionId, string versionName = null, string content = null)
        {
            if (Template == null)
                throw new InvalidOperationException("No template has been set");

            var version = Template.Versions.FirstOrDefault(v => v.Id == versionId);
            if (version == null)
                throw new KeyNotFoundException($"Version with ID {versionId} not found");

            // A null argument keeps the old value, so a value cannot be cleared to null through
            // this method.
            var updatedVersion = version with
            {
                VersionName = versionName ?? version.VersionName,
                Content = content ?? version.Content
            };

            var versions = Template.Versions.ToList();
            // The version came from this same list, so the index is found and its position in the
            // list is kept.
            var index = versions.IndexOf(version);
            versions[index] = updatedVersion;

            Template = Template with
            {
                Versions = versions,
                UpdatedAt = DateTime.UtcNow
            };
        }

        /// <summary>
        /// Deletes a version from the template
        /// </summary>
        /// <param name="versionId">The ID of the version to delete</param>
        public void DeleteVersion(Guid versionId)
        {
            if (Template == null)
                throw new InvalidOperationException("No template has been set");

            var version = Template.Versions.FirstOrDefault(v => v.Id == versionId);
            if (version == null)
                throw new KeyNotFoundException($"Version with ID {versionId} not found");

            // The version's existence is checked above, so this list is always one shorter than
            // before.
            var versions = Template.Versions.Where(v => v.Id != versionId).ToList();
            
            // Update selected version ID if needed
            var selectedVersionId = Template.SelectedVersionId;
            // Deleting the selected version moves the selection to the first one left; deleting
            // another version keeps the current selection.
            if (selectedVersionId == versionId && versions.Count > 0)
            {
                selectedVersionId = versions[0].Id;
            }
            else if (versions.Count == 0)
            {
                selectedVersionId = null;
            }

            Template = Template with
            {
                Versions = versions,
                SelectedVersionId = selectedVersionId,
                UpdatedAt = DateTime.UtcNow
            };
        }

        /// <summary>
        /// Sets the selected version
        /// </summary>
        /// <param name="versionId">The ID of the version to select</param>
        public void SetSelectedVersion(Guid versionId)
        {
            if (Template == null)
                throw new InvalidOperationException("No template has been set");

            var version = Template.Versions.FirstOrDefault(v => v.Id == versionId);
            if (version == null)
                throw new KeyNotFoundException($"Version with ID {versionId} not found");

            // Only SelectedVersionId is set; the IsSelected flags on the versions are left as they
            // are.
            Template = Template with
            {
                SelectedVersionId = versionId,
                UpdatedAt = DateTime.UtcNow
            };
        }

        /// <summary>
        /// Adds a new test message to the template
        /// </summary>
        /// <param name="name">The name of the test message</param>
        /// <param name="content">The content of the test message</param>
        /// <returns>The created test message</returns>
        public TestMessage AddTestMessage(string name, string content)
        {
            if (Template == null)
                throw new InvalidOperationException("No template has been set");

            // The given content is stored in PythonCode, which is the field every test and
            // evaluation request reads as the test message.
            var message = new TestMessage
            {
                Id = Guid.NewGuid(),
                Name = name,
                PythonCode = content,
                CreatedAt = DateTime.UtcNow
            };

            var messages = new List<TestMessage>(Template.TestMessages) { message };
            
            Template = Template with
            {
                TestMessages = messages,
                UpdatedAt = DateTime.UtcNow
            };

            return message;
        }

        /// <summary>
        /// Updates an existing test message
        /// </summary>
        /// <param name="messageId">The ID of the test message to update</param>
        /// <param name="name">The new name of the test message, or null to keep the current name</param>
        /// <param name="content">The new content of the test message, or null to keep the current content</param>
        public void UpdateTestMessage(Guid messageId, string name = null, string content = null)
        {
            if (Template == null)
                throw new InvalidOperationException("No template has been set");

            var message = Template.TestMessages.FirstOrDefault(m => m.Id == messageId);
            if (message == null)
                throw new KeyNotFoundException($"Test message with ID {messageId} not found");

            // Same rule as UpdateVersion: null keeps the old name or content, and the message
            // keeps its position.
            var updatedMessage = message with
            {
                Name = name ?? message.Name,
                PythonCode = content ?? message.PythonCode
            };

            var messages = Template.TestMessages.ToList();
            var index = messages.IndexOf(message);
            messages[index] = updatedMessage;

            Template = Template with
            {
                TestMessages = messages,
                UpdatedAt = DateTime.UtcNow
            };
        }

        /// <summary>
        /// Deletes a test message from the template
        /// </summary>
        /// <param name="messageId">The ID of the test message to delete</param>
        public void DeleteTestMessage(Guid messageId)
        {
            if (Template == null)
                throw new InvalidOperationException("No template has been set");

            var message = Template.TestMessages.FirstOrDefault(m => m.Id == messageId);
            if (message == null)
                throw new KeyNotFoundException($"Test message with ID {messageId} not found");

            var messages = Template.TestMessages.Where(m => m.Id != messageId).ToList();
            
            Template = Template with
            {
                TestMessages = messages,
                UpdatedAt = DateTime.UtcNow
            };
        }

        /// <summary>
        /// Tests a prompt against one or more LLM models using a specific version and optional test message
        /// </summary>
        /// <param name="versionId">The ID of the version to test</param>
        /// <param name="testMessageId">The ID of the test message to use, or null for none</param>
        /// <param name="llmModelIds">The IDs of the LLM models to test against, or null for the selected model (all available models if none is selected)</param>
        /// <returns>A task that represents the asynchronous operation, returning the test results</returns>
        public async Task<List<TestResult>> TestPromptAsync(Guid versionId, Guid? testMessageId = null, List<Guid> llmModelIds = null)
        {
            try
            {
                IsBusy = true;
                StatusMessage = "Testing prompt...";

                // This check sits inside the try, so a missing template or id is reported through
                // ErrorOccurred and the status before being rethrown.
                if (Template == null)
                    throw new InvalidOperationException("No template has been set");

                var version = Template.Versions.FirstOrDefault(v => v.Id == versionId);
                if (version == null)
                    throw new KeyNotFoundException($"Version with ID {versionId} not found");

                string testMessage = null;
                if (testMessageId.HasValue)
                {
                    var message = Template.TestMessages.FirstOrDefault(m => m.Id == testMessageId.Value);
                    if (message == null)
                        throw new KeyNotFoundException($"Test message with ID {testMessageId} not found");
                    
                    testMessage = message.PythonCode;
                }

                // An explicit list, even an empty one, is sent as given; with null, the template's
                // selected model is used, else every loaded model, which gives an empty list if
                // none were loaded.
                llmModelIds ??= Template.SelectedLlmId.HasValue 
                    ? new List<Guid> { Template.SelectedLlmId.Value } 
                    : _availableModels.Select(m => m.Id).ToList();

                var request = new TestRequest
                {
                    PromptTemplate = version.Content,
                    TestMessage = testMessage,
                    LlmModelIds = llmModelIds
                };

                // A non-success status throws before the body is read, and reaches the catch
                // below.
                var response = await _httpClient.PostAsJsonAsync($"{_apiBaseUrl}/api/PromptTesting/test", request, _jsonOptions);
                response.EnsureSuccessStatusCode();

                var results = await response.Content.ReadFromJsonAsync<List<TestResult>>(_jsonOptions);

                if (results == null)
                    throw new InvalidOperationException("Received null response from server");

                // Save the test results
                var resultGroup = new TestResultGroup
                {
                    Id = Guid.NewGuid(),
                    TemplateId = Template.Id,
                    VersionId = versionId,
                    TestMessageId = testMessageId,
                    Results = results,
                    CreatedAt = DateTime.UtcNow
                };

                // Inserted at the front so TestResults lists the newest run first.
                _testResults.Insert(0, resultGroup);
                OnTestResultsChanged();

                StatusMessage = "Testing completed";
                return results;
            }
            catch (Exception ex)
            {
                OnErrorOccurred("Failed to test prompt", ex);
                StatusMessage = "Testing failed";
                throw;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Batch tests multiple prompts against multiple LLM models
        /// </summary>
        /// <param name="versionIds">The IDs of the versions to test</param>
        /// <param name="testMessageIds">The IDs of the test messages to use</param>
        /// <param name="llmModelIds">The IDs of the LLM models to test against</param>
        /// <returns>A task that represents the asynchronous operation, returning the test results</returns>
        public async Task<List<TestResultGroup>> BatchTestPromptsAsync(List<Guid> versionIds, List<Guid> testMessageIds, List<Guid> llmModelIds)
        {
            try
            {
                IsBusy = true;
                StatusMessage = "Batch testing prompts...";

                if (Template == null)
                    throw new InvalidOperationException("No template has been set");

                var promptTemplates = new List<string>();
                var testMessages = new List<string>();

                // Lookups run before any request, so one unknown id fails the whole batch and
                // sends nothing.
                foreach (var versionId in versionIds)
                {
                    var version = Template.Versions.FirstOrDefault(v => v.Id == versionId);
                    if (version == null)
                        throw new KeyNotFoundException($"Version with ID {versionId} not found");
                    
                    promptTemplates.Add(version.Content);
                }

                foreach (var messageId in testMessageIds)
                {
                    var message = Template.TestMessages.FirstOrDefault(m => m.Id == messageId);
                    if (message == null)
                        throw new KeyNotFoundException($"Test message with ID {messageId} not found");
                    
                    testMessages.Add(message.PythonCode);
                }

                var request = new BatchTestRequest
                {
                    PromptTemplates = promptTemplates,
                    TestMessages = testMessages,
                    LlmModelIds = llmModelIds
                };

                // The server answers with results keyed by prompt text, then by test message text,
                // not by id, so ids are recovered below from the positions in these lists.
                var response = await _httpClient.PostAsJsonAsync($"{_apiBaseUrl}/api/PromptTesting/batch-test", request, _jsonOptions);
                response.EnsureSuccessStatusCode();

                var batchResult = await response.Content.ReadFromJsonAsync<BatchTestResult>(_jsonOptions);

                if (batchResult == null)
                    throw new InvalidOperationException("Received null response from server");

                var resultGroups = new List<TestResultGroup>();

                // Process results and create test result groups
                for (int i = 0; i < promptTemplates.Count; i++)
                {
                    var promptTemplate = promptTemplates[i];
                    // promptTemplates was filled in the same order as versionIds, so index i links
                    // a prompt text back to its version id.
                    var versionId = versionIds[i];

                    // Lookup is by prompt content, so two versions with the same content read the
                    // same entry and each get a group of their own for it.
                    foreach (var testMessage in batchResult.Results[promptTemplate])
                    {
                        var messageKey = testMessage.Key;
                        var results = testMessage.Value;
                        
                        // Find the test message ID that corresponds to this result
                        Guid? testMessageId = null;
                        // "(no message)" is the key this code treats as a run with no test
                        // message; such groups keep a null TestMessageId.
                        if (messageKey != "(no message)")
                        {
                            // IndexOf finds the first match, so messages with the same content all
                            // map to the first of their ids; a key not in the list also leaves the
                            // id null.
                            var index = testMessages.IndexOf(messageKey);
                            if (index >= 0)
                            {
                                testMessageId = testMessageIds[index];
                            }
                        }

                        var resultGroup = new TestResultGroup
                        {
                            Id = Guid.NewGuid(),
                            TemplateId = Template.Id,
                            VersionId = versionId,
                            TestMessageId = testMessageId,
                            Results = results,
                            CreatedAt = DateTime.UtcNow
                        };

                        resultGroups.Add(resultGroup);
                        // Each group is inserted at the front, so within a batch TestResults holds
                        // them in reverse of the returned list.
                        _testResults.Insert(0, resultGroup);
                    }
                }

                // Raised once after the loop, not per group, so listeners refresh once for the
                // whole batch.
                OnTestResultsChanged();
                StatusMessage = "Batch testing completed";

                return resultGroups;
            }
            catch (Exception ex)
            {
                OnErrorOccurred("Failed to batch test prompts", ex);
                StatusMessage = "Batch testing failed";
                throw;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Clears the test results
        /// </summary>
        public void ClearTestResults()
        {
            _testResults.Clear();
            OnTestResultsChanged();
        }

        /// <summary>
        /// Generates prompts using an LLM based on user instructions
        /// </summary>
        /// <param name="instructions">The instructions for generating the prompt</param>
        /// <param name="existingPromptContent">An existing prompt to use as a starting point, or null to create a new one</param>
        /// <param name="llmModelIds">The IDs of the LLM models to use for generation, or null to use all available models</param>
        /// <returns>A task that represents the asynchronous operation, returning the generated prompt versions</returns>
        public async Task<List<PromptVersion>> GeneratePromptsAsync(string instructions, string existingPromptContent = null, List<Guid> llmModelIds = null)
        {
            try
            {
                IsBusy = true;
                StatusMessage = "Generating prompts...";

                if (Template == null)
                    throw new InvalidOperationException("No template has been set");

                // Unlike TestPromptAsync, the template's selected model is not used here; null
                // always means every loaded model.
                llmModelIds ??= _availableModels.Select(m => m.Id).ToList();

                var request = new GeneratePromptRequest
                {
                    Instructions = instructions,
                    ExistingPrompt = existingPromptContent,
                    LlmModelIds = llmModelIds
                };

                var response = await _httpClient.PostAsJsonAsync($"{_apiBaseUrl}/api/PromptGeneration/generate", request, _jsonOptions);
                response.EnsureSuccessStatusCode();

                var results = await response.Content.ReadFromJsonAsync<List<GeneratePromptResult>>(_jsonOptions);

                if (results == null)
                    throw new InvalidOperationException("Received null response from server");

                var generatedVersions = new List<PromptVersion>();
                var versions = new List<PromptVersion>(Template.Versions);

                foreach (var result in results)
                {
                    // A result whose model id is not in the loaded list is still kept, named
                    // "Unknown Model".
                    var llmModel = _availableModels.FirstOrDefault(m => m.Id == result.LlmModelId);
                    var llmName = llmModel?.Name ?? "Unknown Model";

                    var version = new PromptVersion
                    {
                        Id = Guid.NewGuid(),
                        VersionName = $"Generated by {llmName}",
                        Content = result.GeneratedPrompt,
                        IsSelected = false,
                        CreatedAt = DateTime.UtcNow
                    };

                    generatedVersions.Add(version);
                    versions.Add(version);
                }

                // All generated versions are added in one template replacement, giving one
                // TemplateChanged event; none of them becomes selected.
                Template = Template with
                {
                    Versions = versions,
                    UpdatedAt = DateTime.UtcNow
                };

                StatusMessage = "Prompt generation completed";
                return generatedVersions;
            }
            catch (Exception ex)
            {
                OnErrorOccurred("Failed to generate prompts", ex);
                StatusMessage = "Prompt generation failed";
                throw;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Evaluates the response from a specific version and test result using an LLM
        /// </summary>
        /// <param name="versionId">The ID of the version being evaluated</param>
        /// <param name="resultId">The ID of the test result being evaluated</param>
        /// <param name="evaluatorLlmId">The ID of the LLM model to use for evaluation</param>
        /// <param name="evaluationCriteria">Optional specific criteria to consider during evaluation</param>
        /// <returns>A task that represents the asynchronous operation, returning the evaluation result</returns>
        public async Task<EvaluationResult> EvaluateResponseAsync(Guid versionId, Guid resultId, Guid evaluatorLlmId, string evaluationCriteria = null)
        {
            try
            {
                IsBusy = true;
                StatusMessage = "Evaluating response...";

                if (Template == null)
                    throw new InvalidOperationException("No template has been set");

                var version = Template.Versions.FirstOrDefault(v => v.Id == versionId);
                if (version == null)
                    throw new KeyNotFoundException($"Version with ID {versionId} not found");

                // Find the test result
                TestResult testResult = null;
                TestResultGroup resultGroup = null;

                // Only groups for the current template and the given version are searched, so a
                // result id under another version is not found.
                foreach (var group in _testResults)
                {
                    if (group.TemplateId == Template.Id && group.VersionId == versionId)
                    {
                        testResult = group.Results.FirstOrDefault(r => r.Id == resultId);
                        if (testResult != null)
                        {
                            resultGroup = group;
                            break;
                        }
                    }
                }

                if (testResult == null || resultGroup == null)
                    throw new KeyNotFoundException($"Test result with ID {resultId} not found");

                string testMessage = null;
                // A test message deleted since the run leaves testMessage null, and the evaluation
                // is still sent without it.
                if (resultGroup.TestMessageId.HasValue)
                {
                    var message = Template.TestMessages.FirstOrDefault(m => m.Id == resultGroup.TestMessageId.Value);
                    if (message != null)
                    {
                        testMessage = message.PythonCode;
                    }
                }

                var request = new EvaluateRequest
                {
                    PromptTemplate = version.Content,
                    Response = testResult.Response,
                    TestMessage = testMessage,
                    EvaluationCriteria = evaluationCriteria,
                    EvaluatorLlmId = evaluatorLlmId
                };

                var response = await _httpClient.PostAsJsonAsync($"{_apiBaseUrl}/api/Evaluation/evaluate", request, _jsonOptions);
                response.EnsureSuccessStatusCode();

                var result = await response.Content.ReadFromJsonAsync<EvaluationResult>(_jsonOptions);

                if (result == null)
                    throw new InvalidOperationException("Received null response from server");

                // Update the test result with the evaluation
                var resultGroups = _testResults.ToList();
                var groupIndex = resultGroups.IndexOf(resultGroup);
                // If the list changed during the await and the group is gone, the evaluation is
                // still returned but stored nowhere.
                if (groupIndex >= 0)
                {
                    var resultIndex = resultGroup.Results.IndexOf(testResult);
                    if (resultIndex >= 0)
                    {
                        var updatedResult = testResult with { Evaluation = result };
                        var updatedResults = resultGroup.Results.ToList();
                        updatedResults[resultIndex] = updatedResult;
                        
                        var updatedGroup = resultGroup with { Results = updatedResults };
                        _testResults[groupIndex] = updatedGroup;
                        
                        OnTestResultsChanged();
                    }
                }

                StatusMessage = "Evaluation completed";
                return result;
            }
            catch (Exception ex)
            {
                OnErrorOccurred("Failed to evaluate response", ex);
                StatusMessage = "Evaluation failed";
                throw;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Batch evaluates multiple responses at once
        /// </summary>
        /// <param name="resultIds">The IDs of the version and test result pairs to evaluate</param>
        /// <param name="evaluatorLlmId">The ID of the LLM model to use for evaluation</param>
        /// <param name="evaluationCriteria">Optional specific criteria to consider during evaluation</param>
        /// <returns>A task that represents the asynchronous operation, returning the evaluation results</returns>
        public async Task<List<EvaluationResult>> BatchEvaluateResponsesAsync(List<(Guid versionId, Guid resultId)> resultIds, Guid evaluatorLlmId, string evaluationCriteria = null)
        {
            try
            {
                IsBusy = true;
                StatusMessage = "Batch evaluating responses...";

                if (Template == null)
                    throw new InvalidOperationException("No template has been set");

                var requests = new List<EvaluateRequest>();
                // Keyed by each request's Id so results can be matched back through their
                // RequestId, whatever order the server returns them in.
                var resultMapping = new Dictionary<Guid, (TestResultGroup group, TestResult result)>();

                foreach (var (versionId, resultId) in resultIds)
                {
                    var version = Template.Versions.FirstOrDefault(v => v.Id == versionId);
                    // Unlike EvaluateResponseAsync, unknown versions or results are skipped, not
                    // thrown, so a batch can be partly sent.
                    if (version == null)
                        continue;

                    // Find the test result
                    TestResult testResult = null;
                    TestResultGroup resultGroup = null;

                    foreach (var group in _testResults)
                    {
                        if (group.TemplateId == Template.Id && group.VersionId == versionId)
                        {
                            testResult = group.Results.FirstOrDefault(r => r.Id == resultId);
                            if (testResult != null)
                            {
                                resultGroup = group;
                                break;
                            }
                        }
                    }

                    if (testResult == null || resultGroup == null)
                        continue;

                    string testMessage = null;
                    if (resultGroup.TestMessageId.HasValue)
                    {
                        var message = Template.TestMessages.FirstOrDefault(m => m.Id == resultGroup.TestMessageId.Value);
                        if (message != null)
                        {
                            testMessage = message.PythonCode;
                        }
                    }

                    var request = new EvaluateRequest
                    {
                        PromptTemplate = version.Content,
                        Response = testResult.Response,
                        TestMessage = testMessage,
                        EvaluationCriteria = evaluationCriteria,
                        EvaluatorLlmId = evaluatorLlmId
                    };

                    requests.Add(request);
                    resultMapping[request.Id] = (resultGroup, testResult);
                }

                // With nothing left to evaluate, no request is made and an empty list is returned.
                if (requests.Count == 0)
                    return new List<EvaluationResult>();

                var response = await _httpClient.PostAsJsonAsync($"{_apiBaseUrl}/api/Evaluation/batch-evaluate", requests, _jsonOptions);
                response.EnsureSuccessStatusCode();

                var results = await response.Content.ReadFromJsonAsync<List<EvaluationResult>>(_jsonOptions);

                if (results == null)
                    throw new InvalidOperationException("Received null response from server");

                // Update test results with evaluations
                var replacedGroups = new Dictionary<TestResultGroup, TestResultGroup>();
                foreach (var result in results)
                {
                    // A result whose RequestId matches no request sent is still returned but not
                    // attached to any test result.
                    if (resultMapping.TryGetValue(result.RequestId, out var mapping))
                    {
                        var (group, testResult) = mapping;
                        if (replacedGroups.TryGetValue(mapping.group, out var currentGroup))
                            group = currentGroup;
                        var groupIndex = _testResults.IndexOf(group);
                        if (groupIndex >= 0)
                        {
                            // testResult is the original record, and only other results in the
                            // group were replaced before, so it is still found by equality in the
                            // updated group.
                            var resultIndex = group.Results.IndexOf(testResult);
                            if (resultIndex >= 0)
                            {
                                var updatedResult = testResult with { Evaluation = result };
                                var updatedResults = group.Results.ToList();
                                updatedResults[resultIndex] = updatedResult;
                                
                                var updatedGroup = group with { Results = updatedResults };
                                _testResults[groupIndex] = updatedGroup;
                                replacedGroups[mapping.group] = updatedGroup;
                            }
                        }
                    }
                }

                // Raised once for the batch, even when no result could be attached.
                OnTestResultsChanged();
                StatusMessage = "Batch evaluation completed";
                return results;
            }
            catch (Exception ex)
            {
                OnErrorOccurred("Failed to batch evaluate responses", ex);
                StatusMessage = "Batch evaluation failed";
                throw;
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        #region Event Triggering Methods

        /// <summary>
        /// Raises the TemplateChanged event
        /// </summary>
        private void OnTemplateChanged()
        {
            TemplateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the AvailableModelsChanged event
        /// </summary>
        private void OnAvailableModelsChanged()
        {
            AvailableModelsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the TestResultsChanged event
        /// </summary>
        private void OnTestResultsChanged()
        {
            TestResultsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the BusyStatusChanged event
        /// </summary>
        private void OnBusyStatusChanged()
        {
            BusyStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the StatusMessageChanged event
        /// </summary>
        private void OnStatusMessageChanged()
        {
            StatusMessageChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the ErrorOccurred event
        /// </summary>
        /// <param name="message">The error message</param>
        /// <param name="exception">The exception that occurred</param>
        private void OnErrorOccurred(string message, Exception exception)
        {
            // Raised before the caller's own status update and rethrow, so listeners see the error
            // while IsBusy is still true.
            ErrorOccurred?.Invoke(this, new ErrorEventArgs(message, exception));
        }

        #endregion
    }
}
