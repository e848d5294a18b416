/*
 * Supplies a new record layout and one empty record field per spec row. The base builder fills in
 * each field's name, type and index.
 */
using GemBox.Spreadsheet;

namespace Selmerel.Transfer.UiSupport
{
	public class PowerBILayoutBuilderFromSpec : LayoutBuilderFromSpec
	{
		public PowerBILayoutBuilderFromSpec(LayoutSpecInfo specInfo) : base(specInfo) { }
		
		protected override BaseField CreateField(ExcelRow row)
		{
			return new RecordField();
		}

		protected override BaseLayout GetNewLayout()
		{
			return new RecordLayout();
		}
	}
}
