/*
 * Sets up a vector database for the current server as an asynchronous command. PerformAsync loads
 * the server's database info. If its provider is AzureAISearch, it asks whether to reuse it;
 * otherwise it prompts for connection details limited to that provider. HandleTemplateInsertions
 * then saves the info on the server, creates the vector schema and asks the server to refresh
 * template embeddings, reporting the count or errors in message boxes. GetTemplates builds one
 * record per flow action template across six document types, using reflection for descriptions and
 * parameter JSON. GenerateEmbeddingsFile embeds those records and writes them to a JSON file.
 */
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.ServerManager.VectorDb;
using Selmerel.WindowsControls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using Selmerel.DataTransfer;
using Selmerel.VectorDb;
using Selmerel.Transfer.AiAgent;
using System.Reflection;
using Selmerel.VectorDb.Embedding;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Transfer.Server;
using System.IO.IsolatedStorage;
using System.Security.AccessControl;
using System.Data;
namespace Selmerel.ServerManager
{
    /// <summary>
    /// Overrides GetDbInfo from ServerCommandRepositoryBase so the connection dialog offers only
    /// the vector provider.
    /// </summary>
    class ServerCommandBuildVectorDb2 : ServerCommandRepositoryBase
    {
        private readonly IVectorDbService _vectorDbService;
        /// <summary>
        /// Static, so every instance of this command shares one flag; it stays false until a load
        /// from the current server completes.
        /// </summary>
        private static bool _isVectorDbConfigured;
        private bool? isDbConfigured;
        public ServerCommandBuildVectorDb2()
        {
            Descriptor = Localizable.Commands.ServerCommandBuildVectorDatabase;

            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.BuildCluster16);

            // Marks the command as asynchronous, matching the PerformAsync override below.
            IsAsync = true;
            _vectorDbService = new VectorDbService();
            // The load is started but not awaited, so the constructor returns at once and the flag
            // is filled in whenever the server call finishes.
            LoadIsVectorDbConfiguredAsync();
        }

        protected bool IsVectorDbConfigured
        {
            get
            {
                // Each read starts another background load but returns the value cached so far, so
                // a change on the server shows up only on a later read.
                LoadIsVectorDbConfiguredAsync();

                return _isVectorDbConfigured;
            }
            set => _isVectorDbConfigured = value;
        }

        private async Task LoadIsVectorDbConfiguredAsync()
        {
            try
            {
                // The null-conditional chain skips the call when there is no client, server list
                // or current server, and the previous value stays in place.
                if (JaldaLinContext.Client?.Servers?.CurrentAsync != null)
                {
                    _isVectorDbConfigured = await JaldaLinContext.Client.Servers.CurrentAsync
                        .IsVectorDbConfiguredAsync();
                }
            }
            catch { }
        }

        protected bool IsDbConfigured
        {
            get
            {
                // Same pattern as IsVectorDbConfigured, but the value lives in a static member of
                // ServerDbConfigureHelper, so the setter changes what every reader of that helper
                // sees.
                ServerDbConfigureHelper.LoadIsDbConfiguredAsync();
                return ServerDbConfigureHelper.IsDbConfigured;
            }
            set => ServerDbConfigureHelper.IsDbConfigured = value;
        }

        /// <summary>
        /// Enabled only when the base rules allow it and the server is not reported down.
        /// </summary>
        public override bool Enabled => base.Enabled && !IsServerDown();

