/*
 * Provides a data adapter with no behaviour beyond the DbDataAdapter base.
 */
using System.Data.Common;

namespace Salesforce.Ado.Net
{
    public class SfDataAdapter : DbDataAdapter
    {
        public SfDataAdapter()
        {
        }
    }
}
