/*
 * Produces the repository upgrade script with the same steps as the create script command. Both
 * script sources are called with true as their extra argument, and the result goes under a
 * different file name key.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    internal class ServerCommandGenerateRepositoryUpgradeScript : ServerCommandRepositoryScript
    {
        public ServerCommandGenerateRepositoryUpgradeScript()
        {
            Descriptor = Localizable.Commands.ServerCommandGenerateRepositoryUpgradeScript;
            // The icon is looked up by the name "SQL16" rather than through a Localizable image
            // constant.
            ToolbarImage = MenuImage = IconManager.GetImage("SQL16");
        }

        protected override string RepositoryScriptFileName => "RepositoryScriptUpgradeFile";

        protected override List<RepositoryGenerationDetails> GetRepositoryScripts(DataProviderType providerType)
        {
            var repositoryGenerationDetails = new List<RepositoryGenerationDetails>();
            // The order matches the create command: multi-tenant scripts first, then the inherited
            // ones.
            repositoryGenerationDetails.AddRange(Repository.GetMultitenantRepositoryScriptStreams(providerType,true));
            repositoryGenerationDetails.AddRange(GetRepositoryScriptStreams(providerType, true));
            return repositoryGenerationDetails;
        }
    }
}
