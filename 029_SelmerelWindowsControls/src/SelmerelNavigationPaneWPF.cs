/*
 * A navigation pane subclass that adds nothing; construction simply defers to its base.
 */
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Navigation;
namespace Selmerel.WindowsControls
{
	public class SelmerelNavigationPaneWPF : NavigationPane
	{
		public SelmerelNavigationPaneWPF() : base()
		{
		}
	}
}
