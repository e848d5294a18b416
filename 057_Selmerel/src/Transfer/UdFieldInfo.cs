/*
 * Data holders for user-defined fields matched in report text. Free-text and table fields carry
 * lists of match items, each of which pairs a match type with a values string.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer
{
	public class UdFieldInfoBase
	{
		/// <summary>
		/// Returns null for any region, and GetRange does the same.
		/// </summary>
		public object GetValue(ReportLine[] region)
		{
			return null;
		}

		public FieldRange GetRange(ReportLine[] region)
		{
			return null;
		}
	}

	public class UdFreeTextFieldInfo : UdFieldInfoBase
	{
		public MatchItemList MatchItems = new MatchItemList();
	}

	public class UdTableFieldInfo
	{
		public UdTableFieldMatchInfo ColumnMatch;
		public UdTableFieldMatchInfo RowMatch;
	}


	public class UdTableFieldMatchInfo
	{
		public UdTableFieldValueSelectType SelectType { get; set; }
		public MatchItemList MatchItems = new MatchItemList();
	}

	public class MatchItemList : List<MatchItem>
	{
	}

	public class MatchItem
	{
		public UdTextMatchhType MatchType { get; set; }
		public string Values;
	}
}
