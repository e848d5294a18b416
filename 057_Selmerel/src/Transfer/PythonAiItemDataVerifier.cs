using System;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Python.Runtime;

namespace Selmerel.Transfer;

/// <summary>
/// Checks the Python code of one AI flow item: always compiles it, and when full verification is
/// requested also resolves templates or test-runs the entry point, reporting each failure to the
/// verifier under the given name.
/// </summary>
public class PythonAiItemDataVerifier
{
    private readonly IHasPythonCode _aiFlowItemDataWithPython;
    public CancellationTokenSource CancellationTokenSource { get; set; }

    public PythonAiItemDataVerifier(
        IHasPythonCode aiFlowItemDataWithPython, 
        CancellationTokenSource cancellationTokenSource = null)
    {
        _aiFlowItemDataWithPython = aiFlowItemDataWithPython;
        CancellationTokenSource = cancellationTokenSource;
    }

    public void Verify(string name, FlowDocumentVerifier verifier, bool performFullVerification = true)
    {
        if (_aiFlowItemDataWithPython is AiFlowItemDataCondition condition)
        {
            // Each condition expression is verified on its own first, so its errors are reported
            // separately from the combined condition code checked below; these nested verifiers
            // get no cancellation source.
            foreach (var expression in condition.Conditions.OfType<AiConditionExpression>())
            {
                var conditionVerifier = new PythonAiItemDataVerifier(expression);
                conditionVerifier.Verify(name, verifier, performFullVerification);
            }
        }

        // Prepare the run settings for verification
        var settings = PrepareRunSettings(verifier);

        // For conditions the code compiled is the generated one, not the raw PythonCode set in
        // PrepareRunSettings.
        if (_aiFlowItemDataWithPython is AiFlowItemDataCondition aiConditionData)
            settings.Code = aiConditionData.CreatePythonCode();

        // Compile the Python code (syntax check only)
        var result = PythonCodeHelpers.CompilePythonCode(settings, CancellationTokenSource);
        if (!string.IsNullOrWhiteSpace(result))
        {
            verifier.AddError(name, result);
            // Stops after a compile error so that resolving or executing code already known to be
            // invalid does not add further errors.
            return;
        }

        // If full verification is requested, try to resolve the Python code
        if (performFullVerification)
        {
            ResolvePythonCode(name, verifier, settings);
        }
    }

    private void ResolvePythonCode(string name, FlowDocumentVerifier verifier, PythonRunSettings settings)
    {
        try
        {
            // Check if this is a template-based item (like AiFlowItemDataPrompt)
            if (_aiFlowItemDataWithPython is IHasTemplateTextAndPythonCode templateWithPythonCode)
            {
                ResolveTemplateWithPython(name, verifier, templateWithPythonCode, settings);
            }
            // For IHasPythonCode-only items (like conditions), try to execute the Python code to verify method existence
            else if (!string.IsNullOrWhiteSpace(_aiFlowItemDataWithPython.PythonCode))
            {
                ExecutePythonCodeForVerification(name, verifier, settings);
            }
        }
        catch (Exception ex)
        {
            verifier.AddError(name, $"Python code resolution failed: {ex.Message}");
        }
    }

    private void ResolveTemplateWithPython(string name, FlowDocumentVerifier verifier,
        IHasTemplateTextAndPythonCode templateWithPythonCode, PythonRunSettings settings)
    {
        try
        {
            var agentContext = CreateVerificationAgentContext(verifier);

            // Reuses one preview scope per document verifier when available; otherwise null is
            // passed and the helper works without a shared scope.
            PyModule previewScope = (verifier as AiFlowDocumentVerifier)?.GetOrCreatePreviewScope();

            var (resolvedText, promptSettings) = AiTemplatePythonHelper.ResolveForPreview(
                templateWithPythonCode, agentContext, previewScope);

            // Check if the resolved text is empty (indicates an error occurred)
            if (string.IsNullOrWhiteSpace(resolvedText) &&
                !string.IsNullOrWhiteSpace(templateWithPythonCode.Template.Text))
                verifier.AddError(name, "Python code resolution produced empty template text");
        }
        catch (InvalidOperationException ex)
        {
            // Handle template resolution errors (e.g., method not found)
            // Add runtime line offset to error messages
            var runtimeLineOffset = PythonCodeHelpers.CalculateLineOffset(settings);
            // Python reports lines against the full code with dependencies prepended; the offset
            // maps them back to the lines the user wrote.
            var adjustedMessage = PythonCodeHelpers.FormatPythonErrorMessage(ex.Message, runtimeLineOffset);
            verifier.AddError(name, $"Template resolution failed: {adjustedMessage}");
        }
        catch (Exception ex)
        {
            // Add runtime line offset to error messages
            var runtimeLineOffset = PythonCodeHelpers.CalculateLineOffset(settings);
            var adjustedMessage = PythonCodeHelpers.FormatPythonErrorMessage(ex.Message, runtimeLineOffset);
            verifier.AddError(name, $"Unexpected error during template resolution: {adjustedMessage}");
        }
    }

