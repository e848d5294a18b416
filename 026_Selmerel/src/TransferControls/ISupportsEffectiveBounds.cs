/*
 * Exposes a rectangle that serves as an object's effective bounds.
 */
using System.Drawing;

namespace Selmerel.TransferControls
{
	public interface ISupportsEffectiveBounds
	{
		RectangleF EffectiveBounds { get; }
	}
}
