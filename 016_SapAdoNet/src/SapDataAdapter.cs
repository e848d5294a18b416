/*
 * Plain DbDataAdapter with only base behaviour, returned by the provider factory.
 */
using Selmerel.Localization;
using System.Data.Common;

namespace Sap.Ado.Net
{
    public class SapDataAdapter : DbDataAdapter
    {
        public SapDataAdapter()
        {
        }
    }
}
