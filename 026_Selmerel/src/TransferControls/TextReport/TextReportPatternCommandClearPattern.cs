/*
 * Cuts the current pattern through PatternControl.CutPattern, overriding the inherited insert, so
 * CharToAdd is not used. The command is enabled under the base pattern-visible rule.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportPatternCommandClearPattern : TextReportPatternCommandAddCharacterBase
    {
        public TextReportPatternCommandClearPattern()
        {
            Descriptor = Localizable.Commands.TextReportPatternCommandCutPattern;

            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Cut16);
        }

        protected override void Perform()
        {
            PatternControl.CutPattern();
        }
    }
}
