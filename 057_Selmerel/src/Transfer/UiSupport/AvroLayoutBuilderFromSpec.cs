/*
 * Supplies a new Avro layout and one empty Avro field per spec row. The base builder fills in each
 * field's name, type and index.
 */
using GemBox.Spreadsheet;

namespace Selmerel.Transfer.UiSupport
{
	public class AvroLayoutBuilderFromSpec : LayoutBuilderFromSpec
	{
		public AvroLayoutBuilderFromSpec(LayoutSpecInfo specInfo) : base(specInfo) { }
		
		protected override BaseField CreateField(ExcelRow row)
		{
			return new AvroLayoutField();
		}

		protected override BaseLayout GetNewLayout()
		{
			return new AvroLayout();
		}
	}
}
