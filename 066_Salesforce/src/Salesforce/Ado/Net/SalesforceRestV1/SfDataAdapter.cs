/*
 * Adapter with no members of its own; every behavior comes from DbDataAdapter.
 */
using System.Data.Common;

namespace Salesforce.Ado.Net.SalesforceRestV1
{
    public class SfDataAdapter: DbDataAdapter
    {

    }
}