        protected override async Task PerformAsync()
        {
            try
            { 
                var server = JaldaLinContext.Client.Servers.CurrentAsync;
                var vectorDbInfo = await server.LoadServerDatabaseInfoAsync();
                // Only an AzureAISearch repository can serve as the vector store itself, so only
                // then is the user asked about reuse.
                var isVectorTypeDb = vectorDbInfo.DataProvider == DataProviderType.AzureAISearch;
                // Any answer other than an explicit No counts as yes. For other providers no
                // question is asked, and the true value is not consulted, because the first
                // condition below already holds.
                var useSameDatabase = isVectorTypeDb ? InfoBoxWPF.ShowYesNo(Localizable.Messages.DoYouWantToContinueWithSameDatabaseAsVectorDb.Text) != System.Windows.MessageBoxResult.No : true;
                DatabaseInfo dbInfo = null; 
                                             
                // Prompts for new connection details when the repository is not a vector store or
                // the user declined to reuse it; a null result ends the command with nothing
                // saved.
                if (!isVectorTypeDb || !useSameDatabase)
                {
                    dbInfo = GetDbInfo();
                    if (dbInfo == null) return;
                }
                else
                    dbInfo = vectorDbInfo; // Use existing database info

                // HandleTemplateInsertions shows its own failures as warnings, so this catch only
                // covers the loading and dialogs above.
                await HandleTemplateInsertions(dbInfo);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Steps run in order: a failed save stops before any schema work, and the schema is
        /// created before the embedding update is requested.
        /// </summary>
        private async Task HandleTemplateInsertions(DatabaseInfo vectorDbInfo)
        {
            try
            {
                var success = await JaldaLinContext.Client.Servers.CurrentAsync.SaveVectorDatabaseInfoAsync(vectorDbInfo);
                if (!success)
                {
                    InfoBoxWPF.ShowWarning("Failed to save vector database configuration.");
                    return;
                }

                await JaldaLinContext.Client.Servers.CurrentAsync.CreateVectorDbSchemaAsync(vectorDbInfo);

                var templates = GetTemplates();

                // Update embeddings
                int updated = await JaldaLinContext.Client.Servers.CurrentAsync.UpdateTemplateEmbeddingsAsync(vectorDbInfo);
                // The reported count is the server's return value, not the size of any local
                // template list.
                InfoBoxWPF.Show($"Vector database setup completed successfully. Updated {updated} template embeddings successfully. ");
            }
            catch (AggregateException ex)
            {
                // An AggregateException is unpacked so that each inner failure gets its own
                // warning box.
                foreach (var inner in ex.InnerExceptions)
                {
                    InfoBoxWPF.ShowWarning(inner.Message);
                }
                return;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowWarning(ex.Message);
            }
        }

        /// <summary>
        /// Takes the first non-empty source. It tries LongDescription on a public Descriptor
        /// property found by reflection, then the Description of a PluginActionAttribute on the
        /// type (inherited attributes included). Next comes template.Description, then a fixed
        /// fallback text. Any exception falls back to template.Description or an error text.
        /// </summary>
        private string GetTemplateDescription(IFlowActionTemplate template)
        {
            try
            {
                var descriptorProperty = template.GetType().GetProperty("Descriptor");

                if (descriptorProperty != null)
                {
                    // Binding is dynamic, so a Descriptor object without a LongDescription member
                    // throws at run time, and the catch turns that into the fallback.
                    dynamic descriptor = descriptorProperty.GetValue(template);

                    if (!string.IsNullOrEmpty(descriptor?.LongDescription))
                        return descriptor?.LongDescription ?? string.Empty;
                }

                var attributes = template.GetType().GetCustomAttributes(typeof(Selmerel.Transfer.Plugin.PluginActionAttribute), true).FirstOrDefault() as Selmerel.Transfer.Plugin.PluginActionAttribute;

                if (!string.IsNullOrEmpty(attributes?.Description))
                    return attributes.Description;
                return template.Description ?? "No description available";
            }
            catch
            {
                return template.Description ?? "Error loading description";
            }
        }

        /// <summary>
        /// Creates the template's item data type through its parameterless constructor and maps
        /// each parameter property name to an object with its type name and description. For
        /// example, a String property Path becomes {"Path":{"type":"String","description":...}}.
        /// Returns an empty string when the instance is not IFlowItemData, and "{}" when anything
        /// throws.
        /// </summary>
        private string GetTemplateParametersJson(IFlowActionTemplate template)
        {
            try
            {
                var itemData = Activator.CreateInstance(template.ItemDataType) as IFlowItemData;
                if (itemData == null)
                    return string.Empty;
                var parameters = ParameterPropertyInfo.GetParameterProperties(itemData.GetType());

                var paramDict = new Dictionary<string, object>();
                foreach (var p in parameters)
                {
                    // Indexer assignment keeps the last entry when two properties share a name,
                    // where Add would throw.
                    paramDict[p.Name] = new
                    {
                        type = p.PropertyType.Name,
                        description = p.PropertyDescriptor?.Description
                    };
                }
                string result = JsonConvert.SerializeObject(paramDict);
                return result;
            }
            catch (Exception ex)
            {
                // The error goes only to the console; the caller receives an empty JSON object and
                // continues with the next template.
                Console.WriteLine($"Error serializing parameters for {template.Name}: {ex.Message}");
                return "{}";
            }
        }

        /// <summary>
        /// Opens the connection dialog with a database name field and AzureAISearch as the only
        /// offered provider, and returns whatever the dialog produces.
        /// </summary>
        protected override DatabaseInfo GetDbInfo()
        {
            var connectionInfoUi = new ConnectionInfoUIWPF();
            connectionInfoUi.AskForDatabaseName = true;

            var allowedProviders = new List<DataProviderType>
            {
                DataProviderType.AzureAISearch
            };

            var credentials = connectionInfoUi.GetDbInfo(null, "ServerVectorDbInfo", false, allowedProviders.ToList());

            return credentials;
        }

        /// <summary>
        /// Embeds each template's Description and writes the records as indented JSON to
        /// outputPath, with each embedding element cast to float. A relative path resolves against
        /// the working directory.
        /// </summary>
        public async Task GenerateEmbeddingsFile(string outputPath = "TemplateEmbeddings.json") //for faster performance, generate the embeddings file only once and use that file everytime
        {   
            var vaultSecret = AiServiceVaultSecrets.GetVaultSecret(AiServiceType.OpenAi);
            // Uses the decrypted OpenAI vault secret when one exists, otherwise the key held by
            // AzureVaultContext; with no key the method returns without writing a file.
            var apiKey = vaultSecret is not null ? KeyVaultHelper.Decrypt(vaultSecret?.Key) : AzureVaultContext.OpenAiKey;
            if (string.IsNullOrEmpty(apiKey))
                return;

            var connectionInfo = CreateApiConnectInfo(apiKey);

            var options = new VectorEmbeddingOptions
            {
            };

            var embeddingProvider = IVectorEmbeddingProviderFactory.Create(options);
            var templates = GetTemplates();

            var result = new List<TemplateEmbeddingData>();
            foreach (var template in templates)
            {
                try
                {
                    // A template whose embedding call throws is left out, so the file can hold
                    // fewer records than GetTemplates returned.
                    var embedding = await embeddingProvider.GetEmbeddingAsync(template.Description);
                    // ShortDescription and Description both receive the same description text.
                    result.Add(new TemplateEmbeddingData
                    {
                        Name = template.Name,
                        ShortDescription = template.Description,
                        Description = template.Description,
                        ParametersJson = template.ParametersJson,
                        Category = template.Category,
                        Embedding = Array.ConvertAll(embedding, d => (float)d),
                        TemplateType = template.TemplateType
                    });
                }
                catch (Exception)
                {
                }
            }

            var json = JsonConvert.SerializeObject(result, Formatting.Indented);
            // Replaces any existing file at that path.
            File.WriteAllText(outputPath, json);
        }

        // Helper to create ApiConnectInfo
        private RestApiConnectInfo CreateApiConnectInfo(string apiKey)
        {
            // Connection settings use the HTTP security scheme and carry the key inside an
            // EncryptedString.
            return new RestApiConnectInfo
            {
                BaseUrl = "https://api.openai.com/v1",
                AuthenticationInfo =
                {
                    ApiSecuritySchemeType = ApiSecuritySchemeType.Http,
                    ApiKeyValue = new EncryptedString {Value = apiKey }
                }
            };
        }

        /// <summary>
        /// Creates one instance of each flow document type so that FlowTemplateLoader can list its
        /// tasks, and tags each task with a category. It then keeps the first template per
        /// case-insensitive name within a category. Example: Dataflow and SubDataflow documents
        /// both map to "Dataflow", so a task listed for both appears once, while the same name
        /// under "Workflow" stays a separate record.
        /// </summary>
        private List<TemplateEmbeddingData> GetTemplates()
        {
            var dataFlowDocTypes = new Type[]
            {
                typeof(DataflowDocument),
                typeof(AiFlowDocument),
                typeof(SubDataflowDocument),                
                typeof(WorkflowDocument),
                typeof(DataModelDocument),
                typeof(DataprepFlowDocument)
            };

            var templates = new List<TemplateEmbeddingData>();

            foreach (var dataFlowDocType in dataFlowDocTypes)
            {
                // A type whose instance is not a FlowDocument is skipped.
                if (Activator.CreateInstance(dataFlowDocType) is FlowDocument dataFlowDocument)
                {
                    var category = GetCategoryFromDocType(dataFlowDocType); // Helper for category

                    // Select is deferred, so GetTemplateDescription and GetTemplateParametersJson
                    // run while AddRange enumerates it.
                    var docTemplates = FlowTemplateLoader.Instance.GetTasks(dataFlowDocument).Select(t => new TemplateEmbeddingData
                    {
                        Name = t.Name,
                        Description = GetTemplateDescription(t),
                        ParametersJson = GetTemplateParametersJson(t),
                        Category = category,
                        TemplateType = t.TemplateType.ToString()
                    });
                    templates.AddRange(docTemplates);
                }
            }

            // GroupBy keeps source order, so the surviving record is the one from the earliest
            // document type in the array.
            return templates.GroupBy(t => new { name = t.Name.ToLowerInvariant(), category = t.Category }).Select(g => g.First()).ToList(); // Distinct by name and category
        }

        // Helper: Map doc type to category
        private string GetCategoryFromDocType(Type docType)
        {
            // SubDataflowDocument shares the Dataflow category; any type not listed here yields
            // Uncategorized.
            if (docType == typeof(DataflowDocument) || docType == typeof(SubDataflowDocument))
                return "Dataflow";
            else if (docType == typeof(AiFlowDocument))
                return "AiFlow";
            else if (docType == typeof(WorkflowDocument))
                return "Workflow";
            else if(docType == typeof(DataModelDocument))
                return "DataModel";
            else if (docType == typeof(DataprepFlowDocument))
                return "Dataprep";
            else return "Uncategorized";
        }
    }
}
