/*
 * Data adapter with only base DbDataAdapter behavior; SfDbProviderFactory.CreateDataAdapter
 * returns it.
 */
using System.Data.Common;
using Selmerel.Salesforce.WebReference;

namespace Salesforce.Ado.Net.Legacy
{
    public class SfDataAdapter : DbDataAdapter
    {
        public SfDataAdapter()
        { }
    }
}
