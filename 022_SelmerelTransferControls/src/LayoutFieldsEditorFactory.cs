/*
 * Returns a new editor for the given RecordType, with one editor type for each of Database,
 * Delimited, ExcelSheet and FixedLength.
 */
using Selmerel.Transfer;


namespace Selmerel.TransferControls
{
    public class LayoutFieldsEditorFactory
    {
        public static LayoutFieldsEditor CreateLayoutFieldsEditor(RecordType sourceType)
        {
            LayoutFieldsEditor editor = null;
            switch (sourceType)
            {

                case RecordType.Database:
                    editor = new DatabaseFieldsEditor();
                    break;
                case RecordType.Delimited:
                    editor = new DelimitedFieldsEditor();
                    break;
                case RecordType.ExcelSheet:
                    editor = new ExcelFieldsEditor();
                    break;
                case RecordType.FixedLength:
                    editor = new FixedFieldsEditor();
                    break;
            }

            // Any other RecordType matches no case, so editor stays null and callers must check
            // for it.
            return editor;
        }
    }
}
