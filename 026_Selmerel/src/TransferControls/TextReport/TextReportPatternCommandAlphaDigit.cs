/*
 * Inserts the AlphaDigit command's character into the pattern through the inherited Perform. The
 * command is enabled while the WPF viewer shows its pattern.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportPatternCommandAlphaDigit : TextReportPatternCommandAddCharacterBase
    {
        public TextReportPatternCommandAlphaDigit()
        {
            Descriptor = Localizable.Commands.TextReportPatternCommandAlphaDigit;
            CharToAdd = 'Æ';	//hex C6/Octal 306
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.MatchAlphaNumeric16);
        }
    }
}
