/*
 * Small shared helpers: null-tolerant disposal, parameter type lists from reflection, debug-only
 * logging to the temp folder, turning exceptions into serializable ones, granting file access to
 * an account, and disposable lock holders.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Diagnostics;

namespace WebSupergoo.TaskGarden.Core {
	internal static class Utils {
		public static void DisposeIfNotNull(IDisposable o) {
			if (o != null) {
				o.Dispose();
			}
		}

		public static Type[] GetParameterTypes(MethodBase m) {
			var @params = m.GetParameters();
			var types = new Type[@params.Length];
			for (var i = 0; i < @params.Length; i += 1) {
				types[i] = @params[i].ParameterType;
			}
			return types;
		}

		/// <summary>
		/// Calls to this method are compiled out unless DEBUG is defined. The first failed append
		/// sets s_noMoreDebugForMe, and logging then stops for the rest of the process.
		/// </summary>
		[Conditional("DEBUG")]
		public static void DebugLog(string text, string debugLogFileName) {
			if(s_noMoreDebugForMe) {
				return;
			}

			var logDir = Environment.ExpandEnvironmentVariables("%TEMP%");
			if (!Directory.Exists(logDir)) {
				Directory.CreateDirectory(logDir);
			}

			var path = Path.Combine(logDir, debugLogFileName);
			if(!File.Exists(path)) {
				File.WriteAllText(path, String.Empty);
			}
			
			try {
				File.AppendAllText(path, string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}{3}", DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString(), text, Environment.NewLine));
			} catch(Exception) {
				s_noMoreDebugForMe = true;
			}
		}

		private static bool s_noMoreDebugForMe = false;

		/// <summary>
		/// Walks the InnerException chain, and a single non-serializable type anywhere makes the
		/// whole exception count as not serializable.
		/// </summary>
		private static bool IsSerializable(Exception e) {
			if (e == null) {
				throw new ArgumentException();
			}
			for (Exception walk = e; walk != null; walk = walk.InnerException) {
				if (!walk.GetType().IsSerializable) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Otherwise returns a plain Exception whose message is the fixed prefix followed directly
		/// by e.ToString(), so the text is kept even though the type is lost.
		/// </summary>
		public static Exception SerializeException(Exception e) {
			if (IsSerializable(e)) {
				return e;
			}
			return new Exception("EXCEPTION MESSAGE FOLLOWS" + e.ToString());
		}

		/// <summary>
		/// With firstParam object and a method taking (int, string), the result is [object, int,
		/// string].
		/// </summary>
		public static Type[] GetParameterTypes(Type firstParam, MethodBase m) {
			var @params = m.GetParameters();
			var types = new Type[@params.Length + 1];
			types[0] = firstParam;
			for (var i = 0; i < @params.Length; i += 1) {
				types[i + 1] = @params[i].ParameterType;
			}
			return types;
		}

		public static void GrantReadAndExecute(string path, string account) {
			var fileSecurity = File.GetAccessControl(path);
			fileSecurity.AddAccessRule(new FileSystemAccessRule(account, FileSystemRights.ReadAndExecute, AccessControlType.Allow));
			File.SetAccessControl(path, fileSecurity);	
		}
		
		public class RWLockReader : IDisposable {
			private ReaderWriterLock m_lock;

			private RWLockReader(ReaderWriterLock l) {
				m_lock = l;
				m_lock.AcquireReaderLock(Int32.MaxValue);
			}

			public void Dispose() {
				m_lock.ReleaseReaderLock();
			}
		}

		public class RWLockWriter : IDisposable {
			private ReaderWriterLock m_lock;

			private RWLockWriter(ReaderWriterLock l) {
				m_lock = l;
				m_lock.AcquireWriterLock(Int32.MaxValue);
			}

			public void Dispose() {
				m_lock.ReleaseWriterLock();
			}
		}
	}
}
