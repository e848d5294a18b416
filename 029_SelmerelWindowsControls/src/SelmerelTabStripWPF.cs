using System.Collections.Generic;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Primitives;

namespace Selmerel.WindowsControls
{
	public class SelmerelTabStripWPF : TabStrip
	{
		public SelmerelTabStripWPF()
            : base()
		{
            // Every instance is added here; it leaves the list when unloaded and rejoins when loaded again.
            ListTabStrip.Add(this);
            Loaded += (s, e) => { if (!ListTabStrip.Contains(this)) ListTabStrip.Add(this); };
            Unloaded += (s, e) => ListTabStrip.Remove(this);
		}

		/// <summary>
		/// Static list of the tab strips currently loaded, and of any created but never loaded.
		/// </summary>
		public static List<SelmerelTabStripWPF> ListTabStrip = new List<SelmerelTabStripWPF>();
	}
}
