/*
 * Control kinds a grid cell can show: label, text box, check box, combo lists, expression or enum
 * list.
 */
namespace Selmerel.Transfer
{
	public enum GridCellControlType 
	{
		Label,
		TextBox,
		CheckBox,
		ComboList,
		ComboListEditable,
		Expression,
		EnumList
	}
}
