using System.Collections.Generic;
using System.Linq;

namespace JaldaLin
{
    /// <summary>
    /// The products the app knows, each with the firmware images found for it in the app resources
    /// and in the firmware folders. Products at hardware revision 2 and above talk back.
    /// </summary>
    [ProductDefinition]
    public static class ProductRepository
    {
        private static readonly List<Product> _products = CreateProducts();

        private static List<Product> CreateProducts()
        {
            var result = new List<Product>
            {
                Light(ProductId.AL1_7, 1, ProductName.AL1),
                Light(ProductId.AL3_S_9, 1, ProductName.AL3_S),
                Box(ProductId.ART7_10, 1, ProductName.ART7),
                Box(ProductId.ART7_10, 2, ProductName.ART7_WIFI),
                Light(ProductId.AL6_S_12, 1, ProductName.AL6_S),
                Light(ProductId.AL6_M_13, 1, ProductName.AL6_M),
                Light(ProductId.AL6_L_14, 1, ProductName.AL6_L),
                Light(ProductId.AL3_M_15, 1, ProductName.AL3_M),
                Light(ProductId.AL7_L_16, 1, ProductName.AL7_L),
                Light(ProductId.AL7_XL_17, 1, ProductName.AL7_XL),
                Light(ProductId.AL7_XXL_18, 1, ProductName.AL7_XXL),
                Light(ProductId.AC4_22, 1, ProductName.AC4),
                Light(ProductId.AX10_24, 1, ProductName.AX10),
                Box(ProductId.ART6_25, 1, ProductName.ART3),
                Light(ProductId.AX7_26, 1, ProductName.AX7),
                Light(ProductId.AX3_27, 1, ProductName.AX3),
                Light(ProductId.AX3_27, 2, ProductName.AX3_BTB),
                Light(ProductId.AX1_35, 1, ProductName.AX1),
                Light(ProductId.AX1_35, 2, ProductName.AX1_BTB),
                Light(ProductId.AX5_37, 1, ProductName.AX5),
                Light(ProductId.AX5_37, 2, ProductName.AX5_BTB),
                Light(ProductId.TITAN1_38, 1, ProductName.TITAN),
                Light(ProductId.TITAN1_38, 2, ProductName.TITAN_BTB),
                Light(ProductId.HELIOS_39, 1, ProductName.HELIOS),
                Light(ProductId.HELIOS_39, 2, ProductName.HELIOS_BTB),
                Light(ProductId.AX2_100_40, 1, ProductName.AX2_100),
                Light(ProductId.AX2_100_40, 2, ProductName.AX2_100_BTB),
                Light(ProductId.AX2_50_41, 1, ProductName.AX2_50),
                Light(ProductId.AX2_50_41, 2, ProductName.AX2_50_BTB),
                Light(ProductId.AX2_200_42, 1, ProductName.AX2_200),
                Light(ProductId.LEO_FRESNEL_43, 1, ProductName.LEO_FRESNEL),
                Light(ProductId.HYPERION_45, 1, ProductName.HYPERION),
                Light(ProductId.HYPERION_45, 2, ProductName.HYPERION_BTB),
                Light(ProductId.NYX_46, 3, ProductName.NYX),
                Light(ProductId.PB15_47, 2, ProductName.PB15),
                Light(ProductId.AX9_48, 2, ProductName.AX9),
                Light(ProductId.HYDRA_49, 2, ProductName.HYDRA),
                Light(ProductId.PLUTO_FRESNEL_50, 2, ProductName.PLUTO_FRESNEL),
                Light(ProductId.ERIS_LUNA_51, 2, ProductName.ERIS),
                Light(ProductId.ERIS_LUNA_51, 3, ProductName.LUNA),
                Light(ProductId.MARS_IRIS_52, 2, ProductName.MARS),
                Light(ProductId.MARS_IRIS_52, 3, ProductName.IRIS),
                Box(ProductId.PREP_CASE_54, 2, ProductName.PREPCASE),
                Light(ProductId.SOLA_55, 2, ProductName.SOLA),
                Light(ProductId.QUIKSPOT_56, 3, ProductName.QUIKSPOT),
                Light(ProductId.QUIKPUNCH_57, 2, ProductName.QUIKPUNCH),
                Box(ProductId.PREP_BOX_58, 2, ProductName.PREPBOX),
                Light(ProductId.PHOBOS_59, 2, ProductName.PHOBOS),
            };

            // The filter lists products in the order they are declared here.
            for (int i = 0; i < result.Count; i++)
                result[i].FilterOrder = i;

            return result;
        }

        private static Product Light(int prodId, int hwRev, string name) => Create(ProductType.Light, prodId, hwRev, name);

        private static Product Box(int prodId, int hwRev, string name) => Create(ProductType.Box, prodId, hwRev, name);

