/*
 * Runs MCP tool test cases one at a time against a tool executer built on a dummy agent session
 * and reports through three events. The constructor initializes the executer synchronously.
 * ExecuteSequenceAsync walks the enabled cases in order. It raises progress before each case,
 * stores each McpTestResult on its case and raises completion once at the end.
 * ExecuteTestCaseAsync parses the case's JSON, writes the values into its FunctionDefinition and
 * calls the executer. Each log message becomes an McpTestLogEntry sent through LogEntryAdded, and
 * the engine keeps none of them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.Tools;

namespace Selmerel.DataTransfer
{
    public class McpTestExecutionEngine
    {
        private readonly McpToolExecuter _toolExecuter;
        private readonly McpTestLogger _logger;
        /// <summary>
        /// Replaced at the start of each sequence run; CancelExecution cancels whichever source is
        /// current, and before any run it is null, so cancelling then only logs.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public event EventHandler<McpTestExecutionProgressEventArgs> ExecutionProgress;
        public event EventHandler<McpTestLogEntry> LogEntryAdded;
        public event EventHandler<McpTestExecutionCompletedEventArgs> ExecutionCompleted;

        public McpTestExecutionEngine()
        {
            _toolExecuter = new McpToolExecuter(Selmerel.Transfer.AiAgent.AiAgentSession.BuildDummySession());
            _logger = new McpTestLogger();
            // InitializeToolExecuter waits for initialization to finish and only logs failures, so
            // the constructor returns even if initialization failed.
            InitializeToolExecuter();
        }

        public async Task ExecuteSequenceAsync(McpTestSequence sequence, CancellationToken cancellationToken = default)
        {
            // A null or empty sequence, or one whose cases are all disabled, returns here before
            // the try/finally, so no ExecutionCompleted is raised for it.
            if (sequence == null || !sequence.TestCases.Any())
            {
                LogError("No test cases to execute");
                return;
            }

            var enabledTestCases = sequence.TestCases.Where(tc => tc.IsEnabled).ToList();
            if (!enabledTestCases.Any())
            {
                LogWarning("No enabled test cases to execute");
                return;
            }

            // The linked source lets the caller's token and CancelExecution both stop the loop.
            _cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            var token = _cancellationTokenSource.Token;

            var executionState = new McpTestExecutionState
            {
                IsRunning = true,
                CurrentTestIndex = 0,
                TotalTests = enabledTestCases.Count,
                StartTime = DateTime.Now
            };

            LogInfo($"Starting execution of {enabledTestCases.Count} test cases");

            try
            {
                // Cancellation is checked before each case, so a stop request takes effect at the
                // next case boundary.
                for (int i = 0; i < enabledTestCases.Count; i++)
                {
                    if (token.IsCancellationRequested)
                    {
                        LogInfo("Execution cancelled by user");
                        break;
                    }

                    var currentTestCase = enabledTestCases[i];
                    // Indices given to listeners are 1-based: with three enabled cases, progress
                    // reports 1/3, 2/3, then 3/3.
                    executionState.CurrentTestIndex = i + 1;

                    RaiseExecutionProgress(new McpTestExecutionProgressEventArgs
                    {
                        CurrentTestIndex = i + 1,
                        TotalTests = enabledTestCases.Count,
                        CurrentTestCase = currentTestCase
                    });

                    LogInfo($"Executing test case: {currentTestCase.Name}");

                    // ExecuteTestCaseAsync catches its own exceptions and returns a failed result,
                    // so a failure normally shows up here as IsSuccess false rather than as an
                    // exception.
                    var result = await ExecuteTestCaseAsync(currentTestCase, token);
                    currentTestCase.LastResult = result;

                    if (!result.IsSuccess)
                    {
                        LogError($"Test case '{currentTestCase.Name}' failed: {result.ErrorMessage}");
                        
                        // With StopOnError set, which is the default for a new sequence, the first
                        // failing case ends the run; otherwise the failure is logged and the later
                        // cases still run.
                        if (sequence.StopOnError)
                        {
                            LogInfo("Stopping execution due to error and StopOnError setting");
                            break;
                        }
                    }
                    else
                    {
                        LogSuccess($"Test case '{currentTestCase.Name}' completed successfully");
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Both catches log the exception and swallow it, so the returned task completes
                // normally; callers learn the outcome only from log entries and
                // ExecutionCompleted.
                LogInfo("Execution was cancelled");
            }
            catch (Exception ex)
            {
                LogError($"Execution failed with exception: {ex.Message}");
            }
            finally
            {
                // Runs on every exit after the early returns, so each such run raises
                // ExecutionCompleted exactly once. The duration is wall-clock time since
                // StartTime, so a run of two and a half seconds logs "2.50 seconds".
                executionState.IsRunning = false;
                var duration = DateTime.Now - executionState.StartTime;
                LogInfo($"Execution completed in {duration.TotalSeconds:F2} seconds");
                
                RaiseExecutionCompleted(new McpTestExecutionCompletedEventArgs
                {
                    ExecutionState = executionState,
                    Duration = duration
                });
            }
        }

        public async Task<McpTestResult> ExecuteTestCaseAsync(McpTestCase testCase, CancellationToken cancellationToken = default)
        {
            // The stopwatch covers parsing, parameter setup and the tool call, and
            // ExecutionDuration is set in finally, so failed cases report their time too.
            var stopwatch = Stopwatch.StartNew();
            var result = new McpTestResult
            {
                ExecutionTime = DateTime.Now,
                InputParametersJson = testCase.ParametersJson
            };

            try
            {
                // This FunctionDefinition object is changed in place below, so the values set on
                // it stay on the case's definition after the call.
                var functionDefinition = testCase.FunctionDefinition;
                if (functionDefinition == null)
                {
                    throw new InvalidOperationException("Function definition is not set for this test case");
                }

                // Parse JSON parameters to get individual parameter values
                var parametersDict = ParseJsonParameters(testCase.ParametersJson);
                LogInfo($"Parsed {parametersDict.Count} parameters from JSON");

                SetFunctionParameters(functionDefinition, parametersDict, testCase.ParametersJson);
                LogInfo($"Set ParameterValuesRaw and individual parameter values for function: {functionDefinition.Name}");

                var mcpResponse = await _toolExecuter.ExecuteToolAsync(functionDefinition);

                result.IsSuccess = mcpResponse.Success;
                // A null Result becomes an empty string; otherwise the result's ToString text is
                // stored.
                result.Result = mcpResponse.Result?.ToString() ?? string.Empty;
                result.ErrorMessage = mcpResponse.ErrorMessage;

                LogExecutionResult(testCase, mcpResponse);
            }
            catch (Exception ex)
            {
                // A missing definition, malformed JSON or a missing required parameter each ends
                // here as a failed result with the exception's message, and no execution-result
                // log entry is written.
                result.IsSuccess = false;
                result.ErrorMessage = ex.Message;
                result.Result = string.Empty;
            }
            finally
            {
                stopwatch.Stop();
                result.ExecutionDuration = stopwatch.Elapsed;
            }

            return result;
        }

        public void CancelExecution()
        {
            _cancellationTokenSource?.Cancel();
            LogInfo("Execution cancellation requested");
        }

        public IEnumerable<FunctionDefinition> GetAvailableFunctions()
        {
            try
            {
                var availableFunctions = _toolExecuter.GetToolDefinitions();
                // A null list from the executer is logged as 0 and replaced by an empty sequence,
                // and an exception also gives an empty sequence, so this method does not return
                // null.
                LogInfo($"Retrieved {availableFunctions?.Count() ?? 0} available functions");
                return availableFunctions ?? Enumerable.Empty<FunctionDefinition>();
            }
            catch (Exception ex)
            {
                LogError($"Failed to get available functions: {ex.Message}");
                return Enumerable.Empty<FunctionDefinition>();
            }
        }

        private void InitializeToolExecuter()
        {
            try
            {
                LogInfo("Initializing tool executor...");
                // Wait wraps a failure in AggregateException, which is why the inner exception's
                // message is logged as well.
                _toolExecuter.InitializeAsync().Wait();
                LogInfo("Tool executor initialized successfully");
            }
            catch (Exception ex)
            {
                LogError($"Failed to initialize tool executor: {ex.Message}");
                if (ex.InnerException != null)
                {
                    LogError($"Inner exception: {ex.InnerException.Message}");
                }
            }
        }

        private Dictionary<string, object> ParseJsonParameters(string jsonParameters)
        {
            // Blank text and the JSON literal null both give an empty map. With System.Text.Json,
            // object values come back as JsonElement, so {"count": 3} yields one entry whose value
            // is a JsonElement holding 3. Malformed JSON is rethrown as InvalidOperationException
            // with the parser's message.
            if (string.IsNullOrWhiteSpace(jsonParameters))
                return new Dictionary<string, object>();

            try
            {
                return System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, object>>(jsonParameters) 
                       ?? new Dictionary<string, object>();
            }
            catch (System.Text.Json.JsonException ex)
            {
                throw new InvalidOperationException($"Invalid JSON parameters: {ex.Message}");
            }
        }

        private void SetFunctionParameters(FunctionDefinition functionDefinition, Dictionary<string, object> parametersDict, string rawParametersJson)
        {
            // The raw JSON is stored first. Each declared parameter is then matched by exact,
            // case-sensitive name. Extra JSON keys are ignored, and optional parameters with no
            // match keep whatever Value they already had. A missing required parameter throws
            // partway through, after the raw text and earlier parameters have already been set.
            functionDefinition.ParameterValuesRaw = rawParametersJson;

            // Also set individual parameter values for completeness
            foreach (var parameter in functionDefinition.Parameters)
            {
                if (parametersDict.TryGetValue(parameter.Name, out var value))
                {
                    parameter.Value = value;
                }
                else if (parameter.IsRequired)
                {
                    throw new InvalidOperationException($"Required parameter '{parameter.Name}' is missing");
                }
            }
        }

        private void LogInfo(string message)
        {
            // Each Log helper builds an entry through McpTestLogger and raises it at once; with no
            // subscribers the entry is lost.
            var logEntry = _logger.LogInfo(message);
            LogEntryAdded?.Invoke(this, logEntry);
        }

        private void LogWarning(string message)
        {
            var logEntry = _logger.LogWarning(message);
            LogEntryAdded?.Invoke(this, logEntry);
        }

        private void LogError(string message)
        {
            var logEntry = _logger.LogError(message);
            LogEntryAdded?.Invoke(this, logEntry);
        }

        private void LogSuccess(string message)
        {
            var logEntry = _logger.LogSuccess(message);
            LogEntryAdded?.Invoke(this, logEntry);
        }

        private void LogExecutionResult(McpTestCase testCase, McpToolResponse mcpToolResponse)
        {
            // Unlike the plain helpers, this entry carries the test case name, a Success or Error
            // level taken from the response, and the indented JSON result as RawOutput.
            var serializedResult = SerializeExecutionResult(mcpToolResponse);
            
            var logEntry = new McpTestLogEntry
            {
                Timestamp = DateTime.Now,
                TestCaseName = testCase.Name,
                Action = "Function Execution",
                Message = $"Executed function: {testCase.FunctionDefinition?.Name}",
                Level = mcpToolResponse.Success ? McpTestLogLevel.Success : McpTestLogLevel.Error,
                Details = mcpToolResponse.Success ? "Function executed successfully" : mcpToolResponse.ErrorMessage,
                RawOutput = serializedResult
            };

            LogEntryAdded?.Invoke(this, logEntry);
        }

        private string SerializeExecutionResult(McpToolResponse mcpToolResponse)
        {
            try
            {
                // Result appears both as an object and as its ToString text; if serializing
                // throws, an error message string is returned instead of failing the test.
                var resultData = new
                {
                    Success = mcpToolResponse.Success,
                    Result = mcpToolResponse.Result,
                    ErrorMessage = mcpToolResponse.ErrorMessage,
                    Timestamp = DateTime.Now,
                    ResultText = mcpToolResponse.Result?.ToString()
                };

                return System.Text.Json.JsonSerializer.Serialize(resultData, new System.Text.Json.JsonSerializerOptions 
                { 
                    WriteIndented = true 
                });
            }
            catch (Exception ex)
            {
                return $"Error serializing execution result: {ex.Message}";
            }
        }

        private void RaiseExecutionProgress(McpTestExecutionProgressEventArgs args)
        {
            ExecutionProgress?.Invoke(this, args);
        }

        private void RaiseExecutionCompleted(McpTestExecutionCompletedEventArgs args)
        {
            ExecutionCompleted?.Invoke(this, args);
        }
    }
}
