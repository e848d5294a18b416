/*
 * Maps file-based firmware types to subdirectory names; any other type breaks into an attached
 * debugger and returns null.
 */
using System.Diagnostics;

namespace JaldaLin {
	public static class FirmwareTypeExtensions {
		public static string ToDirectory(this FirmwareType type) {
			switch (type) {
				case FirmwareType.FileCurrent:
					return "current";
				case FirmwareType.FileLast:
					return "last";
				case FirmwareType.FileCustom:
					return "custom";
			}
			Debugger.Break();
			return null;
		}
	}
}
