/*
 * Named worksheet that returns a row by index.
 */
namespace Selmerel.Transfer
{
	public interface IExcelWorksheet
	{
		string Name { get; set; }

		IExcelRow GetRow(int index);
	}
}
