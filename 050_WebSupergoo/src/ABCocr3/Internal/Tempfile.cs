/*
 * Creates uniquely named scratch files and deletes them when the owning object is disposed or
 * finalized. Every name is a new GUID plus an extension, placed in one folder that all instances
 * share. A lock on the type guards that folder. It is chosen on first use, or set by SetTempPath,
 * and both paths can clear out entries older than a day. Each instance creates its file name
 * lazily through Path and opens the file lazily through GetFileStream. FromStream and FromData
 * fill the file and close the stream, and Detach hands the file to the caller so that dispose
 * leaves it in place.
 */
using System;
using System.IO;
using System.Security;

namespace WebSupergoo.ABCocr3.Internal {
	internal sealed class TempFile : IDisposable {
		/// <summary>
		/// Folder shared by all instances; SetTempPath stores it with a trailing backslash, and it
		/// is read and written under a lock on the TempFile type.
		/// </summary>
		private static string path;
		private bool fin;
		/// <summary>
		/// Full name of this instance's file, made on first read of Path; null means the object
		/// currently owns no file, so DeleteFile does nothing.
		/// </summary>
		private string path2;
		private string uri;

		private FileStream fs;
		private string ext = ".bin";

		public TempFile() {
			this.path2 = null;
			this.fs = null;
		}

		public TempFile(string ext) {
			this.path2 = null;
			this.fs = null;
			// Both "pdf" and ".pdf" give ".pdf"; ext must not be null, since StartsWith is called
			// on it.
			this.ext = (ext.StartsWith(".", StringComparison.OrdinalIgnoreCase) ? ext : ("." + ext));
		}

		public static void SetTempPath(string path, bool cleanup) {
			if (path.Length > 0) {
				if (path[path.Length - 1] != '\\') {
					path += "\\";
				}

				lock(typeof(TempFile))
				{
					if (cleanup) {
						// Cleanup runs only when the folder actually changes: calling twice with
						// "C:\x" stores "C:\x\" both times, but only the first call cleans.
						cleanup = TempFile.path != path;
					}

					TempFile.path = path;
				}

				if (cleanup) {
					// The folder is created and old files removed; opening and then disposing a
					// throwaway file checks it, and the empty file is deleted again at once.
					Directory.CreateDirectory(path);
					TempFile.RemoveOldFiles(path);
					using(TempFile temp = new TempFile()) {
						temp.GetFileStream();
					}
				}
			}
		}

		private static void RemoveOldFiles(string folder) {
			// Files and subfolders are judged by creation time, and subfolders are deleted with
			// their contents. An entry that can't be read or removed is skipped, so the rest are
			// still checked.
			TimeSpan tooOld = TimeSpan.FromDays(1);
			foreach(string path in Directory.GetFiles(folder)) {
				try {
					if ((DateTime.Now.Subtract(File.GetCreationTime(path)) > tooOld)) {
						File.Delete(path);
					}
				} catch { 
					// ignore
				}
			}
			foreach(string path in Directory.GetDirectories(folder)) {
				try {
					if ((DateTime.Now.Subtract(Directory.GetCreationTime(path)) > tooOld)) {
						Directory.Delete(path,true);
					}
				} catch {
					// ignore
				}
			}
		}

		public static TempFile FromStream(string ext, Stream stream) {
			TempFile tempFile = new TempFile(ext);

			if (stream != null) {
				TempFile.CopyStream(stream, tempFile.GetFileStream());
			}

			// Closing the stream lets other code open the file by its Path; the file itself stays
			// on disk until dispose.
			tempFile.CloseStream();

			return tempFile;
		}

		public static TempFile FromData(string ext, byte[] buffer) {
			TempFile tempFile = new TempFile(ext);

			if (buffer!=null) {
				tempFile.GetFileStream().Write(buffer, 0, buffer.Length);
			}

			tempFile.CloseStream();

			return tempFile;
		}

