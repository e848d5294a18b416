/*
 * Changes one existing column's header, data type and/or value. Each part is optional and appears
 * in the generated code, header text and description only when set. BuildInfo looks the column up
 * in the previous metadata, builds a replacement element and swaps it in under the old name.
 * OnVerify checks that the column exists and stops if that check added errors. It then checks the
 * header, the type conversion and the value expression against the effective type.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlModifyColumn : AtlCommand, ISupportsDestinationDataset
{
	public override string CommandName => Localization.Localizable.Commands.AtlModifyColumn.MenuItemText;
		
	public AtlModifyColumn(AtlColumn column)
	{
		Column = column;
	}
	
	public AtlModifyColumn(AtlColumn column, AeIdentifier newColumnName)
	{
		Column = column;
	}
	
	public AtlColumn Column { get; set; }
	
	public override void Accept(AtlVisitor visitor)
	{
		Column.Accept(visitor);
		visitor.ModifyColumn(this);
	}
	
	public override bool ChangesMeta => true;
	public AeIdentifier DestinationDataset { get; set; }

	public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
	{
		AtlMetaElement BuildModified(IMetaElement element)
		{
			// Each part falls back to the existing element. The name follows the header, so
			// setting a header also renames the element: column [Amt] with header [Amount] and no
			// type becomes element Amount, keeping Amt's type.
			var dataType = Column.DataType?.Type ?? element.DataType;
			var name = Column.Header?.Token ?? element.Name;
			// An existing header is kept only when the element is an AtlMetaElement; otherwise the
			// header becomes null.
			string header = Column.Header?.Token ?? (element as AtlMetaElement)?.Header;
			
			return new AtlMetaElement(name, dataType){Header = header};
		}
		
		var columnName = Column.Name.Token;
		var existingColumn = previousCommand.Meta.Elements[columnName];
		var modified = BuildModified(existingColumn);
		// The replacement is stored at the old name's place, so column order is unchanged.
		var newMeta = previousCommand.Dataset.Meta.RenameElement(modified, columnName);

		return new AtlCommandInfo(this, new AtlDatasetInfo(previousCommand.Dataset, newMeta), previousCommand);
	}
	
	protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
	{
		int count = script.Messages.ErrorCount;
		script.VerifyElementExists(Column, previousCommand.Meta);
		
		// if the column verification resulted in new errors,
		// user comprehension should be prioritized by notifying him/her about that first
		// logically, theres no point in proceeding to the next check if columns are not verified
		if (script.Messages.ErrorCount > count) return;
		
		// at this point, it has been verified that the requested column exists
		// in the metadata of previous command
		// and verifying again wont hurt the performance very much
		// because it can only access one node
		// as there can only be one column of the same name in a schema
		var column = previousCommand.Meta.Elements[Column.Name.Token];
		
		if (Column.Header != null)
		{
			script.VerifyElementIsNotAVariable(Column.Header, previousCommand);	
		}
		
		if (Column.DataType != null)
		{
			// The error for a bad conversion points at the type text, from the column's current
			// type to the requested one.
			script.VerifyColumnTypeConversion(Column.DataType.Type, column.DataType, Column.DataType.TextRange);
		}
		
		if (Column.Expression != null)
		{
			// The value is checked against the new type when one is given. For example, changing
			// Int to Text with an expression checks that expression against Text.
			var columnDataType = Column.DataType?.Type ?? column.DataType;
			script.VerifyExprTypeConversionToColumnDataType(this, columnDataType, Column.Expression, previousCommand);
		}
	}
	
	protected override void OnGenerateCode(StringBuilder builder)
	{
		var modify = this;
		builder.Append($"MODIFY");
		builder.Append($"\n\tCOLUMN [{modify.Column.Name.Token}]");

		if (modify.Column?.Header != null)
		{
			builder.Append($"\n\tHEADER TO [{modify.Column.Header.Token}]");
		}

		if (modify.Column?.DataType != null)
		{
			builder.Append("\n\tTYPE TO");
			// The parameter type writes a $<NewDataType>$ placeholder instead of a type name.
			builder.Append(modify.Column.DataType.Type == DataType.NullableTypeParameter
				? " $<NewDataType>$"
				: " " + modify.Column.DataType.GetDataTypeName());
		}

		// Emptiness is judged on GetExpressionText, but the raw text is what gets written.
		if (!string.IsNullOrEmpty(modify.Column?.Expression?.GetExpressionText()))
		{
			builder.Append($"\n\tVALUE TO {modify.Column.Expression.RawExpressionText}");
		}

		AppendOptionalDestinationDataset(builder, DestinationDataset);
		builder.Append(";\n");
	}
	
	protected override void OnGenerateHeaderCode(StringBuilder builder)
	{
		builder.Append("Modify");
		if (Column?.Header != null)
		{
			builder.Append($" {"Header".ToLower()}");
		}

		if (Column?.DataType != null)
		{
			builder.Append($" {"Data type".ToLower()}");
		}
		
		if (!string.IsNullOrEmpty(Column?.Expression?.GetExpressionText()))
		{
			builder.Append($" {"Value".ToLower()}");
		}
		
		// Setting both header and type gives, for example, "Modify header data type of [Amt]".
		builder.Append($"{" " + "OF".ToLower() + " "}{Column?.Name.Token.SurroundWithSquareBrackets()}");
	}

	public override string ToString()
	{
		var builder = new StringBuilder();
		var modify = this;
		builder.Append($"Change");
		
		if (modify.Column?.Header != null)
		{
			builder.Append($" header");
			builder.Append($" to ");
			builder.Append($"{modify.Column.Header.Token.SurroundWithSquareBrackets()}");	
		}

		if (modify.Column?.DataType != null)
		{
			builder.Append($" data type");
			builder.Append($" to ");
			builder.Append($"{modify.Column.DataType.Type.ToString().ToLower()}");
		}

		if (!string.IsNullOrEmpty(Column.Expression?.RawExpressionText))
		{
			// An expression that is exactly the empty text literal '' is left out of the
			// description.
			if (!string.Equals(Column.Expression?.RawExpressionText, "''"))
			{
				builder.Append($" value");
				builder.Append($" to ");
				builder.Append($"{modify.Column.Expression.RawExpressionText.SurroundWithDoubleQuotes()}");
			}
		}

		return builder.ToString();
	}
}
