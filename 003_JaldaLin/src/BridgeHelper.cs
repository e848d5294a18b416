/*
 * Maps a device name to a ProductKey by matching its start against a fixed table of lowercase
 * prefixes. GetProductKey lowercases the name with the invariant culture, walks the table and
 * returns the value of the first key the name starts with. It returns ProductKey.None for a null
 * or empty name or when no key matches.
 */
using System;
using System.Collections.Generic;

namespace JaldaLin {
	[ProductDefinition]
	public static class BridgeHelper {
		class BluetoothNamesMap : Dictionary<string, ProductKey> { }

		/// <summary>
		/// Keys must stay lowercase because the input is lowercased before matching. Trailing
		/// spaces and dashes are part of a key, so "asterabox-" and "asterabox " give different
		/// keys.
		/// </summary>
		static readonly BluetoothNamesMap BluetoothProducts = new BluetoothNamesMap {
			{"prepbox", new ProductKey(58, 2)},
			{"pbox", new ProductKey(58, 2)},

			{"art7wifi", new ProductKey(10, 2)},
			{"asterabox-", new ProductKey(10, 2)},

			{"asterabox ", new ProductKey(25, 1)},
			{"asterabox on com", new ProductKey(25, 1)},

			{"prepcase ", new ProductKey(54, 2)},
			{"pcase ", new ProductKey(54, 2)},

			{"pb15", new ProductKey(47, 2)},

			{"ax9", new ProductKey(48, 2)},

			{"nyx", new ProductKey(46, 3)},

			{"titan", new ProductKey(38, 2)},
			{"helios", new ProductKey(39, 2)},

			{"ax1", new ProductKey(35, 2)},
			{"ax3", new ProductKey(27, 2)},
			{"ax5", new ProductKey(37, 2)},

			{"hydra", new ProductKey(49, 2)},
			{"hyperion", new ProductKey(45, 2)},

			{"ax2-100", new ProductKey(40, 2)},
			{"ax2-50", new ProductKey(41, 2)},
			{"ax2btb-100", new ProductKey(40, 2)},
			{"ax2btb-50", new ProductKey(41, 2)},

			{"leo", new ProductKey(43, 1)},

			{"pluto", new ProductKey(50, 2)},
			{"eris", new ProductKey(51, 2)},
			{"luna", new ProductKey(51, 3)},
			{"mars", new ProductKey(52, 2)},
			{"iris", new ProductKey(52, 3)},

			{"hemera", new ProductKey(55, 2)},
			{"sola", new ProductKey(55, 2)},

			{"quikspot", new ProductKey(56, 3)},
			{"quikpunch", new ProductKey(57, 2)},
			{"qpunch", new ProductKey(57, 2)},

			{"phobos", new ProductKey(59, 2)}
		};


		public static ProductKey GetProductKey(string name) {
			var result = ProductKey.None;
			if (!string.IsNullOrEmpty(name)) {
				name = name.ToLower(System.Globalization.CultureInfo.InvariantCulture);
				foreach (var bleProduct in BluetoothProducts) {
					// When several keys prefix the name, the first entry enumerated wins.
					// "asterabox " and "asterabox on com" both map to (25, 1), so their order does
					// not matter. Example: "AX9 Spot" becomes "ax9 spot", matches "ax9" and yields
					// (48, 2).
					if (name.StartsWith(bleProduct.Key, StringComparison.InvariantCulture)) {
						result = bleProduct.Value;
						break;
					}
				}
			}
			return result;
		}
	}
}
