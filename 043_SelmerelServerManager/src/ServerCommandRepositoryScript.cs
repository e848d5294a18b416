/*
 * Exports repository SQL scripts to a folder the user picks. It asks for connection details to get
 * the provider and schema, and gets the provider's script streams from the subclass. It replaces
 * the schema placeholder in each script, writes the script under its generated file name, and
 * reports each saved path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataContracts;
using Selmerel.WindowsControls;
using System.Data.Common;
using Selmerel.Localization;
using Selmerel.ServerManager.Properties;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager
{
    internal abstract class ServerCommandRepositoryScript : ServerCommandRepositoryBase
    {
        protected abstract string RepositoryScriptFileName { get; }

        /// <summary>
        /// Requires the base condition (not a cloud deployment) and a reachable server.
        /// </summary>
        public override bool Enabled => base.Enabled && !IsServerDown();

        protected override void Perform()
        {
            List<DataProviderType> providers = JaldaLinContext.Client.DbProviders.GetRepositoryDbProviders().ToList();
            ConnectionInfoUIWPF infoUI = new ConnectionInfoUIWPF();
            DatabaseInfo dbInfo = infoUI.GetDbInfo(null, "ServerDbInfo", true, providers);

            if (dbInfo == null)
                return;

            var repoScriptStreams = GetRepositoryScripts(dbInfo.DataProvider);
            // The folder is asked for once, before the loop. A null result makes every iteration
            // return without writing.
            string directoryPath = GetDirectory(Localizable.Strings.SQLScriptFile1, FileUsage.Write);

            // An empty schema falls back to the provider's default schema for this connection.
            var schema = string.IsNullOrEmpty(dbInfo.Schema) ? dbInfo.GetProvider().GetDefaultSchema(dbInfo) : dbInfo.Schema;

            repoScriptStreams.ForEach(details =>
            {
                if (directoryPath == null)
                    return;

                string path = FilePath.Combine(directoryPath, details.Name);
                if (string.IsNullOrEmpty(path))
                    return;

                try
                {
                    // Each stream is disposed after it is read, so the same details object cannot
                    // be exported twice.
                    using (var stream = details.Stream)
                    {
                        using var streamReader = new StreamReader(stream);
                        var sqlScript = streamReader.ReadToEnd();

                        // Every occurrence of the placeholder is replaced.
                        sqlScript = sqlScript.Replace("<repo_db_schema>", schema);
                        
                        // An existing file at the path is overwritten.
                        File.WriteAllText(path, sqlScript);
                    }

                    InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.RepositoryScriptWasSavedToP0.Text, path));
                }
                catch (DbProviderException de)
                {
                    InfoBoxWPF.ShowError(de);
                }
            });
        }

        protected abstract List<RepositoryGenerationDetails> GetRepositoryScripts(DataProviderType providerType);
    }
}
