/*
 * Each array lists, in slot order, the channel role of every DMX slot in one fixture layout, so
 * its length is the number of slots the layout uses and index i names slot i counted from the
 * start address. The arrays hold roles only and never read DMX values.
 */
namespace JaldaLin {
	/// <summary>
	/// A set of DMX patterns.
	///
	/// A pattern is simply the ordered set of channels in a DMX variant.
	///
	/// Downstream code will strip off program select and basic UX will ignore program select channels
	/// and effect channels.
	/// </summary>
	public static class DmxPatterns {
		public static readonly DmxChannel[] RGB = { DmxChannel.Red, DmxChannel.Green, DmxChannel.Blue };
		/// <summary>
		/// A leading Dimmer shifts the colour channels by one, so Red moves from slot 0 in RGB to
		/// slot 1 here.
		/// </summary>
		public static readonly DmxChannel[] DRGB = { DmxChannel.Dimmer, DmxChannel.Red, DmxChannel.Green, DmxChannel.Blue };
		public static readonly DmxChannel[] DRGBW = { DmxChannel.Dimmer, DmxChannel.Red, DmxChannel.Green, DmxChannel.Blue, DmxChannel.White };
		public static readonly DmxChannel[] DRGBAW = { DmxChannel.Dimmer, DmxChannel.Red, DmxChannel.Green, DmxChannel.Blue, DmxChannel.Amber, DmxChannel.White };
		public static readonly DmxChannel[] RGBW = { DmxChannel.Red, DmxChannel.Green, DmxChannel.Blue, DmxChannel.White };
		public static readonly DmxChannel[] RGBAW = { DmxChannel.Red, DmxChannel.Green, DmxChannel.Blue, DmxChannel.Amber, DmxChannel.White };
		/// <summary>
		/// Despite the name, this ends with CCT, Brightness and IndexColor after the three colour
		/// slots, six slots in total.
		/// </summary>
		public static readonly DmxChannel[] RGBCCT = { DmxChannel.Red, DmxChannel.Green, DmxChannel.Blue, DmxChannel.CCT, DmxChannel.Brightness, DmxChannel.IndexColor };
		/// <summary>
		/// Nine effect-control slots followed by four IndexColor slots; the repeated role means
		/// only position tells those four apart.
		/// </summary>
		public static readonly DmxChannel[] EFFECT_MODE_FIX = { // 17-25 [13]
			DmxChannel.Brightness, DmxChannel.Strobe, DmxChannel.Program, DmxChannel.Speed, DmxChannel.Fade, DmxChannel.Direction, DmxChannel.Size, DmxChannel.Offset, DmxChannel.RestartProgram, // CN standard
			DmxChannel.IndexColor, DmxChannel.IndexColor, DmxChannel.IndexColor, DmxChannel.IndexColor // v.1.1 change these are index [4]
		};
		/// <summary>
		/// Shares the same nine effect-control slots, then repeats Red, Green, Blue four times: 9 +
		/// 4 × 3 = 21 slots.
		/// </summary>
		public static readonly DmxChannel[] EFFECT_MODE_RGB = { // 17-25 [21]
			DmxChannel.Brightness, DmxChannel.Strobe, DmxChannel.Program, DmxChannel.Speed, DmxChannel.Fade, DmxChannel.Direction, DmxChannel.Size, DmxChannel.Offset, DmxChannel.RestartProgram, // standard
			DmxChannel.Red, DmxChannel.Green, DmxChannel.Blue, DmxChannel.Red, DmxChannel.Green, DmxChannel.Blue, DmxChannel.Red, DmxChannel.Green, DmxChannel.Blue, DmxChannel.Red, DmxChannel.Green, DmxChannel.Blue }; // v.1.1 change these are RGB[4]
		public static readonly DmxChannel[] DCCTGMCRORGB_10 = { DmxChannel.Dimmer, DmxChannel.CCT, DmxChannel.Green_Magenta_Point, DmxChannel.Crossfade, DmxChannel.Red, DmxChannel.Green, DmxChannel.Blue };
		public static readonly DmxChannel[] DCCTGMHUESAT_11 = { DmxChannel.Dimmer, DmxChannel.CCT, DmxChannel.Green_Magenta_Point, DmxChannel.Hue, DmxChannel.Saturation };
		/// <summary>
		/// Hi/Lo pairs split one 16-bit value over two adjacent slots with the high byte first, so
		/// this takes 8 slots where DCCTGMCRORGB_10, with a single Dimmer, takes 7.
		/// </summary>
		public static readonly DmxChannel[] D16CCTGMCRGB_12 = { DmxChannel.Dimmer16_Hi, DmxChannel.Dimmer16_Lo, DmxChannel.CCT, DmxChannel.Green_Magenta_Point, DmxChannel.Crossfade, DmxChannel.Red, DmxChannel.Green, DmxChannel.Blue };
		public static readonly DmxChannel[] D16CCTGMHSAT_13 = { DmxChannel.Dimmer16_Hi, DmxChannel.Dimmer16_Lo, DmxChannel.CCT, DmxChannel.Green_Magenta_Point, DmxChannel.Hue16_Hi, DmxChannel.Hue16_Lo, DmxChannel.Saturation };
		/// <summary>
		/// Three 16-bit values (dimmer, X and Y), each as a Hi/Lo pair, give six slots.
		/// </summary>
		public static readonly DmxChannel[] D16XY_14 = { DmxChannel.Dimmer16_Hi, DmxChannel.Dimmer16_Lo, DmxChannel.X_Hi, DmxChannel.X_Lo, DmxChannel.Y_Hi, DmxChannel.Y_Lo };

		// --- experimental patterns ---

		public static readonly DmxChannel[] D_CCT_GM_CRO_XY = {
			DmxChannel.Dimmer, DmxChannel.CCT, DmxChannel.Green_Magenta_Point, DmxChannel.Crossfade, // standard
			DmxChannel.X_Hi, DmxChannel.X_Lo, DmxChannel.Y_Hi, DmxChannel.Y_Lo // replacing R,G,B with XY
		}; // prior to 1.0.21
		/// <summary>
		/// Matches D_CCT_GM_CRO_XY except that the dimmer is a 16-bit pair, which pushes every
		/// later slot one place: X_Hi is at index 5 here and at index 4 there.
		/// </summary>
		public static readonly DmxChannel[] D16_CCT_GM_C_XY = {
			DmxChannel.Dimmer16_Hi, DmxChannel.Dimmer16_Lo, DmxChannel.CCT, DmxChannel.Green_Magenta_Point, DmxChannel.Crossfade, // 16-bit standard
			DmxChannel.X_Hi, DmxChannel.X_Lo, DmxChannel.Y_Hi, DmxChannel.Y_Lo // replacing R,G,B with XY
		}; // 1.0.21
	}
}
