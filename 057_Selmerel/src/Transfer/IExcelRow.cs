/*
 * Spreadsheet row that returns a cell value by index, either as stored or as a date.
 */
namespace Selmerel.Transfer
{
	public interface IExcelRow
	{
		object GetCellValue(int v);

		object GetCellValueAsDate(int v);
	}
}
