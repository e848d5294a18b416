/// <summary>
/// Holds one row value with its control and row indexes, all fixed once the constructor runs.
/// </summary>
public class CellValueData
{
	public readonly int ControlIndex;

	public readonly int RowIndex;

	public readonly string RowValue;

	public CellValueData(int controlIndex, int rowIndex, string rowValue)
	{
		ControlIndex = controlIndex;
		RowIndex = rowIndex;
		RowValue = rowValue;
	}
}
