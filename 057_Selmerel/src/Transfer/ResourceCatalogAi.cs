/*
 * Lists resource catalog artifacts for AI tooling, either straight from the catalog or by semantic
 * vector search. GetArtifacts chooses the path. With no count and no search text it streams the
 * catalog's filtered artifacts. Otherwise it configures a vector query over the
 * ResourceCatalogArtifactWithEmbeddings table in the tenant host's vector database, searches the
 * LongDescription embedding with the decrypted key-vault API key, and maps each returned record to
 * a ResourceCatalogArtifact. GetAgents and GetTemplates fix the artifact type, and
 * GetToolSignatures projects the search results to their tool signatures.
 */
using Selmerel.DataContracts.Server.Server_Interfaces;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Server;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
    public class ResourceCatalogAi : IResourceCatalogAi
    {
        private readonly IServerComponentResourceCatalog _serverComponentResourceCatalog;

        public ResourceCatalogAi(IServerComponentResourceCatalog serverComponentResourceCatalog)
        {
            _serverComponentResourceCatalog = serverComponentResourceCatalog;
        }

        public IEnumerable<ResourceCatalogArtifact> GetAgents(string semanticSearchString)
            => _serverComponentResourceCatalog.GetArtifacts(new CatalogArtifactFilter { ArtifactType = CatalogArtifactType.AiToolFlow });

        public ResourceCatalogArtifact GetArtifactByArtifactPath(string artifactPath)
        {
            return _serverComponentResourceCatalog.GetArtifactByPath(artifactPath);
        }



        /// <summary>
        /// This is an iterator, so none of it runs until the result is enumerated. Errors such as a
        /// missing vector repository surface at enumeration, not at the call.
        /// </summary>
        public IEnumerable<ResourceCatalogArtifact> GetArtifacts(int? count = null, string semanticSearchString = null, CatalogArtifactFilter filter = null)
        {
            // A count alone, or search text alone, is enough to switch to the vector search.
            if (count == null && string.IsNullOrWhiteSpace(semanticSearchString))
            {
                foreach (var artifact in _serverComponentResourceCatalog.GetArtifacts(filter))
                {
                    yield return artifact;
                }
            }
            else
            {
                var searchFieldNames = new List<string> { "LongDescription" };

                var databaseInfo = CreateDatabaseInfo();
                var itemDataQueryVectorDatabase = CreateDataflowItemDataQueryVectorDatabase(databaseInfo);

                if (count != null)
                {
                    // No retrieve limit is set here when count is null.
                    itemDataQueryVectorDatabase.VectorSearchOptions.MaxRetrieveCount = count.Value;
                }

                string expression = null;
                // With a filter, result filtering is turned on and the same AND-joined expression
                // is attached to every search field; without one the expression stays null.
                if (filter != null)
                {
                    itemDataQueryVectorDatabase.VectorSearchOptions.FilterVectorResults = true;

                    expression = CreateFilterExpression(filter);
                }

                foreach (var searchFieldName in searchFieldNames)
                {
                    // Each field name gets the suffix "Embedding", so "LongDescription" searches
                    // the "LongDescriptionEmbedding" column.
                    var searchField = CreateSearchField(itemDataQueryVectorDatabase, searchFieldName + "Embedding", expression);
                    itemDataQueryVectorDatabase.VectorSearchOptions.SearchFields.Add(searchField);
                }

                // The key is fetched from the key vault on every search call.
                var keyVaultSecret = KeyVaultHelper.GetVaultSecret(AiServiceType.OpenAi);

                // The secret is decrypted before it is wrapped in the connection's
                // EncryptedString.
                var restApiConnectInfo = CreateApiConnectInfo(KeyVaultHelper.Decrypt(keyVaultSecret.Key));
                itemDataQueryVectorDatabase.ApiConnectInfo = restApiConnectInfo;

                var vectorSourceTransformationParameters = new VectorSourceTransformationParameters
                {
                    Query = semanticSearchString
                };

                var vectorDbReader = new VectorDbReader(itemDataQueryVectorDatabase, null, vectorSourceTransformationParameters);

                // Initialize runs before enumeration, and null records are skipped.
                vectorDbReader.Initialize();

                foreach (RecordObject recordObject in vectorDbReader)
                {
                    if (recordObject != null)
                    {
                        // Convert.ToString and Convert.ToDateTime turn a null into an empty string
                        // or DateTime.MinValue. The direct casts and Enum.Parse calls expect the
                        // record to hold a value of that exact type or enum name.
                        var newArtifact = new ResourceCatalogArtifact()
                        {
                            AdditionalInfo = Convert.ToString(recordObject["AdditionalInfo"]),
                            AiCategory = (AiCategory)Enum.Parse(typeof(AiCategory), (string)recordObject["AiCategory"]),
                            AIToolSignature = XmlConverter.XmlToClassObject<FunctionDefinition>((string)recordObject["AIToolSignature"]),

                            AlternateKey = (string)recordObject["AlternateKey"],
                            ArtifactPath = (string)recordObject["ArtifactPath"],
                            ArtifactType = (CatalogArtifactType)Enum.Parse(typeof(CatalogArtifactType), (string)recordObject["ArtifactType"]),
                            BusinessTitle = (string)recordObject["BusinessTitle"],
                            CreatedBy = (string)recordObject["CreatedBy"],
                            CreateDtTm = Convert.ToDateTime(recordObject["CreateDtTm"]),

                            DataProfileFlowPath = (string)recordObject["DataProfileFlowPath"],
                            DataQualityInformation = (string)recordObject["DataQualityInformation"],

                            DeploymentId = (long)recordObject["DeploymentId"],
                            DataQualityEnabled = (bool)recordObject["DataQualityEnabled"],
                            DataQualityDetails = (string)recordObject["DataQualityDetails"],
                            DataProfilePath = (string)recordObject["DataProfilePath"],
                            DataProfileLastRun = Convert.ToDateTime(recordObject["DataProfileLastRun"]),
                            DataProfileJobName = (string)recordObject["DataProfileJobName"],
                            DataQualityId = (long)recordObject["DataQualityId"],
                            Description = (string)recordObject["Description"],
                            Id = (long)recordObject["Id"],
                            IsActive = (bool)recordObject["IsActive"],
                            Keywords = (string)recordObject["Keywords"],
                            LongDescription = (string)recordObject["LongDescription"],
                            Name = (string)recordObject["Name"],
                            SizeInBytes = (long)recordObject["SizeInBytes"],
                            Status = (string)recordObject["Status"],
                            UpdatedBy = (string)recordObject["UpdatedBy"],
                            UpdateDtTm = Convert.ToDateTime(recordObject["UpdateDtTm"]),
                        };

                        yield return newArtifact;
                    }
                }
            }
        }

        public IEnumerable<ResourceCatalogArtifact> GetTemplates(string semanticSearchString)
            => _serverComponentResourceCatalog.GetArtifacts(new CatalogArtifactFilter { ArtifactType = CatalogArtifactType.PromptTemplate });

        /// <summary>
        /// Lazy like GetArtifacts; each artifact's AIToolSignature is returned as it is, including
        /// null.
        /// </summary>
        public IEnumerable<FunctionDefinition> GetToolSignatures(int? count, string semanticSearchString, CatalogArtifactFilter filter = null)
            => GetArtifacts(count, semanticSearchString, filter).Select(a => a.AIToolSignature);

        /// <summary>
        /// Resolves the host for the current tenant and requires it to expose a vector repository;
        /// otherwise it throws InvalidOperationException.
        /// </summary>
        private DatabaseInfo CreateDatabaseInfo()
        {
            var host = JaldaLinContext.GetInstance(TenantContext.TenantName);

            if (host is IHasVectorDb hasVectorDb)
            {
                return hasVectorDb.VectorRepo.DbInfo;
            }
            else
            {
                throw new InvalidOperationException("Vector repository is not initialized in the host");
            }
        }

        private DataflowItemDataQueryVectorDatabase CreateDataflowItemDataQueryVectorDatabase(DatabaseInfo queryDbInfo)
        {
            var queryVectorDatabase = new DataflowItemDataQueryVectorDatabase
            {
                DbInfo = queryDbInfo,
                TableInfo = new TableInfo("ResourceCatalogArtifactWithEmbeddings", queryDbInfo.Schema)
            };
            // The layout must be built here because CreateSearchField looks up the embedding field
            // in Layout.Fields.
            queryVectorDatabase.BuildLayout(null, LayoutBuildingModes.Default);

            queryVectorDatabase.EmbeddingOptions.ConnectionName = "OpenAiConnection";

            return queryVectorDatabase;
        }

        /// <summary>
        /// Each key/value pair becomes "Key = Value"; predicates are joined with AND, with no
        /// quoting.
        /// </summary>
        private string CreateFilterExpression(CatalogArtifactFilter filter)
        {
            return string.Join(" AND ", filter.BuildCatalogArtifactFilter()
                .Select(predicate => $"{predicate.Key} = {predicate.Value}"));
        }

        private VectorSearchField CreateSearchField(DataflowItemDataQueryVectorDatabase itemDataQueryVectorDatabase, string fieldName, string filterExpression)
        {
            // FirstOrDefault leaves LayoutField null when the layout has no field of that name.
            var layoutField = itemDataQueryVectorDatabase.Layout.Fields.OfType<DbLayoutField>().FirstOrDefault(field => field.Name == fieldName);

            var searchField = new VectorSearchField()
            {
                VectorFieldName = fieldName,
                LayoutField = layoutField,
                Expression = filterExpression
            };
            return searchField;
        }

        private RestApiConnectInfo CreateApiConnectInfo(string apiKey)
        {
            // Sends the decrypted key under the API-key security scheme.
            var restApiConnectInfo = new RestApiConnectInfo
            {
                BaseUrl = "https://openai.com/v1",
                AuthenticationInfo = new OAuthTokenParam()
                {
                    ApiSecuritySchemeType = ApiSecuritySchemeType.ApiKey,
                    ApiKeyValue = new EncryptedString
                    {
                        Value = apiKey
                    }
                }
            };
            return restApiConnectInfo;
        }
    }
}
