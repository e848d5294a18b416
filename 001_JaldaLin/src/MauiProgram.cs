using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace JaldaLin;

public static class MauiProgram
{
    /// <summary>
    /// Builds the app: the platform services go into the collection that App hands to
    /// AppInit.InitServices, then the handlers and effects of the app's own views.
    /// </summary>
    public static MauiApp CreateMauiApp()
    {
        // Light names travel in code page 850 (AckParser, LightNameHelper), which .NET serves only
        // through the code pages provider.
        System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

        var services = new ServiceCollection();
        services.AddSingleton<INativeService, NativeService>();
        services.AddSingleton<IBluetoothAdmin, BluetoothAdminDroid>();
        // One GATT link for each BleController (bridge or pass-control peer), so not shared.
        services.AddTransient<IBlePeripheral, BlePeripheralDroid>();
        // Each pass-control taker (BlePeerServer, BleServerTransport) inits its own service.
        services.AddTransient<IBleServer, BleServerDroid>();
        services.AddSingleton<IConnectionFactory, ConnectionFactory>();
#if ANDROID
        services.AddSingleton<ISelmerelPermissionService, PermissionService>();
#endif

        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp(_ => new App(services))
            .ConfigureMauiHandlers(handlers =>
            {
#if ANDROID
                handlers.AddHandler<PickerView, PickerViewRenderer>();
                handlers.AddHandler<CustomScrollView, CustomScrollViewRenderer>();
#endif
            })
            .ConfigureEffects(effects =>
            {
                effects.Add<TouchEffect, TouchEffectPlatform>();
                effects.Add<ListViewSortableEffect, ListViewSortableEffectPlatform>();
                effects.Add<TransparentBackgroundEffect, TransparentBackgroundEffectPlatform>();
            });

        return builder.Build();
    }
}
