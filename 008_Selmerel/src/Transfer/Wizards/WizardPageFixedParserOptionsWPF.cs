/*
 * Fixed-length parser options page. Before the user moves forward, it checks that the record
 * length typed into the editor is a number. A length of zero is rejected when the parser has no
 * record delimiter. Only after these checks pass is the base page's rule applied.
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
    [PageProperties(ImageName = "MapPage", Title = "Fixed Length Parser Properties", Tooltip = "Fixed Length Parser Properties")]
    public class WizardPageFixedParserOptionsWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(FixedParserOptionsEditorWPF);

        public override bool CanMoveNext
        {
            get
            {
                try
                {
                    var ctrl = (FixedParserOptionsEditorWPF)editorControl;
                    // long.Parse throws on empty, non-numeric or out-of-range text; that exception
                    // is handled by the catch below. For example, "0" gives false and "120" gives
                    // true.
                    var fieldLength = long.Parse(ctrl.TextBoxFieldLength.Text) != 0;
                    if (ItemData is DataflowItemDataFixedLengthParser data)
                    {
                        // A zero length is only an error when there is no delimiter, meaning null
                        // or the NoDelimiter value. With a real delimiter, "0" passes. If ItemData
                        // is not fixed-length parser data, only the parse is checked.
                        if (data.RecordDelimiter == null ||
                            data.RecordDelimiter.Equals(Localizable.Delimiters.NoDelimiter))
                        {
                            if (!fieldLength)
                            {
                                // The {0} placeholder is filled with a literal "0" because this
                                // branch is reached only when the parsed length is zero.
                                InfoBoxWPF.ShowError(Localizable.Messages.InvalidLengthP0_LengthMustBeGreaterThanZero.Text.Replace("{0}", "0"));
                                return false;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception in the block ends up here. The message quotes the raw text box
                    // content as the invalid record length value.
                    InfoBoxWPF.ShowError(Localizable.Messages
                        .InvalidValueP0ForElementP1.Text
                        .Replace("{0}", ((FixedParserOptionsEditorWPF)editorControl).TextBoxFieldLength.Text)
                        .Replace("{1}", Localizable.Strings.Recordlength));
                    return false;
                }

                // Reached only when the length checks pass.
                return base.CanMoveNext;
            }
        }
    }
}
