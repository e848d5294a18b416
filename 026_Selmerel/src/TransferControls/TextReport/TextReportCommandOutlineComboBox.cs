/*
 * Toolbar combo box listing TextReportOutliningType descriptions for the outline command. It is
 * widened to 150 from the base width of 100.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandOutlineComboBox : TextReportCommandEnumComboBoxBase
	{
		public TextReportCommandOutlineComboBox(ICommand command) : base(command, typeof(TextReportOutliningType),
			Localizable.Commands.TextReportPatternCommandTextReportOutlineCombo)
		{
			Width = 150;
		}
	}
}
