/*
 * Turns a natural-language request into SQL by sending the model the request together with the
 * database's schema. GenerateDescription reverse-engineers the live database into a data model and
 * generates CREATE definitions for every action name in it. It then renders each definition as SQL
 * text.
 */
using Selmerel.DataContracts;
using Selmerel.DataModel;
using Selmerel.Transfer;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Selmerel.Core;
using Selmerel.Database;

namespace Selmerel.DataTransfer.AIFeatures.Features
{
    public class NaturalLanguageSqlGenerator : OpenAiProcessor
    {
        public NaturalLanguageSqlGenerator(AiPromptManager manager,AiSdk? sdk = null): base(manager, sdk)
        {
            
        }
        protected override string PromptName { get => "NaturalLanguageSqlGenerator"; }
        
        public async Task<string?> Generate(DatabaseInfo dbInfo, string naturalLanguage)
        {
            var schemaInfo = GenerateDescription(dbInfo);

            var prompt = PromptManager.Get(PromptName, schemaInfo, naturalLanguage);
            var result = await GetResult(prompt);

            return result;
        }

        private string GenerateDescription(DatabaseInfo dbInfo)
        {
            var connectionString = dbInfo.ConnectionString; 
            using SqlConnection connection = new SqlConnection(connectionString);
            var modelReverseEngineer = new ModelReverseEngineer(connection, dbInfo);
            var model = modelReverseEngineer.ReverseEngineer();
            var dataModel = model.ExtractDataModelDocument();
            var generator = new DataModelSchemaGenerator(dataModel);
            var sql = generator.GenerateCreate(dataModel.Actions.Select(t => t.Name).ToList());
            // Each CREATE definition is rendered by the database provider's own SQL generator. The
            // statements are joined with two newlines, which leaves one blank line between them.
            return sql.Select(c => dbInfo.GetProvider().CreateSqlCodeGenerator(c).GenerateSql()).ToArray().ToDelimitedPath("\n\n");
        }
    }
}
