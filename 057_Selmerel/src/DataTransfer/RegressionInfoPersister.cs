/*
 * Persists RegressionInfo records through the generic parameterised database persister.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.DataTransfer
{

    public class RegressionInfoPersister : DbPersisterWithParams<RegressionInfo>
    {
        public RegressionInfoPersister() : base(null, false, false, true)
        {

        }
    }
}
