/*
 * Reuses the MySQL connection panel unchanged, except that it reports MariaDb as its provider
 * type.
 */
using System.Windows;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public class MariaDbConnectionControlWPF : MySqlConnectionControlWPF
    {
        public MariaDbConnectionControlWPF()
        {
            ProviderType = DataProviderType.MariaDb;
        }
    }
}
