/*
 * Fixed-length serializer options page that uses the same editor as the parser page. It reads the
 * record length and delimiter straight from the editor's controls rather than from the item data.
 * It blocks forward navigation when neither a length nor a delimiter is given.
 */
using System;
using System.Windows.Controls;

using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Parser_Editors;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Fixed Length Serializer Properties", Tooltip = "Fixed Length Serializer Properties")]
    public class WizardPageFixedSerializerOptionsWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(FixedParserOptionsEditorWPF);

        public override bool CanMoveNext
        {
            get
            {
                try
                {
                    var ctrl = (FixedParserOptionsEditorWPF)editorControl;
                    // Non-numeric, empty or out-of-range text throws here and is reported by the
                    // catch below.
                    var fieldLength = long.Parse(ctrl.TextBoxFieldLength.Text) != 0;
                    // Only a null Delimiter in the combo box counts as absent.
                    var recordDelimiter = ctrl.comboBoxRecordDelimiter.Delimiter != null;
                    // Navigation is refused only when both are missing. For example, "0" with a
                    // delimiter chosen passes, while "0" with none fails.
                    if (!fieldLength && !recordDelimiter)
                    {
                        InfoBoxWPF.ShowError(Localizable.Messages.InvalidLengthP0_LengthMustBeGreaterThanZero.Text.Replace("{0}", "0"));
                        return false;
                    }
                }
                catch (Exception)
                {
                    // Any exception in the block lands here and shows the raw text as an invalid
                    // record length.
                    InfoBoxWPF.ShowError(Localizable.Messages
                        .InvalidValueP0ForElementP1.Text
                        .Replace("{0}", ((FixedParserOptionsEditorWPF)editorControl).TextBoxFieldLength.Text)
                        .Replace("{1}", Localizable.Strings.Recordlength));
                    return false;
                }

                // The base page's rule is applied only after the length and delimiter check
                // passes.
                return base.CanMoveNext;
            }
        }
    }
}
