using System.Collections.Generic;

namespace Selmerel.Transfer
{
	/// <summary>
	/// The record layouts found in a delimited report sample file, one per kind of record, kept with
	/// the report document.
	/// </summary>
	public class ReportFileTreeInfo
	{
		public List<ReportLayout> RecordLayouts { get; set; } = new List<ReportLayout>();

		/// <summary>
		/// One layout that holds each record layout as a referenced layout, ready to be added to the
		/// report layout.
		/// </summary>
		public BaseLayout BuildLayouts()
		{
			var layout = new ReportLayout { Name = "Records" };
			foreach (var recordLayout in RecordLayouts)
			{
				layout.Referenced.Add(recordLayout);
			}

			return layout;
		}
	}
}
