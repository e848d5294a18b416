using System.Windows.Forms;

// ReSharper disable once CheckNamespace
namespace Selmerel.WindowsControls;

/// <summary>
/// Adds no behaviour to DateTimePicker, and its constructor is empty.
/// </summary>
public class SelmerelDateTimePicker : DateTimePicker
{
	public SelmerelDateTimePicker()
	{
	}
}
