/*
 * Loads and stores an application init object as XML, keeping a ".bak" copy beside the main file
 * so that a failed or near-empty read can fall back to it. BackupAndRead parses the main file and,
 * on success, refreshes the backup from it. Otherwise ReadFromBackup parses the backup and copies
 * it over the main file. SaveWithBackup writes the same object to both paths through Save, which
 * serializes to a temp file and then moves it into place.
 */
using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Core.Files;


namespace Selmerel.Persistence
{
	public class AppInitFilePersister
	{
		public object BackupAndRead(string filePath, Type initFileType)
		{
			object appSettingsObj;
			string backupFilePath = FilePath.ChangeExtension(filePath, ".bak");
			try
			{
				// The main file is tried only if it exists and is longer than 3 bytes. A missing
				// file, one of 3 bytes or fewer, or a CPException thrown inside the try all go to
				// the backup path, which returns null when there is no backup either.
				if (FilePath.FileExists(filePath) && (FilePath.GetFileInfo(filePath)).Length > 3)
				{
					// Read runs before Backup, so a file that fails to parse never overwrites the
					// existing backup.
					appSettingsObj = Read(filePath, initFileType);
					Backup(filePath, backupFilePath);
					return appSettingsObj;
				}
			}
            catch (CPException) // possibly a corrupt file
			{
				return ReadFromBackup(filePath, initFileType, backupFilePath);
			}

		    return ReadFromBackup(filePath, initFileType, backupFilePath);
		}

		private static void Backup(string filePath, string backupFilePath)
		{
			try
			{
				FilePath.Copy(filePath, backupFilePath, true);
			}
			catch (Exception ex)
			{
				throw new CPPersistenceException(ex.Message, ex);
			}
		}

		private object ReadFromBackup(string filePath, Type initFileType, string backupFilePath)
		{
			object appSettingsObj = null;
			// The backup is copied over the main file only after it has parsed, so the next start
			// finds a readable main file.
			if (FilePath.FileExists(backupFilePath))
			{
				appSettingsObj = Read(backupFilePath, initFileType);
				//After reading from backup, we overwrite the original file with data from the backup file
				try
				{
					FilePath.Copy(backupFilePath, filePath, true);
				}
				catch (Exception ex)
				{
					throw new CPPersistenceException(ex.Message, ex);
				}
			}
			return appSettingsObj;
		}

		public object Read(string filePath, Type initFileType)
		{
			try
			{
				using (Stream strm = CPFileStream.CreateRead(filePath))
				{
					return XmlConverter.XmlToClassObject(strm, initFileType);
				}
			}
			catch (IOException ex)
			{
				throw new CPPersistenceException(
					string.Format(Localization.Localizable.Messages.ErrorReadingConfigFileP0_P1.Text, filePath, ex.Message), ex);
			}
		}

		/// <summary>
		/// Saves the file in its location and in its backup.
		/// </summary>
		/// <param name="file"> The file to save. </param>
		public void SaveWithBackup(object file)
		{
			string filePath = Common.GetApplicationInitFilePath();
			var backupFilePath = Path.ChangeExtension(filePath, ".bak");
			// A failure in either save is logged rather than rethrown. If the main file fails to
			// save, the backup write is skipped.
			try
			{
				Save(file, filePath);
				Save(file, backupFilePath);
			}
			catch (Exception ex)
			{
				JaldaLinContext.LogException(new ErrorInfo(ex));
			}
		}

		public void Save(object file, string filePath)
		{
			try
			{
				//Delete the file if the file exists.
				if (FilePath.FileExists(filePath))
				{
					FilePath.DeleteFile(filePath);
				}

				var fullPath = FilePath.GetDirectoryName(filePath);
				//If the specified directory does not exist, creates it.
				if (!FilePath.DirectoryExists(fullPath))
				{
					FilePath.CreateDirectory(fullPath);
				}
				// Serializing into a temp file keeps partly written XML out of filePath. The
				// target is deleted again just before the move so the move has nothing in its way.
				var tempInitFilePath = TempFileManager.GetTempFileName("InitTemp");
				XmlConverter.ClassObjectToXmlFile(file, tempInitFilePath);
				FilePath.DeleteFile(filePath);
				FilePath.Move(tempInitFilePath, filePath);
			}
            catch (CPException ex)
            {
                throw new CPPersistenceException(ex.Message, ex);
            }
			catch (IOException ex)
			{
				throw new CPPersistenceException(ex.Message, ex);
			}
		}
	}
}
