using System.Data.Common;

namespace Tableau.Ado.Net
{
    /// <summary>
    /// Factory the Tableau driver registers with. A Tableau target is an extract file written by the
    /// driver's bulk copy, so the factory hands out no connection objects of its own.
    /// </summary>
    public class TableauDbProviderFactory : DbProviderFactory
    {
    }
}
