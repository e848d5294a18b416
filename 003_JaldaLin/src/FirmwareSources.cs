/*
 * Represents firmware files as FirmwareSource records parsed from file names, groups FirmwareType
 * values into resource, file, current, last and custom sets, and builds download and generated
 * file names. Parse splits off optional "#" extra info and detects a downgrade either by file
 * suffix or by a space-separated DOWNGRADE marker. A regex then locates the version followed by a
 * region code to derive the product prefix. Sources order by Version only.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

namespace JaldaLin {
	public class FirmwareSource : IComparable<FirmwareSource>{
		public FirmwareType Type;
		public string Value;
		public string ExtraInfo;
		public string Prefix;
		public FirmwareVersion Version;
		public ProductKey Key;

		public bool IsDowngrade;

		public int CompareTo(FirmwareSource other) {
			// Ordering ignores Key and Type, so sorting a mixed list interleaves products by
			// version alone.
			return Version.CompareTo(other.Version);
		}

		public string DebugDescription() {
			return $"Type:{Type}, ProdId:{Key.ProdId}, HwRev:{Key.HwRev}, IsDowngrade:{IsDowngrade}, Version:{Version.VersionStringUser}, Pattern:{Prefix}, Value:{Value}, ExtraInfo:{ExtraInfo}";
		}
	}

	public static class FirmwareSourceExtensions {
		public static bool IsResource(this FirmwareType type) {
			return type == FirmwareType.ResourceCurrent
				|| type == FirmwareType.ResourceCustom;
		}

		public static bool IsFile(this FirmwareType type) {
			return type == FirmwareType.FileCurrent
				|| type == FirmwareType.FileLast
				|| type == FirmwareType.FileCustom;
		}

		public static bool IsLast(this FirmwareType type) {
			return type == FirmwareType.FileLast;
		}

		public static bool IsCurrent(this FirmwareType type) {
			return type == FirmwareType.ResourceCurrent
				|| type == FirmwareType.FileCurrent;
		}

		public static bool IsCustom(this FirmwareType type) {
			return type == FirmwareType.ResourceCustom
				|| type == FirmwareType.FileCustom;
		}
	}

	public static class FirmwareSourceFactory {
		public static string DOWNGRADE_FILE = ".DOWNGRADE.FR2";
		public static string DOWNGRADE_INDEX = "DOWNGRADE";

		public static string GetDownloadedFileName(FirmwareSource source) {
			var ext = source.IsDowngrade ?
				FirmwareSourceFactory.DOWNGRADE_FILE :
					"";
			// Example: Value "X" with IsDowngrade set gives "X.DOWNGRADE.FR2".
			return source.Value + ext;
		}

		public static string Generate(FirmwareSource source) {
			var prefix = source.Prefix;
			var version = source.Version.VersionString;
			var time = DateTime.Now;

			// Uses local time formatted with zero padding, so names generated in the same minute
			// differ only by prefix and version.
			return $"{prefix}{version}_SELMEREL_{time.Year:0000}-{time.Month:00}-{time.Day:00}_{time.Hour:00}-{time.Minute:00}.FR2";
		}

		public static FirmwareSource Parse(FirmwareType type, string value) {
			//support complex structured filenames
			string extraInfo = null;
			// For "a#b#c", value becomes "a" and extraInfo becomes "c"; middle atoms are dropped.
			if (value.Contains("#")) {
				//<filename, project?>
				var atoms = value.Split('#');
				value = atoms.FirstOrDefault();
				extraInfo = atoms.LastOrDefault();
			}

			bool isDowngrade = false;
			// A name ending in DOWNGRADE_FILE keeps that suffix in Value, since only the
			// space-separated marker is stripped.
			bool downgradeFile = value.EndsWith(DOWNGRADE_FILE);

			bool downgradeIndex = false;
			// A name containing a space is expected to carry the DOWNGRADE marker, which is
			// removed and the rest trimmed; otherwise an attached debugger breaks and parsing
			// continues.
			if (value.Contains(" ")) {
				downgradeIndex = value.Contains(DOWNGRADE_INDEX);
				if (!downgradeIndex)
					Debugger.Break();
				else
					value = value.Replace(DOWNGRADE_INDEX, "").Trim();
			}

			isDowngrade = downgradeFile || downgradeIndex;
			if (isDowngrade && type != FirmwareType.FileCurrent)
				Debugger.Break();

			string pattern = 
				$"(" +
				$"{FirmwareVersion.PATTERN}" +
				$")\\." +
				$"(EU|US|RU|U)";
			
			// The regex is unanchored, so the first version-plus-region occurrence is used; a name
			// without one throws.
			var match = Regex.Match(value, pattern);
			if (!match.Success)
				throw new Exception("Failed to parse firmware file name " + value);

 			var prefixPos = match.Groups[0].Index;
			var prefix = value.Substring(0, prefixPos);
			// Prefix becomes the text after the last '.' before the version, or all of that text
			// when it has no '.'.
			var sesp = prefix.LastIndexOf('.');

			//the product part have its starting '.'
			var prod = sesp >= 0 ? prefix.Substring(sesp + 1) : prefix;
			var version = new FirmwareVersion(match.Value);

			return new FirmwareSource {
				Type = type,
				Value = value,
				Prefix = prod,
				Version = version,
				IsDowngrade = isDowngrade,
				ExtraInfo = extraInfo,
			};
		}
	}
}
