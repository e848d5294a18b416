/*
 * Database persister for LlmInteraction records, passing its settings straight to DbPersister2.
 */
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer.Server.Interaction;
using Selmerel.Persistence;

namespace Selmerel.Transfer.Server.Repository;

public class LlmInteractionPersister(DatabaseInfo dbInfo, bool addUpdateDtTmToWhere = true)
    : DbPersister2<LlmInteraction>(dbInfo, addUpdateDtTmToWhere);
