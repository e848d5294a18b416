/*
 * Sums up firmware state for one product as a bindable view model, either for the lights of that
 * product or for the bridge itself. UpdateFromProduct copies the product's firmware collection and
 * its last, latest and custom versions. For lights it then splits BuildNumbers into up-to-date and
 * outdated groups and derives reset counts from the current broadcast state. Refresh then rebuilds
 * Title, Info, the three action labels and their enable flags. OnBroadcastStart and
 * OnBroadcastStop swap the broadcast and redraw but do not recount, so the reset counters keep the
 * values from the last UpdateFromProduct.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

using Newtonsoft.Json;

namespace JaldaLin {
    public class ProductInfo : ViewModelBase, IProductInfo {

        /// <summary>
        /// Distinct versions joined by ';', listed beside the up-to-date and outdated counts in
        /// Info.
        /// </summary>
        string _latestVersions;
        string _notLatestVersions;
        int _countNotLatest;
        int _countLatest;
        /// <summary>
        /// Lights waiting for a reboot. It equals UpdateAvailableCount while the broadcast is
        /// ReadyForReboot and is 0 otherwise.
        /// </summary>
        public int CountToReset;
        int _countResetting;
        /// <summary>
        /// Lowest and highest build in BuildNumbers. Both stay 0 when BuildNumbers is null or
        /// empty, when Latest is null, and for bridges. Refresh compares them to decide whether all
        /// lights share one build.
        /// </summary>
        public int MinBuildNumber;
        public int MaxBuildNumber;
        /// <summary>
        /// Assigned only in the branch of UpdateLightProduct where Latest is null.
        /// </summary>
        int _countOther;
        string _otherVersions;


        FirmwareBroadcast _broadcast;
        bool _isBridge;
        /// <summary>
        /// Number of lights, shown in the Title for non-bridge products.
        /// </summary>
        int _count;
        FirmwareVersion _latest;
        FirmwareVersion _last;
        FirmwareVersion _custom;
        ProductFirmwareCollection _firmwareCollection;
        string _name;
        int _updateAvailableCount;
        List<int> _buildNumbers;
        string _title;
        string _info;
        string _action1, _action2, _action3;

        ProductType _type;
        bool _isSelected;
        bool _canAction1, _canAction3;
        bool _canAction2;
        bool _isEsp32;

        public ProductKey Key { get; set; }
        public Guid Id { get; }


        public FirmwareBroadcast Broadcast {
            get => _broadcast;
            set => SetProperty(ref _broadcast, value);
        }

        public bool IsBridge {
            get => _isBridge;
            set => SetProperty(ref _isBridge, value);
        }

        public int Count {
            get => _count;
            set => SetProperty(ref _count, value);

        }

        public FirmwareVersion Latest {
            get => _latest;
            set => SetProperty(ref _latest, value);
        }

        public FirmwareVersion Last {
            get => _last;
            set => SetProperty(ref _last, value);
        }

        public FirmwareVersion Custom {
            get => _custom;
            set => SetProperty(ref _custom, value);
        }

        [JsonIgnore]
        public ProductFirmwareCollection Firmwares {
            get => _firmwareCollection;
            set => SetProperty(ref _firmwareCollection, value);
        }

        public string Name {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public int UpdateAvailableCount {
            get => _updateAvailableCount;
            set => SetProperty(ref _updateAvailableCount, value);
        }


        public List<int> BuildNumbers {
            get => _buildNumbers;
            set => SetProperty(ref _buildNumbers, value);
        }

        public string Title {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Info {
            get => _info;
            set => SetProperty(ref _info, value);
        }

        public string Action1 {
            get => _action1;
            set => SetProperty(ref _action1, value);
        }

        public string Action2 {
            get => _action2;
            set => SetProperty(ref _action2, value);
        }

        public string Action3 {
            get => _action3;
            set => SetProperty(ref _action3, value);
        }


        public ProductType Type {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public bool IsSelected {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public bool CanAction1 {
            get => _canAction1;
            set => SetProperty(ref _canAction1, value);
        }

        public bool CanAction3 {
            get => _canAction3;
            set => SetProperty(ref _canAction3, value);
        }

        public bool CanAction2 {
            get => _canAction2;
            set => SetProperty(ref _canAction2, value);
        }

        public bool IsEsp32 {
            get => _isEsp32;
            set => SetProperty(ref _isEsp32, value);
        }


        public ProductInfo(ProductKey key, bool isBridge) {
            Id = Guid.NewGuid();
            Key = key;
            IsBridge = isBridge;
            // Derived once from the key at construction.
            IsEsp32 = ProductId.IsEsp32(Key);

        }


        /// <summary>
        /// Recomputes the counters that Refresh shows for lights. The reset counters are set first,
        /// so they are valid even when BuildNumbers is null and the method returns early with min
        /// and max at 0.
        /// </summary>
        void UpdateLightProduct() {
            var isDowngrade = false;

            if (Broadcast != null) {
                // ReadyForReboot counts every light with an available update as waiting for reset,
                // and Rebooting moves that same number to the resetting counter. Any other state,
                // or no broadcast, clears both.
                if (Broadcast.State == FirmwareBroadcastState.ReadyForReboot) {
                    CountToReset = UpdateAvailableCount;
                    _countResetting = 0;
                } else if (Broadcast.State == FirmwareBroadcastState.Rebooting) {
                    CountToReset = 0;
                    _countResetting = UpdateAvailableCount;
                } else {
                    CountToReset = 0;
                    _countResetting = 0;
                }
            } else {
                CountToReset = 0;
                _countResetting = 0;
            }
            MinBuildNumber = 0;
            MaxBuildNumber = 0;
            if (BuildNumbers == null) return;

            // Without a latest version no light can count as up to date, so every light falls
            // under "other". The count keeps duplicates, while the text lists each distinct build
            // once.
            if (Latest == null) {
                _countLatest = 0;
                _countNotLatest = 0;
                _latestVersions = "";
                _notLatestVersions = "";
                _countOther = BuildNumbers.Count;
                var items1 = BuildNumbers.Distinct().ToList().Select(FirmwareVersion.CreateFromVersionNumber).Select(version => version.VersionStringUser ?? "").ToList();
                _otherVersions = string.Join(";", items1);
                return;
            }
            if (BuildNumbers.Any()) {
                MinBuildNumber = BuildNumbers.Min();
                MaxBuildNumber = BuildNumbers.Max();
            }
            var productLatestVersionBuildNumber = Latest.VersionNumber;
            var productLatestFirmware = Firmwares.GetFirmware(Latest);
            if (productLatestFirmware.IsDowngrade) {
                isDowngrade = true;
            }
            // Normally a light on the latest build or a newer one counts as up to date. When the
            // latest firmware is a downgrade, only an exact match counts, so newer builds join the
            // outdated list. With latest 120 and builds [118, 120, 125], the normal case gives
            // [120, 125] up to date and [118] outdated; the downgrade case gives [120] and [118,
            // 125].
            var list1 = BuildNumbers.Where(number => isDowngrade ? number == productLatestVersionBuildNumber : number >= productLatestVersionBuildNumber).ToList();
            var list2 = BuildNumbers.Where(number => isDowngrade ? number != productLatestVersionBuildNumber : number < productLatestVersionBuildNumber).ToList();

            _countLatest = list1.Count();
            _countNotLatest = list2.Count();
            var items2 = list1.Distinct().ToList().Select(FirmwareVersion.CreateFromVersionNumber).Select(version => version.VersionStringUser ?? "").ToList();
            var items3 = list2.Distinct().ToList().Select(FirmwareVersion.CreateFromVersionNumber).Select(version => version.VersionStringUser ?? "").ToList();
            _latestVersions = string.Join(";", items2);
            _notLatestVersions = string.Join(";", items3);
        }

        /// <summary>
        /// Uses the counters from the last UpdateLightProduct. It allows an update only when no
        /// broadcast runs, at least one light is outdated and no light is waiting for or undergoing
        /// a reset.
        /// </summary>
        public bool CanStartAutoUpdate() {
            if (Broadcast != null) return false;
            if (_countNotLatest <= 0) return false;
            if (CountToReset != 0) return false;
            if (_countResetting != 0) return false;
            return true;
        }

        /// <summary>
        /// Rebuilds display text and action state from the current fields. Any exception is caught
        /// and ignored, so properties assigned before the failure keep their new values and later
        /// ones keep their old values.
        /// </summary>
        void Refresh() {
            try {
                var name = Name;
                // A bridge shows its name with a "directly connected" note on a second line.
                // Lights show the name, the light count and the localized word for lights.
                var luminaireInfo = IsBridge ? name + "\n(" + Localization.Current.todo_directly_connected + ")" : $"{name} {_count} {Localization.Current.general_light_s}";
                Title = luminaireInfo;


                var sb = new System.Text.StringBuilder();
                if (IsBridge) {
                    // Bridge text comes from the global BridgeData state, not from this object's
                    // version fields.
                    var bridge = BridgeData.Current.CurrentBridge;
                    var fwVersion = BridgeData.Current.FirmwareVersion.VersionStringUser;
                    sb.Append(bridge.Name + " " + fwVersion);
                } else {
                    var cntLatest = _countLatest;
                    var cntNotLatest = _countNotLatest;
                    var cntReset = CountToReset;
                    var cntResetting = _countResetting;
                    // While a broadcast runs, only the resetting line can appear. When lights are
                    // waiting for a reset, that line replaces the outdated line instead of adding
                    // to it.
                    if (Broadcast == null) {
                        if (cntLatest > 0) sb.AppendLine($"{cntLatest} {Localization.Current.general_light_s} {Localization.Current.lights_update_up_to_date} ({_latestVersions})");
                        if (cntReset > 0) {
                            sb.AppendLine($"{cntReset} {Localization.Current.general_light_s} {Localization.Current.lights_update_to_reset}");
                        } else if (cntNotLatest > 0) sb.AppendLine($"{cntNotLatest} {Localization.Current.general_light_s} {Localization.Current.lights_update_to_update} ({_notLatestVersions})");

                        if (_countOther > 0) {
                            sb.AppendLine($"{_countOther} {Localization.Current.general_light_s} ({_otherVersions})");
                        }
                    }

                    if (cntResetting > 0) {
                        sb.AppendLine($"{cntResetting} resetting/installing update now...");
                    }
                }

                Info = sb.ToString();
                string action1String = "";
                string action2String = "";
                string action3String = "";
                CanAction1 = false;
                CanAction2 = false;
                CanAction3 = false;
                if (CanStartAction()) {
                    // The lights count as a single build when min equals max; for bridges and
                    // empty lists both are 0, so buildNumber is 0.
                    var single = MaxBuildNumber == MinBuildNumber;
                    var developerMode = SystemInfo.Current.DeveloperMode;
                    var buildNumber = MinBuildNumber;
                    if (Latest != null) {
                        action1String = $"Update to latest {Latest}";
                        // An action is enabled when the lights differ in build or when their one
                        // shared build differs from that action's version, and developer mode
                        // enables it in any case. With all lights on 120 and Latest 120, Update is
                        // disabled, while Last 118 still enables Downgrade.
                        CanAction1 = (!single || Latest.VersionNumber != buildNumber) | developerMode;
                    }

                    if (Last != null) {
                        action2String = $"Downgrade to last {Last}";
                        CanAction2 = (!single || Last.VersionNumber != buildNumber) | developerMode;
                    }

                    if (Custom != null) {
                        action3String = $"Update to custom {Custom}";
                        CanAction3 = (!single || Custom.VersionNumber != buildNumber) | developerMode;
                    }
                }


                Action1 = action1String;
                Action2 = action2String;
                Action3 = action3String;
            } catch (Exception e) {

            }
        }

        /// <summary>
        /// When bridge updates are skipped, actions are allowed even during a broadcast. Otherwise
        /// a running broadcast, or skipping light updates, blocks them.
        /// </summary>
        public bool CanStartAction() {
            if (SelmerelPref.update_mode == FirmwareUpdateMode.SkipBridgeUpdates) return true;
            if (Broadcast != null) return false;
            if (SelmerelPref.update_mode == FirmwareUpdateMode.SkipLightUpdates) return false;
            return true;
        }

        /// <summary>
        /// A null product leaves everything unchanged. Firmwares, Latest and Last must be assigned
        /// before UpdateLightProduct, because it reads Latest and Firmwares.
        /// </summary>
        public void UpdateFromProduct(Product product) {
            if (product == null) return;
            Firmwares = product.Firmwares;
            Name = product.Name;
            Type = product.Type;
            Last = product.Firmwares.GetLast();
            Latest = product.Firmwares.GetLatest();
            Custom = product.Firmwares.GetCustom();

            // Bridges skip the light counters; Refresh takes their text from BridgeData.
            if (!IsBridge) {
                UpdateLightProduct();
            }

            Refresh();
        }

        /// <summary>
        /// Only swaps the broadcast and redraws. Counters that depend on the broadcast state are
        /// recomputed on the next UpdateFromProduct.
        /// </summary>
        public void OnBroadcastStart(FirmwareBroadcast broadcast) {
            Broadcast = broadcast;
            Refresh();
        }


        public void OnBroadcastStop() {

            Broadcast = null;
            Refresh();
        }


    }
}
