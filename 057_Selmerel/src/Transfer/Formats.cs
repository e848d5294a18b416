/*
 * Keeps named lists of format strings per data type and persists them in a system file.
 * GetDataFormatList hands back the stored list for a known type, so AddFormat changes that stored
 * list and skips duplicates. Load reads the saved file when present and falls back to an empty
 * instance.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
	[Serializable]
	public class Formats : PersistableBase
	{
		public List<string> BooleanFormats = new List<string>();
		public List<string> DateFormats = new List<string>();
		public List<string> DateTimeOffsetFormats = new List<string>();
		public List<string> IntegerFormats = new List<string>();
		public List<string> RealFormats = new List<string>();
		public List<string> StringFormats = new List<string>();

		public List<string> GetDataFormatList(DataType dataType)
		{
			switch (dataType)
			{
				case DataType.Boolean:
					return BooleanFormats;
				case DataType.Date:
					return DateFormats;
				case DataType.Integer:
					return IntegerFormats;
				case DataType.Real:
					return RealFormats;
				case DataType.String:
					return StringFormats;
				case DataType.DateTimeWithOffset:
					return DateTimeOffsetFormats;
				// Any returns a fresh combined list each call, so additions to it are not kept;
				// types not listed get a fresh empty list as well.
				case DataType.Any:
					List<string> variantFormats = new List<string>();
					variantFormats.AddRange(RealFormats);
					variantFormats.AddRange(IntegerFormats);
					variantFormats.AddRange(DateFormats);
					variantFormats.AddRange(BooleanFormats);
					variantFormats.AddRange(StringFormats);
					variantFormats.AddRange(DateTimeOffsetFormats);
					return variantFormats;
			}
			return new List<string>();
		}

		public void AddFormat(DataType dataType, string value)
		{
			List<string> list = GetDataFormatList(dataType);
			if (!list.Contains(value))
			{
				list.Add(value);
			}
		}

		/// <summary>
		/// A missing file or a persistence exception while loading both yield a new empty Formats
		/// rather than an error.
		/// </summary>
		public static Formats Load()
		{
			if (FilePath.FileExists(UserOptions.Instance.GetSystemFilePath("Formats")))
			{
				try
				{
					return new FormatsPersister().LoadXmlFromFile(UserOptions.Instance.GetSystemFilePath("Formats"));
				}
				catch (Persistence.CPObjectPersistenceException)
				{
				}
			}
			return new Formats();
		}
	}

	public class FormatsPersister : Selmerel.Persistence.ObjectPersister<Formats>
	{
		public FormatsPersister()
			: base("Formats", "Formats")
		{
		}

		/// <summary>
		/// Supplies a new empty Formats instance to the persister.
		/// </summary>
		protected override Formats CreateObject(CPTopObject cpo)
		{
			return new Formats();
		}
	}
}
