using Selmerel.Core;
using System.IO;
 
namespace Selmerel.Transfer.Server
{
	/// <summary>
	/// This class is for code unification purposes. 
	/// </summary>
	public class LorlaviaArchiveFileSystem : LorlaviaArchive
	{
		/// <summary>
		/// The base constructor takes isReadOnly before isRunTime, so the arguments are passed in a
		/// different order than this signature declares them.
		/// </summary>
		public LorlaviaArchiveFileSystem(string projectFilePath, bool isRunTime = false, bool isReadOnly = false)
			: base(projectFilePath, isReadOnly, isRunTime)
		{
		}

		protected override Stream CreateWriteStream(string filePath, IFileContext context)
		{
			return CPFileStream.CreateWrite(filePath, context);
		}

		protected override Stream CreateReadStreamImp(string filePath, IFileContext context = null)
		{
			return CPFileStream.CreateRead(filePath, context);
		}

		/// <summary>
		/// Archive item paths are plain file system paths here, so reading an item is the same as
		/// reading a file.
		/// </summary>
		public override Stream CreateArchiveItemReadStream(string archivePath, IFileContext context = null)
		{
			return CreateReadStreamImp(archivePath, context);
		}

		/// <summary>
		/// Archive item paths are plain file system paths here, so adding an item writes the file's
		/// content to the key path.
		/// </summary>
		public override void AddFile(string filePath, string key)
		{
			using var source = CreateReadStreamImp(filePath);
			using var target = CreateWriteStream(key, null);
			source.CopyTo(target);
		}

		public override void AddFile(string filePath, string key, MemoryStream stream)
		{
			// The caller's stream is disposed here, as in the other archives.
			using (stream)
			using (var target = CreateWriteStream(key, null))
			{
				stream.WriteTo(target);
			}
		}
	}
}
