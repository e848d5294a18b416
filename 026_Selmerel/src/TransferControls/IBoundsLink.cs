/*
 * Lets a link expose its current and previous points and replace its current ones.
 */
using System.Drawing;

namespace Selmerel.TransferControls
{
	public interface IBoundsLink
	{
		PointF[] GetOldPoints();

		PointF[] GetPoints();
		void     SetPoints(PointF[] points);
	}
}
