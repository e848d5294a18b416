/*
 * Stores and reads AI prompt records through the base persister. Each call opens a fresh
 * connection from the injected host and disposes it when the call returns. Writes ask for a
 * write-wait connection and reads ask for a read-wait one. Lookups build an AIPromptFilter, either
 * empty to list every prompt or with only the prompt name set.
 */
using Selmerel.Core;
using Selmerel.Oql;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
    internal class AIPromptsPersister : DbPersisterWithParams<AIPromptInfo>
    {
        private readonly ICreatesConnection _Host;

        public AIPromptsPersister(ICreatesConnection host) : base(host?.DbInfo)
        {
            _Host = host;
        }

        public void AddAiPrompt(AIPromptInfo aiPrompt)
        {
            using var dbConn = _Host?.CreateAndOpenConnection(HostConnectionUsage.WriteWait);
            Save(aiPrompt, dbConn);
        }

        public AIPromptInfo GetPromptByName(string promptName)
        {
            var filter = new AIPromptFilter
            {
                PromptName = promptName
            };
            using var dbConn = _Host?.CreateAndOpenConnection(HostConnectionUsage.ReadWait);

            // Only the first matching row is returned. The result is null when no prompt has this
            // name, and any further rows with the same name are ignored.
            return Query(filter, dbConn).FirstOrDefault();
        }

        public void UpdateAiPrompt(AIPromptInfo aiPrompt)
        {
            using var dbConn = _Host?.CreateAndOpenConnection(HostConnectionUsage.WriteWait);
            Update(aiPrompt, dbConn);
        }


        public List<AIPromptInfo> GetAllAiPrompts()
        {
            using var dbConn = _Host?.CreateAndOpenConnection(HostConnectionUsage.ReadWait);
            var filter = new AIPromptFilter();
            
            return Query(filter, dbConn).ToList();
        }
    }
}