    private void ExecutePythonCodeForVerification(string name, FlowDocumentVerifier verifier, PythonRunSettings settings)
    {
        try
        {
            // Initialize Python engine if needed
            PythonEngine.Initialize();
            
            using (Py.GIL())
            {
                using (var scope = Py.CreateScope())
                {
                    // Build and execute the full Python code
                    string fullCode = settings.BuildFullCode();
                    
                    // Execute the code to load the Python module
                    scope.Exec(fullCode);
                    
                    // If the entry point method exists, call it with a test agent context
                    if (!string.IsNullOrWhiteSpace(settings.EntryPoint) && scope.Contains(settings.EntryPoint))
                    {
                        var agentContext = CreateVerificationAgentContext(verifier);

                        PyObject dataContext = null;
                        // data_context is passed only when the executed code defines it, so entry
                        // points taking one or two arguments both work.
                        if (scope.Contains("data_context"))
                            dataContext = scope.Get("data_context");

                        if (dataContext != null)
                            scope.InvokeMethod(settings.EntryPoint, agentContext.ToPython(), dataContext);
                        else
                            scope.InvokeMethod(settings.EntryPoint, agentContext.ToPython());
                    }
                }
            }
        }
        catch (PythonException pyEx)
        {
            // Add runtime line offset to Python error messages
            var runtimeLineOffset = PythonCodeHelpers.CalculateLineOffset(settings);
            var adjustedMessage = PythonCodeHelpers.FormatPythonErrorMessage(pyEx.Message, runtimeLineOffset);
            verifier.AddError(name, $"Python code execution failed: {adjustedMessage}");
        }
        catch (Exception ex)
        {
            // Add runtime line offset to error messages
            var runtimeLineOffset = PythonCodeHelpers.CalculateLineOffset(settings);
            var adjustedMessage = PythonCodeHelpers.FormatPythonErrorMessage(ex.Message, runtimeLineOffset);
            verifier.AddError(name, $"Unexpected error during Python code execution: {adjustedMessage}");
        }
    }

    private AiAgentContext CreateVerificationAgentContext(FlowDocumentVerifier verifier)
    {
        // Remains null when the document is not an AI flow document or the state cannot be built;
        // building failures are swallowed so verification still runs without state.
        DynamicDataObject testState = null;
        
        if (verifier.Document is AiFlowDocument aiDocument)
        {
            try
            {
                var stateBuilder = new AiAgentStateBuilder(aiDocument);
                testState = stateBuilder.BuildTestStateObject();
            }
            catch
            {
            }
        }

        // The same fixed numeric value as in PrepareRunSettings, with forVerification set so the
        // code runs as a test.
        return new AiAgentContext(
            JaldaLinContext.Client.ClientSessionGuid,
            203402L,
            testState,
            forVerification: true
        );
    }

    /// <summary>
    /// Without a verifier the agent context has no test state.
    /// </summary>
    private PythonRunSettings PrepareRunSettings(FlowDocumentVerifier verifier = null)
    {
        // Create agent context for testing
        var agentContext = verifier != null
            ? CreateVerificationAgentContext(verifier)
            : new AiAgentContext(
                JaldaLinContext.Client.ClientSessionGuid,
                203402L,
                null,
                forVerification: true
            );

        var settings = PythonRunSettings.CreateAiAgentRunSettings(_aiFlowItemDataWithPython.PythonCode);
        settings.Instances.Add("agent_context", agentContext);
        settings.PyInstances.Add("data_context");
        // The entry point is the method the item names; an empty name makes execution skip the
        // call after loading the code.
        settings.EntryPoint = _aiFlowItemDataWithPython.PythonMethodName;

        if (_aiFlowItemDataWithPython is IHasTemplateTextAndPythonCode templateWithPythonCode)
        {
            var template = templateWithPythonCode.Template;
            
            // The stub wrapper serves verification/testing
            string wrapperCode = template.GetWrapperCode(isStub: true);

            settings.Dependencies.Add(wrapperCode);
        }

        return settings;
    }

    private string BuildFullCode(PythonRunSettings settings)
    {
        string depsCode = string.Join("\n\n", settings.Dependencies);

        // Dependencies are separated by blank lines and come before the item code.
        return depsCode + "\n\n" + settings.Code;
    }

    private static void VerifyPythonSyntax(string code, string name, FlowDocumentVerifier verifier)
    {
        try
        {
            using (Py.GIL())
            {
                // Use Python's compile function to check syntax without executing
                PythonEngine.Compile(code, "", RunFlagType.File);
                // If we get here, the syntax is valid
            }
        }
        catch (PythonException pyEx)
        {
            verifier.AddError(name, $"Python syntax validation failed: {pyEx.Message}");
        }
        catch (Exception ex)
        {
            verifier.AddError(name, $"Unexpected error during syntax validation: {ex.Message}");
        }
    }

    private void VerifyEntryPoint(string code, string entryPoint, string name, FlowDocumentVerifier verifier)
    {
        if (string.IsNullOrEmpty(entryPoint))
            return;

        try
        {
            using (Py.GIL())
            {
                using (var scope = Py.CreateScope())
                {
                    // Execute the Python code in the scope
                    scope.Exec(code);
                    
                    // Check if the entry point method exists in the scope
                    if (!scope.Contains(entryPoint))
                    {
                        verifier.AddError(name,
                            $"Entry point '{entryPoint}' not found in the Python code");
                        return;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            verifier.AddError(name, $"Failed to verify entry point: {ex.Message}");
        }
    }
}
