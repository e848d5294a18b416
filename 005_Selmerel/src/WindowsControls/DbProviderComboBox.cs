/*
 * Toolbar combo box listing descriptions of database providers that support reverse engineering.
 * It is 150 wide: the derived constructor overrides the base width of 50 after filling has already
 * begun.
 */
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.WindowsControls;

public class DbProviderComboBox : BaseToolbarComboBoxCommand
{
    public DbProviderComboBox(ICommand command) : base("Diagram", "ChangeProvider", "Change Provider", -1, command)
    {
        Width = 150;
    }

    protected override void FillItems()
    {
        // Task.Run returns at once, so the list may be empty when construction ends and fills
        // later; without a current Application nothing is added.
        Task.Run(() =>
        {
            var availableProviders = JaldaLinContext.Client.DbProviders.GetProviders(false)
                .Where(providerType => JaldaLinContext.Client.DbProviders.GetDbProvider(providerType).SupportsReverseEngineering);
            
            var providers =
                availableProviders.Select(provider => EnumProcessor.GetDescription(typeof(DataProviderType), provider));

            foreach (var provider in providers)
            {
                // The lookups run on a thread-pool thread; each item is added on the UI thread.
                System.Windows.Application.Current?.Dispatcher.Invoke(() => Items.Add(provider));
            }
        });
    }
}
