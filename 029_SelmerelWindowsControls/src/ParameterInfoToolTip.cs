/*
 * Immutable wrapper holding the text of one parameter-info tooltip.
 */
namespace Selmerel.WindowsControls
{
	public class ParameterInfoToolTip
	{
		public string Text { get; }

		public ParameterInfoToolTip(string text)
		{
			Text = text;
		}
	}
}