		private static void CopyStream(Stream source, Stream destination) {
			int onceSize = 8192;

			// A seekable source is copied from offset 0, and a short one gets a buffer no larger
			// than itself: a 100-byte stream uses a 100-byte buffer, and an empty one ends the
			// loop at once.
			if (source.CanSeek) {
				source.Seek(0, SeekOrigin.Begin);

				if (onceSize > source.Length) {
					onceSize = ((int) source.Length);
				}
			}

			int count;
			byte[] buffer = new byte[onceSize];

			while ((count = source.Read(buffer, 0, onceSize)) > 0) {
				destination.Write(buffer, 0, count);
			}
		}

		~TempFile() {
			Dispose(false);
		}

		public void Dispose() {
			Dispose(true);

			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing) {
			// The fin flag makes the cleanup run once, whether it is reached from Dispose or from
			// the finalizer; errors in closing or deleting are swallowed.
			if (!this.fin) {
				this.fin = true;
				try {
					this.CloseStream();
					this.DeleteFile();
				} catch (Exception) {
					// ignore all errors
				}
			}
		}

		/// <summary>
		/// Returns the file name, creating one if none exists yet. Clearing path2 drops ownership,
		/// so a later dispose does not delete the file.
		/// </summary>
		public string Detach() {
			string path = this.Path;
			this.CloseStream();
			this.path2 = null;
			return path;
		}

		public string Path {
			get {
				if (this.path2 == null) {
					this.path2 = TempFile.GetTempFileName(this.ext);
				}
				return this.path2;
			}
		}

		public string Uri {
			get {
				if (this.uri == null) {
					this.uri = new Uri(this.Path).AbsoluteUri;
				}

				return this.uri;
			}
		}

		/// <summary>
		/// OpenOrCreate keeps any content written earlier; the same stream is returned until
		/// CloseStream is called.
		/// </summary>
		public FileStream GetFileStream() {
			if (this.fs == null) {
				this.fs = new FileStream(this.Path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
			}

			return this.fs;
		}

		/// <summary>
		/// The test is whether the stream opens; on success it stays open for later GetFileStream
		/// calls.
		/// </summary>
		public bool Writable {
			get {
				FileStream fis = null;
				try {
					fis = this.GetFileStream();
				} catch {
					// ignore
				}

				return fis != null;
			}
		}

		public void CloseStream() {
			if (this.fs != null) {
				try {
					this.fs.Close();
				} catch (Exception ex) {
					try {
						Log.UniqueError("TempFile", this.path2 + ": " + ex.Message);
					} catch { // ignore
					}
				}
				this.fs = null;
			}
		}

		private void DeleteFile() {
			if (this.path2 != null) {
				TempFile.DeleteFile(this.path2);
				this.path2 = null;
			}
		}

		/// <summary>
		/// If the file still exists after XSettings.DeleteFile, the path is passed to
		/// FileDeleter.Add.
		/// </summary>
		public static void DeleteFile(string path) {
			XSettings.DeleteFile(path);

			if (File.Exists(path)) {
				FileDeleter.Add(path);
			}
		}

		public static string GetTempFileName() {
			return TempFile.GetTempFileName(".tmp");
		}

		public static string GetTempFileName(string ext) {
			return System.IO.Path.Combine(TempFile.GetTempPath(), Guid.NewGuid().ToString() + ext);
		}

		private static string GetTempPath() {
			lock(typeof(TempFile)) {
				// On first use the folder is "ABCocr" under the long form of the system temp
				// folder. If that folder can't be created, the system temp folder itself is used.
				if ((TempFile.path == null) || (TempFile.path.Length == 0)) {
					string dir = XPath.GetLongPath(System.IO.Path.GetTempPath());
					TempFile.path = System.IO.Path.Combine(dir, "ABCocr");

					try {
						if (!Directory.Exists(TempFile.path)) {
							Directory.CreateDirectory(TempFile.path);
						}

						// remove files older than 1 day...
						try {
							TempFile.RemoveOldFiles(TempFile.path);
						} catch {
							// ignore
						}
					} catch (Exception ex) {
						Log.UniqueError("temp", TempFile.path + ": " + ex.Message);
						TempFile.path = dir;
					}
				}
			}

			return TempFile.path;
		}
	}
}
