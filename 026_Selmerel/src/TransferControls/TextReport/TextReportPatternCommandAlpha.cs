/*
 * Inserts the Alpha command's character into the pattern through the inherited Perform. The
 * command is enabled while the WPF viewer shows its pattern.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportPatternCommandAlpha : TextReportPatternCommandAddCharacterBase
    {
        public TextReportPatternCommandAlpha()
        {
            Descriptor = Localizable.Commands.TextReportPatternCommandAlpha;
            CharToAdd = 'Ã'; //hex C3 /octal 303
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.MatchAlpha16);
        }
    }
}
