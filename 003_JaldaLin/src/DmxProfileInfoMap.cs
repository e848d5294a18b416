/*
 * Nested dictionary types chain a lookup from fan to pixels to strobe to table to profile, while
 * DmxProfileInfoMap goes the other way and holds one DmxProfileInfo per profile. AddProfile builds
 * each record, with its text from DmxProfileStrings, and stores it unless the profile is an
 * UNKNOWN value or is already present.
 */
using System.Diagnostics;
using System.Collections.Generic;

namespace JaldaLin {

	/// <summary>Map from DmxTable (enum) to DmxProfile (enum)</summary>
	public class DmxTableMap: Dictionary<DmxTable, DmxProfile> {}

	public class DmxStrobeMap: Dictionary<DmxStrobe, DmxTableMap> {}

	public class DmxPixelsTableMap: Dictionary<DmxPixels, DmxTableMap> {}

	public class DmxPixelsStrobeMap: Dictionary<DmxPixels, DmxStrobeMap> {}

	public class DmxFanPixelsMap: Dictionary<DmxFan, DmxPixelsStrobeMap> {}

	/// <summary>Map from DmxProfile (enum) to DmxProfileInfo</summary>
	public class DmxProfileInfoMap: Dictionary<DmxProfile, DmxProfileInfo> {
		public void AddProfile(bool ax, DmxFan fan, DmxPixels pixels, DmxStrobe strobe, DmxTable table, DmxProfile profile) {
			DmxProfileInfo info = new DmxProfileInfo {
				AX = ax,
				Fan = fan,
				Pixels = pixels,
				Strobe = strobe,
				Table = table,
				Profile = profile,
				Text = DmxProfileStrings.FormatProfile(profile)
			};
			// A repeated profile keeps its first record; only the two effect modes may repeat
			// quietly, and any other repeat breaks into the debugger.
			if (ContainsKey(profile)) {
				if (profile == DmxProfile.i15_Effect_Mode_FIX || profile == DmxProfile.i16_Effect_Mode_RGB) {
					// effect modes intentionally appear twice -- once for Fix and once for RGB
				} else {
					Debugger.Break();
				}
			} else {
				// UNKNOWN profiles are never stored, so a lookup for them finds nothing.
				switch (profile) {
				case DmxProfile.i0_UNKNOWN:
				case DmxProfile.o0_UNKNOWN:
					break;
				default:
					Add(profile, info);
					break;
				}
			}
		}
	}

}
