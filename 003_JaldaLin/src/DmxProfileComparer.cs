using System;
using System.Collections.Generic;

namespace JaldaLin {

	/// <summary>A comparer that sorts DmxProfile's by the order in which they should be presented in a menu</summary>
	public class DmxProfileComparer: IComparer<DmxProfile> {
		public int Compare(DmxProfile x, DmxProfile y) {
			// When both are effect profiles, enum order decides, which keeps the ordering
			// consistent.
			if ((x == DmxProfile.i15_Effect_Mode_FIX || x == DmxProfile.i16_Effect_Mode_RGB) && (y == DmxProfile.i15_Effect_Mode_FIX || y == DmxProfile.i16_Effect_Mode_RGB)) {
				return x.CompareTo(y);
			}
			// Effect profiles sort after every other profile.
			if (x == DmxProfile.i15_Effect_Mode_FIX || x == DmxProfile.i16_Effect_Mode_RGB) {
				return 1;
			}
			if (y == DmxProfile.i15_Effect_Mode_FIX || y == DmxProfile.i16_Effect_Mode_RGB) {
				return -1;
			}
			return x.CompareTo(y);
		}
	}

}
