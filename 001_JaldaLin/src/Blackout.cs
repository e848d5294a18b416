using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Maui.ApplicationModel;

namespace JaldaLin;

public static class Blackout
{
    public static List<BlackoutConfiguration> Configurations;
    /// <summary>
    /// Keyed by light UUID, and entries are only ever added with true, so the count of true values
    /// is the number of distinct lights that were sent a configuration. It is null before the first
    /// link and after an exit.
    /// </summary>
    private static Dictionary<long, bool> _configuredLights;

    /// <summary>
    /// Example: two configurations and two distinct lights sent gives 2 == 2, which is true.
    /// Sending the same light twice leaves a single entry, so the result stays false.
    /// </summary>
    public static bool AllLightsAreConfigured => _configuredLights.Count(x => x.Value) == Configurations?.Count();

    /// <summary>
    /// Sample link for two lights, where each query value is a comma-separated list with one item
    /// per light, in order.
    /// </summary>
    public static string TestUrl = "jaldalin://blackout?addr=1,2" +
                                   "&pixels=0,2" +
                                   "&strobe=2,1" +
                                   "&table=10,11" +
                                   "&failure=1,2" +
                                   "&dimmer=1,2" +
                                   "&acfailure=1,2" +
                                   "&runtime=1,2" +
                                   "&name=name1,name2";

    public static string SingleLightTestUrl =
        "jaldalin://blackout-light?addr=2&pixels=2&strobe=2&table=10&failure=1&dimmer=1&acfailure=1&runtime=1&name=name1";

    public static string GetTestJsonConfigurationUrl()
    {
        List<BlackoutConfiguration> list = new List<BlackoutConfiguration>
        {
            new BlackoutConfiguration
            {
                Name = "name1",
                Address = 1,
                Table = DmxTable.D_CCT_GM_CRO_RGB_10,
                Pixels = DmxPixels.ALL_2,
                Strobe = DmxStrobe.OFF_2,
                Failure = DmxFailure.BLACKOUT_2,
                AcFailure = DmxAcFailure.NO_ACTION_1,
                DimmerCurve = DmxDimmerCurve.STANDARD_1,
                Runtime = 11
            },
            new BlackoutConfiguration
            {
                Name = "name2",
                Address = 2,
                Table = DmxTable.D_CCT_GM_CRO_RGB_10,
                Pixels = DmxPixels.ALL_2,
                Strobe = DmxStrobe.OFF_2,
                Failure = DmxFailure.BLACKOUT_2,
                AcFailure = DmxAcFailure.NO_ACTION_1,
                DimmerCurve = DmxDimmerCurve.STANDARD_1,
                Runtime = 12
            }
        };
        // The list is serialized to JSON and URL-encoded, so the query carries the whole JSON
        // array rather than separate key/value pairs.
        string json = JsonConvert.SerializeObject(list);
        string configuration = HttpUtility.UrlEncode(json);
        return "jaldalin://blackout?" + configuration;
    }

    public static bool IsActive => Configurations != null;

    public static bool IsConfigureVisible
    {
        get
        {
            if (!IsActive)
            {
                return false;
            }

            // Configure is offered only when the number of selected lights equals the number of
            // parsed configurations, for example two of each.
            int selectedCount = DataService.Instance.FindLights(x => x.IsSelected).Count();
            int? count = Configurations?.Count();
            return selectedCount == count;
        }
    }

    private static void SetLightConfigured(long uuid)
    {
        if (_configuredLights.ContainsKey(uuid))
        {
            return;
        }

        _configuredLights.Add(uuid, true);
    }

