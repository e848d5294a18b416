/*
 * Copies the current pattern through PatternControl.CopyPattern, overriding the inherited insert,
 * so CharToAdd is not used. The command is enabled under the base pattern-visible rule.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportPatternCommandCopyPattern : TextReportPatternCommandAddCharacterBase
    {
        public TextReportPatternCommandCopyPattern()
        {
            Descriptor = Localizable.Commands.TextReportPatternCommandCopyPattern;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Copy16);
        }
        protected override void Perform()
        {
            PatternControl.CopyPattern();
        }
    }
}
