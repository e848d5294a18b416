/*
 * Hosts the multi-light settings page. It keeps the selected lights, a LightsCacheStorage with
 * per-light caches, and a MultiLightData aggregate built from those caches, and the partial-class
 * parts use these to build, update and handle the controls. Construction runs UpdateData,
 * CreateContent, UpdateControls and InitDmxHandlers in that order. While the page is shown, a
 * timer requests fresh info from every light every two seconds and rebuilds the data and controls
 * on the main thread.
 */
using System.Threading;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    public partial class MultiLightPage : BaseLightsDetailsPage
    {
        /// <summary>
        /// Aggregated view rebuilt from the caches by UpdateData. Control creation and every update
        /// read from it.
        /// </summary>
        readonly MultiLightData _data;
        readonly LightsCacheStorage _cacheStorage;

        SelmerelImageButton _theftAlarmButton;
        SelmerelImageButton _identifyButton;
        SelmerelImageButton _standbyButton;
        SelmerelImageButton _powerButton;
        Label _lightsCountLabel;
        DmxInputSelectImageComboBox _dmxInputSelectComboBox;
        RuntimeComboBox _runtimeComboBox;
        SelmerelButton _lockUIButton;
        SelmerelLabel _lockUILabel;
        SelmerelButton _resetLightsButton;
        SelmerelButton _crmxUnpairButton;
        SelmerelButton _unbondBluetoothButton;
        ElementGrid _elementGrid;
        DmxAddressEntry _dmxAddressControl;
        DmxPixelsControl _dmxPixelsControl;
        DmxStrobeControl _strobeControl;
        DmxFanControl _dmxFan;
        Label _acFailureLabel;
        DmxAcFailureComboBox _acFailureControl;
        Label _turnBy180Label;
        SwitchButton _turnBy180Control;
        Label _enableBlueModeLabel;
        SwitchButton _enableBlueModeButton;
        Label _fresnelBatteryPriorityLabel;
        BatteryModeComboBox _fresnelBatteryPriorityComboBox;
        Label _fresnelFanModeLabel;
        FanModeComboBox _fresnelFanModeComboBox;
        Label _outputGainLabel;
        SwitchButton _outputGainControl;
        Label _pwmLabel;
        LightPwmButton _pwmButton;

        StackLayout _content;
        DmxController _dmxController;
        Timer _refreshTimer;
        bool _notFoundProductReported;

        List<ILight> SelectedLights { get; }

        /// <summary>
        /// Routes each per-light write through the cache storage, so UpdateData picks up the change
        /// on its next pass.
        /// </summary>
        void ForEachLight(Action<LightCache> handler)
        {
            _cacheStorage.ForEach(SelectedLights, handler);
        }

        /// <summary>
        /// Builds a new list on every access, so each command call gets its own list of the current
        /// UUIDs.
        /// </summary>
        List<long> SelectedUuids => SelectedLights.Select(l => l.Uuid).ToList();

        bool AnyNyx => SelectedLights.Any(x => x.ProdId == 46);

        bool AnyEsp32 => SelectedLights.Any(x => ProductId.IsEsp32(new ProductKey(x.ProdId, x.HwRev)));

        public MultiLightPage(List<ILight> lights)
        {
            SelectedLights = lights;
            _cacheStorage = new LightsCacheStorage();
            _data = new MultiLightData();

            // UpdateData must run first, because CreateGridControls calls SamePixels on _data.
            // UpdateControls needs the controls and _dmxController that CreateContent builds. The
            // DMX handlers are attached last, after the controls have received their first values.
            UpdateData();

            CreateContent();

            UpdateControls();

            InitDmxHandlers();
        }

        void InitDmxHandlers()
        {
            // Each DMX handler writes the new value to every light's cache, then sends one command
            // for all selected UUIDs.
            _dmxController.AddressChanged += (address) =>
            {
                ForEachLight(l => l.DmxAddress = address);
                LightCommandSender.DmxAddress(SelectedUuids, address);
            };

            // UNDEFINED parts of the profile are skipped in the cache writes. The command is still
            // sent with all four values, UNDEFINED ones included. Only a defined strobe is also
            // stored through DataService.
            _dmxController.ProfileChanged += (pixels, strobe, table, fan) =>
            {
                if (pixels != DmxPixels.UNDEFINED)
                {
                    ForEachLight(l => l.DmxPixels = pixels);
                }
                if (strobe != DmxStrobe.UNDEFINED)
                {
                    ForEachLight(l => l.DmxStrobe = strobe);
                }
                if (table != DmxTable.UNDEFINED)
                {
                    ForEachLight(l => l.DmxTable = table);
                }
                if (fan != DmxFan.UNDEFINED)
                {
                    ForEachLight(l => l.FanByDmx = fan);
                }
                LightCommandSender.DmxProfile(SelectedUuids, pixels, strobe, table, fan);
                if (strobe != DmxStrobe.UNDEFINED)
                {
                    DataService.Instance.UpdateLightsDmxStrobe(SelectedUuids, strobe);
                }
            };

            _dmxController.FailureChanged += (failure) =>
            {
                ForEachLight(l => l.DmxFail = failure);
                LightCommandSender.DmxFailure(SelectedUuids, failure);
            };
            _dmxController.AcFailureChanged += (acFailure) =>
            {
                ForEachLight(l => l.DmxAcFailure = acFailure);
                LightCommandSender.DmxACFailure(SelectedUuids, acFailure);
            };
            _dmxController.DimmerChanged += (dimmer) =>
            {
                ForEachLight(l => l.DmxDimmer = dimmer);
                LightCommandSender.DmxDimmerCurve(SelectedUuids, dimmer);
            };
            _dmxController.InputSelectChanged += (mode) =>
            {
                ForEachLight(l => l.DmxInputSelect = mode);
                LightCommandSender.DmxInputSelect(SelectedUuids, mode);
            };
        }

        protected override void OnAppearing()
        {
            // The first tick comes after 200 ms and then one every 2000 ms on a timer thread.
            // Disposing the timer in OnDisappearing stops the refreshes while the page is hidden.
            _refreshTimer = new Timer(Refresh, null, 200, 2 * 1000);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            _refreshTimer.Dispose();
            _refreshTimer = null;
            base.OnDisappearing();
        }

        void Refresh(object state)
        {
            // The light requests are sent from the timer thread before the data and control update
            // is posted.
            RequestLightInfo();
            // UpdateData and UpdateControls both run on the UI thread, so _data is not rebuilt
            // while the controls read it.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                UpdateData();
                UpdateControls();
            });
        }

        void RequestLightInfo()
        {
            // Two commands per light, each targeting only that light, with parameter 603 set to
            // "01" and to "0E" (1 and 14 in X2 format). Three lights give six commands.
            var commands = new List<BoxCommand>();
            foreach (var light in SelectedLights)
            {
                var command = new BoxCommand();
                ITarget target = TargetFactory.Create(light.Uuid);
                command.AddTarget(target);
                command.AddParam(603, $"{1:X2}");
                commands.Add(command);

                command = new BoxCommand();
                command.AddTarget(target);
                command.AddParam(603, $"{14:X2}");
                commands.Add(command);
            }
            // When MultiUuidSenderAsync reports busy, this tick's whole batch is dropped, and the
            // next tick builds a new one.
            if (!MultiUuidSenderAsync.IsBusy)
            {
                CoreService.Current.SendCommandsBatch(commands);
            }
        }
    }
}
