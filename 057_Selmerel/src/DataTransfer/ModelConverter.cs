/*
 * Defines the request-builder contract and its parameter bag, and runs a conversion. Convert asks
 * the strategy factory for a strategy chosen by the request's ConverterType and waits
 * synchronously for its result. ToCustomFormattedObject flattens a request into a
 * FileConverterRequest whose Options dictionary holds every remaining property under its JSON
 * name.
 */
using System.Collections.Concurrent;
using System.Reflection;
using Selmerel.Core;
using Newtonsoft.Json;
using Selmerel.DataContracts.PythonServer;

namespace Selmerel.DataTransfer
{
    public interface IConverterRequestBuilder
    {
        IModelConverterRequest BuildRequest(TextConverterRequestParameters parameters);
        
        /// <summary>
        /// These are default interface members, so a builder that does not declare them reports
        /// true for both.
        /// </summary>
        bool RequiresPythonPath => true;

        bool IsAPythonServerRequest => true;
    }

    /// <summary>
    /// Builders read different fields: the PDF-to-exe builder takes CloudFilePath as its source,
    /// while the speech and OCR builders use InputFilePath.
    /// </summary>
    public class TextConverterRequestParameters
    {
        public string InputFilePath { get; set; }
        public string CloudFilePath { get; set; }
        public string OutputFilePath { get; set; }
        public string ConnectionString { get; set; }
        public Selmerel.Transfer.DataflowItemDataTextConverter ItemData { get; set; }
        public Selmerel.Transfer.IFlowRuntimeContext Context { get; set; }
        public string CloudOutputPath { get; set; }
        public RotationCorrection RotationCorrection { get; set; }
    }
    
    public static class ModelConverter {
        public static string Convert(IModelConverterRequest requestOptions, CancellationToken cancellationToken,
            Selmerel.Transfer.IFlowRuntimeContext context)
        {
            if (requestOptions == null) throw new ArgumentNullException(nameof(requestOptions));
            
            Dictionary<string, string> headers = null;
            // Headers are sent only for requests that implement IHeaderProvider; otherwise null
            // goes to the strategy.
            if (requestOptions is IHeaderProvider headerProvider)
            {
                headers = headerProvider.GetHeaders();
            }
            
            var strategy = ConverterStrategyFactory.GetConverterStrategy(
                requestOptions.ConverterType,
                context
            );

            // Blocking on Result holds the calling thread until the strategy finishes, and a
            // failure surfaces wrapped in an AggregateException.
            var result = strategy.ConvertAsync(requestOptions, cancellationToken, context, headers).Result;
            return result;
        }
        
        /// <summary>
        /// Filtered property lists per request type, built once and shared across threads.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, PropertyInfo[]> CachedProperties = new();
        
        internal static FileConverterRequest ToCustomFormattedObject(IModelConverterRequest requestOptions)
        {
            return new FileConverterRequest
            {
                FilePath = requestOptions.SourceFilePath,
                ConverterType = requestOptions.ConverterType,
                Options = GetOptions(requestOptions)
            };
        }

        private static object GetOptions(IModelConverterRequest requestOptions)
        {
            // Skips SourceFilePath and ConverterType, which FileConverterRequest carries as its
            // own fields, and skips any property marked JsonIgnore.
            var properties = CachedProperties.GetOrAdd(requestOptions.GetType(), type =>
                    type.GetProperties()
                        .Where(prop => prop.Name != nameof(IModelConverterRequest.SourceFilePath) && prop.Name != nameof(IModelConverterRequest.ConverterType) && !prop.GetCustomAttributes(typeof(JsonIgnoreAttribute), false).Any())
                        .ToArray()
            );

            // For example, a property Language marked [JsonProperty("lang")] becomes key "lang";
            // values are read fresh on each call, and two properties mapping to one key make
            // ToDictionary throw.
            var options = properties.ToDictionary(
                prop => prop.GetCustomAttributes(typeof(JsonPropertyAttribute), false)
                    .Cast<JsonPropertyAttribute>().FirstOrDefault()?.PropertyName ?? prop.Name, // 3️⃣ Use class property name if no attribute
                prop => prop.GetValue(requestOptions)
            );

            return options;
        }
    }
}
