using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// A text label on a diagram; its DiagramObjectParent is the object it labels.
	/// </summary>
	public interface IDiagramText : IDiagramObject
	{
	}
}
