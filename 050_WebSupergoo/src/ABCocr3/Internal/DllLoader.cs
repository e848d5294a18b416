/*
 * Finds a directory on disk that holds the expected data files. FindDataPath tries a fixed list of
 * start points in order (registry values, this assembly's location, the current directory, an
 * environment-expanded path, fixed paths, then a searched path) and stops at the first hit. Each
 * start point is walked upward through its parents, and each level is probed by name-based
 * lookups.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using System.IO;
using System.Drawing.Imaging;
using System.CodeDom.Compiler;
using System.CodeDom;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;

namespace WebSupergoo.ABCocr3.Internal {
	class DllLoader {
		public DllLoader () {
		}

		public static void Init () {
		}

		/// <summary>
		/// Returns the full path of the qualifying directory, or null when no candidate qualifies.
		/// </summary>
		public static string FindDataPath () {
			string dll = null;
			if (dll == null) dll = DllCheck (RegCheck (Obfuscator.S (146977643)));
			if (dll == null) dll = DllCheck (RegCheck (Obfuscator.S (146977585)));
			if (dll == null) dll = DllCheck (RegCheck (Obfuscator.S (146977790)));
			if (dll == null) dll = DllCheck (RegCheck (Obfuscator.S (146977712)));
			if (dll == null) dll = DllCheck (new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
			if (dll == null) dll = DllCheck (Directory.GetCurrentDirectory());
			if (dll == null) dll = DllCheck (Environment.ExpandEnvironmentVariables (Obfuscator.S (146977385)));
			if (dll == null) dll = DllCheck (Obfuscator.S (146977345));
			if (dll == null) dll = DllCheck (Obfuscator.S (146977327));
			if (dll == null) dll = DllCheck (CheckRandomPath ());
			return dll;
		}

		private static string CheckRandomPath () {
			try {
				string[] dirs = Directory.GetDirectories (Obfuscator.S (146977299), Obfuscator.S (146977477));
				// An empty string (no match) makes DirectoryInfo throw inside DllCheck, which is
				// caught, so both results count as not found.
				return dirs.Length > 0 ? dirs [0] + Obfuscator.S (146977483) : "";
			} catch { }
			return null;
		}

		private static string RegCheck (string keytext) {
			object pvalue = Registry.GetValue (keytext, Obfuscator.S (146977498), null);
			// Registry.GetValue gives null for a missing key, and a non-string value becomes null
			// here, so DllCheck skips it.
			return pvalue as string;
		}

		private static string DllCheck (string dir) {
			if (dir == null) return null;
			string dll = null;
			try {
				DirectoryInfo di = new DirectoryInfo (dir);
				// A missing level is skipped rather than ending the walk, so a path to a
				// nonexistent folder still reaches its existing ancestors.
				while (di != null) {
					if (di.Exists) {
						dll = DllCheck (di);
						if (dll != null) break;
					}
					di = di.Parent;
				}
			} catch { }
			return dll;
		}

		private static string DllCheck (DirectoryInfo di) {
			if (DllCheck2 (di)) return di.FullName;
			DirectoryInfo[] dis = di.GetDirectories (Obfuscator.S (146977451), SearchOption.TopDirectoryOnly);
			if (dis.Length > 0 && DllCheck2 (dis [0])) return dis [0].FullName;
			DirectoryInfo[] dis2 = di.GetDirectories (Obfuscator.S (146977466), SearchOption.TopDirectoryOnly);
			// Matching children are tried from last to first, and for each only the first named
			// child is checked.
			for (int i = dis2.Length - 1; i >= 0; i--) {
				DirectoryInfo di3 = dis2 [i];
				dis = di3.GetDirectories (Obfuscator.S (146977451), SearchOption.TopDirectoryOnly);
				if (dis.Length > 0 && DllCheck2 (dis [0])) return dis [0].FullName;
				DirectoryInfo[] dis3 = di3.GetDirectories (Obfuscator.S (146977419), SearchOption.TopDirectoryOnly);
				if (dis3.Length > 0) {
					di3 = dis3 [0];
					dis = di3.GetDirectories (Obfuscator.S (146977451), SearchOption.TopDirectoryOnly);
					if (dis.Length > 0 && DllCheck2 (dis [0])) return dis [0].FullName;
				}
			}
			return null;
		}

		private static bool DllCheck2 (DirectoryInfo di) {
			// The directory qualifies only if its own name matches, ignoring case, and it directly
			// holds at least one file matching the pattern.
			if (!di.Name.Equals (Obfuscator.S (146977451), StringComparison.InvariantCultureIgnoreCase)) return false;
			FileInfo[] fis = di.GetFiles (Obfuscator.S (146977435), SearchOption.TopDirectoryOnly);
			if (fis.Length == 0) return false;
			return true;
		}
	}
}
