/*
 * Supplies no Tableau connection string: BuildString returns null for every DatabaseInfo.
 */
using Selmerel.Core;

namespace Selmerel.Database
{
    public  class TableauConnectionStringBuilder : ConnectionStringBuilder
    { 
        protected override string BuildString(DatabaseInfo info)
        {
            return null;
        }
    }
}
