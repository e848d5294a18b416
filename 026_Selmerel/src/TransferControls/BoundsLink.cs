using Northwoods.Go;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Handles input events raised with Selmerel input event arguments.
	/// </summary>
	internal delegate void SelmerelGoInputEventHandler(object sender, SelmerelGoInputEventArgs args);
}
