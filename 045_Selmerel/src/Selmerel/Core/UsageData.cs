/*
 * Holds per-install usage counts for commands and toolbox items, error records, and OS and version
 * details, and persists them as one XML file. Load reads that file, or returns a fresh instance
 * when the file is absent or cannot be read. Save deletes any old file, makes sure the folder
 * exists and writes the current object.
 */
using System;
using System.Collections.Generic;
using Selmerel.DataContracts;
using System.IO;

namespace Selmerel.Core
{
	[Serializable]
	public class UsageData
	{
		private const string FileName = "UsageData.xml";

		public UsageItemStatsList Commands { get; } = new UsageItemStatsList();

		public UsageItemStatsList ToolboxItems { get; } = new UsageItemStatsList();

		public List<ErrorInfo> ErrorInfos { get; } = new List<ErrorInfo>();

		/// <summary>
		/// Sets the last send time to the moment of creation, so a brand-new file counts as just
		/// sent, and a full day must pass before the tracker treats it as due.
		/// </summary>
		public UsageData()
		{
			RefreshSystemInfo();
			LastSendDateTime = DateTime.Now;
		}

		public static string FilePath
		{
			get
			{
				// Server mode keeps the file in the common init directory, so it is shared.
				// Otherwise it goes in the regular init directory.
				return Core.FilePath.Combine(UsageTracker.IsServer
					? Common.GetCommonInitDirectory()
					: Common.GetInitDirectory(), FileName);
			}
		}
		public string OsInfo { get; set; }

		public string UsageId { get; set; }
		public string UsageId2 { get; set; }

		public string VersionInfo { get; set; }

		public DateTime LastSendDateTime { get; set; }

		public string Description { get; set; }

		public void RefreshSystemInfo()
		{
			OsInfo = ErrorInfo.GetOSInfo();
			VersionInfo = ErrorInfo.GetVersionInfo();
		}

		internal void UpdateCommandUsage(string command)
		{
			GetItem(command, Commands).IncrementUseCount();
		}

		/// <summary>
		/// Looks up the entry by name and, on a miss, creates one stamped with the current time as
		/// FirstUse and adds it to the list. Each name therefore gets only one entry, and callers
		/// always receive a live entry to increment.
		/// </summary>
		private ItemStats GetItem(string name, UsageItemStatsList list)
		{
			ItemStats stats;
			if (!list.TryGet(name, out stats))
			{
				stats = new ItemStats {Name = name, FirstUse = DateTime.Now};
				list.Add(stats);
			}

			return stats;
		}

		internal void UpdateToolboxItemUsage(string name)
		{
			GetItem(name, ToolboxItems).IncrementUseCount();
		}

		internal static UsageData Load()
		{
			if (!Core.FilePath.FileExists(FilePath))
			{
				return new UsageData();
			}

			try
			{
				// The as cast yields null, not an exception, when the deserialized object is not a
				// UsageData.
				return XmlConverter.XmlFileToClassObject(FilePath, typeof(UsageData)) as UsageData;
			}
			catch (Exception)
			{
				return new UsageData();
			}

		}

		internal void Save()
		{
			SaveToFile();
		}

		private void SaveToFile()
		{
			try
			{
				if (Core.FilePath.FileExists(FilePath))
				{
					Core.FilePath.DeleteFile(FilePath);
				}

				Core.FilePath.CreateDirectory(Core.FilePath.GetDirectoryName(FilePath, true));

				XmlConverter.ClassObjectToXmlFile(this, FilePath);
			}
			catch (AggregateException)
			{
				// If deleting, creating the folder or writing fails, the write is tried once more
				// without the delete and folder steps.
				ConvertClassObjectToXmlFile(); //FB30234
			}
			catch (Exception)
			{
				ConvertClassObjectToXmlFile(); //FB30234
			}
		}

		private void ConvertClassObjectToXmlFile()
		{
			try
			{
				XmlConverter.ClassObjectToXmlFile(this, FilePath);
			}
			catch (CPException)
			{
				// Only CPException is swallowed here. Any other failure of the retry propagates to
				// the caller.
				return;
			}
          
		}

		public void AddErrorInfo(ErrorInfo errorInfo)
		{
			ErrorInfos.Add(errorInfo);
		}
	}
}
