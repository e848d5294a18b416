/*
 * Resolves paths to full form, demands FileIOPermission on them, and expands short names through
 * the Win32 GetLongPathName call. Each Demand method replaces the caller's path with its full
 * form. A "special" path has a colon after the last backslash, beyond index 2, as in
 * "C:\a\b.txt:x". For such paths the demand is made on the part before that colon, and the colon
 * suffix is added back unchanged.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text;

namespace WebSupergoo.ABCocr3.Internal {
	internal static class XPath {
		[DllImport("kernel32.dll", CharSet=CharSet.Unicode, SetLastError=true)]
		[SuppressUnmanagedCodeSecurity]
		private static extern uint GetLongPathName(string path, StringBuilder buffer, uint length);

		/// <summary>
		/// PathDiscovery is asserted so the full path can be worked out; on a security or too-long
		/// error, the input comes back unchanged.
		/// </summary>
		[FileIOPermission(SecurityAction.Assert, AllFiles=FileIOPermissionAccess.PathDiscovery)]
		public static string GetFullPath(string path) {
			try {
				return Path.GetFullPath(path);
			} catch (SecurityException) {
			} catch (PathTooLongException) {
			}
			return path;
		}

		public static void Demand(FileIOPermissionAccess mode, ref string path) {
			string fp= GetFullPath(path);
			// NoAccess skips the demand but the path is still replaced by its full form.
			if (mode!=FileIOPermissionAccess.NoAccess) {
				new FileIOPermission(mode, fp).Demand();
			}
			path= fp;
		}

		private static bool DemandSpecialInternal(FileIOPermissionAccess mode, ref string path, bool Verify) {
			int i;
			// The colon at index 1 of a drive letter such as "C:x" gives i<=2, so it doesn't count
			// as special. Verify=true only normalises non-special paths, while false demands on
			// them.
			if ((i= path.LastIndexOfAny(new char[] {':','\\'}))<=2 || path[i]!=':') {
				if (Verify) {
					path= GetFullPath(path);
				} else {
					Demand(mode,ref path);
				}
				return false;
			}
			string root= path.Substring(0,i);
			Demand(mode,ref root);
			path= root + path.Substring(i);
			return true;
		}

		public static bool DemandSpecial(FileIOPermissionAccess mode, ref string path) {
			return DemandSpecialInternal(mode,ref path,false);
		}

		public static bool DemandIfSpecial(FileIOPermissionAccess mode, ref string path) {
			return DemandSpecialInternal(mode,ref path,true);
		}

		public static bool DemandIfSpecial(FileMode FileMode, FileAccess FileAccess, ref string path) {
			int i;
			if ((i= path.LastIndexOfAny(new char[] {':','\\'}))<=2 || path[i]!=':') {				
				path= GetFullPath(path);
				return false;
			}
			// Create, CreateNew and Truncate need write, plus read unless access is write-only.
			// Open and OpenOrCreate follow the access given, and Append needs append. Any other
			// mode stays NoAccess, so Demand only normalises.
			FileIOPermissionAccess mode= FileIOPermissionAccess.NoAccess;
			switch (FileMode) {
				case FileMode.Create:
				case FileMode.CreateNew:
				case FileMode.Truncate:
					mode= FileIOPermissionAccess.Write;
					if (FileAccess != FileAccess.Write) {
						mode|= FileIOPermissionAccess.Read;
					}
					break;
				case FileMode.Open:
				case FileMode.OpenOrCreate:
					switch (FileAccess) {
						case FileAccess.Read:
							mode= FileIOPermissionAccess.Read;
							break;
						case FileAccess.Write:
							mode= FileIOPermissionAccess.Write;
							break;
						default:
							mode= FileIOPermissionAccess.Read | FileIOPermissionAccess.Write;
							break;
					}
					break;
				case FileMode.Append:
					mode= FileIOPermissionAccess.Append;
							break;
			}
			string root= path.Substring(0,i);
			Demand(mode,ref root);
			path= root + path.Substring(i);
			return true;
		}

		public static string GetLongPath(string path) {
			// The buffer holds at least 512 chars, or the path length plus one.
			StringBuilder text = new StringBuilder(512 > path.Length ? 512 : (path.Length+1));
			uint cap= (uint) text.Capacity;
			uint res = GetLongPathName(path, text, cap);
			if ((int) res <= 0) {
				return path;
			} else if (res > cap) {
				cap = (uint) text.EnsureCapacity((int) res);
				res = GetLongPathName(path, text, cap);
				if (res <= 0 || res > cap) {
					return path;
				}
			}
			return text.ToString();
		}
	}
}
