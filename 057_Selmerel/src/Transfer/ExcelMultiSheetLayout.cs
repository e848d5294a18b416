/*
 * Excel layout that holds several sheet layouts in a list; the XmlInclude on ExcelLayout lets it
 * serialize in place of its base, and CreateLayout copies only the hierarchical flag.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer
{
	[Serializable]
	public class ExcelMultiSheetLayout : ExcelLayout
	{
		public List<ExcelLayout> ExcelLayouts { get; set; } = new List<ExcelLayout>();

		public override BaseLayout CreateLayout()
		{
			return new ExcelMultiSheetLayout {IsHierarchicalFile = IsHierarchicalFile};
		}

		public override BaseLayout Clone()
		{
			var newLayout = new ExcelMultiSheetLayout();
			newLayout.Fill(this);
			return newLayout;
		}
	}
}
