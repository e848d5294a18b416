/*
 * Inserts the Whitespace command's character into the pattern through the inherited Perform. The
 * command is enabled while the WPF viewer shows its pattern.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportPatternCommandWhitespace : TextReportPatternCommandAddCharacterBase
    {
        public TextReportPatternCommandWhitespace()
        {
            Descriptor = Localizable.Commands.TextReportPatternCommandWhitespace;
            CharToAdd = 'ß';
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.MatchBlank16);
        }
    }
}
