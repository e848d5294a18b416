/*
 * Inserts the NonBlank command's character into the pattern through the inherited Perform. The
 * command is enabled while the WPF viewer shows its pattern.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportPatternCommandNonBlank : TextReportPatternCommandAddCharacterBase
    {
        public TextReportPatternCommandNonBlank()
        {
            Descriptor = Localizable.Commands.TextReportPatternCommandNonBlank;
            CharToAdd = 'Ø'; //hex D8/octal 330 
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.MatchNonBlank16);
        }
    }
}
