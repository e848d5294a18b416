/*
 * Display names for products, held as static string fields; there is no instance state, so an
 * object made by the public constructor carries nothing.
 */
namespace JaldaLin
{
    [ProductDefinition]
    public class ProductName
    {
        public ProductName() { }

        public static string AL1 = "AL1";
        public static string AL3_S = "AL3-S";
        public static string AL6 = "AL6";
        public static string AL6_S = "AL6-S";
        public static string AL6_M = "AL6-M";
        public static string AL6_L = "AL6-L";
        public static string AL3_M = "AL3-M";
        public static string AL7_L = "AL7-L";
        /// <summary>
        /// One label covering two models, beside the separate XL and XXL names below.
        /// </summary>
        public static string AL7_XL_XXL = "AL7-XL, XXL";
        public static string AL7_XL = "AL7-XL";
        public static string AL7_XXL = "AL7-XXL";
        public static string AC4 = "AC4";
        public static string AX10 = "AX10";
        public static string AX7 = "AX7";
        public static string AX3 = "AX3";
        /// <summary>
        /// Several models have a base name and a second field whose text adds -BTB, such as AX1 and
        /// AX1_BTB.
        /// </summary>
        public static string AX3_BTB = "AX3-BTB";
        public static string AX1 = "AX1";
        public static string AX1_BTB = "AX1-BTB";
        public static string AX5 = "AX5";
        public static string AX5_BTB = "AX5-BTB";
        public static string TITAN = "TITAN";
        public static string HELIOS = "HELIOS";
        public static string TITAN_BTB = "TITAN-BTB";
        public static string HELIOS_BTB = "HELIOS-BTB";
        public static string HYPERION = "HYPERION";
        public static string HYPERION_BTB = "HYPERION-BTB";
        public static string ART3 = "ART3";
        public static string ART7 = "ART7";
        public static string ART7_WIFI = "ART7-WIFI";
        /// <summary>
        /// The text of a field need not match its identifier: FLIGHT holds F-Light 20.
        /// </summary>
        public static string FLIGHT = "F-Light 20";
        public static string NYX = "NYX Bulb";                    // Discontinued
        /// <summary>
        /// AX2 names carry a length after the model code, such as 0.5m for AX2-50.
        /// </summary>
        public static string AX2_50 = "AX2-50 Pixelbar 0.5m";     // Discontinued
        public static string AX2_50_BTB = "AX2-50-BTB Pixelbar 0.5m";
        public static string AX2_100 = "AX2-100 Pixelbar 1m";     // Discontinued
        public static string AX2_100_BTB = "AX2-100-BTB Pixelbar 1m";
        public static string AX2_200 = "AX2-200 Pixelbar 2m";     // Discontinued
        public static string PB15 = "PB15";                       // Nobbled product. No firmware to update.
        public static string AX9 = "AX9";
        public static string HYDRA = "HYDRA";
        public static string LEO_FRESNEL = "LeoFresnel";          // Discontinued
        public static string PLUTO_FRESNEL = "PlutoFresnel";      // Planets (Oct 2020)
        /// <summary>
        /// ERIS and LUNA, like MARS and IRIS below, get separate names although ProductId gives
        /// each pair a single id, ERIS_LUNA_51 and MARS_IRIS_52.
        /// </summary>
        public static string ERIS = "ERIS";
        public static string LUNA = "LUNA Bulb";
        public static string MARS = "MARS";
        public static string IRIS = "IRIS Panel";
        /// <summary>
        /// PrepCase and PrepBox correspond to the two ids that IsLunaCase accepts.
        /// </summary>
        public static string PREPCASE = "PrepCase";               // Discontinued
        public static string SOLA = "SOLA";
        public static string QUIKSPOT = "QUIKSPOT";               // Not seen in the field yet.
        public static string QUIKPUNCH = "QUIKPUNCH";             // Not seen in the field yet.
        public static string PREPBOX = "PrepBox";
        public static string PHOBOS = "PHOBOS";
    }
}
