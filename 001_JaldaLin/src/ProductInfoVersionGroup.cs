/*
 * View model for lights that share one product key, holding their count, a firmware version built
 * from a build number, a display name and the identify state. Identify toggles identification on
 * every light that matches the key's product id and hardware revision. When asked to, it first
 * lets the user pick a highlight color through an action sheet.
 */
using System.Linq;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    public class ProductInfoVersionGroup : ViewModelBase
    {
        private int _count;
        private FirmwareVersion _version;
        private string _name;
        private bool _isIdentifying;
        private string _identifyHexColor;

        public ProductKey Key { get; set; }

        public int Count
        {
            get => _count;
            set => SetProperty(ref _count, value);
        }

        public FirmwareVersion Version
        {
            get => _version;
            set => SetProperty(ref _version, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public bool IsIdentifying
        {
            get => _isIdentifying;
            set => SetProperty(ref _isIdentifying, value);
        }

        public string IdentifyHexColor
        {
            get => _identifyHexColor;
            set => SetProperty(ref _identifyHexColor, value);
        }

        public ProductInfoVersionGroup(ProductKey key, int count, int versionBuildNumber)
        {
            Key = key;
            Count = count;
            // Version is derived from the raw build number; Name is not set here.
            Version = FirmwareVersion.CreateFromVersionNumber(versionBuildNumber);
        }

        public async void Identify(bool withColor = false)
        {
            // A color is asked for only when turning identification on, and the sheet is awaited
            // before any light is touched.
            if (!IsIdentifying & withColor) await SetIdentifyColor();
            
            // Matches on ProdId and HwRev only. The query is deferred, so the light list is read
            // when SetIdentifyForLights enumerates it.
            var lights = DataService.Instance.GetLights().Where(light =>
                Key.ProdId == light.ProdId && Key.HwRev == light.HwRev);
            
            // Flipped before the call, so the lights receive the new state: false becomes true and
            // identification starts.
            IsIdentifying = !IsIdentifying;
            LightIdentifyHelper.SetIdentifyForLights(lights, IsIdentifying);
        }

        public async Task SetIdentifyColor()
        {
            var colors = new List<Color>
            {
                Colors.Red, Colors.Green, Colors.Blue
            };
            var sheet = SelmerelNavigation.Current.CreateActionSheet();
            // Cancel leaves IdentifyHexColor unchanged.
            sheet.AddCancel();
            sheet.AddDestruction("Default", () =>
            {
                IdentifyHexColor = SelmerelColors.AccentColor.ToHex();
            });
            // Each item is labeled with, and sets, its own hex string; the foreach variable is
            // captured fresh in each iteration.
            foreach (var color in colors)
            {
                sheet.AddItem(color.ToHex(), () =>
                {
                    IdentifyHexColor = color.ToHex();
                });
            }
            await sheet.Display();
        }
    }
}
