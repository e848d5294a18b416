using System.Collections.Generic;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Primitives;

namespace Selmerel.WindowsControls
{
	public class SelmerelTabStripWPF : TabStrip
	{
		public SelmerelTabStripWPF()
            : base()
		{
            // Every instance is added and never removed, so the list keeps every strip alive.
            ListTabStrip.Add(this);
		}

		/// <summary>
		/// Static list of every tab strip created.
		/// </summary>
		public static List<SelmerelTabStripWPF> ListTabStrip = new List<SelmerelTabStripWPF>();
	}
}
