/*
 * Removes the current pattern line. It is enabled only when a pattern control exists and reports
 * removal as active, and this rule replaces the base visibility check. Popup entries follow the
 * same rule.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportPatternCommandRemovePattern : TextReportPatternCommandAddCharacterBase
    {
        public TextReportPatternCommandRemovePattern()
        {
            Descriptor = Localizable.Commands.TextReportPatternCommandRemovePattern;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Remove16);
        }

        public override bool Enabled => PatternControl != null && PatternControl.IsRemovePatternActive();

        public override bool PopupEnabled => Enabled;

        protected override void Perform()
        {
            PatternControl.RemoveCurrentPatternLine();
        }
    }
}
