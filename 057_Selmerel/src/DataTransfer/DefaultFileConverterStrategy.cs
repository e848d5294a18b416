/*
 * Converts a file by running a Python converter script. The request's options and the headers are
 * serialized to JSON and stored in FileConverterPyArguments, which PyExecuterBase.RunProcess
 * executes. The text between the RESULT_START and RESULT_END markers in the process output is
 * returned. Known failure kinds are rethrown with fixed messages, and the arguments' temp file is
 * deleted in the finally block whatever the outcome.
 */
using Selmerel.DataContracts.PythonServer;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer
{
    public class DefaultFileConverterStrategy : IConverterStrategy
    {
        public IFlowRuntimeContext context;

        public DefaultFileConverterStrategy(IFlowRuntimeContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Contains no await, so the whole conversion, including the Python process, runs on the
        /// calling thread before the returned task completes.
        /// </summary>
        public async Task<string> ConvertAsync(IModelConverterRequest request, CancellationToken cancellationToken, IFlowRuntimeContext context, Dictionary<string, string> headers = null)
        {
            FileConverterPyArguments pyArgs = new FileConverterPyArguments();

            try
            {
                // Use empty headers when none are given
                Dictionary<string, string> headerDict = headers ?? new Dictionary<string, string>();

                // Cast request to FileConverterRequest
                var customRequest = ModelConverter.ToCustomFormattedObject(request);

                // Build converter options based on converter type
                var converterOptions = customRequest.Options ?? new { };

                // Serialize the options to JSON with clean formatting
                string serializedOptions = JsonConvert.SerializeObject(converterOptions);
                // Collapses the doubled backslashes produced by JSON escaping. For example, an
                // option value C:\dir serializes as C:\\dir and is stored here as C:\dir;
                // FileConverterPyArguments.ToString doubles backslashes again when it builds the
                // command line.
                pyArgs.OptionsJson = serializedOptions.Replace("\\\\", "\\");

                // Serialize the headers to JSON with clean formatting
                string serializedHeaders = JsonConvert.SerializeObject(headerDict);
                pyArgs.HeadersJson = serializedHeaders.Replace("\\\\", "\\");

                // Setup Python arguments
                pyArgs.FilePath = customRequest.FilePath;
                // A null converter type from the request is replaced with DefaultFileConverter
                // before the script arguments are built.
                pyArgs.ConverterType = customRequest.ConverterType ?? "DefaultFileConverter";
                // The override sets the script resource name to file_to_text_main.py before it
                // calls the base setup with this null item data.
                pyArgs.CreateArguments(null);

                // Execute Python script
                PyExecuterBase pyBase = new PyExecuterBase();
                // The returned process output is the only channel for both status and data, and it
                // is checked as text below.
                string result = pyBase.RunProcess(pyArgs);

                // Check if execution was successful
                bool executionStarted = result?.Contains("Execution started") == true;
                bool executionCompleted = result?.Contains("Execution completed") == true;

                // Success requires both progress markers in the output. A null result fails both
                // checks and goes to the failure branch.
                if (executionStarted && executionCompleted)
                {
                    // Extract result between RESULT_START and RESULT_END
                    int resultStartIndex = result.IndexOf("RESULT_START");
                    int resultEndIndex = result.IndexOf("RESULT_END");

                    // Uses the first occurrence of each marker. For example, with output
                    // "Execution started RESULT_START  hello RESULT_END Execution completed", the
                    // start position is the marker index plus 12 and the trimmed substring is
                    // "hello". If either marker is missing or out of order, a generic success
                    // message is returned instead of content.
                    if (resultStartIndex != -1 && resultEndIndex != -1 && resultEndIndex > resultStartIndex)
                    {
                        int startPosition = resultStartIndex + "RESULT_START".Length;
                        int length = resultEndIndex - startPosition;
                        string resultContent = result.Substring(startPosition, length).Trim();
                        return resultContent;
                    }
                    else
                    {
                        return "File conversion completed successfully";
                    }
                }
                else
                {
                    // Handle execution failure
                    pyBase.ErrorHandler(result, pyArgs);
                    // This fixed failure string is returned only if ErrorHandler returns normally.
                    return "File conversion failed";
                }
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                // Reached only when this call's own token requested cancellation. Other
                // OperationCanceledExceptions fall through to the general handler below.
                throw new OperationCanceledException("File conversion was canceled by the user.");
            }
            catch (TimeoutException)
            {
                // Replaces the timeout with a general Exception that has a fixed message. The
                // original exception is not attached as the inner exception; the I/O case below
                // behaves the same way.
                throw new Exception("File conversion timed out. Please try again.");
            }
            catch (IOException)
            {
                throw new Exception("An I/O error occurred while processing the file.");
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped with its message prefixed, and the original is kept
                // as the inner exception.
                throw new Exception($"File conversion failed: {ex.Message}", ex);
            }
            finally
            {
                // Runs after success, after the failure string and after every rethrow. pyArgs is
                // always assigned, so the null check never skips the deletion.
                pyArgs?.DeleteTempFile();
            }
        }
    }
}
