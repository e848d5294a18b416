/*
 * Holds one firmware broadcast request as a bindable view model: the product key, the target
 * version and its option flags. Refresh builds the Info text from the product repository entry for
 * the key. Once a Result is set, Refresh also derives ResultState and a count of updated lights
 * for the target version. The constructor calls Refresh once. Assigning Result does not rebuild
 * the text by itself, so Refresh must be called again after it.
 */
using System.Text;

namespace JaldaLin {

    public class FirmwareBroadcastTask : ViewModelBase {

        string _info;
        FirmwareBroadcast _broadcast;
        FirmwareBroadcastResult _result;
        FirmwareBroadcastResultState _resultState;
        string _resultInfo;

        public ProductKey Key { get; }
        public FirmwareVersion Version { get; }
        public bool Overwrite { get; }
        public bool BatchModeAutoReboot { get; }
        public bool InstallImmediately { get; }

        public string Info {
            get => _info;
            set => SetProperty(ref _info, value);
        }

        public FirmwareBroadcast Broadcast {
            get => _broadcast;
            set => SetProperty(ref _broadcast, value);
        }

        public FirmwareBroadcastResult Result {
            get => _result;
            set => SetProperty(ref _result, value);
        }

        public FirmwareBroadcastResultState ResultState {
            get => _resultState;
            set => SetProperty(ref _resultState, value);
        }

        public string ResultInfo {
            get => _resultInfo;
            set => SetProperty(ref _resultInfo, value);
        }

        public FirmwareBroadcastTask(ProductKey key, FirmwareVersion version, bool overwrite, bool batchModeAutoReboot, bool installImmediately) {
            Key = key;
            Version = version;
            Overwrite = overwrite;
            BatchModeAutoReboot = batchModeAutoReboot;
            InstallImmediately = installImmediately;
            Refresh();
        }


        public override string ToString() {
            return $"Key:{Key}, Version:{Version.VersionStringUser}, Overwrite:{Overwrite}, BatchModeAutoReboot:{BatchModeAutoReboot}, InstallImmediately:{InstallImmediately}";
        }

        public void Refresh() {
            var sb = new StringBuilder();

            // The product is looked up by product id and hardware revision. If none is found, the
            // code breaks into the debugger and Info still renders, with an empty product name.
            var p = ProductRepository.GetProduct(Key.ProdId, Key.HwRev);
            if (p == null) {
                System.Diagnostics.Debugger.Break();
            }

            sb.AppendLine($"Product: {p?.Name}\nKey: {Key}");
            sb.AppendLine($"Version: {Version}");

            // Until Result is assigned, ResultState and ResultInfo keep their defaults. After
            // that, ResultInfo reads like "Updated 5 of 7", counting lights on
            // Version.VersionNumber against the total.
            if (Result != null) {
                ResultState = Result.GetResultState(Version.VersionNumber);
                ResultInfo = $"Updated {Result.GetUpdatedLightsCount(Version.VersionNumber)} of {Result.GetTotalCount()}";
                sb.AppendLine();
                sb.AppendLine("FINISHED");
            }

            Info = sb.ToString();


        }
    }
}
