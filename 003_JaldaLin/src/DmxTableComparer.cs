using System;
using System.Collections.Generic;

namespace JaldaLin {

	/// <summary>A comparer that sorts DmxTable's by the order in which they should be presented in a menu</summary>
	public class DmxTableComparer: IComparer<DmxTable> {
		public int Compare(DmxTable x, DmxTable y) {
			// When both are effect tables, enum order decides, which keeps the ordering
			// consistent.
			if ((x == DmxTable.EFFECT_MODE_FIX_2 || x == DmxTable.EFFECT_MODE_RGB_3) && (y == DmxTable.EFFECT_MODE_FIX_2 || y == DmxTable.EFFECT_MODE_RGB_3)) {
				return x.CompareTo(y);
			}
			// Effect tables sort after every other table.
			if (x == DmxTable.EFFECT_MODE_FIX_2 || x == DmxTable.EFFECT_MODE_RGB_3) {
				return 1;
			}
			if (y == DmxTable.EFFECT_MODE_FIX_2 || y == DmxTable.EFFECT_MODE_RGB_3) {
				return -1;
			}
			return x.CompareTo(y);
		}
	}

}
