/*
 * Data adapter returned by the provider factory. It adds nothing to DbDataAdapter.
 */
using System.Data.Common;

namespace Adm.Ado.Net
{
    public class AdmDataAdapter : DbDataAdapter
    {
    }
}
