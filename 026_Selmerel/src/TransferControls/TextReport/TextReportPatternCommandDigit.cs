/*
 * Inserts the Digit command's character into the pattern through the inherited Perform. The
 * command is enabled while the WPF viewer shows its pattern.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportPatternCommandDigit : TextReportPatternCommandAddCharacterBase
    {
        public TextReportPatternCommandDigit()
        {
            Descriptor = Localizable.Commands.TextReportPatternCommandDigit;
            CharToAdd = 'Ñ'; //hex D1 / octal 321
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.MatchNumeric16);
        }
    }
}
