/*
 * Builds the text list of DMX channels a fixture occupies, one line per channel counted from a
 * start address. BuildChannels turns a table choice, pixel count, strobe count and fan flag into
 * an ordered channel list, mostly by repeating a pattern once per pixel. PostProcess then numbers
 * channel names that appear more than once and puts the address in front of each line. Build
 * returns null when the table is unknown, or when a fan is requested with a pixel count other than
 * one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace JaldaLin
{
	public static class DmxFootprintBuilder
	{
		public static List<string> Build(int dmxAddress, int pixelCount, DmxTable table, int strobeCount, bool fan)
		{
            var channels = BuildChannels(table, pixelCount, strobeCount, fan);
            if (channels == null)
            {
                return null;
            }

            return PostProcess(channels, dmxAddress);
		}

        private static List<DmxChannel> BuildChannels(DmxTable table, int pixelCount, int strobeCount, bool fan)
        {
            var result = new List<DmxChannel>();

            // Each pixel gets RGB followed by a strobe for the first strobeCount pixels, otherwise
            // by an empty spacer, but no spacer follows the last pixel. With 3 pixels and 1 strobe
            // the result is R G B S R G B E R G B.
            if (table == DmxTable.RGBSRGBS_0)
            {
                for (int i = 0; i < pixelCount; i++)
                {
                    AddPattern(result, DmxPatterns.RGB);
                    if (strobeCount > i)
                    {
                        result.Add(DmxChannel.Strobe);
                    }
                    else if (i + 1 < pixelCount)
                    {
                        result.Add(DmxChannel.Empty);
                    }
                }
            }
            else if (table == DmxTable.RGBRGBSS_1)
            {
                // All RGB groups come first, then exactly strobeCount strobes together at the end.
                for (int i = 0; i < pixelCount; i++)
                {
                    AddPattern(result, DmxPatterns.RGB);
                }

                for (int i = 0; i < strobeCount; i++)
                {
                    result.Add(DmxChannel.Strobe);
                }
            }
            else if (table == DmxTable.EFFECT_MODE_FIX_2)
            {
                // Effect modes ignore pixelCount and strobeCount and add one fixed pattern. The
                // fan check below still applies.
                AddPattern(result, DmxPatterns.EFFECT_MODE_FIX);
            }
            else if (table == DmxTable.EFFECT_MODE_RGB_3)
            {
                AddPattern(result, DmxPatterns.EFFECT_MODE_RGB);
            }
            else if (table == DmxTable.RGBAW_4)
            {
                AddPatternForPixels(result, pixelCount, strobeCount, DmxPatterns.RGBAW);
            }
            else if (table == DmxTable.RGB_CCT_5)
            {
                AddPatternForPixels(result, pixelCount, strobeCount, DmxPatterns.RGBCCT);
            }
            else if (table == DmxTable.RGBW_6)
            {
                AddPatternForPixels(result, pixelCount, strobeCount, DmxPatterns.RGBW);
            }
            else if (table == DmxTable.DIM_RGB_7)
            {
                AddPatternForPixels(result, pixelCount, strobeCount, DmxPatterns.DRGB);
            }
            else if (table == DmxTable.DIM_RGBW_8)
            {
                AddPatternForPixels(result, pixelCount, strobeCount, DmxPatterns.DRGBW);
            }
            else if (table == DmxTable.DIM_RGBAW_9)
            {
                AddPatternForPixels(result, pixelCount, strobeCount, DmxPatterns.DRGBAW);
            }
            else if (table == DmxTable.D_CCT_GM_CRO_RGB_10)
            {
                AddPatternForPixels(result, pixelCount, strobeCount, DmxPatterns.DCCTGMCRORGB_10);
            }
            else if (table == DmxTable.D_CCT_GM_HUE_SAT_11)
            {
                AddPatternForPixels(result, pixelCount, strobeCount, DmxPatterns.DCCTGMHUESAT_11);
            }
            else if (table == DmxTable.D16_CCT_GM_C_RGB_12)
            {
                AddPatternForPixels(result, pixelCount, strobeCount, DmxPatterns.D16CCTGMCRGB_12);
            }
            else if (table == DmxTable.D16_CCT_GM_H_SAT_13)
            {
                AddPatternForPixels(result, pixelCount, strobeCount, DmxPatterns.D16CCTGMHSAT_13);
            }
            else if (table == DmxTable.D16_XY_14)
            {
                AddPatternForPixels(result, pixelCount, strobeCount, DmxPatterns.D16XY_14);
            }
            else if (table == DmxTable.D_CCT_GM_CRO_XY_S_15)
            {
                AddPatternForPixels(result, pixelCount, strobeCount, DmxPatterns.D_CCT_GM_CRO_XY);
            }
            else if (table == DmxTable.D16_CCT_GM_C_XY_S_16)
            {
                AddPatternForPixels(result, pixelCount, strobeCount, DmxPatterns.D16_CCT_GM_C_XY);
            }
            else
            {
                // An unknown table returns null before the fan check runs.
                return null;
            }

            // The fan channel is added last and only for exactly one pixel. Any other pixel count
            // breaks into the debugger and returns null.
            if (fan)
            {
                if (pixelCount != 1)
                {
                    Debugger.Break();
                    return null;
                }
                else
                {
                    result.Add(DmxChannel.Fan);
                }
            }

            return result;
        }

        /// <summary>
        /// With strobeCount above 1, a strobe follows every pixel, so 3 pixels give 3 strobes
        /// whether strobeCount is 2 or 5. With strobeCount 1, a single shared strobe goes at the
        /// end. With 0, no strobe is added.
        /// </summary>
        private static void AddPatternForPixels(List<DmxChannel> channels, int pixelCount, int strobeCount, DmxChannel[] pattern)
        {
            for (int i = 0; i < pixelCount; i++)
            {
                AddPattern(channels, pattern);
                if (strobeCount > 1)
                {
                    channels.Add(DmxChannel.Strobe);
                }
            }
            if (strobeCount == 1)
            {
                channels.Add(DmxChannel.Strobe);
            }
        }
        
        private static void AddPattern(List<DmxChannel> channels, DmxChannel[] pattern)
        {
            foreach (var c in pattern)
            {
                channels.Add(c);
            }
        }
		
		private static List<string> PostProcess(List<DmxChannel> channels, int dmxAddress)
		{
			// First pass: counts how many times each channel kind appears in the list.
			var counter = new Dictionary<DmxChannel, int>();

			foreach (var channel in channels)
			{
				if (counter.ContainsKey(channel))
				{
					counter[channel] = counter[channel] + 1;
				}
				else
				{
					counter.Add(channel, 1);
				}
			}

			var keys = counter.Keys.ToList();
			foreach (var key in keys)
			{
				// Kinds that appear once become 0 and are left unnumbered. Repeated kinds become
				// 1, which is the next number to append to their name.
				counter[key] = counter[key] == 1 ? 0 : 1;
			}

			var result = new List<string>();

			for (int i = 0; i < channels.Count; i++)
			{
				var channel = channels[i];
				var ordering = counter[channel];

				var channelName = ChannelToString(channel);
				// For R G B S R G B this gives RED 1, GREEN 1, BLUE 1, STROBE, RED 2, GREEN 2,
				// BLUE 2. Empty spacers are never numbered, even when repeated.
				if (ordering > 0 && channel != DmxChannel.Empty)
				{
					channelName = $"{channelName} {ordering}";
					counter[channel] = ordering = ordering + 1;
				}

				// Addresses past 512 are shown as 512. Starting at 510 with four channels gives
				// 510, 511, 512, 512.
				var address = dmxAddress + i;
				var prefix = $"{(address > DmxAddress.Max ? DmxAddress.Max : address)}:";

				// The prefix is left-aligned in five characters, followed by a space and the
				// upper-cased name. For example, "1:" and "RED 1" become "1:    RED 1".
				channelName = $"{prefix,-5} {channelName.ToUpper()}";
				result.Add(channelName);
			}

			return result;
		}
		
		/// <summary>
		/// Common channels use localized names; the rest use fixed English text. Empty gives "", so
		/// its line shows only the address. An unlisted channel breaks into the debugger and then
		/// throws.
		/// </summary>
		public static string ChannelToString(DmxChannel channel)
        {
			switch (channel)
			{
				case DmxChannel.Empty: return "";
				case DmxChannel.Red: return Localization.Current.dmx_channel_red;
				case DmxChannel.Green: return Localization.Current.dmx_channel_green;
				case DmxChannel.Blue: return Localization.Current.dmx_channel_blue;
				case DmxChannel.Dimmer: return Localization.Current.dmx_channel_dimmer;
				case DmxChannel.Amber: return Localization.Current.dmx_channel_amber;
				case DmxChannel.White: return Localization.Current.dmx_channel_white;
				case DmxChannel.CCT: return Localization.Current.dmx_channel_cct;
				case DmxChannel.Brightness: return Localization.Current.dmx_channel_brightness;
				case DmxChannel.IndexColor: return Localization.Current.dmx_channel_index_color;
				case DmxChannel.Program: return Localization.Current.dmx_channel_program;
				case DmxChannel.Speed: return Localization.Current.dmx_channel_speed;
				case DmxChannel.Fade: return Localization.Current.dmx_channel_fade;
				case DmxChannel.Direction: return Localization.Current.dmx_channel_direction;
				case DmxChannel.Size: return Localization.Current.dmx_channel_size;
				case DmxChannel.Offset: return Localization.Current.dmx_channel_offset;
				case DmxChannel.RestartProgram: return Localization.Current.dmx_channel_restart_program;
				case DmxChannel.Strobe: return Localization.Current.dmx_channel_strobe;
				case DmxChannel.Green_Magenta_Point: return "GREEN / MAGENTA POINT";
				case DmxChannel.Crossfade: return "CROSSFADE";
				case DmxChannel.Hue: return "HUE";
				case DmxChannel.Saturation: return "SATURATION";
				case DmxChannel.Dimmer16_Hi: return "DIMMER HI";
				case DmxChannel.Dimmer16_Lo: return "DIMMER LO";
				case DmxChannel.Hue16_Hi: return "HUE HI";
				case DmxChannel.Hue16_Lo: return "HUE LO";
				case DmxChannel.X_Hi: return "X HI";
				case DmxChannel.X_Lo: return "X LO";
				case DmxChannel.Y_Hi: return "Y HI";
                case DmxChannel.Y_Lo: return "Y LO";
                case DmxChannel.Fan: return "FAN";
				default:
                    Debugger.Break();
					throw new Exception($"unknown dmx channel: {channel}");
            }
        }
    }
}
