/*
 * Combo box built for the FlowColorsTextReportStyle type under the skin combo caption, and tied to
 * the command passed in.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandSkinComboBox : TextReportCommandEnumComboBoxBase
    {
        public TextReportCommandSkinComboBox(ICommand command) 
            : base(command, typeof(FlowColorsTextReportStyle), Localizable.Commands.TextReportPatternCommandTextReportSkinCombo)
        {
        }
    }
}
