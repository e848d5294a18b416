/*
 * Produces the repository create script: it gives the base script command a file name key and the
 * list of scripts to write.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    internal class ServerCommandGenerateRepositoryCreateScript : ServerCommandRepositoryScript
    {
        public ServerCommandGenerateRepositoryCreateScript()
        {
            Descriptor = Localizable.Commands.ServerCommandGenerateRepositoryCreateScript;
        }

        protected override string RepositoryScriptFileName => "RepositoryScriptFile";

        /// <summary>
        /// Multi-tenant scripts come first, followed by the inherited repository scripts requested
        /// with false, where the upgrade command passes true.
        /// </summary>
        protected override List<RepositoryGenerationDetails> GetRepositoryScripts(DataProviderType providerType)
        {
            var repositoryGenerationDetails = new List<RepositoryGenerationDetails>();
            repositoryGenerationDetails.AddRange(Repository.GetMultitenantRepositoryScriptStreams(providerType));
            repositoryGenerationDetails.AddRange(GetRepositoryScriptStreams(providerType, false));
            return repositoryGenerationDetails;
        }
    }
}
