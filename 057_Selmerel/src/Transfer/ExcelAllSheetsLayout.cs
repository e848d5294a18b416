/*
 * Excel layout that holds a list of per-sheet Excel layouts; CreateLayout keeps only the
 * hierarchical flag in the new instance, while Clone copies through Fill.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{ 
	[Serializable]
	public class ExcelAllSheetsLayout : ExcelLayout
	{
		public List<ExcelLayout> ExcelLayouts { get; set; } = new List<ExcelLayout>();

		public override BaseLayout CreateLayout()
		{
			return new ExcelAllSheetsLayout {IsHierarchicalFile = IsHierarchicalFile};
		}

		public override BaseLayout Clone()
		{
			var newLayout = new ExcelAllSheetsLayout();
			newLayout.Fill(this);
			return newLayout;
		}
	}
}
