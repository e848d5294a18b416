/*
 * Answers a tool call by running a query against a data model artifact. The first function
 * argument is taken as the query text and run through an AdmQueryCache built over the model. Every
 * row is returned in a JSON array of column-name-to-text dictionaries.
 */
using System;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace Selmerel.AI.Tools
{
    internal class DatamodelExecuter : ArtifactExecuterBase
    {
        private DataModelDocument? _datamodel;
        protected DataModelDocument? Datamodel => _datamodel ??= (DataModelDocument?)Archive.LoadFlowDocument(CatalogArtifact.FilePath.UncPath);

        public DatamodelExecuter(ResourceCatalogArtifact catalogArtifact, AiAgentSession session) : base(catalogArtifact, session)
        {
        }

        public override CatalogArtifactType ArtifactType => CatalogArtifactType.Datamodel;

        public override Task Execute(FunctionDefinition function)
        {
            // The query is read by position, so it must be the first parameter whatever its name;
            // an empty parameter list makes this indexer throw.
            var queryParameter = function.Parameters[0].Value;

            if (queryParameter == null)
            {
                throw new InvalidOperationException("The query parameter cannot be null.");
            }
            
            var queryString = queryParameter.ToString();
            
            var dataModelInfo = new DataModelInfo(Host, Datamodel);
            var queryCache = new AdmQueryCache(Host, dataModelInfo, 100);
            var reader = queryCache.CreateReader(queryString);
            
            // The using block disposes the reader after all rows are read, and also when reading
            // or serialization throws.
            using (reader)
            {
                var queryResults = new List<Dictionary<string, object>>();
                
                var meta = reader.Meta;
                var elements = meta.Elements;
                while (reader.Read())
                {
                    Dictionary<string, object> oneResult = new Dictionary<string, object>();
                    foreach (IMetaElement element in elements)
                    {
                        var elementName = element.Name;
                        var value = reader.GetValue(element.Name);
                        // Columns are looked up by name, and null values become the string "null";
                        // for example Qty=3, Sku=null gives {"Qty":"3","Sku":"null"}.
                        oneResult[elementName] = value?.ToString() ?? "null";
                    }
                
                    queryResults.Add(oneResult);
                }
                
                ToolCallResult = JsonSerializer.Serialize(queryResults);
            }

            return Task.CompletedTask;
        }
    }
}
