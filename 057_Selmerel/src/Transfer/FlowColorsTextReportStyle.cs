/*
 * Names the colour styles a flow text report can use: Default, Classic or Olive.
 */
namespace Selmerel.Transfer
{
	public enum FlowColorsTextReportStyle
	{
		Default,
		Classic,
		Olive
	}
}
