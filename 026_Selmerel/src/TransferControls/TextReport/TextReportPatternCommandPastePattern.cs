/*
 * Pastes into the pattern through PatternControl.PastePattern, overriding the inherited insert, so
 * CharToAdd is not used. The command is enabled under the base pattern-visible rule.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportPatternCommandPastePattern : TextReportPatternCommandAddCharacterBase
    {
        public TextReportPatternCommandPastePattern()
        {
            Descriptor = Localizable.Commands.TextReportPatternCommandPastePattern;

            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Paste16);
        }

        protected override void Perform()
        {
            PatternControl.PastePattern();
        }
    }
}