        /// <summary>
        /// The firmware pattern is the product code (the name's first word without dashes) and an
        /// underscore, the prefix of its firmware names: "AX1_5.14.0.US.FR2", which "AX10_" does
        /// not match. It is also the import prefix (Product.GetImportPrefix).
        /// </summary>
        private static Product Create(ProductType type, int prodId, int hwRev, string name)
        {
            var key = new ProductKey(prodId, hwRev);
            var code = GetCode(name);
            var pattern = code + "_";
            var instruction = GetInstruction(code);

            return new Product(type, pattern, hasTalkback: hwRev >= 2)
            {
                Key = key,
                Name = name,
                Platform = ProductId.IsEsp32(key) ? ProductPlatform.Esp32 : ProductPlatform.Other,
                Instruction = instruction,
            };
        }

        /// <summary>
        /// How a light is put into update mode by hand: the AL6 lights through their LCD menu, the
        /// AX10 and AX7 through their display, the other AX, TITAN, HELIOS and HYPERION lights by
        /// their one button (AX colours), every other product by its one button.
        /// </summary>
        private static UpdateInstruction GetInstruction(string code)
        {
            if (code.StartsWith("AL6"))
                return UpdateInstruction.A16;
            if (code == "AX10" || code == "AX7")
                return UpdateInstruction.AX;
            if (code.StartsWith("AX") || code.StartsWith("TITAN") || code.StartsWith("HELIOS") || code.StartsWith("HYPERION"))
                return UpdateInstruction.OneButtonAX;
            return UpdateInstruction.OneButton;
        }

        private static string GetCode(string name) => name.Split(' ')[0].Replace("-", "").ToUpperInvariant();

        /// <summary>
        /// Reloads every product's firmware list: the app resources first, then the custom, last
        /// and current firmware folders.
        /// </summary>
        public static void Init(string customDirectory, string lastDirectory, string currentDirectory, RadioFreqRegion region, IEnumerable<string> allResources)
        {
            var initializer = new ProductFirmwareInitializer(region);
            var resources = allResources?.ToList() ?? new List<string>();

            foreach (var product in _products)
            {
                initializer.ResetProductFirmwares(product);
                initializer.InitProductResources(product, resources);
            }

            initializer.InitFiles(customDirectory, FirmwareType.FileCustom);
            initializer.InitFiles(lastDirectory, FirmwareType.FileLast);
            initializer.InitFiles(currentDirectory, FirmwareType.FileCurrent);
        }

        public static Product GetProduct(int prodId, int hwRev)
        {
            return _products.FirstOrDefault(p => p.Key.ProdId == prodId && p.Key.HwRev == hwRev);
        }

        public static IEnumerable<Product> GetProducts(int prodId)
        {
            return _products.Where(p => p.Key.ProdId == prodId);
        }

        public static Product FindProductByPrefix(string prefix)
        {
            return _products.FirstOrDefault(p => p.FirmwarePatternMatchPrefix(prefix));
        }

        public static IEnumerable<Product> GetLights(bool hasTalkback)
        {
            return _products.Where(p => p.Type == ProductType.Light && p.HasTalkback == hasTalkback);
        }

        /// <summary>
        /// Products whose lights report their firmware over talkback.
        /// </summary>
        public static IEnumerable<Product> GetProductsForRefresh()
        {
            return _products.Where(p => p.HasTalkback);
        }

        public static IEnumerable<Product> GetProductsForLegacyNonTalkbackUpdate()
        {
            return _products.Where(p => !p.HasTalkback);
        }

        public static IEnumerable<ProductFirmware> GetAllFileFirmwares()
        {
            return _products.SelectMany(p => p.Firmwares.Files());
        }

        public static bool FirmwareExists(FirmwareSource source)
        {
            var product = GetProduct(source.Key.ProdId, source.Key.HwRev) ?? FindProductByPrefix(source.Prefix);
            return product != null && product.Firmwares.FirmwareExists(source);
        }

        /// <summary>
        /// Test aid: gives every talkback product a custom firmware one build above its latest one.
        /// </summary>
        public static void AddDummyCustom()
        {
            foreach (var product in _products.Where(p => p.HasTalkback))
            {
                var latest = product.Firmwares.GetLatest();
                if (latest == null)
                    continue;

                var source = new FirmwareSource
                {
                    Type = FirmwareType.FileCustom,
                    Key = product.Key,
                    Prefix = product.GetImportPrefix(),
                    Version = FirmwareVersion.CreateFromVersionNumber(latest.VersionNumber + 1),
                };
                source.Value = FirmwareSourceFactory.Generate(source);
                product.Firmwares.Add(new ProductFirmware(product, source) { Value = source.Value });
            }
        }
    }
}
