/*
 * Adds a new pattern line below the current one. Its own enable rule replaces the base visibility
 * check: it needs a pattern control that reports adding as active. Popup entries follow the same
 * rule.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportPatternCommandAddPattern : TextReportPatternCommandAddCharacterBase
    {
        public TextReportPatternCommandAddPattern()
        {
            Descriptor = Localizable.Commands.TextReportPatternCommandAddPattern;
            
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.ItemAdd16);
        }

        public override bool Enabled => PatternControl != null && PatternControl.IsAddPatternActive();

        public override bool PopupEnabled => Enabled;

        protected override void Perform()
        {
            PatternControl.AddPatternBelowCurrentPatternLine();
        }
    }
}
