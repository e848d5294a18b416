/*
 * Wizard page for fixed-length parser options that checks the record length before applying the
 * base navigation rules. A record length of zero is accepted only when the parser item has a
 * record delimiter. A length that does not parse as a long blocks the page with an error naming
 * the bad text.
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
    /// Represents a wizard page for configuring fixed-length parser options.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Fixed Length Parser Properties", Tooltip = "Fixed Length Parser Properties")]
    public class WizardPageFixedParserOptions : WizardPageFlowBase
    {
        /// <inheritdoc />
        protected override Type EditorControlType
        {
            get
            {
                return typeof(FixedParserOptionsEditor);
            }
        }

        /// <inheritdoc />
        public override bool CanMoveNext
        {
            get
            {
                try
                {
                    // Example: text "0" gives result false and text "120" gives true. Text such as
                    // "abc", or a number beyond the long range, makes long.Parse throw, and the
                    // catch reports it.
                    var result = long.Parse(((FixedParserOptionsEditor)editorControl).textBoxFieldLength.Text.ToString()) != 0;

                    // Zero is refused only when the item is a fixed-length parser whose delimiter
                    // is null or the _NoDelimiter entry; any other item type lets a zero length
                    // through.
                    if (ItemData is DataflowItemDataFixedLengthParser paser
                                    && (paser.RecordDelimiter == null 
                                    || paser.RecordDelimiter.Equals(Localizable.Delimiters._NoDelimiter)) 
                                    && !result)

                    {
                        InfoBox.ShowError(Localizable.Messages.InvalidLengthP0_LengthMustBeGreaterThanZero.Text.Replace("{0}", "0"));                            
                        return false;
                    };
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
