namespace Selmerel.WindowsControls;

/// <summary>
/// This defines a standard control item that will take in two values
/// </summary>
public class ComboControlItem
{
	/// <summary>
	/// The name of a specific control item.
	/// </summary>
	public string Name { get; set; }

	/// <summary>
	/// The value of a specific control item.
	/// </summary>
	public string Value { get; set; }

	/// <summary>
	/// Constructor for a control item
	/// </summary>
	/// <param name="name">The name of the control item being set</param>
	/// <param name="value">The value of the control item being set.</param>
	public ComboControlItem(string name, string value)
	{
		// Both values are stored as given, with no checks, so either may be null.
		Name = name;
		Value = value;
	}
}
