/*
 * Applies the post-processing chosen for a source file after a job. It can leave the file, rename
 * it in place with a job id or timestamp suffix, delete it, or move it to a target directory with
 * or without a suffix. Any exception from these steps is rethrown as a TransferException carrying
 * the original message and the original exception as inner.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	static class SourceFileActions
	{
		public static void PerformAction(SourceFileAction action, string filePath, string targetDirectory, long jobId)
		{
			try
			{
				switch (action)
				{
					case SourceFileAction.NoAction:
						break;
					case SourceFileAction.RenameFileAppendJobId:
						RenameAppend(filePath, jobId.ToString());
						break;
					case SourceFileAction.RenameFileAppendDateTime:
						// The HH pattern is a 24-hour clock, so morning and afternoon runs at the
						// same clock time give different suffixes.
						RenameAppend(filePath, System.DateTime.Now.ToString(@"yyyyMMddHHmmss"));
						break;
					case SourceFileAction.DeleteFile:
						DeleteFile(filePath);
						break;
					case SourceFileAction.MoveFile:
						MoveFile(filePath, targetDirectory);
						break;
					case SourceFileAction.MoveAndRenameFileAppendJobId:
						MoveFile(filePath, targetDirectory, jobId.ToString());
						break;
					case SourceFileAction.MoveAndRenameFileAppendDateTime:
						MoveFile(filePath, targetDirectory, System.DateTime.Now.ToString(@"yyyyMMddHHmmss"));
						break;
					// Unrecognised enum values leave the file alone, like NoAction.
					default:
						break;
				}
			}
			catch (System.Exception ex)
			{
				throw new TransferException(ex.Message, ex, null);
			}
		}

		private static void MoveFile(string filePath, string targetDirectory)
		{
			var file = FilePath.GetFileName(filePath);
			var newPath = FilePath.Combine(targetDirectory, file);
			FilePath.Move(filePath, newPath, null);
		}

		/// <summary>
		/// The suffix goes after the full name, extension included. For example, data.csv with job
		/// 42 becomes data.csv_42 in the target directory, whereas RenameAppend gives data_42.csv.
		/// An empty suffix leaves the name unchanged.
		/// </summary>
		private static void MoveFile(string filePath, string targetDirectory, string toAppend)
		{
			var file = FilePath.GetFileName(filePath);
			if(!string.IsNullOrEmpty(toAppend)) file = file + "_" + toAppend;

			var newPath = FilePath.Combine(targetDirectory, file);
			FilePath.Move(filePath, newPath, null);
		}

		private static void DeleteFile(string filePath)
		{
			FilePath.DeleteFile(filePath, null);
		}

		private static void RenameAppend(string filePath, string toAppend)
		{
			// Splits the name so the suffix lands before the extension. For example,
			// C:\in\data.csv becomes C:\in\data_42.csv in the same directory.
			var filename = FilePath.GetFileNameWithoutExtension(filePath) + "_" + toAppend;
			filename += FilePath.GetExtension(filePath);

			var newPath = FilePath.Combine(FilePath.GetDirectoryName(filePath), filename);
			FilePath.Move(filePath, newPath, null);
		}
	} 
}
