/*
 * Command behind the skin combo. It creates the combo with itself as the command, subscribes to
 * value changes, applies the selected style to the report in Perform, and reports the report's
 * current style as the value.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls.TextReport
{
    internal class TextReportCommandSkinComboWrapper : TextReportCommandComboWrapperBase
    {
        public TextReportCommandSkinComboWrapper()
            : base(Localization.Localizable.Commands.TextReportPatternCommandTextReportSkinCombo, typeof(FlowColorsTextReportStyle))
        {
            ComboBox = new TextReportCommandSkinComboBox(this);
            ComboBox.ControlValueChanged += ComboBox_ControlValueChanged;
        }
       
        protected override void Perform()
        {
            var style = (FlowColorsTextReportStyle) CurrentComboValue;
            TextReport.EditStyle(style);
        }

        protected override object CurrentValue => TextReport.Options.ReportStyle;
    }
}
