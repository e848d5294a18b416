/*
 * Pie-chart plot handler that reuses the tree-dataset base unchanged, except that it reports
 * processing all fields.
 */
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer
{
	public class PlotHandlerPie : PlotHandlerTreeDataset
	{
		public PlotHandlerPie(PlotPropertiesBase plotProperties, HTMLWriter htmlWriter) : base(plotProperties, htmlWriter)
		{
		}

		/// <summary>
		/// Constant true, with no per-instance setting.
		/// </summary>
		public override bool ProcessAllFields
		{
			get { return true; }
		}
	}
}
