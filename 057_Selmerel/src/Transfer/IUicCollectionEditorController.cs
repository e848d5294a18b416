/*
 * Controller for a row-based collection editor that exposes fields and row data; its row edits,
 * checks and value reads return UicTransaction results.
 */
namespace Selmerel.Transfer
{
    public interface IUicCollectionEditorController
    {
        UicFieldInfo[] Fields { get; }

        bool CanAddRow { get; }

        UicRecordData[] Data { get; set; }

        UicTransaction GetValues(int rowIndex);

        UicTransaction FieldModified(UicFieldInfo colInfo, int rowIndex, object value);

        UicTransaction RowAdded(int index, object[] values = null);

        UicTransaction RowRemoved(int rowIndex);

        UicTransaction RowMoved(int currentIndex, int prevIndex);

        /// <summary>
        /// rowIndex defaults to -1 when the caller passes no row.
        /// </summary>
        object[] GetColumnComboItems(UicFieldInfo colInfo, int rowIndex = -1);

        UicTransaction VerifyAndGetErrors(int rowIndex);
    }
}
