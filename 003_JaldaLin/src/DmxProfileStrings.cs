/*
 * Turns a DmxProfile enum value into display text. FormatProfile calls ProfileToString first, so a
 * value with no case throws before any formatting happens. It then puts the enum's integer value
 * and ": " in front of the label. The exceptions are i0_UNKNOWN and any value in the inclusive
 * range o0_UNKNOWN to o5_RGB_RGB_SS, which show as the bare label. Many labels repeat across
 * members, so the number prefix is what keeps most i-profiles apart in the output, and the text
 * cannot be parsed back into a profile.
 */
namespace JaldaLin
{
    /// <summary>
    /// Static with no fields, so both methods depend only on their argument and need no earlier
    /// call or setup.
    /// </summary>
    public static class DmxProfileStrings
    {
        /// <summary>
        /// Returns either the bare label or "&lt;number&gt;: &lt;label&gt;". For example, i1_RGB
        /// yields its integer value followed by ": RGB", while o1_RGBS yields just "RGBS".
        /// </summary>
        public static string FormatProfile(DmxProfile profile)
        {
            // The label is computed before the range test, so an undefined value throws here even
            // if it would otherwise be shown without a prefix. Callers get an exception, never a
            // partial string.
            var str = ProfileToString(profile);

            // This test depends on the numeric order of the enum. Any member whose value lies
            // between o0_UNKNOWN and o5_RGB_RGB_SS inclusive skips the prefix, so moving members
            // into or out of that span changes how they display. o1_RGBS and i8_RGBS both map to
            // "RGBS", so in the output only the number prefix on the i-member can tell them apart.
            return profile == DmxProfile.i0_UNKNOWN
                || (profile >= DmxProfile.o0_UNKNOWN
                && profile <= DmxProfile.o5_RGB_RGB_SS)
                ? str
                : string.Format("{0}: {1}", (int)profile, str);
        }

