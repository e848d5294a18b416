/*
 * Numeric product ids, with predicates that sort a ProductKey into lights, boxes and cases and
 * tell whether the model runs on an ESP32. Every predicate looks only at the id, except IsEsp32,
 * which also checks the hardware revision for some models.
 */
namespace JaldaLin
{
    [ProductDefinition]
    public static class ProductId
    {
        /// <summary>
        /// ProductKey.None uses this as the id of no product.
        /// </summary>
        public const int NONE               =  0;
        public const int AL1_7              =  7;
        public const int AL3_S_9            =  9;
        public const int ART7_10            = 10;
        public const int AL6_S_12           = 12;
        public const int AL6_M_13           = 13;
        public const int AL6_L_14           = 14;
        public const int AL3_M_15           = 15;
        public const int AL7_L_16           = 16;
        public const int AL7_XL_17          = 17;
        public const int AL7_XXL_18         = 18;
        public const int AC1_19             = 19;
        public const int AC4_22             = 22;
        public const int AX10_24            = 24;
        public const int ART6_25            = 25;
        public const int AX7_26             = 26;
        public const int AX3_27             = 27;
        public const int AX24_28            = 28;
        public const int AX1_35             = 35;
        public const int AX5_37             = 37;
        public const int TITAN1_38          = 38;
        public const int HELIOS_39          = 39;
        public const int HYPERION_45        = 45;
        /// <summary>
        /// Ids are not listed in numeric order and have gaps; ART3 is the only one above 59.
        /// </summary>
        public const int ART3_101           = 101;
        public const int NYX_46             = 46;        // Not marketed.
        public const int AX2_50_41          = 41;
        public const int AX2_100_40         = 40;
        public const int AX2_200_42         = 42;
        public const int LEO_FRESNEL_43     = 43;        // Not marketed.
        public const int PB15_47            = 47;
        public const int AX9_48             = 48;
        public const int HYDRA_49           = 49;
        public const int PLUTO_FRESNEL_50   = 50;        // Not marketed.
        public const int ERIS_LUNA_51       = 51;        // NYX SPC
        public const int MARS_IRIS_52       = 52;        // MASSIVE
        public const int PREP_CASE_54       = 54;
        public const int SOLA_55            = 55;
        public const int QUIKSPOT_56        = 56;
        public const int QUIKPUNCH_57       = 57;
        public const int PREP_BOX_58        = 58;
        public const int PHOBOS_59          = 59;

        /// <summary>
        /// Anything that is not a box or a case counts as a light, including NONE and ids not
        /// defined here, so ProductKey.None gives true.
        /// </summary>
        public static bool IsLight(ProductKey key)
        {
            return key.ProdId != ART6_25            // Box of Lights
                && key.ProdId != ART7_10            // Box of Gravitas
                && key.ProdId != PREP_CASE_54
                && key.ProdId != PREP_BOX_58;
        }
        /// <summary>
        /// Unlike IsLight, this is false for NONE and for unknown ids.
        /// </summary>
        public static bool IsBox(ProductKey key)
        {
            return key.ProdId == ART6_25            // Box of Lights
                || key.ProdId == ART7_10;           // Box of Gravitas
        }
        /// <summary>
        /// Matches both the case id and the box id, on ProdId only.
        /// </summary>
        public static bool IsLunaCase(ProductKey key)
        {
            return key.ProdId == PREP_CASE_54
                || key.ProdId == PREP_BOX_58;
        }

        /// <summary>
        /// Models in the first switch are ESP32 whatever their hardware revision.
        /// </summary>
        public static bool IsEsp32(ProductKey key)
        {
            switch ( key.ProdId )
            {
                case ART7_10:
                case LEO_FRESNEL_43:
                case NYX_46:
                case PB15_47:
                case AX9_48:
                case HYDRA_49:
                case PLUTO_FRESNEL_50:
                case ERIS_LUNA_51:
                case MARS_IRIS_52:
                case PREP_CASE_54:
                case SOLA_55:
                case QUIKSPOT_56:
                case QUIKPUNCH_57:
                case PREP_BOX_58:
                    return true;
            }

            // These models are ESP32 only at revision 2: AX3 with HwRev 2 gives true, while the
            // same id with HwRev 1 or 3 falls through to false.
            if ( key.HwRev == 2 )
            {
                switch ( key.ProdId )
                {
                    case AX3_27:
                    case AX1_35:
                    case AX5_37:
                    case TITAN1_38:
                    case HELIOS_39:
                    case AX2_100_40:
                    case AX2_50_41:
                    case HYPERION_45:
                        return true;
                }
            }

            // Ids in neither list, such as AX10, AX7 or AX2_200, are never ESP32.
            return false;
        }
    }
}