    public static async void ProcessBlackoutUrl(string query, bool blackoutLight)
    {
        try
        {
            // If parsing throws, the catch clears Configurations so IsActive turns false and an
            // alert is shown; the steps after the try block still run.
            Configurations = BlackoutConfiguration.Parse(query);
            // Each new link starts a fresh record of configured lights and clears any selection
            // before the data reload and the switch to the first tab.
            _configuredLights = new Dictionary<long, bool>();
            UnselectLights();
            ReloadData();
            SelmerelNavigation.Current.ShowTab(0);
        }
        catch (Exception)
        {
            Configurations = null;
            SelmerelNavigation.Current.DisplayAlert("We were unable to recognize incoming fixture settings, please contact Blackout support for further assistance.");
        }

        await Task.Delay(100);
        await SelmerelNavigation.Current.PopToRootAsync();
        await Task.Delay(100);

        if (!blackoutLight)
        {
            return;
        }

        // Takes the address of the first configuration that has one, then the first light with
        // that DMX address. No matching light shows an alert, and no address at all ends without a
        // message.
        int? lightAddress = Configurations?.FirstOrDefault(x => x.Address != null)?.Address;
        if (lightAddress != null)
        {
            var light = DataService.Instance.FindLights(x => x.DmxAddress == lightAddress).FirstOrDefault();
            if (light == null)
            {
                await SelmerelNavigation.Current.DisplayAlert($"Lights with DMX address {lightAddress} not found.");
                return;
            }

            Configure(new[] { light }, true);
        }
    }

    private static void UnselectLights()
    {
        foreach (var light in DataService.Instance.GetLights())
        {
            light.IsSelected = false;
        }
    }

    public static void Configure(IEnumerable<ILight> lights, bool singleLight = false)
    {
        var page = new BlackoutLightPage(lights, singleLight);
        SelmerelNavigation.Current.PushAsync(page);
    }

    public static void ConfigureSelectedLights()
    {
        Configure(DataService.Instance.GetFilteredAndSortedLights().Where(l => l.IsSelected).ToList());
    }

    private static void ReloadData()
    {
        SelmerelMessaging.Current.Send(new Messages.ReloadData());
    }

    /// <summary>
    /// Opens the Blackout app through its URL scheme; a failure to launch only breaks into an
    /// attached debugger.
    /// </summary>
    private static async void ActivateBlackout()
    {
        try
        {
            await Launcher.OpenAsync("blackout://patch");
        }
        catch (Exception)
        {
            Debugger.Break();
        }
    }

    public static void ExitToBlackout()
    {
        ExitToSelmerel();
        ActivateBlackout();
    }

    /// <summary>
    /// Clearing Configurations makes IsActive false and hides Configure; _configuredLights stays
    /// null until the next link.
    /// </summary>
    public static void ExitToSelmerel()
    {
        Configurations = null;
        _configuredLights = null;
        UnselectLights();
        ReloadData();
        SelmerelNavigation.Current.PopToRootAsync();
    }

    public static async Task<bool> SendConfiguration(BlackoutConfigPackage package, ILight light)
    {
        // IsEmpty does not look at Name, so a package holding only a name is rejected here before
        // any name command is sent.
        if (package.IsEmpty())
        {
            await SelmerelNavigation.Current.DisplayAlert("Configuration is empty or already applied.");
            return false;
        }

        //jmeno se nastavuje zvlast
        //ostatni se da hromadne

        var list = new List<BoxCommand>();

        BoxCommand command = new BoxCommand();
        // Every command starts with parameter 603 set to the two-digit hex text "01".
        command.AddParam(603, $"{1:X2}");

        // The address parameter is added only when it differs from the light's current DMX
        // address.
        if (package.Address != null && light.DmxAddress != package.Address)
        {
            command.AddParam(1, package.Address.Value);
        }

        var target = TargetFactory.Create(light.Uuid);
        command.AddTarget(target);
        list.Add(command);

        if (!string.IsNullOrEmpty(package.Name))
        {
            var nameIsLocked = light.NameIsLocked;
            // The name goes through its own command, separate from the box command, and the
            // light's name lock state is passed along with it.
            LightNameHelper.SendChangeLightNameCommand(light.Uuid, package.Name, 0, false, nameIsLocked);
        }

        if (package.Table != null)
        {
            command.AddParam(40, (int)package.Table.Value);
        }

        if (package.Pixels != null)
            command.AddParam(41, (int)package.Pixels.Value);

        if (package.Strobe != null)
            command.AddParam(42, (int)package.Strobe.Value);

        if (package.Failure != null)
            command.AddParam(46, (int)package.Failure.Value);

        if (package.DimmerCurve != null)
            command.AddParam(24, (int)package.DimmerCurve.Value);

        if (package.AcFailure != null)
            command.AddParam(45, (int)package.AcFailure.Value);

        if (package.Runtime != null)
            command.AddParam(2061, package.Runtime.Value * 0x8000);

        await MultiUuidSenderAsync.SendCommands(list);

        SetLightConfigured(light.Uuid);

        return true;
    }
}
