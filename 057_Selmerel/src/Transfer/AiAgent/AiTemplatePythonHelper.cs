using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.AiAgent
{
    /// <summary>
    /// Helper class for executing AiTemplate with Python integration
    /// </summary>
    public static class AiTemplatePythonHelper
    {
        /// <summary>
        /// Executes an AiTemplate with optional Python code and returns the resolved template
        /// </summary>
        /// <param name="template">The AiTemplate instance</param>
        /// <param name="session">The AI agent session containing context and configuration</param>
        /// <param name="nodeName">Name of the node that owns this operation</param>
        /// <returns>Resolved template with Python execution results evaluated and {{placeholders}} replaced</returns>
        public static async Task<AiTemplate> ResolveTemplateWithPythonAsync(
            AiTemplate template, 
            AiAgentSessionBase session, 
            string nodeName)
        {
            // Blank or whitespace-only Python code takes the plain path, which resolves with an
            // empty dictionary and sends no listener notifications.
            if (string.IsNullOrWhiteSpace(template.PythonCode))
            {
                // No Python code, just run normally
                if (!string.IsNullOrWhiteSpace(template.Text))
                {
                    // Resolve changes the template in place, so the same instance is returned to
                    // the caller.
                    template.Resolve(new ReadOnlyDictionary<string, string>(new Dictionary<string, string>()));
                    return template;
                }
                else
                {
                    // A template with neither code nor text is rejected outright instead of
                    // resolving to an empty prompt.
                    throw new InvalidOperationException("No python code or template text found in AiTemplate.");
                }
            }
            
            // From here on, every failure is reported to listeners before being rethrown, and the
            // end notification fires on both success and failure, after any error notification.
            try
            {
                // Notify listeners that Python script run is starting
                await session.Listeners.OnPythonScriptRunStart(session, nodeName, template.PythonCode);
                
                // Get the python runner
                var pythonRunner = GetPythonRunner(session);
                // Checked inside the try so that a missing runner is also reported through OnError
                // and still followed by the end notification.
                if (pythonRunner == null)
                {
                    throw new InvalidOperationException("Python runner could not be created");
                }
                
                // Build settings based on the session type
                var settings = BuildSettingsForRuntime(template, session);
                // The token is taken from the session so cancelling the session can stop the
                // script; session types not matched get CancellationToken.None.
                settings.CancellationToken = GetCancellationToken(session);
                
                // Post-process the Python result into a .NET string dictionary
                settings.PostProcessCode = (input) =>
                {
                    // The runner's raw Python result is turned into a string dictionary here,
                    // which is why the result can be cast to Dictionary<string, string> below.
                    return ConvertToStringDictionary(input);
                };
                    
                // Execute the Python code and get the result dictionary
                var resultDictionary = await pythonRunner.RunAsync(settings, nodeName);
                    
                // Resolve the template with the result dictionary
                template.Resolve((Dictionary<string, string>)resultDictionary);
                return template;
            }
            catch (Exception ex)
            {
                await session.Listeners.OnError(session, nodeName, ex);
                throw;
            }
            finally
            {
                // Notify listeners that Python script run has ended
                await session.Listeners.OnPythonScriptRunEnd(session, nodeName);
            }
        }
        
        /// <summary>
        /// Gets the Python runner from the session
        /// </summary>
        private static PythonCodeRunner GetPythonRunner(AiAgentSessionBase session)
        {
            // Only these two session types are handled; any other subclass makes the live path
            // fail with ArgumentException.
            return session switch
            {
                AiAgentSession aiAgentSession => aiAgentSession.GetPythonCodeRunner(),
                SinglePromptAiAgentSession singlePromptSession => singlePromptSession.GetPythonCodeRunner(),
                _ => throw new ArgumentException($"Unknown session type: {session.GetType()}")
            };
        }
        
        /// <summary>
        /// Gets the context from the session
        /// </summary>
        private static object GetAgentContext(AiAgentSessionBase session)
        {
            return session switch
            {
                AiAgentSession aiAgentSession => aiAgentSession.Context,
                SinglePromptAiAgentSession singlePromptSession => singlePromptSession.Context,
                _ => throw new ArgumentException($"Unknown session type: {session.GetType()}")
            };
        }
        
        /// <summary>
        /// Gets the cancellation token from the session
        /// </summary>
        private static System.Threading.CancellationToken GetCancellationToken(AiAgentSessionBase session)
        {
            // Unlike the runner and context lookups, an unknown session type does not throw here
            // and simply runs without cancellation.
            return session switch
            {
                AiAgentSession aiAgentSession => aiAgentSession.CancellationToken,
                SinglePromptAiAgentSession singlePromptSession => singlePromptSession.CancellationToken,
                _ => System.Threading.CancellationToken.None
            };
        }
        
        /// <summary>
        /// Builds PythonRunSettings appropriate for the session type
        /// </summary>
        private static PythonRunSettings BuildSettingsForRuntime(AiTemplate template, AiAgentSessionBase session)
        {
            var settings = PythonRunSettings.CreateAiAgentRunSettings(template.PythonCode);
            // The agent context is exposed to Python as agent_context, and data_context is
            // registered as a Python-side instance; preview settings use the same two names.
            settings.Instances.Add("agent_context", GetAgentContext(session));
            settings.PyInstances.Add("data_context");
            
            // A blank entry point is passed through unchanged to the runner.
            settings.EntryPoint = template.PythonMethodName;
            
            // Template wrapper code is added as a dependency only when non-blank, so templates
            // without a wrapper add nothing.
            AddTemplateDependency(settings, template);
            return settings;
        }
        
        /// <summary>
        /// Builds PythonRunSettings for preview execution
        /// </summary>
        private static PythonRunSettings BuildSettingsForPreview(
            string pythonCode, 
            string methodName, 
            AiTemplate template, 
            AiAgentContext agentContext)
        {
            var settings = PythonRunSettings.CreateAiAgentRunSettings(pythonCode);
            settings.Instances.Add("agent_context", agentContext);
            settings.PyInstances.Add("data_context");
            
            settings.EntryPoint = methodName;
            
            AddTemplateDependency(settings, template);
            return settings;
        }
        
        /// <summary>
        /// Adds template wrapper code as a dependency if available
        /// </summary>
        private static void AddTemplateDependency(PythonRunSettings settings, AiTemplate template)
        {
            var wrapperCode = template.GetWrapperCode(true);
            if (!string.IsNullOrWhiteSpace(wrapperCode))
            {
                settings.Dependencies.Add(wrapperCode);
            }
        }
        
        /// <summary>
        /// Converts a Python dictionary to a .NET Dictionary<string, string>
        /// </summary>
        private static Dictionary<string, string> ConvertToStringDictionary(object pythonDict)
        {
            var dictionary = new Dictionary<string, string>();
            // A null input gives an empty dictionary rather than an error.
            if (pythonDict == null) return dictionary;
            
            dynamic source = pythonDict;
            try
            {
                // Objects exposing to_dict are converted first so the loop walks a plain mapping;
                // any failure is swallowed and the original object is iterated as it is.
                source = source.to_dict();
            }
            catch {}

            // Each item yielded is treated as a key and its value is read back by indexing the
            // source with the key's string form, so keys whose ToString differs from the original
            // key are looked up by that string instead.
            foreach (var kvp in source)
            {
                // A null key becomes the empty string, and because assignment overwrites, two keys
                // with the same string form keep only the last value.
                var key = (kvp?.ToString()) ?? string.Empty;
                var value = source[key]?.ToString();
                // Null values become empty strings, so the returned dictionary never holds a null
                // value.
                if (value == null) value = string.Empty;
                
                dictionary[key] = value;
            }
            
            return dictionary;
        }
        
        /// <summary>
        /// Executes a template using Python for preview purposes with a specific agent context
        /// </summary>
        /// <param name="template">The AiTemplate to execute</param>
        /// <param name="agentContext">The agent context to use for execution</param>
        /// <returns>Tuple containing the evaluated prompt and updated dictionary from Python execution</returns>
        public static (string EvaluatedPrompt, Dictionary<string, string> UpdatedDictionary) ResolveForPreview(
            AiTemplate template, 
            AiAgentContext agentContext)
        {
            if (template == null)
                throw new ArgumentNullException(nameof(template));
            
            if (string.IsNullOrWhiteSpace(template.PythonCode))
            {
                // No Python code, just run the template
                var emptyDict = new Dictionary<string, string>();
                var result = template.Resolve(emptyDict);
                return (result, emptyDict);
            }
            
            return ResolveForPreviewCore(template.PythonCode, template.PythonMethodName, template, agentContext);
        }
        
        /// <summary>
        /// Executes a template using Python for preview purposes with a new basic agent context
        /// </summary>
        /// <param name="template">The AiTemplate to execute</param>
        /// <returns>Tuple containing the evaluated prompt and updated dictionary from Python execution</returns>
        public static (string EvaluatedPrompt, Dictionary<string, string> UpdatedDictionary) ResolveForPreview(AiTemplate template)
        {
            // Create a basic agent context for preview
            var gui = Guid.NewGuid();
            // A fresh Guid is used for each call, so separate previews never share a context
            // identity.
            var agentContext = new AiAgentContext(gui, -1, null, false);
            return ResolveForPreview(template, agentContext);
        }
        
        /// <summary>
        /// Executes any type that implements IHasTemplateTextAndPythonCode using the specified agent context
        /// </summary>
        /// <param name="itemData">The item data object containing template text and python code</param>
        /// <param name="agentContext">The agent context to use for execution</param>
        /// <returns>Tuple containing the evaluated prompt and updated dictionary from Python execution</returns>
        public static (string EvaluatedPrompt, Dictionary<string, string> UpdatedDictionary) ResolveForPreview(IHasTemplateTextAndPythonCode itemData, AiAgentContext agentContext)
        {
            if (itemData == null)
                throw new ArgumentNullException(nameof(itemData));
            
            if (string.IsNullOrWhiteSpace(itemData.PythonCode))
            {
                // No Python code, just run the template
                var emptyDict = new Dictionary<string, string>();
                var result = itemData.Template.Resolve(emptyDict);
                return (result, emptyDict);
            }
            
            return ResolveForPreviewCore(itemData.PythonCode, itemData.PythonMethodName, itemData.Template, agentContext);
        }
        
        /// <summary>
        /// Executes any type that implements IHasTemplateTextAndPythonCode using the specified agent context and a shared PyModule scope
        /// </summary>
        /// <param name="itemData">The item data object containing template text and python code</param>
        /// <param name="agentContext">The agent context to use for execution</param>
        /// <param name="sharedScope">Shared PyModule scope to reuse across multiple executions</param>
        /// <returns>Tuple containing the evaluated prompt and updated dictionary from Python execution</returns>
        public static (string EvaluatedPrompt, Dictionary<string, string> UpdatedDictionary) ResolveForPreview(
            IHasTemplateTextAndPythonCode itemData, 
            AiAgentContext agentContext,
            Python.Runtime.PyModule sharedScope)
        {
            if (itemData == null)
                throw new ArgumentNullException(nameof(itemData));
            
            if (string.IsNullOrWhiteSpace(itemData.PythonCode))
            {
                // No Python code, just run the template
                var emptyDict = new Dictionary<string, string>();
                var result = itemData.Template.Resolve(emptyDict);
                return (result, emptyDict);
            }
            
            return ResolveForPreviewCore(itemData.PythonCode, itemData.PythonMethodName, itemData.Template, agentContext, sharedScope);
        }
        
        /// <summary>
        /// Core implementation for preview execution that handles the actual template logic
        /// </summary>
        /// <param name="sharedScope">Optional shared PyModule to reuse across multiple executions</param>
        private static (string EvaluatedPrompt, Dictionary<string, string> UpdatedDictionary) ResolveForPreviewCore(
            string pythonCode, 
            string methodName, 
            AiTemplate template, 
            AiAgentContext agentContext,
            Python.Runtime.PyModule? sharedScope = null)
        {
            try
            {
                // Initialization runs before the GIL is taken below, since Py.GIL needs a running
                // engine.
                Python.Runtime.PythonEngine.Initialize();
                var resultDictionary = new Dictionary<string, string>();
                
                // All scope creation, execution and invocation stay inside the GIL; the template
                // is resolved after it is released because that step needs no Python objects.
                using (Python.Runtime.Py.GIL())
                {
                    // Use shared scope if provided, otherwise create a new one
                    var scope = sharedScope ?? Python.Runtime.Py.CreateScope();
                    // Ownership decides disposal below: a caller-supplied scope survives this call
                    // so later previews can reuse what earlier code defined in it.
                    var ownsScope = sharedScope == null;
                    
                    try
                    {
                        // Build settings for preview execution
                        var settings = BuildSettingsForPreview(pythonCode, methodName, template, agentContext);
                        
                        // Build the full code to execute
                        var code = settings.BuildFullCode();

                        // Execute the code
                        scope.Exec(code ?? string.Empty, null);
                        
                        // Get the resulting dictionary
                        Python.Runtime.PyObject resultPythonDict = scope.Get("data_context");
                        // Declared dynamic so that ConvertToStringDictionary can receive whatever
                        // the Python method returns, including null.
                        dynamic result = null;

                        if(!string.IsNullOrWhiteSpace(methodName))
                        {
                            // Call the method to update dictionary
                            result = scope.InvokeMethod(methodName,
                                new Python.Runtime.PyObject[]
                                {
                                    Python.Runtime.ConverterExtension.ToPython(agentContext),
                                    resultPythonDict
                                }
                            );
                        }
                        
                        // When no method name is given, or the method returns None after updating
                        // the dictionary in place, the data_context read from the scope is converted.
                        if (result == null || ((Python.Runtime.PyObject)result).IsNone())
                            result = resultPythonDict;
                        resultDictionary = ConvertToStringDictionary(result);
                    }
                    finally
                    {
                        // Only dispose the scope if we created it locally
                        if (ownsScope)
                            scope.Dispose();
                    }
                }
                
                // Resolve the template with the updated dictionary
                string evaluatedPrompt = template.Resolve(resultDictionary);
                
                return (evaluatedPrompt, resultDictionary);
            }
            catch (Exception ex)
            {
                // Format the Python error message for better readability
                var formattedErrorMessage = Selmerel.Transfer.PythonCodeHelpers.FormatPythonErrorMessage(ex.Message, 0);
                // Every failure in preview, including template resolution, is rethrown as
                // InvalidOperationException with the original kept as the inner exception.
                throw new InvalidOperationException($"Python execution failed during preview: {formattedErrorMessage}", ex);
            }
        }
}
}
