/*
 * Reuses the DB2 connection control for Teradata: it sets the provider type, hides the port field
 * and its label, and relabels the first field with the localized DBC name text.
 */
#nullable disable
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class TeradataConnectionControlWPF: DB2ConnectionControlWPF
    {
        public TeradataConnectionControlWPF()
        {
            ProviderType = DataProviderType.Teradata;
            baseConnectionControl.textBoxPort.Visibility = baseConnectionControl.labelPort.Visibility = System.Windows.Visibility.Collapsed;
            baseConnectionControl.label1.Content = Localizable.Strings.DBCName;
        }
    }
}
