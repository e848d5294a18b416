using Selmerel.Core;
using Selmerel.DataModel;
using System.Linq;

namespace Selmerel.Transfer.DataVault
{
    /// <summary>
    /// Derives from <see cref="DataModelItemDataEntityTable"/>.
    /// </summary>
    public class DataModelItemDataInformationVaultEntity : DataModelItemDataEntityTable
    {

    }
}
