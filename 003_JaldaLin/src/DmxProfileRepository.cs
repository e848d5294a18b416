/*
 * Builds, on Init, static lookup tables that turn a fixture configuration (the ax flag, fan,
 * strobe and pixel settings) into the set of DmxProfile values offered per DmxTable, plus a
 * reverse index of every profile with the settings that lead to it. Init must run before anything
 * else: BuildData fills _odata and _idata, then BuildReverseData walks both to fill ProfileInfos.
 * GetOptions sends a configuration through GetOptionsInternal, which normalises the inputs and
 * walks the nested maps, then formats each profile it finds with DmxProfileStrings.FormatProfile.
 * All state is static and is assigned only by Init, so every caller shares one set of tables.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace JaldaLin
{
    public static class DmxProfileRepository
    {
        /// <summary>
        /// Table consulted when ax is false: pixel setting, then table, then profile. It holds only
        /// the ONE_0 and ALL_2 keys, which is why GetOptionsInternal folds every other pixel value
        /// into ALL_2 before looking it up.
        /// </summary>
        private static DmxPixelsTableMap _odata;
        /// <summary>
        /// Table consulted when ax is true, nested four levels deep: fan, then pixels, then strobe,
        /// then table, then profile. The fan ON branch holds only ONE_0 pixels, and every ONE_0
        /// branch lacks MULTIPLE_1 strobe; GetOptionsInternal adjusts its inputs to match.
        /// </summary>
        private static DmxFanPixelsMap _idata;

        /// <summary>
        /// Reverse index built from both forward tables, holding one AddProfile call per leaf
        /// entry. It stays null until Init has run, and only this class can replace it.
        /// </summary>
        public static DmxProfileInfoMap ProfileInfos { get; private set; }

        /// <summary>
        /// The order matters: BuildReverseData runs foreach over _odata and _idata, so running it
        /// first would throw NullReferenceException on the null fields. Calling Init again rebuilds
        /// every table and replaces ProfileInfos with a new instance.
        /// </summary>
        public static void Init()
        {
            BuildData();
            BuildReverseData();
        }

        /// <summary>
        /// Returns null when the configuration cannot be resolved, and otherwise returns a new
        /// dictionary from table to display name. It always includes an UNDEFINED key, because
        /// every inner table defines one. For example, ax false with pixels QUARTER_1 resolves to
        /// the ALL_2 table of _odata and yields five names.
        /// </summary>
        public static Dictionary<DmxTable, string> GetOptions(
            bool ax,
            DmxFan fan,
            DmxStrobe strobe,
            DmxPixels pixels)
        {
            // The result is created before the null check, so on the null path it is simply
            // dropped; callers see null and never an empty dictionary for an unresolvable
            // configuration.
            var names = new Dictionary<DmxTable, string>();
            var map = GetOptionsInternal(ax, fan, strobe, pixels);
            if (map == null)
            {
                // A null here separates "no such configuration" from a real result, which always
                // has at least the UNDEFINED entry.
                return null;
            }

            // Keys are copied one for one, so the result has exactly the keys of the resolved
            // DmxTableMap, in that map's enumeration order.
            foreach (var kvp in map)
            {
                // Only the display text comes from DmxProfileStrings; the key stays the DmxTable,
                // so callers can map a chosen name back to its table.
                var name = DmxProfileStrings.FormatProfile(kvp.Value);
                names.Add(kvp.Key, name);
            }

            return names;
        }

        /// <summary>
        /// Normalises pixel and strobe to combinations that exist in the tables, then walks _odata
        /// or _idata. It returns null when any input is UNDEFINED, when a level is missing, or when
        /// the final key is absent. In the ax false branch, fan and strobe are only checked for
        /// UNDEFINED and do not pick the table.
        /// </summary>
        private static DmxTableMap GetOptionsInternal(
            bool ax,
            DmxFan fan,
            DmxStrobe strobe,
            DmxPixels pixel)
        {
            // The UNDEFINED check applies to all three settings even on the ax false path, so an
            // UNDEFINED strobe returns null there as well, although strobe plays no other part in
            // that branch.
            if (fan == DmxFan.UNDEFINED ||
                strobe == DmxStrobe.UNDEFINED ||
                pixel == DmxPixels.UNDEFINED)
            {
                return null;
            }

            DmxTableMap map = null;
            // The ax false path uses only the pixel setting; fan and strobe do not pick the table.
            if (!ax)
            {
                // Every pixel value other than ONE_0 folds to ALL_2, because _odata has only those
                // two keys. For example, QUARTER_1 or HALF_3 both resolve to the ALL_2 table with
                // its RGBRGBSS_1 entry, while ONE_0 keeps the four-entry table.
                if (pixel != DmxPixels.ONE_0)
                {
                    pixel = DmxPixels.ALL_2;
                }

                // After folding, the key is ONE_0 or ALL_2 and both exist, so map is set here; on
                // a failed TryGetValue it would stay null.
                _odata.TryGetValue(pixel, out map);
            }
            else
            {
                // fan_on has only a ONE_0 pixel branch, so for fan ON the pixel setting is forced
                // to ONE_0. Any other pixel value first pauses an attached debugger, and the
                // lookup then goes on with ONE_0 rather than failing.
                if (fan == DmxFan.ON)
                {
                    if (pixel != DmxPixels.ONE_0)
                    {
                        Debugger.Break();
                    }

                    pixel = DmxPixels.ONE_0;
                }

                // No ONE_0 branch, with fan on or off, has a MULTIPLE_1 strobe map, so MULTIPLE_1
                // is lowered to SINGLE_0. For example, fan OFF, ONE_0 and MULTIPLE_1 yield the
                // SINGLE_0 table, where RGBSRGBS_0 maps to i8_RGBS. This runs after the fan ON
                // step, so fan ON with MULTIPLE_1 is lowered as well.
                if (pixel == DmxPixels.ONE_0 &&
                    strobe == DmxStrobe.MULTIPLE_1)
                {
                    strobe = DmxStrobe.SINGLE_0;
                }

                // _idata has only the OFF and ON keys; any other fan value that got past the
                // UNDEFINED check leaves fp_map null and ends in the break and null return below.
                _idata.TryGetValue(fan, out var fp_map);
                if (fp_map == null)
                {
                    Debugger.Break();
                    return null;
                }

                // For fan OFF, ONE_0, QUARTER_1, ALL_2 and HALF_3 all exist; for fan ON the
                // earlier step guarantees ONE_0. So a miss here means a pixel value that fan_off
                // does not list.
                fp_map.TryGetValue(pixel, out var strobe_map);
                if (strobe_map == null)
                {
                    Debugger.Break();
                    return null;
                }
                // A strobe value with no entry at this level, such as NOT_SET, leaves map null.
                // Unlike the two misses above, this one returns null without a debugger break.
                strobe_map.TryGetValue(strobe, out map);
            }

            return map;
        }

        /// <summary>
        /// Fills the forward tables from literals, and every lookup and the reverse index depend on
        /// their shape. Single-pixel (ONE_0) tables never list RGBRGBSS_1, and ONE_0 never has
        /// MULTIPLE_1 strobe. Across all fan-off tables the two effect-mode tables map to the same
        /// i15 and i16 profiles, and fan-on tables use i176 and i177. Because of this sharing, one
        /// profile value shows up under many key paths; for example, i0_UNKNOWN appears in all
        /// thirteen _idata inner tables.
        /// </summary>
        private static void BuildData()
        {
            // ONE_0 gets four entries and ALL_2 gets five, the extra one being RGBRGBSS_1; o0, o2
            // and o3 appear in both, so the reverse pass adds each of them twice.
            _odata = new DmxPixelsTableMap
            {
                {
                    DmxPixels.ONE_0,
                    new DmxTableMap
                    {
                        { DmxTable.UNDEFINED,         DmxProfile.o0_UNKNOWN },
                        { DmxTable.RGBSRGBS_0,        DmxProfile.o1_RGBS },
                        { DmxTable.EFFECT_MODE_FIX_2, DmxProfile.o2_Effect_Mode_FIX },
                        { DmxTable.EFFECT_MODE_RGB_3, DmxProfile.o3_Effect_Mode_RGB }
                    }
                },

                {
                    DmxPixels.ALL_2,
                    new DmxTableMap
                    {
                        { DmxTable.UNDEFINED,         DmxProfile.o0_UNKNOWN },
                        { DmxTable.RGBSRGBS_0,        DmxProfile.o4_RGBS_RGBS },
                        { DmxTable.RGBRGBSS_1,        DmxProfile.o5_RGB_RGB_SS },
                        { DmxTable.EFFECT_MODE_FIX_2, DmxProfile.o2_Effect_Mode_FIX },
                        { DmxTable.EFFECT_MODE_RGB_3, DmxProfile.o3_Effect_Mode_RGB }
                    }
                }
            };
            // Fan-off data: four pixel branches. ONE_0 has OFF_2 and SINGLE_0 strobe maps of 17
            // entries each. QUARTER_1, ALL_2 and HALF_3 each have OFF_2, SINGLE_0 and MULTIPLE_1
            // maps of 18 entries, the extra one being RGBRGBSS_1. Adding a pixel or strobe branch
            // here also needs the normalisation in GetOptionsInternal to stop rewriting that case,
            // or the new branch can never be reached.
            var fan_off = new DmxPixelsStrobeMap
            {
                {
                    DmxPixels.ONE_0,
                    new DmxStrobeMap
                    {
                        {
                            DmxStrobe.OFF_2,
                            new DmxTableMap
                            {
                                { DmxTable.UNDEFINED,           DmxProfile.i0_UNKNOWN },
                                { DmxTable.RGBSRGBS_0,          DmxProfile.i1_RGB },
                                { DmxTable.RGBW_6,              DmxProfile.i2_RGBW },
                                { DmxTable.RGBAW_4,             DmxProfile.i3_RGBAW },
                                { DmxTable.DIM_RGB_7,           DmxProfile.i4_DIM_RGB },
                                { DmxTable.DIM_RGBW_8,          DmxProfile.i5_DIM_RGBW },
                                { DmxTable.DIM_RGBAW_9,         DmxProfile.i6_DIM_RGBAW },
                                { DmxTable.RGB_CCT_5,           DmxProfile.i7_RGB_CCT_DIM_IND },
                                { DmxTable.D_CCT_GM_CRO_RGB_10, DmxProfile.i89_D_CCT_GM_CRO_RGB },
                                { DmxTable.D_CCT_GM_HUE_SAT_11, DmxProfile.i90_D_CCT_GM_HUE_SAT },
                                { DmxTable.D16_CCT_GM_C_RGB_12, DmxProfile.i91_D16_CCT_GM_C_RGB },
                                { DmxTable.D16_CCT_GM_H_SAT_13, DmxProfile.i92_D16_CCT_GM_H_SAT },
                                { DmxTable.D16_XY_14,           DmxProfile.i93_D16_X_Y },
                                { DmxTable.D_CCT_GM_CRO_XY_S_15, DmxProfile.i168_D_CCT_GM_CRO_XY },
                                { DmxTable.D16_CCT_GM_C_XY_S_16, DmxProfile.i169_D16_CCT_GM_C_XY },
                                { DmxTable.EFFECT_MODE_FIX_2,   DmxProfile.i15_Effect_Mode_FIX },
                                { DmxTable.EFFECT_MODE_RGB_3,   DmxProfile.i16_Effect_Mode_RGB },
                            }
                        },
                        {
                            DmxStrobe.SINGLE_0,
                            new DmxTableMap
                            {
                                { DmxTable.UNDEFINED,            DmxProfile.i0_UNKNOWN },
                                { DmxTable.RGBSRGBS_0,           DmxProfile.i8_RGBS },
                                { DmxTable.RGBW_6,               DmxProfile.i9_RGBWS },
                                { DmxTable.RGBAW_4,              DmxProfile.i10_RGBAWS },
                                { DmxTable.DIM_RGB_7,            DmxProfile.i11_DIM_RGBS },
                                { DmxTable.DIM_RGBW_8,           DmxProfile.i12_DIM_RGBWS },
                                { DmxTable.DIM_RGBAW_9,          DmxProfile.i13_DIM_RGBAWS },
                                { DmxTable.RGB_CCT_5,            DmxProfile.i14_RGB_CCT_DIM_IND_S },
                                { DmxTable.D_CCT_GM_CRO_RGB_10,  DmxProfile.i94_D_CCT_GM_CRO_RGB_S },
                                { DmxTable.D_CCT_GM_HUE_SAT_11,  DmxProfile.i95_D_CCT_GM_HUE_SAT_S },
                                { DmxTable.D16_CCT_GM_C_RGB_12,  DmxProfile.i137_D16_CCT_GM_C_RGB_S },
                                { DmxTable.D16_CCT_GM_H_SAT_13,  DmxProfile.i96_D16_CCT_GM_H_SAT_S },
                                { DmxTable.D16_XY_14,            DmxProfile.i97_D16_X_Y_S },
                                { DmxTable.D_CCT_GM_CRO_XY_S_15, DmxProfile.i170_D_CCT_GM_CRO_XY_S },
                                { DmxTable.D16_CCT_GM_C_XY_S_16, DmxProfile.i171_D16_CCT_GM_C_XY_S },
                                { DmxTable.EFFECT_MODE_FIX_2,    DmxProfile.i15_Effect_Mode_FIX },
                                { DmxTable.EFFECT_MODE_RGB_3,    DmxProfile.i16_Effect_Mode_RGB }
                            }
                        },
                    }
                },

                {
                    DmxPixels.QUARTER_1,
                    new DmxStrobeMap
                    {
                        {
                            DmxStrobe.OFF_2,
                            new DmxTableMap
                            {
                                 { DmxTable.UNDEFINED,           DmxProfile.i0_UNKNOWN },
                                 { DmxTable.RGBSRGBS_0,          DmxProfile.i17_RGB_X_RGB_X },
                                 { DmxTable.RGBRGBSS_1,          DmxProfile.i18_RGB_RGB },
                                 { DmxTable.RGBW_6,              DmxProfile.i19_RGBW_RGBW },
                                 { DmxTable.RGBAW_4,             DmxProfile.i20_RGBAW_RGBAW },
                                 { DmxTable.DIM_RGB_7,           DmxProfile.i21_DIM_RGB_DIM_RGB },
                                 { DmxTable.DIM_RGBW_8,          DmxProfile.i22_DIM_RGBW_DIM_RGBW },
                                 { DmxTable.DIM_RGBAW_9,         DmxProfile.i23_DIM_RGBAW_DIM_RGBAW },
                                 { DmxTable.RGB_CCT_5,           DmxProfile.i24_RGB_CCT_DIM_IND },
                                 { DmxTable.D_CCT_GM_CRO_RGB_10, DmxProfile.i98_D_CCT_GM_CRO_RGB },
                                 { DmxTable.D_CCT_GM_HUE_SAT_11, DmxProfile.i99_D_CCT_GM_HUE_SAT },
                                 { DmxTable.D16_CCT_GM_C_RGB_12, DmxProfile.i100_D16_CCT_GM_C_RGB },
                                 { DmxTable.D16_CCT_GM_H_SAT_13, DmxProfile.i101_D16_CCT_GM_H_SAT },
                                 { DmxTable.D16_XY_14,           DmxProfile.i102_D16_X_Y },
                                 { DmxTable.D_CCT_GM_CRO_XY_S_15, DmxProfile.i178_D_CCT_GM_CRO_XY },
                                 { DmxTable.D16_CCT_GM_C_XY_S_16, DmxProfile.i179_D16_CCT_GM_CRO_XY },
                                 { DmxTable.EFFECT_MODE_FIX_2,   DmxProfile.i15_Effect_Mode_FIX },
                                 { DmxTable.EFFECT_MODE_RGB_3,   DmxProfile.i16_Effect_Mode_RGB },
                            }
                        },
                        {
                            DmxStrobe.SINGLE_0,
                            new DmxTableMap
                            {
                                { DmxTable.UNDEFINED,            DmxProfile.i0_UNKNOWN },
                                { DmxTable.RGBSRGBS_0,           DmxProfile.i25_RGB_X_RGBS },
                                { DmxTable.RGBRGBSS_1,           DmxProfile.i26_RGB_RGB_XX_S },
                                { DmxTable.RGBW_6,               DmxProfile.i27_RGBW_RGBW_XX_S },
                                { DmxTable.RGBAW_4,              DmxProfile.i28_RGBAW_RGBAW_XX_S },
                                { DmxTable.DIM_RGB_7,            DmxProfile.i29_DIM_RGB_DIM_RGB_XX_S },
                                { DmxTable.DIM_RGBW_8,           DmxProfile.i30_DIM_RGBW_DIM_RGBW_XX_S },
                                { DmxTable.DIM_RGBAW_9,          DmxProfile.i31_DIM_RGBAW_DIM_RGBAW_XX_S },
                                { DmxTable.RGB_CCT_5,            DmxProfile.i32_RGB_CCT_DIM_IND_S },
                                { DmxTable.D_CCT_GM_CRO_RGB_10,  DmxProfile.i103_D_CCT_GM_CRO_RGB_S },
                                { DmxTable.D_CCT_GM_HUE_SAT_11,  DmxProfile.i104_D_CCT_GM_HUE_SAT_S },
                                { DmxTable.D16_CCT_GM_C_RGB_12,  DmxProfile.i138_D16_CCT_GM_C_RGB_S },
                                { DmxTable.D16_CCT_GM_H_SAT_13,  DmxProfile.i105_D16_CCT_GM_H_SAT_S },
                                { DmxTable.D16_XY_14,            DmxProfile.i106_D16_X_Y_S },
                                { DmxTable.D_CCT_GM_CRO_XY_S_15, DmxProfile.i180_D_CCT_GM_CRO_XY_S },
                                { DmxTable.D16_CCT_GM_C_XY_S_16, DmxProfile.i181_D16_CCT_GM_CRO_XY_S },
                                { DmxTable.EFFECT_MODE_FIX_2,    DmxProfile.i15_Effect_Mode_FIX },
                                { DmxTable.EFFECT_MODE_RGB_3,    DmxProfile.i16_Effect_Mode_RGB }
                            }
                        },
                        {
                            DmxStrobe.MULTIPLE_1,
                            new DmxTableMap
                            {
                                { DmxTable.UNDEFINED,            DmxProfile.i0_UNKNOWN },
                                { DmxTable.RGBSRGBS_0,           DmxProfile.i33_RGBS_RGBS },
                                { DmxTable.RGBRGBSS_1,           DmxProfile.i34_RGB_RGB_XX_SS },
                                { DmxTable.RGBW_6,               DmxProfile.i35_RGBWS_RGBWS },
                                { DmxTable.RGBAW_4,              DmxProfile.i36_RGBAWS_RGBAWS },
                                { DmxTable.DIM_RGB_7,            DmxProfile.i37_DIM_RGBS_DIM_RGBS },
                                { DmxTable.DIM_RGBW_8,           DmxProfile.i38_DIM_RGBWS_DIM_RGBWS },
                                { DmxTable.DIM_RGBAW_9,          DmxProfile.i39_DIM_RGBAWS_DIM_RGBAWS },
                                { DmxTable.RGB_CCT_5,            DmxProfile.i40_RGB_CCT_DIM_IND_S },
                                { DmxTable.D_CCT_GM_CRO_RGB_10,  DmxProfile.i107_D_CCT_GM_CRO_RGB_S },
                                { DmxTable.D_CCT_GM_HUE_SAT_11,  DmxProfile.i108_D_CCT_GM_HUE_SAT_S },
                                { DmxTable.D16_CCT_GM_C_RGB_12,  DmxProfile.i139_D16_CCT_GM_C_RGB_S },
                                { DmxTable.D16_CCT_GM_H_SAT_13,  DmxProfile.i109_D16_CCT_GM_H_SAT_S },
                                { DmxTable.D16_XY_14,            DmxProfile.i110_D16_X_Y_S },
                                { DmxTable.D_CCT_GM_CRO_XY_S_15, DmxProfile.i182_D_CCT_GM_CRO_XY_S },
                                { DmxTable.D16_CCT_GM_C_XY_S_16, DmxProfile.i183_D16_CCT_GM_CRO_XY_S },
                                { DmxTable.EFFECT_MODE_FIX_2,    DmxProfile.i15_Effect_Mode_FIX },
                                { DmxTable.EFFECT_MODE_RGB_3,    DmxProfile.i16_Effect_Mode_RGB }
                            }
                        }
                    }
                },

                {
                    DmxPixels.ALL_2,
                    new DmxStrobeMap
                    {
                        {
                            DmxStrobe.OFF_2,
                            new DmxTableMap
                            {
                                { DmxTable.UNDEFINED,           DmxProfile.i0_UNKNOWN },
                                { DmxTable.RGBSRGBS_0,          DmxProfile.i41_RGB_X_RGB_X },
                                { DmxTable.RGBRGBSS_1,          DmxProfile.i42_RGB_RGB },
                                { DmxTable.RGBW_6,              DmxProfile.i43_RGBW_RGBW },
                                { DmxTable.RGBAW_4,             DmxProfile.i44_RGBAW_RGBAW },
                                { DmxTable.DIM_RGB_7,           DmxProfile.i45_DIM_RGB_DIM_RGB },
                                { DmxTable.DIM_RGBW_8,          DmxProfile.i46_DIM_RGBW_DIM_RGBW },
                                { DmxTable.DIM_RGBAW_9,         DmxProfile.i47_DIM_RGBAW_DIM_RGBAW },
                                { DmxTable.RGB_CCT_5,           DmxProfile.i48_RGB_CCT_DIM_IND },
                                { DmxTable.D_CCT_GM_CRO_RGB_10, DmxProfile.i111_D_CCT_GM_CRO_RGB },
                                { DmxTable.D_CCT_GM_HUE_SAT_11, DmxProfile.i112_D_CCT_GM_HUE_SAT },
                                { DmxTable.D16_CCT_GM_C_RGB_12, DmxProfile.i113_D16_CCT_GM_C_RGB },
                                { DmxTable.D16_CCT_GM_H_SAT_13, DmxProfile.i114_D16_CCT_GM_H_SAT },
                                { DmxTable.D16_XY_14,           DmxProfile.i115_D16_X_Y },
                                { DmxTable.D_CCT_GM_CRO_XY_S_15, DmxProfile.i190_D_CCT_GM_CRO_XY },
                                { DmxTable.D16_CCT_GM_C_XY_S_16, DmxProfile.i191_D16_CCT_GM_CRO_XY },
                                { DmxTable.EFFECT_MODE_FIX_2,   DmxProfile.i15_Effect_Mode_FIX },
                                { DmxTable.EFFECT_MODE_RGB_3,   DmxProfile.i16_Effect_Mode_RGB }
                            }
                        },
                        {
                            DmxStrobe.SINGLE_0,
                            new DmxTableMap
                            {
                                { DmxTable.UNDEFINED,            DmxProfile.i0_UNKNOWN },
                                { DmxTable.RGBSRGBS_0,           DmxProfile.i49_RGB_X_RGBS },
                                { DmxTable.RGBRGBSS_1,           DmxProfile.i50_RGB_RGB_XX_S },
                                { DmxTable.RGBW_6,               DmxProfile.i51_RGBW_RGBW_XX_S },
                                { DmxTable.RGBAW_4,              DmxProfile.i52_RGBAW_RGBAW_XX_S },
                                { DmxTable.DIM_RGB_7,            DmxProfile.i53_DIM_RGB_DIM_RGB_XX_S },
                                { DmxTable.DIM_RGBW_8,           DmxProfile.i54_DIM_RGBW_DIM_RGBW_XX_S },
                                { DmxTable.DIM_RGBAW_9,          DmxProfile.i55_DIM_RGBAW_DIM_RGBAW_XX_S },
                                { DmxTable.RGB_CCT_5,            DmxProfile.i56_RGB_CCT_DIM_IND_S },
                                { DmxTable.D_CCT_GM_CRO_RGB_10,  DmxProfile.i116_D_CCT_GM_CRO_RGB_S },
                                { DmxTable.D_CCT_GM_HUE_SAT_11,  DmxProfile.i117_D_CCT_GM_HUE_SAT_S },
                                { DmxTable.D16_CCT_GM_C_RGB_12,  DmxProfile.i140_D16_CCT_GM_C_RGB_S },
                                { DmxTable.D16_CCT_GM_H_SAT_13,  DmxProfile.i118_D16_CCT_GM_H_SAT_S },
                                { DmxTable.D16_XY_14,            DmxProfile.i119_D16_X_Y_S },
                                { DmxTable.D_CCT_GM_CRO_XY_S_15,  DmxProfile.i192_D_CCT_GM_CRO_XY_S },
                                { DmxTable.D16_CCT_GM_C_XY_S_16, DmxProfile.i193_D16_CCT_GM_CRO_XY_S },
                                { DmxTable.EFFECT_MODE_FIX_2,    DmxProfile.i15_Effect_Mode_FIX },
                                { DmxTable.EFFECT_MODE_RGB_3,    DmxProfile.i16_Effect_Mode_RGB }
                            }
                        },
                        {
                            DmxStrobe.MULTIPLE_1,
                            new DmxTableMap
                            {
                                { DmxTable.UNDEFINED,            DmxProfile.i0_UNKNOWN },
                                { DmxTable.RGBSRGBS_0,           DmxProfile.i57_RGBS_RGBS },
                                { DmxTable.RGBRGBSS_1,           DmxProfile.i58_RGB_RGB_XX_SS },
                                { DmxTable.RGBW_6,               DmxProfile.i59_RGBWS_RGBWS },
                                { DmxTable.RGBAW_4,              DmxProfile.i60_RGBAWS_RGBAWS },
                                { DmxTable.DIM_RGB_7,            DmxProfile.i61_DIM_RGBS_DIM_RGBS },
                                { DmxTable.DIM_RGBW_8,           DmxProfile.i62_DIM_RGBWS_DIM_RGBWS },
                                { DmxTable.DIM_RGBAW_9,          DmxProfile.i63_DIM_RGBAWS_DIM_RGBAWS },
                                { DmxTable.RGB_CCT_5,            DmxProfile.i64_RGB_CCT_DIM_IND_S },
                                { DmxTable.D_CCT_GM_CRO_RGB_10,  DmxProfile.i120_D_CCT_GM_CRO_RGB_S },
                                { DmxTable.D_CCT_GM_HUE_SAT_11,  DmxProfile.i121_D_CCT_GM_HUE_SAT_S },
                                { DmxTable.D16_CCT_GM_C_RGB_12,  DmxProfile.i141_D16_CCT_GM_C_RGB_S },
                                { DmxTable.D16_CCT_GM_H_SAT_13,  DmxProfile.i122_D16_CCT_GM_H_SAT_S },
                                { DmxTable.D16_XY_14,            DmxProfile.i123_D16_X_Y_S },
                                { DmxTable.D_CCT_GM_CRO_XY_S_15,  DmxProfile.i194_D_CCT_GM_CRO_XY_S },
                                { DmxTable.D16_CCT_GM_C_XY_S_16, DmxProfile.i195_D16_CCT_GM_CRO_XY_S },
                                { DmxTable.EFFECT_MODE_FIX_2,    DmxProfile.i15_Effect_Mode_FIX },
                                { DmxTable.EFFECT_MODE_RGB_3,    DmxProfile.i16_Effect_Mode_RGB }
                            }
                        }
                    }
                },

                {
                    DmxPixels.HALF_3,
                    new DmxStrobeMap
                    {
                        {
                            DmxStrobe.OFF_2,
                            new DmxTableMap
                            {
                                { DmxTable.UNDEFINED,           DmxProfile.i0_UNKNOWN },
                                { DmxTable.RGBSRGBS_0,          DmxProfile.i65_RGB_X_RGB_X },
                                { DmxTable.RGBRGBSS_1,          DmxProfile.i66_RGB_RGB },
                                { DmxTable.RGBW_6,              DmxProfile.i67_RGBW_RGBW },
                                { DmxTable.RGBAW_4,             DmxProfile.i68_RGBAW_RGBAW },
                                { DmxTable.DIM_RGB_7,           DmxProfile.i69_DIM_RGB_DIM_RGB },
                                { DmxTable.DIM_RGBW_8,          DmxProfile.i70_DIM_RGBW_DIM_RGBW },
                                { DmxTable.DIM_RGBAW_9,         DmxProfile.i71_DIM_RGBAW_DIM_RGBAW },
                                { DmxTable.RGB_CCT_5,           DmxProfile.i72_RGB_CCT_DIM_IND },
                                { DmxTable.D_CCT_GM_CRO_RGB_10, DmxProfile.i124_D_CCT_GM_CRO_RGB },
                                { DmxTable.D_CCT_GM_HUE_SAT_11, DmxProfile.i125_D_CCT_GM_HUE_SAT },
                                { DmxTable.D16_CCT_GM_C_RGB_12, DmxProfile.i126_D16_CCT_GM_C_RGB },
                                { DmxTable.D16_CCT_GM_H_SAT_13, DmxProfile.i127_D16_CCT_GM_H_SAT },
                                { DmxTable.D16_XY_14,           DmxProfile.i128_D16_X_Y },
                                { DmxTable.D_CCT_GM_CRO_XY_S_15, DmxProfile.i184_D_CCT_GM_CRO_XY },
                                { DmxTable.D16_CCT_GM_C_XY_S_16, DmxProfile.i185_D16_CCT_GM_CRO_XY },
                                { DmxTable.EFFECT_MODE_FIX_2,   DmxProfile.i15_Effect_Mode_FIX },
                                { DmxTable.EFFECT_MODE_RGB_3,   DmxProfile.i16_Effect_Mode_RGB },
                            }
                        },
                        {
                            DmxStrobe.SINGLE_0,
                            new DmxTableMap
                            {
                                { DmxTable.UNDEFINED,            DmxProfile.i0_UNKNOWN },
                                { DmxTable.RGBSRGBS_0,           DmxProfile.i73_RGB_X_RGBS },
                                { DmxTable.RGBRGBSS_1,           DmxProfile.i74_RGB_RGB_XX_S },
                                { DmxTable.RGBW_6,               DmxProfile.i75_RGBW_RGBW_XX_S },
                                { DmxTable.RGBAW_4,              DmxProfile.i76_RGBAW_RGBAW_XX_S },
                                { DmxTable.DIM_RGB_7,            DmxProfile.i77_DIM_RGB_DIM_RGB_XX_S },
                                { DmxTable.DIM_RGBW_8,           DmxProfile.i78_DIM_RGBW_DIM_RGBW_XX_S },
                                { DmxTable.DIM_RGBAW_9,          DmxProfile.i79_DIM_RGBAW_DIM_RGBAW_XX_S },
                                { DmxTable.RGB_CCT_5,            DmxProfile.i80_RGB_CCT_DIM_IND_S },
                                { DmxTable.D_CCT_GM_CRO_RGB_10,  DmxProfile.i129_D_CCT_GM_CRO_RGB_S },
                                { DmxTable.D_CCT_GM_HUE_SAT_11,  DmxProfile.i130_D_CCT_GM_HUE_SAT_S },
                                { DmxTable.D16_CCT_GM_C_RGB_12,  DmxProfile.i142_D16_CCT_GM_C_RGB_S },
                                { DmxTable.D16_CCT_GM_H_SAT_13,  DmxProfile.i131_D16_CCT_GM_H_SAT_S },
                                { DmxTable.D16_XY_14,            DmxProfile.i132_D16_X_Y_S },
                                { DmxTable.D_CCT_GM_CRO_XY_S_15,  DmxProfile.i186_D_CCT_GM_CRO_XY_S },
                                { DmxTable.D16_CCT_GM_C_XY_S_16, DmxProfile.i187_D16_CCT_GM_CRO_XY_S },
                                { DmxTable.EFFECT_MODE_FIX_2,    DmxProfile.i15_Effect_Mode_FIX },
                                { DmxTable.EFFECT_MODE_RGB_3,    DmxProfile.i16_Effect_Mode_RGB }
                            }
                        },
                        {
                            DmxStrobe.MULTIPLE_1,
                            new DmxTableMap
                            {
                                { DmxTable.UNDEFINED,            DmxProfile.i0_UNKNOWN },
                                { DmxTable.RGBSRGBS_0,           DmxProfile.i81_RGBS_RGBS },
                                { DmxTable.RGBRGBSS_1,           DmxProfile.i82_RGB_RGB_XX_SS },
                                { DmxTable.RGBW_6,               DmxProfile.i83_RGBWS_RGBWS },
                                { DmxTable.RGBAW_4,              DmxProfile.i84_RGBAWS_RGBAWS },
                                { DmxTable.DIM_RGB_7,            DmxProfile.i85_DIM_RGBS_DIM_RGBS },
                                { DmxTable.DIM_RGBW_8,           DmxProfile.i86_DIM_RGBWS_DIM_RGBWS },
                                { DmxTable.DIM_RGBAW_9,          DmxProfile.i87_DIM_RGBAWS_DIM_RGBAWS },
                                { DmxTable.RGB_CCT_5,            DmxProfile.i88_RGB_CCT_DIM_IND_S },
                                { DmxTable.D_CCT_GM_CRO_RGB_10,  DmxProfile.i133_D_CCT_GM_CRO_RGB_S },
                                { DmxTable.D_CCT_GM_HUE_SAT_11,  DmxProfile.i134_D_CCT_GM_HUE_SAT_S },
                                { DmxTable.D16_CCT_GM_C_RGB_12,  DmxProfile.i143_D16_CCT_GM_C_RGB_S },
                                { DmxTable.D16_CCT_GM_H_SAT_13,  DmxProfile.i135_D16_CCT_GM_H_SAT_S },
                                { DmxTable.D16_XY_14,            DmxProfile.i136_D16_X_Y_S },
                                { DmxTable.D_CCT_GM_CRO_XY_S_15,  DmxProfile.i188_D_CCT_GM_CRO_XY_S },
                                { DmxTable.D16_CCT_GM_C_XY_S_16, DmxProfile.i189_D16_CCT_GM_CRO_XY_S },
                                { DmxTable.EFFECT_MODE_FIX_2,    DmxProfile.i15_Effect_Mode_FIX },
                                { DmxTable.EFFECT_MODE_RGB_3,    DmxProfile.i16_Effect_Mode_RGB }
                            }
                        }
                    }
                }
            };

            // Fan-on data: a single ONE_0 pixel branch with OFF_2 and SINGLE_0 strobe maps of 17
            // entries each, with no RGBRGBSS_1. This matches GetOptionsInternal forcing ONE_0 for
            // fan ON and lowering MULTIPLE_1.
            var fan_on = new DmxPixelsStrobeMap
            {
                {
                    DmxPixels.ONE_0,
                    new DmxStrobeMap
                    {
                        {
                            DmxStrobe.OFF_2,
                            new DmxTableMap
                            {
                                { DmxTable.UNDEFINED,           DmxProfile.i0_UNKNOWN },
                                { DmxTable.RGBSRGBS_0,          DmxProfile.i144_RGB_FAN },
                                { DmxTable.RGBW_6,              DmxProfile.i145_RGBW_FAN },
                                { DmxTable.RGBAW_4,             DmxProfile.i146_RGBAW_FAN },
                                { DmxTable.DIM_RGB_7,           DmxProfile.i147_DIM_RGB_FAN },
                                { DmxTable.DIM_RGBW_8,          DmxProfile.i148_DIM_RGBW_FAN },
                                { DmxTable.DIM_RGBAW_9,         DmxProfile.i149_DIM_RGBAW_FAN },
                                { DmxTable.RGB_CCT_5,           DmxProfile.i150_RGB_CCT_DIM_IND_FAN },
                                { DmxTable.D_CCT_GM_CRO_RGB_10, DmxProfile.i151_D_CCT_GM_CRO_RGB_FAN },
                                { DmxTable.D_CCT_GM_HUE_SAT_11, DmxProfile.i152_D_CCT_GM_HUE_SAT_FAN },
                                { DmxTable.D16_CCT_GM_C_RGB_12, DmxProfile.i153_D16_CCT_GM_C_RGB_FAN },
                                { DmxTable.D16_CCT_GM_H_SAT_13, DmxProfile.i154_D16_CCT_GM_H_SAT_FAN },
                                { DmxTable.D16_XY_14,           DmxProfile.i155_D16_X_Y_FAN },
                                { DmxTable.D_CCT_GM_CRO_XY_S_15, DmxProfile.i172_D_CCT_GM_CRO_XY_FAN },
                                { DmxTable.D16_CCT_GM_C_XY_S_16, DmxProfile.i173_D16_CCT_GM_CRO_XY_FAN },
                                { DmxTable.EFFECT_MODE_FIX_2,   DmxProfile.i176_EFFECT_MODE_FIX_FAN },
                                { DmxTable.EFFECT_MODE_RGB_3,   DmxProfile.i177_EFFECT_MODE_RGB_FAN }
                            }
                        },
                        {
                            DmxStrobe.SINGLE_0,
                            new DmxTableMap
                            {
                                { DmxTable.UNDEFINED,            DmxProfile.i0_UNKNOWN },
                                { DmxTable.RGBSRGBS_0,           DmxProfile.i156_RGBS_FAN },
                                { DmxTable.RGBW_6,               DmxProfile.i157_RGBWS_FAN },
                                { DmxTable.RGBAW_4,              DmxProfile.i158_RGBAWS_FAN },
                                { DmxTable.DIM_RGB_7,            DmxProfile.i159_DIM_RGBS_FAN },
                                { DmxTable.DIM_RGBW_8,           DmxProfile.i160_DIM_RGBWS_FAN },
                                { DmxTable.DIM_RGBAW_9,          DmxProfile.i161_DIM_RGBAWS_FAN },
                                { DmxTable.RGB_CCT_5,            DmxProfile.i162_RGB_CCT_DIM_IND_S_FAN },
                                { DmxTable.D_CCT_GM_CRO_RGB_10,  DmxProfile.i163_D_CCT_GM_CRO_RGB_S_FAN },
                                { DmxTable.D_CCT_GM_HUE_SAT_11,  DmxProfile.i164_D_CCT_GM_HUE_SAT_S_FAN },
                                { DmxTable.D16_CCT_GM_C_RGB_12,  DmxProfile.i165_D16_CCT_GM_C_RGB_S_FAN },
                                { DmxTable.D16_CCT_GM_H_SAT_13,  DmxProfile.i166_D16_CCT_GM_H_SAT_S_FAN },
                                { DmxTable.D16_XY_14,            DmxProfile.i167_D16_X_Y_S_FAN },
                                { DmxTable.D_CCT_GM_CRO_XY_S_15, DmxProfile.i174_D_CCT_GM_CRO_XY_S_FAN },
                                { DmxTable.D16_CCT_GM_C_XY_S_16, DmxProfile.i175_D16_CCT_GM_CRO_XY_S_FAN },
                                { DmxTable.EFFECT_MODE_FIX_2,    DmxProfile.i176_EFFECT_MODE_FIX_FAN },
                                { DmxTable.EFFECT_MODE_RGB_3,    DmxProfile.i177_EFFECT_MODE_RGB_FAN }
                            }
                        }
                    }
                }
            };

            // Assigned last, after both fan branches are complete, so _idata is set only to fully
            // built tables; its two fan keys are the only ones GetOptionsInternal can resolve.
            _idata = new DmxFanPixelsMap
            {
                { DmxFan.OFF, fan_off },
                { DmxFan.ON,  fan_on }
            };
        }

        /// <summary>
        /// Flattens both forward tables into a new ProfileInfos by calling AddProfile once per
        /// leaf, always with the argument order flag, fan, pixels, strobe, table, profile. With the
        /// current data that is 9 calls from _odata and 230 from _idata, 239 in all. Profiles that
        /// occur at several key paths are passed in once per path.
        /// </summary>
        private static void BuildReverseData()
        {
            // A new instance on every call, so a second Init does not add entries on top of the
            // old ones.
            ProfileInfos = new DmxProfileInfoMap();
            // _odata has no fan or strobe level, so its entries are added with the flag false, fan
            // OFF and strobe NOT_SET. NOT_SET never appears as a strobe key in _idata, so these
            // rows can be told apart from ax-true rows.
            foreach (var o in _odata)
            {
                // Each pixel branch gives one call per table entry: 4 for ONE_0 and 5 for ALL_2.
                foreach (var p in o.Value)
                {
                    ProfileInfos.AddProfile(
                        false,
                        DmxFan.OFF,
                        o.Key,
                        DmxStrobe.NOT_SET,
                        p.Key,
                        p.Value);
                }
            }

            // Outer level is fan, OFF then ON as inserted; each step below goes one map level
            // deeper.
            foreach (var i0 in _idata)
            {
                // Pixel branches: four under fan OFF, one under fan ON.
                foreach (var i1 in i0.Value)
                {
                    // Strobe maps: two under each ONE_0 branch and three under each other pixel
                    // branch, giving 11 under fan OFF and 2 under fan ON.
                    foreach (var i2 in i1.Value)
                    {
                        // Table entries: 17 per ONE_0 strobe map and 18 per other map. That makes
                        // 34 + 54 + 54 + 54 = 196 calls for fan OFF and 34 for fan ON.
                        foreach (var i3 in i2.Value)
                        {
                            // The flag is true here, matching the ax true branch that reads
                            // _idata, and the strobe key is passed as stored, since
                            // GetOptionsInternal rewrites strobe only on its input side.
                            ProfileInfos.AddProfile(
                                true,
                                i0.Key,
                                i1.Key,
                                i2.Key,
                                i3.Key,
                                i3.Value);
                        }
                    }
                }
            }
        }
    }
}
