/*
 * Wizard page for fixed-length serializer options, shown with the FixedParserOptionsEditor, that
 * checks the record length before applying the base navigation rules. A zero length passes only
 * when a record delimiter is selected in the editor. Text that cannot be parsed as a long stops
 * the page with an error.
 */
using System;
using System.Windows.Forms;

using Selmerel.Transfer.Wizards;
using Selmerel.DataTransfer;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    ///  Represents a wizard page for configuring fixed-length serializer options.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Fixed Length Serializer Properties", Tooltip = "Fixed Length Serializer Properties")]
    public class WizardPageFixedSerializerOptions : WizardPageFlowBase
    {
        /// <inheritdoc/>
        protected override Type EditorControlType
        {
            get
            {
                return typeof(FixedParserOptionsEditor);
            }
        }

        /// <inheritdoc/>
        public override bool CanMoveNext
        {
            get
            {
                try
                {
                    var editor = (FixedParserOptionsEditor)editorControl;

                    var text = long.Parse(editor.textBoxFieldLength.Text.ToString()) != 0;
                    // Unlike the parser page, this check reads the delimiter from the editor's
                    // combo box and not from the item data.
                    var recordDelimiter = editor.comboBoxRecordDelimiter1.Delimiter != null;

                    // Example: length "0" with no delimiter is refused, while "0" with a delimiter
                    // chosen, or any nonzero length such as "80", goes on to the base check.
                    if (!text && !recordDelimiter)
                    {
                        InfoBox.ShowError(Localizable.Messages.InvalidLengthP0_LengthMustBeGreaterThanZero.Text.Replace("{0}", "0"));
                        return false;
                    }
                }
                catch (Exception)
                {
                    InfoBox.ShowError(Localizable.Messages.InvalidValueP0ForElementP1.Text
                                   .Replace("{0}", ((FixedParserOptionsEditor)editorControl).textBoxFieldLength.Text)
                                   .Replace("{1}", Localizable.Strings.Recordlength));
                    return false;
                }

                return base.CanMoveNext;
            }
        }
    }
}
