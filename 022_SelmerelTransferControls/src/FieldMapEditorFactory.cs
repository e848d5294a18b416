/*
 * Picks an editor for a field mapping by testing its runtime type against a fixed list of mapper
 * types, returning a new editor for the first match. Null input returns null silently; an unlisted
 * type shows a localized error, then returns null.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class FieldMapEditorFactory
	{
		public static IFieldMapEditor Create(IFieldMap mapper)
		{
			if (mapper == null)
			{
				return null;
			}
			// Order matters: `is` also matches subclasses, so a derived mapper gets the editor of
			// its first listed base type.
			if (mapper is DirectFieldMapper)
			{
				return new FieldMapEditorFieldToField();
			}
			if (mapper is ValueMapper)
			{
				return new FieldMapEditorValue();
			}
			if (mapper is CodeLookupMapper)
			{
				return new FieldMapEditorCodeLookup();
			}
			if (mapper is TableLookupMapper)
			{
				return new FieldMapEditorDatabaseLookup();
			}
			if (mapper is SqlStatementMapper)
			{
				return new FieldMapEditorSQL();
			}
			if (mapper is MultiColumnLookupMapper)
			{
				return new FieldMapEditorMultiColumnDatabaseLookup();
			}
			if (mapper is ExpressionMapper)
			{
				return new FieldMapEditorExpression();
			}
			if (mapper is NullMapper)
			{
				return new FieldMapEditorNullMapper();
			}
			if (mapper is Anchor)
			{
				return new AnchorEditor();
			}
			InfoBox.ShowError(string.Format(Localizable.Messages.UnexpectedMapperClassP0Found.Text, mapper.GetType().Name));
			return null;
		}
	}
}
