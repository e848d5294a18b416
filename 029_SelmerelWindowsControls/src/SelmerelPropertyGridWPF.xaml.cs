/*
 * Hosts a property grid defined in XAML and exposes it to code through a property.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Selmerel.Core;


using QuaneniaSoftware.Windows.Controls.Grids;
using QuaneniaSoftware.Windows.Controls.Grids.Peg;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Interaction logic for SelmerelPropertyGridWPF.xaml
	/// </summary>
	public partial class SelmerelPropertyGridWPF : UserControl
	{
		public QuaneniaSoftware.Windows.Controls.Grids.PropertyGrid PropertyGrid { get; set; }
		
		public SelmerelPropertyGridWPF()
		{
			InitializeComponent();
			// Must follow InitializeComponent, which creates the named propertyGrid element.
			PropertyGrid = propertyGrid;
		}
	}	
}
