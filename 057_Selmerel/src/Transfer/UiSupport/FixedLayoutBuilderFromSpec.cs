/*
 * Builds a fixed-width layout from a spec spreadsheet, where each field also needs a start
 * position and a length. CreateField reads either a length, an end position or a start position
 * from each row, depending on the spec's mode. Build then derives what is missing for the whole
 * layout: gaps between start positions become lengths, or running sums of lengths become start
 * positions.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using GemBox.Spreadsheet;

namespace Selmerel.Transfer.UiSupport
{
	public class FixedLayoutBuilderFromSpec : LayoutBuilderFromSpec
    {
		public FixedLayoutBuilderFromSpec(LayoutSpecInfo specInfo) : base(specInfo) { }
		
		protected override BaseField CreateField(ExcelRow row)
		{
			var fixedField = new FixedLayoutField();

			switch (SpecInfo.FieldLengthDeterminationMode)
			{
				case FieldLengthDeterminationMode.UseFieldLength:
					// Spec column indexes are 1-based, so one is subtracted to index the row's
					// cells.
					fixedField.Length = Convert.ToInt32(row.Cells[SpecInfo.FieldLengthColumnIndex - 1].Value);
					break;

				case FieldLengthDeterminationMode.UseFieldEndPosition:
					// End positions are inclusive; for example, start 3 and end 10 give a length
					// of 10 - 3 + 1 = 8.
					fixedField.Length = Convert.ToInt32(row.Cells[SpecInfo.EndPositionColumnIndex - 1].Value) - Convert.ToInt32(row.Cells[SpecInfo.StartPositionColumnIndex - 1].Value) + 1;
					break;

				case FieldLengthDeterminationMode.DetermineLengthUsingStartPosition:
					var type = DataType.Integer.GetSystemType();
					var value = row.Cells[SpecInfo.StartPositionColumnIndex - 1].Value;
					
					// A start cell that is not a valid integer leaves StartPosition at its
					// default, which then feeds into the length computed in Build.
					if (ValueConverter.IsValueValidForType(value, type))
					{
						fixedField.StartPosition = Convert.ToInt32(row.Cells[SpecInfo.StartPositionColumnIndex - 1].Value);
					}
					break;
			}

			return fixedField;
		}

		public override ILayout Build(IFlowContext context)
		{
			var layout = (FixedLayout) base.Build(context);

			if (layout.Fields.Count > 0 && SpecInfo.FieldLengthDeterminationMode == FieldLengthDeterminationMode.DetermineLengthUsingStartPosition)
			{
				// Stops one short of the end because each length is taken from the next field's
				// start.
				for (var i = 0; i < layout.Fields.Count - 1; i++)
				{
					var field = (FixedLayoutField)layout.Fields[i];
					var nextField = (FixedLayoutField) layout.Fields[i + 1];
					
					// For example, starts 0 and 5 give the first field a length of 5.
					field.Length = nextField.StartPosition - field.StartPosition;
				}

				var lastField = (FixedLayoutField)layout.Fields[^1];
				// The last field has no following start position, so its length comes from the
				// spec.
				lastField.Length = SpecInfo.LastFieldLength;
			}
			
			if (layout.Fields.Count > 0 && (SpecInfo.FieldLengthDeterminationMode == FieldLengthDeterminationMode.UseFieldLength || SpecInfo.FieldLengthDeterminationMode == FieldLengthDeterminationMode.UseFieldEndPosition))
			{
				var firstField = (FixedLayoutField)layout.Fields[0];
				// The first field starts at 0 and each later field starts where the previous one
				// ends; for example, lengths 4 and 6 give starts 0, 4 and 10.
				firstField.StartPosition = 0;
				for (var i = 1; i < layout.Fields.Count; i++)
				{
					var field	= (FixedLayoutField) layout.Fields[i];
					var prevField = (FixedLayoutField) layout.Fields[i-1];
					field.StartPosition = prevField.StartPosition + (int) prevField.Length;
				}
			}

			return layout;
		}

		protected override BaseLayout GetNewLayout()
		{
			return new FixedLayout();
		}
	}
}
