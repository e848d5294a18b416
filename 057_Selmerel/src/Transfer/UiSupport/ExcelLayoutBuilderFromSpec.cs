/*
 * Supplies a new Excel layout and one empty Excel field per spec row. The base builder fills in
 * each field's name, type and index.
 */
using GemBox.Spreadsheet;

namespace Selmerel.Transfer.UiSupport
{
	public class ExcelLayoutBuilderFromSpec : LayoutBuilderFromSpec
    {
		public ExcelLayoutBuilderFromSpec(LayoutSpecInfo specInfo) : base(specInfo) { }

		protected override BaseField CreateField(ExcelRow row)
		{
			return new ExcelLayoutField();
		}

		protected override BaseLayout GetNewLayout()
		{
			return new ExcelLayout();
		}
	}
}