        /// <summary>
        /// Maps each listed member to a fixed label. A label is the member name without its
        /// letter-and-number prefix, with underscores turned into spaces and letter case kept,
        /// except for the dot placeholders noted below. The mapping is many-to-one, so its text
        /// must not be used as a key or mapped back to a member.
        /// </summary>
        private static string ProfileToString(DmxProfile profile)
        {
            // Every case returns directly, so nothing falls through between labels. Any value
            // without a case reaches default and throws.
            switch (profile)
            {
                // Uses three dashes, while o0_UNKNOWN uses two, so the two unknown members render
                // differently even though both skip the number prefix.
                case DmxProfile.i0_UNKNOWN:
                    return "---";
                // Within i1 to i16 no label repeats, but the texts of i7 and i14 return later at
                // i24 and i32.
                case DmxProfile.i1_RGB:
                    return "RGB";
                case DmxProfile.i2_RGBW:
                    return "RGBW";
                case DmxProfile.i3_RGBAW:
                    return "RGBAW";

                case DmxProfile.i4_DIM_RGB:
                    return "DIM RGB";
                case DmxProfile.i5_DIM_RGBW:
                    return "DIM RGBW";
                case DmxProfile.i6_DIM_RGBAW:
                    return "DIM RGBAW";
                // Shares "RGB CCT DIM IND" with i24, i48 and i72; only FormatProfile's number
                // prefix separates them.
                case DmxProfile.i7_RGB_CCT_DIM_IND:
                    return "RGB CCT DIM IND";
                case DmxProfile.i8_RGBS:
                    return "RGBS";
                case DmxProfile.i9_RGBWS:
                    return "RGBWS";
                case DmxProfile.i10_RGBAWS:
                    return "RGBAWS";
                case DmxProfile.i11_DIM_RGBS:
                    return "DIM RGBS";
                case DmxProfile.i12_DIM_RGBWS:
                    return "DIM RGBWS";
                case DmxProfile.i13_DIM_RGBAWS:
                    return "DIM RGBAWS";
                // Shares "RGB CCT DIM IND S" with i32, i40, i56, i64, i80 and i88.
                case DmxProfile.i14_RGB_CCT_DIM_IND_S:
                    return "RGB CCT DIM IND S";
                // o2_Effect_Mode_FIX returns this same text, and o3_Effect_Mode_RGB matches i16.
                // The o versions display without a number.
                case DmxProfile.i15_Effect_Mode_FIX:
                    return "Effect Mode FIX";
                case DmxProfile.i16_Effect_Mode_RGB:
                    return "Effect Mode RGB";

                // From here to i88, a standalone X segment becomes "." and XX becomes "..". So
                // i17_RGB_X_RGB_X reads "RGB . RGB ." and i26_RGB_RGB_XX_S reads "RGB RGB .. S".
                // The block i17 to i40 is repeated label for label by i41 to i64 and again by i65
                // to i88, at an offset of 24 each time.
                case DmxProfile.i17_RGB_X_RGB_X:
                    return "RGB . RGB .";
                case DmxProfile.i18_RGB_RGB:
                    return "RGB RGB";
                case DmxProfile.i19_RGBW_RGBW:
                    return "RGBW RGBW";
                case DmxProfile.i20_RGBAW_RGBAW:
                    return "RGBAW RGBAW";
                case DmxProfile.i21_DIM_RGB_DIM_RGB:
                    return "DIM RGB DIM RGB";
                case DmxProfile.i22_DIM_RGBW_DIM_RGBW:
                    return "DIM RGBW DIM RGBW";
                case DmxProfile.i23_DIM_RGBAW_DIM_RGBAW:
                    return "DIM RGBAW DIM RGBAW";
                case DmxProfile.i24_RGB_CCT_DIM_IND:
                    return "RGB CCT DIM IND";
                case DmxProfile.i25_RGB_X_RGBS:
                    return "RGB . RGBS";
                case DmxProfile.i26_RGB_RGB_XX_S:
                    return "RGB RGB .. S";
                case DmxProfile.i27_RGBW_RGBW_XX_S:
                    return "RGBW RGBW .. S";
                case DmxProfile.i28_RGBAW_RGBAW_XX_S:
                    return "RGBAW RGBAW .. S";
                case DmxProfile.i29_DIM_RGB_DIM_RGB_XX_S:
                    return "DIM RGB DIM RGB .. S";
                case DmxProfile.i30_DIM_RGBW_DIM_RGBW_XX_S:
                    return "DIM RGBW DIM RGBW .. S";
                case DmxProfile.i31_DIM_RGBAW_DIM_RGBAW_XX_S:
                    return "DIM RGBAW DIM RGBAW .. S";
                case DmxProfile.i32_RGB_CCT_DIM_IND_S:
                    return "RGB CCT DIM IND S";
                case DmxProfile.i33_RGBS_RGBS:
                    return "RGBS RGBS";
                case DmxProfile.i34_RGB_RGB_XX_SS:
                    return "RGB RGB .. SS";
                case DmxProfile.i35_RGBWS_RGBWS:
                    return "RGBWS RGBWS";
                case DmxProfile.i36_RGBAWS_RGBAWS:
                    return "RGBAWS RGBAWS";
                case DmxProfile.i37_DIM_RGBS_DIM_RGBS:
                    return "DIM RGBS DIM RGBS";
                case DmxProfile.i38_DIM_RGBWS_DIM_RGBWS:
                    return "DIM RGBWS DIM RGBWS";
                case DmxProfile.i39_DIM_RGBAWS_DIM_RGBAWS:
                    return "DIM RGBAWS DIM RGBAWS";
                case DmxProfile.i40_RGB_CCT_DIM_IND_S:
                    return "RGB CCT DIM IND S";
                // Start of the first repeat: each case from here to i64 returns the same text as
                // the case 24 members earlier. For example, i42 and i18 both give "RGB RGB".
                case DmxProfile.i41_RGB_X_RGB_X:
                    return "RGB . RGB .";
                case DmxProfile.i42_RGB_RGB:
                    return "RGB RGB";
                case DmxProfile.i43_RGBW_RGBW:
                    return "RGBW RGBW";
                case DmxProfile.i44_RGBAW_RGBAW:
                    return "RGBAW RGBAW";
                case DmxProfile.i45_DIM_RGB_DIM_RGB:
                    return "DIM RGB DIM RGB";
                case DmxProfile.i46_DIM_RGBW_DIM_RGBW:
                    return "DIM RGBW DIM RGBW";
                case DmxProfile.i47_DIM_RGBAW_DIM_RGBAW:
                    return "DIM RGBAW DIM RGBAW";
                case DmxProfile.i48_RGB_CCT_DIM_IND:
                    return "RGB CCT DIM IND";
                case DmxProfile.i49_RGB_X_RGBS:
                    return "RGB . RGBS";
                case DmxProfile.i50_RGB_RGB_XX_S:
                    return "RGB RGB .. S";
                case DmxProfile.i51_RGBW_RGBW_XX_S:
                    return "RGBW RGBW .. S";
                case DmxProfile.i52_RGBAW_RGBAW_XX_S:
                    return "RGBAW RGBAW .. S";
                case DmxProfile.i53_DIM_RGB_DIM_RGB_XX_S:
                    return "DIM RGB DIM RGB .. S";
                case DmxProfile.i54_DIM_RGBW_DIM_RGBW_XX_S:
                    return "DIM RGBW DIM RGBW .. S";
                case DmxProfile.i55_DIM_RGBAW_DIM_RGBAW_XX_S:
                    return "DIM RGBAW DIM RGBAW .. S";
                case DmxProfile.i56_RGB_CCT_DIM_IND_S:
                    return "RGB CCT DIM IND S";
                case DmxProfile.i57_RGBS_RGBS:
                    return "RGBS RGBS";
                case DmxProfile.i58_RGB_RGB_XX_SS:
                    return "RGB RGB .. SS";
                case DmxProfile.i59_RGBWS_RGBWS:
                    return "RGBWS RGBWS";
                case DmxProfile.i60_RGBAWS_RGBAWS:
                    return "RGBAWS RGBAWS";
                case DmxProfile.i61_DIM_RGBS_DIM_RGBS:
                    return "DIM RGBS DIM RGBS";
                case DmxProfile.i62_DIM_RGBWS_DIM_RGBWS:
                    return "DIM RGBWS DIM RGBWS";
                case DmxProfile.i63_DIM_RGBAWS_DIM_RGBAWS:
                    return "DIM RGBAWS DIM RGBAWS";
                case DmxProfile.i64_RGB_CCT_DIM_IND_S:
                    return "RGB CCT DIM IND S";
                // Start of the second repeat, matching i17 to i40 at an offset of 48. i65, i41 and
                // i17 all give "RGB . RGB .".
                case DmxProfile.i65_RGB_X_RGB_X:
                    return "RGB . RGB .";
                case DmxProfile.i66_RGB_RGB:
                    return "RGB RGB";
                case DmxProfile.i67_RGBW_RGBW:
                    return "RGBW RGBW";
                case DmxProfile.i68_RGBAW_RGBAW:
                    return "RGBAW RGBAW";
                case DmxProfile.i69_DIM_RGB_DIM_RGB:
                    return "DIM RGB DIM RGB";
                case DmxProfile.i70_DIM_RGBW_DIM_RGBW:
                    return "DIM RGBW DIM RGBW";
                case DmxProfile.i71_DIM_RGBAW_DIM_RGBAW:
                    return "DIM RGBAW DIM RGBAW";
                case DmxProfile.i72_RGB_CCT_DIM_IND:
                    return "RGB CCT DIM IND";
                case DmxProfile.i73_RGB_X_RGBS:
                    return "RGB . RGBS";
                case DmxProfile.i74_RGB_RGB_XX_S:
                    return "RGB RGB .. S";
                case DmxProfile.i75_RGBW_RGBW_XX_S:
                    return "RGBW RGBW .. S";
                case DmxProfile.i76_RGBAW_RGBAW_XX_S:
                    return "RGBAW RGBAW .. S";
                case DmxProfile.i77_DIM_RGB_DIM_RGB_XX_S:
                    return "DIM RGB DIM RGB .. S";
                case DmxProfile.i78_DIM_RGBW_DIM_RGBW_XX_S:
                    return "DIM RGBW DIM RGBW .. S";
                case DmxProfile.i79_DIM_RGBAW_DIM_RGBAW_XX_S:
                    return "DIM RGBAW DIM RGBAW .. S";
                case DmxProfile.i80_RGB_CCT_DIM_IND_S:
                    return "RGB CCT DIM IND S";
                case DmxProfile.i81_RGBS_RGBS:
                    return "RGBS RGBS";
                case DmxProfile.i82_RGB_RGB_XX_SS:
                    return "RGB RGB .. SS";
                case DmxProfile.i83_RGBWS_RGBWS:
                    return "RGBWS RGBWS";
                case DmxProfile.i84_RGBAWS_RGBAWS:
                    return "RGBAWS RGBAWS";
                case DmxProfile.i85_DIM_RGBS_DIM_RGBS:
                    return "DIM RGBS DIM RGBS";
                case DmxProfile.i86_DIM_RGBWS_DIM_RGBWS:
                    return "DIM RGBWS DIM RGBWS";
                case DmxProfile.i87_DIM_RGBAWS_DIM_RGBAWS:
                    return "DIM RGBAWS DIM RGBAWS";
                case DmxProfile.i88_RGB_CCT_DIM_IND_S:
                    return "RGB CCT DIM IND S";

                // The D and D16 block begins. From here on, the X in D16_X_Y and in XY stays as a
                // letter and is not turned into a dot. The five labels of i89 to i93 recur
                // unchanged at i98, i111 and i124.
                case DmxProfile.i89_D_CCT_GM_CRO_RGB:
                    return "D CCT GM CRO RGB";
                case DmxProfile.i90_D_CCT_GM_HUE_SAT:
                    return "D CCT GM HUE SAT";
                case DmxProfile.i91_D16_CCT_GM_C_RGB:
                    return "D16 CCT GM C RGB";
                case DmxProfile.i92_D16_CCT_GM_H_SAT:
                    return "D16 CCT GM H SAT";
                case DmxProfile.i93_D16_X_Y:
                    return "D16 X Y";

                // Each S set holds four labels, not five, because "D16 CCT GM C RGB S" is not
                // among them. The same four labels recur at i103, i107, i116, i120, i129 and i133.
                case DmxProfile.i94_D_CCT_GM_CRO_RGB_S:
                    return "D CCT GM CRO RGB S";
                case DmxProfile.i95_D_CCT_GM_HUE_SAT_S:
                    return "D CCT GM HUE SAT S";
                case DmxProfile.i96_D16_CCT_GM_H_SAT_S:
                    return "D16 CCT GM H SAT S";
                case DmxProfile.i97_D16_X_Y_S:
                    return "D16 X Y S";

                case DmxProfile.i98_D_CCT_GM_CRO_RGB:
                    return "D CCT GM CRO RGB";
                case DmxProfile.i99_D_CCT_GM_HUE_SAT:
                    return "D CCT GM HUE SAT";
                case DmxProfile.i100_D16_CCT_GM_C_RGB:
                    return "D16 CCT GM C RGB";
                case DmxProfile.i101_D16_CCT_GM_H_SAT:
                    return "D16 CCT GM H SAT";
                case DmxProfile.i102_D16_X_Y:
                    return "D16 X Y";

                case DmxProfile.i103_D_CCT_GM_CRO_RGB_S:
                    return "D CCT GM CRO RGB S";
                case DmxProfile.i104_D_CCT_GM_HUE_SAT_S:
                    return "D CCT GM HUE SAT S";
                case DmxProfile.i105_D16_CCT_GM_H_SAT_S:
                    return "D16 CCT GM H SAT S";
                case DmxProfile.i106_D16_X_Y_S:
                    return "D16 X Y S";

                // This set returns exactly the same text as i103 to i106 just above. The same
                // back-to-back pairing happens at i116 and i120 and at i129 and i133.
                case DmxProfile.i107_D_CCT_GM_CRO_RGB_S:
                    return "D CCT GM CRO RGB S";
                case DmxProfile.i108_D_CCT_GM_HUE_SAT_S:
                    return "D CCT GM HUE SAT S";
                case DmxProfile.i109_D16_CCT_GM_H_SAT_S:
                    return "D16 CCT GM H SAT S";
                case DmxProfile.i110_D16_X_Y_S:
                    return "D16 X Y S";

                case DmxProfile.i111_D_CCT_GM_CRO_RGB:
                    return "D CCT GM CRO RGB";
                case DmxProfile.i112_D_CCT_GM_HUE_SAT:
                    return "D CCT GM HUE SAT";
                case DmxProfile.i113_D16_CCT_GM_C_RGB:
                    return "D16 CCT GM C RGB";
                case DmxProfile.i114_D16_CCT_GM_H_SAT:
                    return "D16 CCT GM H SAT";
                case DmxProfile.i115_D16_X_Y:
                    return "D16 X Y";

                case DmxProfile.i116_D_CCT_GM_CRO_RGB_S:
                    return "D CCT GM CRO RGB S";
                case DmxProfile.i117_D_CCT_GM_HUE_SAT_S:
                    return "D CCT GM HUE SAT S";
                case DmxProfile.i118_D16_CCT_GM_H_SAT_S:
                    return "D16 CCT GM H SAT S";
                case DmxProfile.i119_D16_X_Y_S:
                    return "D16 X Y S";

                case DmxProfile.i120_D_CCT_GM_CRO_RGB_S:
                    return "D CCT GM CRO RGB S";
                case DmxProfile.i121_D_CCT_GM_HUE_SAT_S:
                    return "D CCT GM HUE SAT S";
                case DmxProfile.i122_D16_CCT_GM_H_SAT_S:
                    return "D16 CCT GM H SAT S";
                case DmxProfile.i123_D16_X_Y_S:
                    return "D16 X Y S";

                case DmxProfile.i124_D_CCT_GM_CRO_RGB:
                    return "D CCT GM CRO RGB";
                case DmxProfile.i125_D_CCT_GM_HUE_SAT:
                    return "D CCT GM HUE SAT";
                case DmxProfile.i126_D16_CCT_GM_C_RGB:
                    return "D16 CCT GM C RGB";
                case DmxProfile.i127_D16_CCT_GM_H_SAT:
                    return "D16 CCT GM H SAT";
                case DmxProfile.i128_D16_X_Y:
                    return "D16 X Y";

                case DmxProfile.i129_D_CCT_GM_CRO_RGB_S:
                    return "D CCT GM CRO RGB S";
                case DmxProfile.i130_D_CCT_GM_HUE_SAT_S:
                    return "D CCT GM HUE SAT S";
                case DmxProfile.i131_D16_CCT_GM_H_SAT_S:
                    return "D16 CCT GM H SAT S";
                case DmxProfile.i132_D16_X_Y_S:
                    return "D16 X Y S";

                case DmxProfile.i133_D_CCT_GM_CRO_RGB_S:
                    return "D CCT GM CRO RGB S";
                case DmxProfile.i134_D_CCT_GM_HUE_SAT_S:
                    return "D CCT GM HUE SAT S";
                case DmxProfile.i135_D16_CCT_GM_H_SAT_S:
                    return "D16 CCT GM H SAT S";
                case DmxProfile.i136_D16_X_Y_S:
                    return "D16 X Y S";

                // Seven consecutive members, i137 to i143, all return "D16 CCT GM C RGB S", the
                // label absent from the S sets. Their displayed text differs only in the number
                // prefix.
                case DmxProfile.i137_D16_CCT_GM_C_RGB_S:
                    return "D16 CCT GM C RGB S";
                case DmxProfile.i138_D16_CCT_GM_C_RGB_S:
                    return "D16 CCT GM C RGB S";
                case DmxProfile.i139_D16_CCT_GM_C_RGB_S:
                    return "D16 CCT GM C RGB S";
                case DmxProfile.i140_D16_CCT_GM_C_RGB_S:
                    return "D16 CCT GM C RGB S";
                case DmxProfile.i141_D16_CCT_GM_C_RGB_S:
                    return "D16 CCT GM C RGB S";
                case DmxProfile.i142_D16_CCT_GM_C_RGB_S:
                    return "D16 CCT GM C RGB S";
                case DmxProfile.i143_D16_CCT_GM_C_RGB_S:
                    return "D16 CCT GM C RGB S";

                // The FAN block appends FAN to earlier labels; for example, i144's "RGB FAN"
                // extends i1's "RGB". Within i144 to i177 each label appears only once.
                case DmxProfile.i144_RGB_FAN:
                    return "RGB FAN";
                case DmxProfile.i145_RGBW_FAN:
                    return "RGBW FAN";
                case DmxProfile.i146_RGBAW_FAN:
                    return "RGBAW FAN";

                case DmxProfile.i147_DIM_RGB_FAN:
                    return "DIM RGB FAN";
                case DmxProfile.i148_DIM_RGBW_FAN:
                    return "DIM RGBW FAN";
                case DmxProfile.i149_DIM_RGBAW_FAN:
                    return "DIM RGBAW FAN";
                case DmxProfile.i150_RGB_CCT_DIM_IND_FAN:
                    return "RGB CCT DIM IND FAN";
                case DmxProfile.i151_D_CCT_GM_CRO_RGB_FAN:
                    return "D CCT GM CRO RGB FAN";
                case DmxProfile.i152_D_CCT_GM_HUE_SAT_FAN:
                    return "D CCT GM HUE SAT FAN";
                case DmxProfile.i153_D16_CCT_GM_C_RGB_FAN:
                    return "D16 CCT GM C RGB FAN";
                case DmxProfile.i154_D16_CCT_GM_H_SAT_FAN:
                    return "D16 CCT GM H SAT FAN";
                case DmxProfile.i155_D16_X_Y_FAN:
                    return "D16 X Y FAN";

                case DmxProfile.i156_RGBS_FAN:
                    return "RGBS FAN";
                case DmxProfile.i157_RGBWS_FAN:
                    return "RGBWS FAN";
                case DmxProfile.i158_RGBAWS_FAN:
                    return "RGBAWS FAN";

                case DmxProfile.i159_DIM_RGBS_FAN:
                    return "DIM RGBS FAN";
                case DmxProfile.i160_DIM_RGBWS_FAN:
                    return "DIM RGBWS FAN";
                case DmxProfile.i161_DIM_RGBAWS_FAN:
                    return "DIM RGBAWS FAN";
                case DmxProfile.i162_RGB_CCT_DIM_IND_S_FAN:
                    return "RGB CCT DIM IND S FAN";
                case DmxProfile.i163_D_CCT_GM_CRO_RGB_S_FAN:
                    return "D CCT GM CRO RGB S FAN";
                case DmxProfile.i164_D_CCT_GM_HUE_SAT_S_FAN:
                    return "D CCT GM HUE SAT S FAN";
                case DmxProfile.i165_D16_CCT_GM_C_RGB_S_FAN:
                    return "D16 CCT GM C RGB S FAN";
                case DmxProfile.i166_D16_CCT_GM_H_SAT_S_FAN:
                    return "D16 CCT GM H SAT S FAN";
                case DmxProfile.i167_D16_X_Y_S_FAN:
                    return "D16 X Y S FAN";

                case DmxProfile.i168_D_CCT_GM_CRO_XY:
                    return "D CCT GM CRO XY";
                case DmxProfile.i169_D16_CCT_GM_C_XY:
                    return "D16 CCT GM C XY";
                case DmxProfile.i170_D_CCT_GM_CRO_XY_S:
                    return "D CCT GM CRO XY S";
                case DmxProfile.i171_D16_CCT_GM_C_XY_S:
                    return "D16 CCT GM C XY S";
                case DmxProfile.i172_D_CCT_GM_CRO_XY_FAN:
                    return "D CCT GM CRO XY FAN";
                // This member name has D16 with CRO, while i169 has C. Each label follows its own
                // name, so "D16 CCT GM C XY" and "D16 CCT GM CRO XY FAN" differ in that segment
                // too.
                case DmxProfile.i173_D16_CCT_GM_CRO_XY_FAN:
                    return "D16 CCT GM CRO XY FAN";
                case DmxProfile.i174_D_CCT_GM_CRO_XY_S_FAN:
                    return "D CCT GM CRO XY S FAN";
                case DmxProfile.i175_D16_CCT_GM_CRO_XY_S_FAN:
                    return "D16 CCT GM CRO XY S FAN";

                // Written in capitals, unlike i15's "Effect Mode FIX", because labels keep the
                // case of their member names. A case-sensitive string comparison treats the two as
                // different text.
                case DmxProfile.i176_EFFECT_MODE_FIX_FAN:
                    return "EFFECT MODE FIX FAN";
                case DmxProfile.i177_EFFECT_MODE_RGB_FAN:
                    return "EFFECT MODE RGB FAN";

                // From here to i195, eighteen members share four texts: "D CCT GM CRO XY" (also
                // i168's), "D CCT GM CRO XY S" (also i170's), and the D16 CRO forms with and
                // without S.
                case DmxProfile.i178_D_CCT_GM_CRO_XY:
                    return "D CCT GM CRO XY";
                case DmxProfile.i179_D16_CCT_GM_CRO_XY:
                    return "D16 CCT GM CRO XY";
                case DmxProfile.i180_D_CCT_GM_CRO_XY_S:
                    return "D CCT GM CRO XY S";
                case DmxProfile.i181_D16_CCT_GM_CRO_XY_S:
                    return "D16 CCT GM CRO XY S";

                // The order inside these sets varies. This one starts with the S forms, i184 and
                // i185 drop the S, and it returns at i186.
                case DmxProfile.i182_D_CCT_GM_CRO_XY_S:
                    return "D CCT GM CRO XY S";
                case DmxProfile.i183_D16_CCT_GM_CRO_XY_S:
                    return "D16 CCT GM CRO XY S";
                case DmxProfile.i184_D_CCT_GM_CRO_XY:
                    return "D CCT GM CRO XY";
                case DmxProfile.i185_D16_CCT_GM_CRO_XY:
                    return "D16 CCT GM CRO XY";
                case DmxProfile.i186_D_CCT_GM_CRO_XY_S:
                    return "D CCT GM CRO XY S";
                case DmxProfile.i187_D16_CCT_GM_CRO_XY_S:
                    return "D16 CCT GM CRO XY S";

                case DmxProfile.i188_D_CCT_GM_CRO_XY_S:
                    return "D CCT GM CRO XY S";
                case DmxProfile.i189_D16_CCT_GM_CRO_XY_S:
                    return "D16 CCT GM CRO XY S";
                case DmxProfile.i190_D_CCT_GM_CRO_XY:
                    return "D CCT GM CRO XY";
                case DmxProfile.i191_D16_CCT_GM_CRO_XY:
                    return "D16 CCT GM CRO XY";
                case DmxProfile.i192_D_CCT_GM_CRO_XY_S:
                    return "D CCT GM CRO XY S";
                case DmxProfile.i193_D16_CCT_GM_CRO_XY_S:
                    return "D16 CCT GM CRO XY S";

                case DmxProfile.i194_D_CCT_GM_CRO_XY_S:
                    return "D CCT GM CRO XY S";
                case DmxProfile.i195_D16_CCT_GM_CRO_XY_S:
                    return "D16 CCT GM CRO XY S";

                // The o-members follow. Since their values bound FormatProfile's range test, they
                // print without a number, and the label is the whole output.
                case DmxProfile.o0_UNKNOWN:
                    return "--";
                case DmxProfile.o1_RGBS:
                    return "RGBS";
                case DmxProfile.o2_Effect_Mode_FIX:
                    return "Effect Mode FIX";
                case DmxProfile.o3_Effect_Mode_RGB:
                    return "Effect Mode RGB";

                // o5 shows SS with no ".." placeholder, which separates its text from i34's "RGB
                // RGB .. SS".
                case DmxProfile.o4_RGBS_RGBS:
                    return "RGBS RGBS";
                case DmxProfile.o5_RGB_RGB_SS:
                    return "RGB RGB SS";

                // Reached for any value with no case above, including integers cast to DmxProfile
                // that name no member. For such values, enum formatting prints the bare number in
                // the message.
                default:
                    // The thrown type is the base System.Exception, so a caller that only catches
                    // a more specific type such as ArgumentException will not catch it.
                    throw new System.Exception(string.Format("Unknown dmx profile: {0}", profile));
            }
        }
    }
}
