/*
 * Creates the AI prompt table in the current server's database and then fills it with default
 * prompts. Perform loads the server's stored database info and opens a connection. It reads a
 * provider-specific SQL script embedded in the Selmerel assembly, replaces the schema placeholder
 * with the database schema, runs the script, and then asks the current server to add the default
 * prompts. Private helpers build prompt entries from a resource set and ask the provider whether
 * the AiPromptInfo table exists.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Selmerel.ServerManager
{
    public partial class ServerCommandAddAiTable: ServerCommandBase
    {
        public ServerCommandAddAiTable()
        {
            Descriptor = Localizable.Commands.ServerCommandAddAiPromptTable;
            var image = IconManager.GetImage(Localizable.Images.BuildCluster16);
            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Enabled { get { return !IsServerDown(); } }

        protected override void Perform()
        {
            DatabaseInfo dbInfo = GetDbInfo();
            // When no server is current or it returns no database info, the command ends without
            // showing any message.
            if (dbInfo == null)
                return;

            try
            {
                // The connection stays open for both the script and the prompt seeding, and is
                // disposed when the block ends; only DbProviderException is caught, so other
                // exceptions leave this method.
                using (var conn = dbInfo.CreateAndOpenConnection())
                {
                    //Build script for AIPrompt table
                    string script = GetAiTableScript(dbInfo);
                    dbInfo.GetProvider().ExecuteNonQuery(script, conn);

                    //Add AI Prompts in the table
                    JaldaLinContext.Client.Servers.Current.AddDefaultAiPrompts();

                    InfoBoxWPF.ShowMessage(Localizable.Messages.AiPromptTableSuccessfullyBuilt.Text);
                }
            }
            catch (DbProviderException exp)
            {
                InfoBoxWPF.ShowError(exp);
            }
        }

        protected override DatabaseInfo GetDbInfo()
        {
            return JaldaLinContext.Client.Servers.Current?.LoadServerDatabaseInfo();
        }

        protected string GetAiTableScript(DatabaseInfo dbInfo)
        {
            // Reads the stream line by line into one string, ending every line, the last one
            // included, with Environment.NewLine; the stream is disposed when reading ends.
            string GetScriptString(Stream scriptStream)
            {
                using (var file = scriptStream)
                {
                    StringBuilder sb = new StringBuilder();
                    using (StreamReader reader = new StreamReader(file))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            sb.AppendLine(line);
                        }
                        return sb.ToString();
                    }
                }
            }

            var REPO_DB_SCHEMA = "<repo_db_schema>";

            var aiTableDetails = GetAiTableStream(dbInfo);
            // Every occurrence of the placeholder is replaced, so a script that contains it twice
            // gets dbInfo.Schema in both places.
            return GetScriptString(aiTableDetails.Stream).Replace(REPO_DB_SCHEMA, dbInfo.Schema);
            
        }
        protected static RepositoryGenerationDetails GetAiTableStream(DatabaseInfo dbInfo)
        {
            RepositoryGenerationDetails GetRepoDetails(string script)
            {
                return new RepositoryGenerationDetails(Assembly.Load("Selmerel").GetManifestResourceStream(script), GetFileName(script));
            }

            string GetFileName(string script)
            {
                // Takes the part before the last dot: for
                // "Selmerel.DataContracts.Resources.AddAiTableX.sql" the result is "AddAiTableX"
                // plus the SQL script extension.
                var tableFileName = script.Split(".");
                return tableFileName[tableFileName.Length - 2]+"."+ FileType.SqlScript.GetDescription();
            }

            // The data provider selects the embedded script: a DataProvider whose text is X
            // selects the resource Selmerel.DataContracts.Resources.AddAiTableX.sql.
            return GetRepoDetails("Selmerel.DataContracts.Resources.AddAiTable" + dbInfo.DataProvider + ".sql");
        }

        // For AIPrompt table in the database
        private List<AIPromptInfo> GetPromptsForAddingInRepository()
        {
            List<AIPromptInfo> promptList = new List<AIPromptInfo>();

            // Keeps only entries whose value is a string and turns each key and value into an
            // AIPromptInfo; when the resource set is null, the list comes back empty.
            AIPromptInfo.GetAIPromptInfoResourceSet()
                    ?.Cast<DictionaryEntry>()
                    .Where(entry => entry.Value is string)
                    .ForEach(entry => promptList.Add(new AIPromptInfo(
                        entry.Key.ToString(),
                        entry.Value.ToString())));

            return promptList;
        }

        private bool CanAddPrompts()
        {
            if (!IsTableAvailable())
                return false;
            return true;
        }
        private bool IsTableAvailable()
        {
            var dbInfo = GetDbInfo();

            if (dbInfo == null)
                return false;

            var provider = dbInfo.GetProvider();
            // Returns false when there is no database info; otherwise the provider checks for a
            // table named AiPromptInfo.
            return provider.DoesTableExist(dbInfo, new TableInfo("AiPromptInfo"));
        }
    }
}
