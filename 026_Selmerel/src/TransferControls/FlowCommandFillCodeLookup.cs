/*
 * Fills a code lookup map's items from the first column of up to 100000 preview rows of its input,
 * keeping at most 500 distinct values, ordered by key.
 */
using System.Data;

using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class FlowCommandFillCodeLookup : FlowCommandBase
{
	/// <summary>
	/// Limit on distinct values gathered; the same number is passed to SetLookuptems.
	/// </summary>
	private const int MaxItemCount = 500;

	public FlowCommandFillCodeLookup()
	{
		Descriptor = Selmerel.Localization.Localizable.Commands.FlowCommandFillCodeLookup;
	}

	public override bool Enabled =>
		Document is DataflowDocument
		&& SelectedAction?.ItemData is DataflowItemDataCodeLookupMap;

	public override bool PopupEnabled => Enabled;

	protected override void Perform()
	{
		try
		{
			DataTable dataTable = GetInputDataTable(DataPreviewType.NextNRecords, 100000);

			if (dataTable == null)
			{
				return;
			}

			var itemData = (DataflowItemDataCodeLookupMap)SelectedAction.ItemData;
			
			bool isCaseSensitive = itemData.IsCaseSensitive;
			var dictionary = new SortedDictionary<string, string>();

			foreach (DataRow row in dataTable.Rows)
			{
				if (row[0] is null || row[0] == DBNull.Value)
				{
					continue;
				}

				var value = row[0].ToString();
				// When matching ignores case, the key is upper-cased. For example, "abc" followed
				// by "ABC" gives one key "ABC" that holds "abc", the first value seen.
				var lookupStringKey = isCaseSensitive ? value : value.ToUpper();

				if (!dictionary.ContainsKey(lookupStringKey))
				{
					dictionary.Add(lookupStringKey, value);
				}

				// The check runs after each row, so the loop stops once the 500th distinct key is
				// added; null and DBNull cells are skipped before they reach it.
				if (dictionary.Count >= MaxItemCount)
				{
					break;
				}
			}

			itemData.SetLookuptems(MaxItemCount, dictionary.Values);
		}
		catch (Exception e)
		{
			InfoBoxWPF.ShowError(e);
		}
	}
}
