/*
 * Sets up a vector database for the current server and fills it with embeddings of flow action
 * templates. PerformAsync picks the target database: it reuses the server's own PostgreSQL
 * database if the user agrees, and otherwise asks through GetDbInfo. HandleTemplateInsertions then
 * saves that choice, creates the schema and asks the server to update template embeddings.
 * GetTemplates gathers template metadata from several flow document types through reflection-based
 * helpers. GenerateEmbeddingsFile computes embeddings for the same list locally and writes them to
 * a JSON file.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.ServerManager.VectorDb;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Plugin;
using Selmerel.Transfer.Server;
using Selmerel.VectorDb.Embedding;
using Selmerel.WindowsControls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace Selmerel.ServerManager
{
    internal class ServerCommandBuildVectorDb : ServerCommandRepositoryBase
    {
        private readonly IVectorDbService _vectorDbService;
        /// <summary>
        /// Static, so every instance shares the last loaded value. It starts false and changes only
        /// when a load completes.
        /// </summary>
        private static bool _isVectorDbConfigured = false;
        private bool? isDbConfigured;

        public ServerCommandBuildVectorDb()
        {
            Descriptor = Localizable.Commands.ServerCommandBuildAndConfigureVectorDatabase;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.BuildCluster16);
            IsAsync = true;
            _vectorDbService = new VectorDbService();
            // The load is not awaited, so construction finishes before the flag is known.
            _ = LoadIsVectorDbConfiguredAsync();
        }

        protected bool IsVectorDbConfigured
        {
            get
            {
                // Each read starts a new background refresh and returns the value from before it,
                // so the result reflects an earlier load rather than this one.
                _ = LoadIsVectorDbConfiguredAsync();
                return _isVectorDbConfigured;
            }
            set => _isVectorDbConfigured = value;
        }

        private async Task LoadIsVectorDbConfiguredAsync()
        {
            try
            {
                // With no client, server list or current server, the flag keeps its previous
                // value.
                if (JaldaLinContext.Client?.Servers?.CurrentAsync is not null)
                {
                    _isVectorDbConfigured = await JaldaLinContext.Client.Servers.CurrentAsync.IsVectorDbConfiguredAsync();
                }
            }
            catch
            {
                // Ignore
            }
        }

        protected bool IsDbConfigured
        {
            // Backed by shared helper state, so every user of ServerDbConfigureHelper sees and
            // changes the same value.
            get => ServerDbConfigureHelper.IsDbConfigured;
            set => ServerDbConfigureHelper.IsDbConfigured = value;
        }

        public override bool Enabled
        {
            get
            {
                // All four conditions must hold. For example, a running server with a configured
                // database and an already configured vector database yields false.
                return base.Enabled && !IsServerDown() && IsDbConfigured && !IsVectorDbConfigured;
            }
        }

        protected override async Task PerformAsync()
        {
            try
            {
                var serverDatabaseInfo = await JaldaLinContext.Client.Servers.CurrentAsync.LoadServerDatabaseInfoAsync();

                // Only a PostgreSQL server database is offered for reuse; any other provider goes
                // straight to the connection dialog.
                var isVectorDb = serverDatabaseInfo.DataProvider == DataProviderType.PostgreSql;

                var continueWithSameDb = true;

                if (isVectorDb)
                {
                    // Any answer other than Yes counts as choosing a different database.
                    continueWithSameDb = InfoBoxWPF.ShowYesNo(Localizable.Messages.DoYouWantToContinueWithSameDatabaseAsVectorDb.Text) == MessageBoxResult.Yes;
                }

                DatabaseInfo dbInfo = null;

                if (!isVectorDb || !continueWithSameDb)
                {
                    dbInfo = GetDbInfo();
                    // A null result stops the command before anything is saved on the server.
                    if (dbInfo == null) return;
                }
                else
                {
                    dbInfo = serverDatabaseInfo;
                }

                await HandleTemplateInsertions(dbInfo);
            }
            catch (Exception ex)
            {
                // Covers failures while loading server info or showing dialogs. Failures inside
                // HandleTemplateInsertions are caught there and shown as warnings, so they never
                // reach this handler.
                InfoBoxWPF.ShowError(ex);
            }
        }

        private async Task HandleTemplateInsertions(DatabaseInfo vectorDbInfo)
        {
            try
            {
                // Saving comes first. When the server reports false, nothing else runs, so no
                // schema is created for an unsaved configuration.
                var isSaved = await JaldaLinContext.Client.Servers.CurrentAsync.SaveVectorDatabaseInfoAsync(vectorDbInfo);
                if (!isSaved)
                {
                    InfoBoxWPF.ShowWarning("Failed to save vector database configuration.");
                    return;
                }
                // The schema has to exist before embeddings can be stored in it.
                await JaldaLinContext.Client.Servers.CurrentAsync.CreateVectorDbSchemaAsync(vectorDbInfo);
                var embeddingDataList = GetTemplates();

                // The server computes and stores the embeddings and returns how many templates it
                // updated, and that count is shown to the user.
                var updatedCount = await JaldaLinContext.Client.Servers.CurrentAsync.UpdateTemplateEmbeddingsAsync(vectorDbInfo);
                InfoBoxWPF.Show($"Vector database setup completed successfully. Updated {updatedCount} template embeddings successfully. ");
            }
            catch (AggregateException ae)
            {
                // Each inner exception gets its own warning box, so one failed call can show
                // several messages.
                foreach (var inner in ae.InnerExceptions)
                {
                    InfoBoxWPF.ShowWarning(inner.Message);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowWarning(ex.Message);
            }
        }

        /// <summary>
        /// Returns the first non-empty text from three sources in order: the LongDescription of a
        /// Descriptor property, the PluginActionAttribute on the template type (inherited ones
        /// included), then the template's own Description. A placeholder is used when that last one
        /// is null.
        /// </summary>
        private string GetTemplateDescription(IFlowActionTemplate template)
        {
            try
            {
                var descriptorProperty = template.GetType().GetProperty("Descriptor");
                if (descriptorProperty != null)
                {
                    // dynamic lets any descriptor type that has a LongDescription member work
                    // without a shared interface. A type without that member throws at runtime and
                    // falls into the catch.
                    dynamic actionDescriptor = descriptorProperty.GetValue(template);
                    if (!string.IsNullOrEmpty(actionDescriptor?.LongDescription))
                    {
                        return actionDescriptor?.LongDescription ?? string.Empty;
                    }
                }

                var pluginAction = template.GetType()
                    .GetCustomAttributes(typeof(PluginActionAttribute), true)
                    .FirstOrDefault() as PluginActionAttribute;

                if (!string.IsNullOrEmpty(pluginAction?.Description))
                    return pluginAction.Description;

                return template.Description ?? "No description available";
            }
            catch
            {
                // Any reflection or runtime binding failure falls back to the template's own
                // description.
                return template.Description ?? "Error loading description";
            }
        }

        /// <summary>
        /// Builds a JSON object keyed by parameter property name, with each value holding the
        /// property's type name and description, for example
        /// {"Name":{"type":"String","description":null}}.
        /// </summary>
        private string GetTemplateParametersJson(IFlowActionTemplate template)
        {
            try
            {
                // ItemDataType needs a public parameterless constructor. An instance that is not
                // IFlowItemData yields an empty string, while a constructor failure yields "{}"
                // through the catch.
                var item = Activator.CreateInstance(template.ItemDataType) as IFlowItemData;
                if (item == null) return string.Empty;

                var properties = ParameterPropertyInfo.GetParameterProperties(item.GetType(), null);
                var paramDict = new Dictionary<string, object>();

                // A repeated property name overwrites the earlier entry instead of throwing.
                foreach (var prop in properties)
                {
                    paramDict[prop.Name] = new
                    {
                        type = prop.PropertyType.Name,
                        description = prop.PropertyDescriptor?.Description
                    };
                }

                return JsonConvert.SerializeObject(paramDict);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error serializing parameters for {template.Name}: {ex.Message}");
                return "{}";
            }
        }

        protected override DatabaseInfo GetDbInfo()
        {
            var dbInfo = new ConnectionInfoUIWPF();
            // The user must name the database, and PostgreSQL is the only provider offered.
            dbInfo.AskForDatabaseName = true;
            var dataProvider = new List<DataProviderType> { DataProviderType.PostgreSql };
            return dbInfo.GetDbInfo(null, "ServerVectorDbInfo", false, dataProvider.ToList());
        }

        /// <summary>
        /// Uses the decrypted vault key when an OpenAI vault secret exists and the context key
        /// otherwise; with no key, no file is written. Each template's Description is embedded and
        /// every value is cast to float. A template whose embedding call throws is left out, so the
        /// file can hold fewer entries than GetTemplates returned. A relative outputPath resolves
        /// against the process's current directory.
        /// </summary>
        public async Task GenerateEmbeddingsFile(string outputPath = "TemplateEmbeddings.json")
        {

            var aiOpenAISecrets = AiServiceVaultSecrets.GetVaultSecret(AiServiceType.OpenAi);
            var apiKey = aiOpenAISecrets != null ? KeyVaultHelper.Decrypt(aiOpenAISecrets?.Key) : AzureVaultContext.OpenAiKey;
            if (string.IsNullOrEmpty(apiKey))
                return;

            CreateApiConnectInfo(apiKey);
            var providerOptions = new VectorEmbeddingOptions();

            var embeddingProvider = IVectorEmbeddingProviderFactory.Create(providerOptions);
            var templates = GetTemplates();

            var results = new List<TemplateEmbeddingData>();
            foreach (var template in templates)
            {
                try
                {
                    var embedding = await embeddingProvider.GetEmbeddingAsync(template.Description);
                    // ShortDescription and Description both receive the same text.
                    results.Add(new TemplateEmbeddingData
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

            var json = JsonConvert.SerializeObject(results, Formatting.Indented);
            System.IO.File.WriteAllText(outputPath, json);
        }

        private RestApiConnectInfo CreateApiConnectInfo(string apiKey)
        {
            return new RestApiConnectInfo
            {
                BaseUrl = "https://api.openai.com/v1",
                AuthenticationInfo =
                {
                    ApiSecuritySchemeType = ApiSecuritySchemeType.ApiKey,
                    ApiKeyValue = new EncryptedString { Value = apiKey }
                },
            };
        }

        /// <summary>
        /// Collects task templates from six document types and keeps one entry per
        /// invariant-lowercase name within a category, taking the first seen. DataflowDocument and
        /// SubDataflowDocument both map to Dataflow, so a task offered by both appears once. A
        /// template with a null Name would throw inside the grouping.
        /// </summary>
        private List<TemplateEmbeddingData> GetTemplates()
        {
            var documentTypes = new[]
            {
                typeof( DataflowDocument ),
                typeof( Transfer.AiAgent.AiFlowDocument ),
                typeof( SubDataflowDocument ),
                typeof( Transfer.Workflow.WorkflowDocument ),
                typeof( DataModelDocument ),
                typeof( DataprepFlowDocument ),
            };

            var allTemplates = new List<TemplateEmbeddingData>();

            foreach (var docType in documentTypes)
            {
                // A type that does not derive from FlowDocument is skipped without notice.
                if (Activator.CreateInstance(docType) is FlowDocument doc)
                {
                    var category = GetCategoryFromDocType(docType);

                    // The Select is lazy, so descriptions and parameter JSON are computed only
                    // when AddRange enumerates it.
                    var templates = FlowTemplateLoader.Instance.GetTasks(doc).Select(t => new TemplateEmbeddingData
                    {
                        Name = t.Name,
                        Description = GetTemplateDescription(t),
                        ParametersJson = GetTemplateParametersJson(t),
                        Category = category,
                        TemplateType = t.TemplateType.ToString()
                    });

                    allTemplates.AddRange(templates);
                }
            }

            return allTemplates
                .GroupBy(t => (t.Name.ToLowerInvariant(), t.Category))
                .Select(g => g.First())
                .ToList();
        }

        /// <summary>
        /// Matches exact types only. A subclass of a listed document type, or any other type, maps
        /// to Uncategorized.
        /// </summary>
        private string GetCategoryFromDocType(Type docType)
        {
            if (docType == typeof(DataflowDocument) || docType == typeof(SubDataflowDocument))
                return "Dataflow";
            if (docType == typeof(Transfer.AiAgent.AiFlowDocument))
                return "AiFlow";
            if (docType == typeof(Transfer.Workflow.WorkflowDocument))
                return "Workflow";
            if (docType == typeof(DataModelDocument))
                return "DataModel";
            if (docType == typeof(DataprepFlowDocument))
                return "Dataprep";
            return "Uncategorized";
        }
    }
}
