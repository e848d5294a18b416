/*
 * Supplies a new delimited layout and one empty delimited field per spec row. The base builder
 * then fills in each field's name, type and index.
 */
using GemBox.Spreadsheet;

namespace Selmerel.Transfer.UiSupport
{
	public class DelimitedLayoutBuilderFromSpec : LayoutBuilderFromSpec
	{
		public DelimitedLayoutBuilderFromSpec(LayoutSpecInfo specInfo) : base(specInfo) { }
		
		protected override BaseField CreateField(ExcelRow row)
		{
			return new DelimitedLayoutField();
		}

		protected override BaseLayout GetNewLayout()
		{
			return new DelimitedLayout();
		}
	}
}
