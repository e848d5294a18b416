/*
 * The base for converter requests sent to the Python server. Paths, converter name, temp directory
 * and cloud settings go into the JSON body, while GetHeaders sends the connection string
 * separately. Derived requests override Extension, ConverterType and GetHeaders.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Core.RestApi;
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer
{
    public class ModelConverterRequestBase : IModelConverterRequest
    {
        private string _outputFilePath;

        [JsonProperty("file_path")]
        public string SourceFilePath { get; set; } = string.Empty;

        [JsonIgnore]
        public virtual string Extension { get; set; } = ".txt";

        [JsonProperty("output_file_path")]
        public virtual string OutputFilePath
        {
            get => _outputFilePath;
            // The setter routes through BuildOutputFilePath, which stores the path unchanged.
            set => BuildOutputFilePath(value, Extension);
        }

        [JsonProperty("upload_file_to_cloud")]
        public bool UploadFileToCloud { get; set; }

        [JsonProperty("converter_type")]
        public virtual string ConverterType { get; set; }

        /// <summary>
        /// Captured from TempFileManager when the request is created, not when it is serialized.
        /// </summary>
        [JsonProperty("temp_directory")]
        public string TempDirectory { get; set; } = TempFileManager.TempDirectory;

        [JsonProperty("connection_string")]
        public string? ConnectionString { get; set; }

        /// <summary>
        /// Read-only but still serialized as "prefix"; it is empty when no file path substitution
        /// is configured.
        /// </summary>
        [JsonProperty("prefix")]
        public string CloudContainerPrefix => JaldaLinContext.FilePathSubstitution?.Container ?? string.Empty;

        public void BuildOutputFilePath(string filePath, string extension)
        {
            _outputFilePath = filePath;
        }

        public virtual Dictionary<string, string> GetHeaders()
        {
            // The key is "ConnectionString", and a null value is sent as an empty string.
            return new Dictionary<string, string>
            {
                { nameof(ConnectionString), ConnectionString ?? "" }
            };
        }
    }
}
