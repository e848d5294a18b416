using System.Windows.Forms;

namespace Selmerel.WindowsControls;

/// <summary>
/// Selmerel toolstrip that will be used for interaction with users.
/// </summary>
public class SelmerelToolStrip : ToolStrip
{
	/// <summary>
	/// Empty constructor. All behaviour comes from the ToolStrip base class.
	/// </summary>
	public SelmerelToolStrip()
	{
	}
}
