/*
 * Provides DbPersister2 storage for EdiFileAction rows with a parameterless constructor.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Edi
{
    public class EdiFileActionPersister : DbPersister2<EdiFileAction>
    {
        public EdiFileActionPersister() : base(null, true) { }
    }
}
