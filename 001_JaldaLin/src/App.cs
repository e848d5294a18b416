/*
 * Binds the MAUI application lifecycle to AppInit. The constructor taking a service collection
 * registers services before the shared Init. The parameterless one skips registration but sets
 * six-unit spacing on every Grid and StackLayout through implicit styles. Lifecycle callbacks
 * forward to AppInit, and resume also asks the importer to check for a pending import.
 */
using Microsoft.Extensions.DependencyInjection;

namespace JaldaLin;

public class App : Microsoft.Maui.Controls.Application
{
    public App(IServiceCollection services)
    {
        AppInit.InitServices(services);
        AppInit.Init();
    }

    public App()
    {
        AppInit.Init();

        var gridStyle = new Style(typeof(Grid)) {
            ApplyToDerivedTypes = true,
            Setters = { new Setter { Property = Grid.ColumnSpacingProperty, Value = 6 },
                        new Setter { Property = Grid.RowSpacingProperty, Value = 6 } }
        };

        var stackStyle =
            new Style(typeof(StackLayout))
                {
                    ApplyToDerivedTypes = true,
                    Setters = { new Setter { Property = StackLayout.SpacingProperty, Value = 6 } }
                };

        var resDict = new ResourceDictionary();

        resDict.Add(gridStyle);

        resDict.Add(stackStyle);

        Current!.Resources = resDict;
    }

    protected override void OnStart()
    {
        AppInit.OnStart();
    }

    protected override void OnSleep()
    {
        AppInit.OnSleep();
    }

    protected override async void OnResume()
    {
        AppInit.OnResume();

        // The import check waits one second after AppInit.OnResume has restarted the core; since
        // the method is async void, nothing awaits it.
        await Task.Delay(1000);

        SelmerelContainer.Current.Resolve<IImporter>().CheckForImport("App.OnResume");
    }
}
