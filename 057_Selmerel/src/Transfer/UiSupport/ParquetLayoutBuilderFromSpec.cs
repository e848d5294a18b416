/*
 * Supplies a new Parquet layout and one empty Parquet field per spec row. The shared base builder
 * then fills in each field's name, type and index.
 */
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using GemBox.Spreadsheet;

namespace Selmerel.Transfer.UiSupport
{
	public class ParquetLayoutBuilderFromSpec : LayoutBuilderFromSpec
	{
		public ParquetLayoutBuilderFromSpec(LayoutSpecInfo specInfo) : base(specInfo) { }
		
		protected override BaseField CreateField(ExcelRow row)
		{
			return new ParquetLayoutField();
		}

		protected override BaseLayout GetNewLayout()
		{
			return new ParquetLayout();
		}
	}
}
